/*
 * Shows a modal popup for buying a higher life cap. Tapping the overlay or the close button closes
 * it. The buy button starts the LIFE_CAP_1 in-app purchase and reports the outcome in a popup. On
 * success the life cap is set to 8, lives are refilled, the map's lives text is updated and the
 * screen closes. Closing slides the container up. When that ends, RemoveScreenComplete removes the
 * GUI, clears isOpen and re-enables the two control groups disabled on open.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BuyLifecapScreen
{
	GUIContainer container;
	GUIButton overlay;
	GUIButton background;
	GUITextObject title;
	GUIButton btnClose;
	GUIButton btnBuy;
	
	PopUpWindow popUpWindow;
	
	public BuyLifecapScreen()
	{
		
	}

	/// <summary>
	/// Stays true until the slide-out completes, not just until RemoveScreen is called.
	/// </summary>
	public bool isOpen
	{
		get; private set;
	}

	public void CreateScreen(GUISheetsEnum screenSheet, GUISheetsEnum titleSheet, GUISheetsEnum priceSheet, bool pUseThunderSound)
	{
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, false);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, false);

		isOpen = true;
		
		overlay = GUIManager.instance.AddButton(screenSheet, "black_overlay", new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0));
		overlay.normalState.ShrinkUV(5);
		// Unlike the coin shop, a tap on the overlay closes this screen.
		overlay.AddCallback(CloseClick, GUIEnums.CallbackType.CLICK);
		
		container = GUIManager.instance.AddContainer("BuyLivesScreen",
		                                             new GUIValues(0, 0, 1, 0));
		
		background = GUIManager.instance.AddButton(screenSheet, "get_more_life_cap_appurchase", new GUIValues(0f, Screen.width, 0f, 0f));
		background.scale = GUIHelpers.instance.innerScale;
		background.drawLayer = 1;

		// Screen.width / 2 is integer division. For example, a width of 1025 gives 512 before the
		// float half-width is subtracted.
		background.x = Screen.width / 2 - background.width / 2;
		background.y = Screen.height / 2 - background.height / 2;
		
		// The panel is a button with a no-op click handler, while the overlay behind it closes the
		// screen.
		background.AddCallback(DoNothingClick, GUIEnums.CallbackType.CLICK);

		// The title is centred within the background's full width, 40 scaled px below its top.
		title = GUIManager.instance.AddText(titleSheet, Glossary.Get("maximo_vidas"), new GUIValues(0f, background.x, 0, background.y + 40f * GUIHelpers.defaultScale), GUIHelpers.instance.innerScale * 1.3f, new GUIValues(0, background.widthTotal, 0, 100f * GUIHelpers.defaultScale), GUIEnums.TextAlign.CENTER);
		
		btnClose = GUIManager.instance.AddButton(screenSheet, "close_btn", new GUIValues(0f, Screen.width, 0, 0));
		btnClose.scale = GUIHelpers.instance.innerScale;
		btnClose.drawLayer = 2;
		
		btnClose.x = background.x + background.width - btnClose.width * 0.6f;
		// The close button sits 40% of its height above the panel's top edge.
		btnClose.y = background.y - btnClose.height * 0.4f;
		
		btnClose.AddCallback(CloseClick, GUIEnums.CallbackType.CLICK);
		
		btnBuy = GUIManager.instance.AddButton(screenSheet, Glossary.Get("buyLivesScreen_buy_button"), new GUIValues(0f, Screen.width, 0, 0));
		btnBuy.scale = GUIHelpers.instance.innerScale;
		btnBuy.drawLayer = 2;
		
		btnBuy.x = background.x + background.width / 2f - btnBuy.width / 2f;
		btnBuy.y = background.y + 318f * GUIHelpers.defaultScale;
		
		btnBuy.AddCallback(BuyClick, GUIEnums.CallbackType.CLICK);

		if(Application.loadedLevelName == "GameScene")
		{
			GUIHelpers.instance.AddClickFeedbackToButton(btnClose, EnumSounds.CLICKIN_RELEASE_GAME);
			GUIHelpers.instance.AddClickFeedbackToButton(btnBuy, EnumSounds.CLICKIN_RELEASE_GAME);
			
		}
		else
		{
			GUIHelpers.instance.AddClickFeedbackToButton(btnClose, EnumSounds.CLICKIN_RELEASE_MAP);
			GUIHelpers.instance.AddClickFeedbackToButton(btnBuy, EnumSounds.CLICKIN_RELEASE_MAP);

			SoundObject so;

			// Outside GameScene, the caller's flag picks between the thunder and bells opening
			// sounds. In GameScene, no opening sound plays.
			if(pUseThunderSound)
			{
				so = SoundManager.instance.CreateSound(EnumSounds.THUNDER_MAPSCENE);
				so.Play();
			}
			else
			{
				so = SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN);
				so.Play();
			}
		}
		container.AddChild(background, false);
		container.AddChild(title, false);
		container.AddChild(btnClose, false);
		container.AddChild(btnBuy, false);
		
		HOTween.To(container, 0.5f, new TweenParms().Prop("yPercent", 0).Ease(EaseType.EaseOutBack));
	}

	void DoNothingClick(GUIButton pButton, object pParams)
	{
	}

	void CloseClick(GUIButton sender, object parameters = null)
	{
		RemoveScreen();
	}

	void BuyClick(GUIButton sender, object parameters = null)
	{
		// The popup is per screen. BuyClick creates a new one on each click.
		popUpWindow = new PopUpWindow();
		popUpWindow.CreateWindow(Glossary.Get("carregando"), 1, GUIEnums.TextAlign.CENTER); 
		
		// Each outcome handler removes all three subscriptions, so one purchase attempt is
		// reported once.
		IAPManager.OnPurchaseDone += OnBuyComplete;
		IAPManager.OnPurchaseFailed += OnBuyFailed;
		IAPManager.OnNoInternet += OnNoInternet;
		
		IAPManager.instance.BuyProduct(ProductsEnum.LIFE_CAP_1);
	}

	public void OnBuyComplete()
	{
		RemoveIAPCallbacks();
		
		popUpWindow.Destroy();
		popUpWindow.CreateWindow(Glossary.Get("compra_vida_cap_sucesso"), 1, GUIEnums.TextAlign.CENTER); 
		popUpWindow.AddCloseButton(null);
		
		DoBuyLifecap();
	}
	
	public void OnBuyFailed()
	{
		RemoveIAPCallbacks();
		
		popUpWindow.Destroy();
		popUpWindow.CreateWindow(Glossary.Get("compra_erro"), 1, GUIEnums.TextAlign.CENTER); 
		popUpWindow.AddCloseButton(null);
	}
	
	public void OnNoInternet()
	{
		RemoveIAPCallbacks();
		
		popUpWindow.Destroy();
		popUpWindow.CreateWindow(Glossary.Get("sem_internet"), 1, GUIEnums.TextAlign.CENTER); 
		popUpWindow.AddCloseButton(null);
	}

	void RemoveIAPCallbacks()
	{
		IAPManager.OnPurchaseDone -= OnBuyComplete;
		IAPManager.OnPurchaseFailed -= OnBuyFailed;
		IAPManager.OnNoInternet -= OnNoInternet;
	}
	
	void DoBuyLifecap()
	{
		// The life cap is set to exactly 8, then lives are refilled against it.
		PlayerPrefsManager.instance.SetLifeCap(8);
		
		GameLivesManager.instance.ReplenishLives();

		MapScene.instance.buttons.UpdateLivesText();

		// Closing happens here, after the success popup has been built, so the popup remains.
		RemoveScreen();
	}

	public void RemoveScreen()
	{
		// Stops any running slide-in, so the slide-out starts from the container's current
		// position.
		HOTween.Kill(container);

		// Any scene other than MapScene registers window 2.
		if(Application.loadedLevelName == "MapScene")
		{
			WindowInfo.RegisterWindowClose(1);
		}
		else
		{
			WindowInfo.RegisterWindowClose(2);
		}

		if(Application.loadedLevelName != "GameScene")
		{
			SoundObject so = SoundManager.instance.CreateSound(EnumSounds.WHOOSH);
			so.Play();
		}
		
		if (overlay != null) {
			GUIManager.instance.RemoveButton(overlay);
		}
		overlay = null;

		if (overlay != null) {
			overlay.RemoveCallback(GUIEnums.CallbackType.CLICK);
		}
		
		// Button cleanup is null-guarded, so a call after RemoveScreenComplete has cleared the
		// fields skips it.
		if (btnClose != null) {
			btnClose.RemoveCallback(GUIEnums.CallbackType.CLICK);
			GUIHelpers.instance.RemoveClickFeedbackFromButton(btnClose);
		}

		if(btnBuy != null)
		{
			btnBuy.RemoveCallback(GUIEnums.CallbackType.CLICK);
			GUIHelpers.instance.RemoveClickFeedbackFromButton(btnBuy);
		}

		if (container != null) {
			// RemoveScreenComplete runs only if a container exists to slide out.
			HOTween.To(container, 0.5f, new TweenParms().Prop("yPercent", -1).Ease(EaseType.EaseInBack).OnComplete(RemoveScreenComplete));
		}
	}
	
	void RemoveScreenComplete()
	{
		GUIManager.instance.RemoveContainer(container);

		container = null;
		background = null;
		title = null;
		
		btnClose = null;
		btnBuy = null;

		isOpen = false;

		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, true);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, true);
	}
}
