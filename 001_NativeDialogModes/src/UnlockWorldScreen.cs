/*
 * Popup shown on the map that unlocks the next world, either through a purchase or by spending a
 * key. Create builds a dimming overlay and a container of controls placed relative to the
 * background panel; Show then fades the overlay in and slides the container in. Every unlock path
 * ends in DoUnlockGate. It raises the saved world progress by one, slides the container out and
 * fades the overlay to full, after which DestroyBlackScreen releases window id 1 and reloads the
 * map scene. Close uses the same two exit tweens but leaves the scene as it is.
 */
using Facebook;
using Holoville.HOTween;
using UnityEngine;

public class UnlockWorldScreen {

	//---------------------------------------------------------------------------------------------//
	// Privates																					   //
	//---------------------------------------------------------------------------------------------//

	// Elements
	GUIContainer container;
	GUIButton blackScreen;
	
	GUIButton background;
	GUIButton closeButton;

	// Unlock Information
	GUIButton facebookButton;
	GUIButton adquirirButton;
	GUIButton desbloquearButton;
	GUITextObject vocePrecisaDeText;
	GUITextObject deText;
	GUITextObject qtdAmigosAtualText;
	GUITextObject qtdAmigosDesbloquearText;
	GUITextObject facebookText;
	GUISprite desbloquearSprite;
	GUISprite ouSprite;
	GUITextObject iapText;
	
	/// <summary>
	/// True from the start of DoUnlockGate until Close resets it. DestroyBlackScreen reloads the
	/// map only while it is set, and the unlock click handlers return early while it is set.
	/// </summary>
	bool willReloadScene = false;
	
	/// <summary>
	/// Set in Create and cleared in DestroyBlackScreen. MapScreen.ShowUnlockWorldScreen does not
	/// open the popup while it is true.
	/// </summary>
	public bool onScreen = false;
	private int[] friendCountToUnlockWorld;

	/// <summary>
	/// Holds the loading or error popup opened during a purchase. DoUnlockGate destroys it, and
	/// DestroyBlackScreen drops the reference.
	/// </summary>
	PopUpWindow _popUp;
	bool canOpenLocalWindow;
	//---------------------------------------------------------------------------------------------//
	// Create																					   //
	//---------------------------------------------------------------------------------------------//
	public void Create(){
		onScreen = true;
		
		// Full-screen overlay that closes the popup when clicked. It starts transparent, and Show
		// fades it to 0.6 alpha.
		blackScreen = GUIManager.instance.AddButton(
		                                            GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3,
		                                            "black_out_overlay",
		                                            new GUIValues(0,0,0,0),
		                                            new GUIValues(1, 0, 1, 0) // full screen width and height
		                                            );
		
		blackScreen.normalState.ShrinkUV(5);
		blackScreen.AddCallback(Close, GUIEnums.CallbackType.CLICK);
		blackScreen.alpha = 0;
		
		// Window Container doesn't cover all screen
		container = GUIManager.instance.AddContainer("UnlockWorldContainer",new GUIValues(0,0,1,0));
		
		background = GUIManager.instance.AddButton(
		                                           GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3,
		                                           "prox_etapa_holder",
		                                           new GUIValues(0.5f,0,0.5f,0));			// Screen percent and offset
		
		background.scale = GUIHelpers.defaultScale;
		// The anchor is at the screen centre, so shifting by half the panel's size centres the
		// panel.
		background.x = -background.width * 0.5f;
		background.y = -background.height * 0.5f;
		background.drawLayer = 1;
		background.AddCallback(DoNothing, GUIEnums.CallbackType.CLICK);
		
		// Read before the panel joins the container: the elements placed from it are container children too
		Vector2 refPos = new Vector2(background.xTotal - 300 * GUIHelpers.defaultScale,
		                             background.yTotal - 60 * GUIHelpers.defaultScale);
		container.AddChild(background, false);
		
		// X Button
		
		closeButton = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3,
		                                            "close_btn",
		                                            new GUIValues(0.5f, 0, 0.5f, 0)
		                                            );
		closeButton.scale = GUIHelpers.defaultScale;
		// Centres the close button on the panel's top-right corner.
		closeButton.x = background.x + background.width - closeButton.width * 0.5f;
		closeButton.y = background.y - closeButton.height * 0.5f;
		closeButton.drawLayer = 2;
		closeButton.AddCallback(Close, GUIEnums.CallbackType.CLICK);
		
		container.AddChild(closeButton, false);

		GUIHelpers.instance.AddClickFeedbackToButton(closeButton, EnumSounds.CLICKIN_RELEASE_MAP);
		
		desbloquearSprite = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3, Glossary.Get("unlockScreen_desbloquear_title"), new GUIValues(0.5f, 0, 0.5f, 0));
		
		desbloquearSprite.scale = GUIHelpers.defaultScale;
		// Centres the title horizontally on the panel and raises it 30 scaled units above the
		// panel's top.
		desbloquearSprite.x = background.x + (background.width - desbloquearSprite.width) * 0.5f;
		desbloquearSprite.y = background.y - 30 * GUIHelpers.defaultScale;
		desbloquearSprite.drawLayer = 2;
		container.AddChild(desbloquearSprite, false);

		// Worked out before the controls are built; GetIAPProduct maps the saved world progress to
		// a product.
		bool showIAPOption = IAPManager.instance.VerifyProductPurchase(GetIAPProduct());

		// IAP text
		GUITextObject iapGateText = GUIManager.instance.AddText (GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_LAYER3,
		                                              Glossary.Get("unlock_other_levels"),
		                                              new GUIValues(0,refPos.x + 230 *GUIHelpers.defaultScale, 0, refPos.y + 215*GUIHelpers.defaultScale),
		                                              1.5f*GUIHelpers.defaultScale,
		                                              new GUIValues(0, 500*GUIHelpers.defaultScale, 0, 200*GUIHelpers.defaultScale),
		                                              GUIEnums.TextAlign.CENTER);
		container.AddChild(iapGateText);

		// Like the text above, every control from here on sits at refPos plus offsets multiplied
		// by defaultScale, so the layout follows the panel and its scale.
		GUITextObject textToUnlockGate = GUIManager.instance.AddText (GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_LAYER3,
		                                                              Glossary.Get("unlock_to_open"),
		                                                              new GUIValues(0,refPos.x + 230 *GUIHelpers.defaultScale, 0, refPos.y + 295*GUIHelpers.defaultScale),
		                                                              1*GUIHelpers.defaultScale,
		                                                              new GUIValues(0, 500*GUIHelpers.defaultScale, 0, 200*GUIHelpers.defaultScale),
		                                                              GUIEnums.TextAlign.CENTER);
		container.AddChild(textToUnlockGate);
		
		
		
		var unlockIAPButton = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3,
		                                                     Glossary.Get("btn_unlock_iap"),
		                                                     new GUIValues(0,refPos.x + 395 *GUIHelpers.defaultScale, 0, refPos.y + 345*GUIHelpers.defaultScale),
		                                                     new GUIValues(0, 194 *GUIHelpers.defaultScale, 0, 86*GUIHelpers.defaultScale));
		container.AddChild(unlockIAPButton);

		// When VerifyProductPurchase returned true, the button unlocks without buying; otherwise
		// it starts a purchase of the current world's product.
		if(showIAPOption)
		{
			unlockIAPButton.AddCallback(UnlockGateClick, GUIEnums.CallbackType.CLICK);
		}
		else
		{
			unlockIAPButton.AddCallback(OpenInAppPurchase, GUIEnums.CallbackType.CLICK);
		}




		var ouButton = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3,
		                                            Glossary.Get("text_or"),
		                                            new GUIValues(0,refPos.x + 370 *GUIHelpers.defaultScale, 0, refPos.y + 395*GUIHelpers.defaultScale),
		                                            new GUIValues(0, 175 *GUIHelpers.defaultScale, 0, 152*GUIHelpers.defaultScale));
		container.AddChild(ouButton);


		GUITextObject useOneText = GUIManager.instance.AddText (GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_LAYER3,
		                                                        Glossary.Get("use_one"),
		                                                        new GUIValues(0,refPos.x + 250 *GUIHelpers.defaultScale, 0, refPos.y + 530*GUIHelpers.defaultScale),
		                                                        1.5f*GUIHelpers.defaultScale,
		                                                        new GUIValues(0, 500*GUIHelpers.defaultScale, 0, 200*GUIHelpers.defaultScale),
		                                                        GUIEnums.TextAlign.CENTER);
		container.AddChild(useOneText);
		
		
		
		// Shows the key count clamped to 0..99, so 150 available keys display as 99.
		var numberOfKeys = GUIManager.instance.AddText (GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_LAYER3,
		                                                Mathf.Clamp(KeyController.GetAvailableKeyCount (),0,99).ToString (),
		                                                new GUIValues(0, refPos.x + 190*GUIHelpers.defaultScale, 0, refPos.y + 570*GUIHelpers.defaultScale),
		                                                1.5f*GUIHelpers.defaultScale,
		                                                new GUIValues(0, 500*GUIHelpers.defaultScale, 0, 200*GUIHelpers.defaultScale),
		                                                GUIEnums.TextAlign.CENTER);
		container.AddChild(numberOfKeys);
		
		var keyIcon = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3,
		                                             "key_icon",
		                                             new GUIValues(0, refPos.x + 480 * GUIHelpers.defaultScale,0, refPos.y + 550*GUIHelpers.defaultScale),
		                                             new GUIValues(0, 70 *GUIHelpers.defaultScale, 0, 30*GUIHelpers.defaultScale));
		container.AddChild(keyIcon);



		var unlockKeyButton = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3,
		                                                    Glossary.Get ("key_use_btn"),
		                                                    new GUIValues(0,refPos.x + 370 *GUIHelpers.defaultScale, 0, refPos.y + 580*GUIHelpers.defaultScale),
		                                                    new GUIValues(0, 239 *GUIHelpers.defaultScale, 0, 64*GUIHelpers.defaultScale));
		// Without a usable key the button stays half transparent and gets no click handler.
		if(KeyController.CanUseKey())
		{
			unlockKeyButton.AddCallback((GUIButton sender, object parameters) => {
				// This guard stops repeated taps during the exit animation from spending more keys
				// or unlocking again.
				if(willReloadScene) return;
				KeyController.UseKey ();
				DoUnlockGate();
			},GUIEnums.CallbackType.CLICK);
		}
		else
		{
			unlockKeyButton.alpha = 0.5f;
		}
		container.AddChild(unlockKeyButton);
		
		
		
		Show();
	}
	
	private void Show()
	{
		// Fades the overlay in over 0.2 s. After a 0.2 s delay, the container slides to yPercent 0
		// over 0.4 s.
		HOTween.To(	blackScreen,
		            0.2f,
		            new TweenParms().Prop("alpha",0.6f)
		            .Ease(EaseType.EaseOutSine));
		
		HOTween.To (container, 0.4f,
            new TweenParms().Prop("yPercent",0)
                .Delay(0.2f)
                .Ease(EaseType.EaseOutBack)
           );
	}
	
	//Does nothing
	void DoNothing(GUIButton pButton, object pParams){}
	
	//The first time a user taps on dialog agreement
	void OpenFacebookWindow(GUIButton pButton,object pParams)
	{
		if(canOpenLocalWindow)
		{
			canOpenLocalWindow = false;

			if(FB.IsInitialized) {
				FB.AppRequest (Glossary.Get("fbrequest_nome_do_jogo"), null, null, null, 0, string.Empty, Glossary.Get("fbrequest_titulo"), FacebookUserClickResponse);
			}
			else {
				_popUp = new PopUpWindow();
				_popUp.CreateWindow(Glossary.Get("fb_precisa_conectar"), 2);
				_popUp.AddCloseButton();
				ReleaseLocalWindow();
			}
		}
	}
	
	//Handles Facebooks response
	void FacebookUserClickResponse(FBResult result)
	{
		Close(null, null);
		canOpenLocalWindow = true;
	}

	/// <summary>
	/// Shows a loading popup and subscribes to all three IAP outcome events before BuyProduct is
	/// called, so an outcome raised during the call is not missed. Each outcome handler removes all
	/// three, so only the first outcome acts and the static events drop their references to this
	/// object.
	/// </summary>
	private void OpenInAppPurchase(GUIButton pButton,object pParams) {

		canOpenLocalWindow = false;

		_popUp = new PopUpWindow();
		_popUp.CreateWindow(Glossary.Get("carregando"), 2);

		IAPManager.OnPurchaseDone += DoUnlockGate;
		IAPManager.OnPurchaseFailed += OnPurchaseFailed;
		IAPManager.OnNoInternet += OnNoInternet;

		ProductsEnum productKey = this.GetIAPProduct();
		// Progress outside 1..9 has no product, so the handlers are removed again and nothing is
		// bought.
		if(productKey == ProductsEnum.NONE) {
			IAPManager.OnPurchaseDone -= DoUnlockGate;
			IAPManager.OnPurchaseFailed -= OnPurchaseFailed;
			IAPManager.OnNoInternet -= OnNoInternet;
		}
		else {
			IAPManager.instance.BuyProduct(productKey);
		}
	}

	/// <summary>
	/// Progress 4 gives UNLOCK_4, while 0, 10 or any other value outside 1..9 gives NONE.
	/// </summary>
	private ProductsEnum GetIAPProduct() {
		switch (PlayerPrefsManager.instance.GetWorldProgress())
		{
		case 1 : return ProductsEnum.UNLOCK_1;
		case 2 : return ProductsEnum.UNLOCK_2;
		case 3 : return ProductsEnum.UNLOCK_3;
		case 4 : return ProductsEnum.UNLOCK_4;
		case 5 : return ProductsEnum.UNLOCK_5;
		case 6 : return ProductsEnum.UNLOCK_6;
		case 7 : return ProductsEnum.UNLOCK_7;
		case 8 : return ProductsEnum.UNLOCK_8;
		case 9 : return ProductsEnum.UNLOCK_9;
		default : return ProductsEnum.NONE;
		}
	}

	// IAP callbacks
	private void ReleaseLocalWindow()
	{
		canOpenLocalWindow = true;
	}
	
	private void OnPurchaseFailed()
	{
		IAPManager.OnPurchaseDone -= DoUnlockGate;
		IAPManager.OnPurchaseFailed -= OnPurchaseFailed;
		IAPManager.OnNoInternet -= OnNoInternet;

		// The loading popup is destroyed, and the same PopUpWindow object is reused to show the
		// error message with a close button.
		_popUp.Destroy();
		_popUp.CreateWindow(Glossary.Get("compra_erro"), 2);
		_popUp.AddCloseButton();
		ReleaseLocalWindow();
	}
	
	private void OnNoInternet()
	{
		IAPManager.OnPurchaseDone -= DoUnlockGate;
		IAPManager.OnPurchaseFailed -= OnPurchaseFailed;
		IAPManager.OnNoInternet -= OnNoInternet;

		// Same pattern as the failure handler, but with the no-connection message.
		_popUp.Destroy();
		_popUp.CreateWindow(Glossary.Get("sem_internet"), 2);
		_popUp.AddCloseButton();
		ReleaseLocalWindow();
	}
	
	// Close the window
	private void Close(GUIButton pButton,object pParams)
	{
		// Clearing the flag means the exit started here does not reload the scene.
		willReloadScene = false;
		
		var clickFchange = SoundManager.instance.CreateSound(EnumSounds.WHOOSH, true);
		clickFchange.Play();
		
		// The overlay fades out in 0.2 s and then destroys itself, while the container slides to
		// yPercent -1 in 0.3 s and is then destroyed. Both destroy methods are null-guarded, so a
		// second call does nothing.
		HOTween.To(	blackScreen,
		           0.2f,
		           new TweenParms().Prop("alpha",0)
		           .Ease(EaseType.EaseOutSine)
		           .OnComplete(DestroyBlackScreen)
		           );
		
		HOTween.To(	container,
		           0.3f,
		           new TweenParms().Prop("yPercent", -1)
		           .Ease(EaseType.EaseOutBack)
		           .OnComplete(Destroy)
		           );
		
	}

	void UnlockGateClick(GUIButton pButton, object pParams)
	{
		Debug.Log("UnlockGateClick");
		if(willReloadScene) return;
		DoUnlockGate();
	}
	
	/// <summary>
	/// Shared end of every unlock path. It removes the IAP handlers, drops any popup, marks the
	/// scene for reload and increments the saved world progress. For example, 3 becomes 4, so after
	/// the reload GetIAPProduct and MapScreen's textures see the next world.
	/// </summary>
	void DoUnlockGate()
	{
		IAPManager.OnPurchaseDone -= DoUnlockGate;
		IAPManager.OnPurchaseFailed -= OnPurchaseFailed;
		IAPManager.OnNoInternet -= OnNoInternet;
		ReleaseLocalWindow();
		if(_popUp != null) {
			_popUp.Destroy();
			_popUp = null;
		}
		// This flag makes DestroyBlackScreen reload the map when the overlay tween below finishes.
		willReloadScene = true;
		
		var currentWorld = PlayerPrefsManager.instance.GetWorldProgress();
		
		Debug.Log("Unlocking Gate " + currentWorld);
		
		// The container leaves within 0.4 s, while the overlay waits 0.4 s and then darkens fully
		// over another 0.4 s. The panel is therefore gone before DestroyBlackScreen runs.
		PlayerPrefsManager.instance.SetWorldProgress(currentWorld+1);
		
		/***This will kill the button before DestroyBlackScreen call*/
		HOTween.To(	container,
		           0.4f,
        	new TweenParms().Prop("yPercent", -1)
		           .Ease(EaseType.EaseOutBack)
		           .OnComplete(Destroy)
		           
		           );

		
		/***This will call the HOTween.OnComplete and kills the black screen*/
		HOTween.To(	blackScreen,
		           0.4f,
		           new TweenParms().Prop("alpha",1)
		           .Delay (0.4f)
		           .Ease(EaseType.EaseOutBack)
		           .OnComplete(DestroyBlackScreen)
		           );
	}
	
	//Destroys the Window
	public void Destroy()
	{if(container != null)
		{
			// The null check on container means repeated calls from the tweens or from MapScreen
			// do nothing. The overlay is not touched here.
			Debug.Log("Unlock Window Destroy");
			
			GUIManager.instance.RemoveContainer(container);
			container = null;
			background = null;
		}
	}
	
	public void DestroyBlackScreen()
	{
		// Final teardown step. It clears onScreen so MapScreen can open the popup again, and
		// releases window id 1, which MapScreen took through WindowInfo.OpenIfPossible. It reloads
		// the map scene only when an unlock left willReloadScene set.
		if(blackScreen != null )
		{
			Debug.Log("Unlock Window DestroyBlackScreen");
			
			GUIManager.instance.RemoveButton(blackScreen);
			blackScreen = null;
			
			_popUp = null;
			
			onScreen = false;
			
			WindowInfo.RegisterWindowClose(1);
			
			if(willReloadScene)
			{
				SceneChanger.instance.ChangeScene(Scenes.Map,false);
			}
		}
	}
}
