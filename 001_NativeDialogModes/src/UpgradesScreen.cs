/*
 * Builds the modal upgrades screen over the map. It has a dark overlay, a centred background with
 * the coin count, a title and a close button, and a horizontal scroll holding one UpgradeCard per
 * power-up. CreateScreen disables the map's base and Facebook control groups and slides the
 * container in. RemoveScreen removes the cards and slides the container out; when that tween
 * finishes, the groups are re-enabled and every element is disposed. Cards call UpdateCoins after
 * spending and OpenNotEnoughCoinsScreen when coins run short. That call closes this screen and
 * opens the buy-coins screen with a callback that reopens it.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UpgradesScreen
{
	private GUIContainer screenContainer;

	private GUIScrollObject cardsScrollContainer;

	private GUIButton overlay;
	private GUISprite background;
	
	private GUITextObject coinsText;
	private GUITextObject title;
	
	private GUIButton btnClose;
	
	private UpgradeCard[] cards;
	
	public int timer;

	/// <summary>
	/// Dispose leaves this set, so the reopen callback can still pass it to CreateScreen after
	/// removal.
	/// </summary>
	private MapScene _mainScreen;
	private MapScene mainScreen
	{
		get { return _mainScreen; }
		set
		{
			Debug.Log("Setting mainscreen: " + value);
			_mainScreen = value;
		}
	}
	
	public bool isOpen { get; private set; }

	public void Dispose()
	{
		if (screenContainer != null)
		{
			GUIManager.instance.RemoveContainer(screenContainer);
			screenContainer = null;
		}

		if (cardsScrollContainer != null)
		{
			GUIManager.instance.RemoveScrollObject(cardsScrollContainer);
			cardsScrollContainer = null;
		}

		if (overlay != null)
		{
			GUIManager.instance.RemoveButton(overlay);
			overlay = null;
		}
		
		if (background != null)
		{
			GUIManager.instance.RemoveSprite(background);
			background = null;
		}
		
		if (coinsText != null)
		{
			GUIManager.instance.RemoveText(coinsText);
			coinsText = null;
		}
		
		if (title != null)
		{
			GUIManager.instance.RemoveText(title);
			title = null;
		}
		
		if (btnClose != null)
		{
			GUIManager.instance.RemoveButton(btnClose);
			btnClose = null;
		}

		cards = null;
	}
	
	public void CreateScreen(MapScene mainScreen)
	{
		// Both groups are turned back on in RemoveScreenComplete, once the removal tween ends.
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, false);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE, false);
		
		isOpen = true;
		
		int totalCoinsInDB = GameCoinsManager.instance.GetTotalCoins();
		
		this.mainScreen = mainScreen;

		/* Overlay */
		overlay = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, "black_overlay", new GUIValues(0,0,0,0), new GUIValues(1,0,1,0));
		overlay.normalState.ShrinkUV(5);
		// The overlay's click callback only logs.
		overlay.AddCallback(delegate(GUIButton a, object b)
		{
			Debug.Log("CLICK");
		}, GUIEnums.CallbackType.CLICK);

		/* Background */
		background = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, "upgrades_box", new GUIValues(0f, Screen.width, 0f, 0f));
		background.drawLayer = 1;
		
		background.scale = GUIHelpers.instance.innerScale;
		// Centres the background. Screen.width / 2 is integer division; for example, 1025 gives
		// 512.
		background.x = Screen.width / 2 - background.widthTotal / 2;
		background.y = Screen.height / 2 - background.heightTotal / 2;
		
		/* Coins Text */
		coinsText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_22_MAP_SCENE_FONT_LAYER2, totalCoinsInDB.ToString("000000"), new GUIValues(0, background.xTotal + (65f * GUIHelpers.defaultScale), 0, background.yTotal + (30f * GUIHelpers.defaultScale)), GUIHelpers.instance.innerScale, new GUIValues(1,0,1,0), GUIEnums.TextAlign.LEFT);
		coinsText.color = Color.yellow;

		/* Title */
		title = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT_LAYER2, Glossary.Get("loja"), new GUIValues(0f, Screen.width, 0f, 0f));
		title.fontScale = GUIHelpers.instance.innerScale;
		title.x = background.xTotal + background.widthTotal * 0.86f;
		title.y = background.yTotal + background.heightTotal * 0.085f;

		/* Close Button */
		btnClose = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, "close_btn", new GUIValues(0f, Screen.width, 0f, 0f));
		btnClose.drawLayer = 2;
		btnClose.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_WINDOW_INTERFACE;
		btnClose.scale = GUIHelpers.instance.innerScale;
		// The close button overlaps the box's top-right corner: it sits 60% of its width left of
		// the right edge and 40% of its height above the 5% line.
		btnClose.x = background.xTotal + background.widthTotal - btnClose.width*0.6f;
		btnClose.y = background.yTotal + (background.heightTotal * 0.05f) - (btnClose.height*0.4f);
		btnClose.AddCallback(CloseClick, GUIEnums.CallbackType.CLICK);
		GUIHelpers.instance.AddClickFeedbackToButton(btnClose, EnumSounds.CLICKIN_RELEASE_MAP);

		// The scroll is placed at 5% and 18% of the background, sized to 92% by 80% of it, and
		// scrolls along X.
		cardsScrollContainer = GUIManager.instance.AddScrollObject("UpgradesScreenScroll", new GUIValues(0f, background.xTotal + (background.widthTotal * 0.05f), 0f, background.yTotal + (background.heightTotal * 0.18f)), new GUIValues(0f, background.widthTotal*0.92f, 0f, background.heightTotal*0.8f), false);
		cardsScrollContainer.type = ScrollType.X;
		cardsScrollContainer.containerLayer = 3;
		
		PowerUpsEnum[] powerUps = new PowerUpsEnum[]
		{
			PowerUpsEnum.BulletTime,
			PowerUpsEnum.Headstart,
			PowerUpsEnum.Magnet,
			PowerUpsEnum.Skate
		};
		
		cards = new UpgradeCard[powerUps.Length];
		
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i] = new UpgradeCard();
			// Cards are spaced 300 units apart. With defaultScale 1, they start at x = 0, 300, 600
			// and 900.
			cards[i].CreateCard(this, cardsScrollContainer, powerUps[i], i*300*GUIHelpers.defaultScale, 0);
		}

		Rect mask = new Rect();

		// Mask values are fractions of the screen. Width and height add mask.x and mask.y, so they
		// hold the far edges rather than bare sizes. For example, xTotal 100 at scale 1 on a
		// 1000-wide screen gives x = 0.091.
		mask.x = (cardsScrollContainer.xTotal - 9*GUIHelpers.defaultScale)/Screen.width;
		mask.y = (cardsScrollContainer.yTotal - 12*GUIHelpers.defaultScale)/Screen.height;
		mask.width = mask.x + (background.widthTotal - 55*GUIHelpers.defaultScale)/Screen.width;
		mask.height = mask.y + (background.heightTotal + 28*GUIHelpers.defaultScale)/Screen.height;

		cardsScrollContainer.AddMask(mask);

		// Only the background, coin text, title and close button are children here; Dispose
		// removes the overlay and scroll separately.
		screenContainer = GUIManager.instance.AddContainer("UpgradesScreenContainer", new GUIValues(0f, 0f, 1f, 0f));
		screenContainer.AddChild(background, false);
		screenContainer.AddChild(coinsText, false);
		screenContainer.AddChild(title, false);
		screenContainer.AddChild(btnClose, false);
		
		TweenParms pTweenParms;
		
		pTweenParms = new TweenParms();
		pTweenParms.Prop("yPercent", 0);
		pTweenParms.Ease(EaseType.EaseOutBack);
		pTweenParms.Id("screenCreation");
		// Tweens the container's yPercent to 0 over 0.4 s. The "screenCreation" id lets
		// RemoveScreenComplete finish this tween.
		HOTween.To(screenContainer, 0.4f, pTweenParms);

		SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN);
		sound.Play();
	}
	
	private void CloseClick(GUIButton sender, object parameters = null)
	{
		RemoveScreen();
	}
	
	public void OpenNotEnoughCoinsScreen()
	{
		// The screen is torn down before the buy-coins screen opens.
		RemoveScreen();
		
		OpenBuyCoins();
	}
	
	private void OpenBuyCoins()
	{
		if(mainScreen != null)
		{
			// Passes ReopenScreenBecauseOfReasons, so the buy-coins screen can rebuild this screen
			// through CreateScreen. The window id 1 used there matches the RegisterWindowClose(1)
			// in RemoveScreen.
			mainScreen.OpenMoreCoinsScreen(ReopenScreenBecauseOfReasons, true);
		}
		else
		{
			Debug.Log("Could not load buy coins window");
		}
	}
	
	private void ReopenScreenBecauseOfReasons()
	{
		WindowInfo.OpenIfPossible(() => CreateScreen(mainScreen), 1);
	}
	
	public void UpdateCoins()
	{
		int totalCoins = GameCoinsManager.instance.GetTotalCoins();
		// Uses the same six-digit format as CreateScreen. coinsText must exist, so this only works
		// while the screen is built.
		coinsText.text = totalCoins.ToString("000000");
	}
	
	public void RemoveScreen()
	{
		GUIHelpers.instance.RemoveClickFeedbackFromButton(btnClose);
		// The close callback is removed first, so clicks during the exit animation cannot run
		// RemoveScreen again.
		btnClose.RemoveCallback(GUIEnums.CallbackType.CLICK);
		
		WindowInfo.RegisterWindowClose(1);

		// Scrolling is locked while the screen animates away.
		cardsScrollContainer.Locked(true);

		SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.WHOOSH);
		sound.Play();

		GUIManager.instance.RemoveButton(overlay);
		overlay = null;
		
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].RemoveCard();
		}
		
		TweenParms pTweenParms;
		
		pTweenParms = new TweenParms();
		pTweenParms.Prop("yPercent", -1);
		pTweenParms.Ease(EaseType.EaseInBack);
		pTweenParms.OnComplete(RemoveScreenComplete);
		// The delay grows with the number of cards: 4 cards give 0.2 s before the 0.5 s slide.
		pTweenParms.Delay(0.05f*cards.Length);
		pTweenParms.Id("screenRemoval");
		HOTween.To(screenContainer, 0.5f, pTweenParms);
	}
	
	private void RemoveScreenComplete()
	{
		isOpen = false;
		
		// Both tweens are finished, so neither is still driving the container when Dispose removes
		// it.
		HOTween.Complete("screenRemoval");
		HOTween.Complete("screenCreation");
		
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, true);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE, true);

		Dispose();
	}
}
