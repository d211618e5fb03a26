/*
 * Builds and tears down the map scene's overlay: a coin counter, a lives box with a countdown
 * clock, gift, store and key buttons with their counts, and two corner sprites. CreateScreen
 * creates each element through GUIManager and positions most of them relative to the element
 * above, then subscribes to static events from the coin, lives, gift and key sources so the texts
 * refresh when values change. RemoveScreen undoes those subscriptions and removes every element. A
 * gift load with a non-zero count starts a looping bounce tween on the gift button that runs while
 * gifts remain.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Facebook;


public class MapButtons {

	private MapScene mainScene;

	GUISprite coinsBox;
	GUITextObject coinsValue;
	GUIButton btnAddCoins;
	GUISprite livesBox;
	GUITextObject livesText;
	GUITextObject livesClock;
	GUIButton btnAddLives;
	GUIButton btnGifts;
	GUITextObject giftsNumber;
	GUIButton btnStore;
	GUIButton btnKey;
	GUITextObject keyText;
	GUISprite msp;
	GUISprite assinaturaFennotro;

	/// <summary>
	/// Set by the constructor and cleared in RemoveScreen, so it refers to the most recently
	/// constructed object.
	/// </summary>
	public static MapButtons instance;
	/// <summary>
	/// Both parameter sets are built in StartBouncingGiftButton; each one's OnComplete starts the
	/// other tween, which forms the bounce loop.
	/// </summary>
	TweenParms _bounceUpParams;
	TweenParms _bounceDownParams;
	/// <summary>
	/// Created lazily on the first capped-lives click and reused by later clicks.
	/// </summary>
	PopUpWindow lifeCappedPopWindow;

	/// <summary>
	/// Holds the clock string from the last UpdateLivesText call, and is the clock's first text.
	/// </summary>
	string livesTextStr = "0";

	public MapButtons(MapScene scene) {
		instance = this;
		mainScene = scene;
	}

	public void CreateScreen() {

		//---Coins
		coinsBox = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"stage_coins_box",
		                                         new GUIValues(0,Screen.width,0,0));
		coinsBox.scale = GUIHelpers.instance.innerScale;
		coinsBox.drawLayer = 50;
		// Positions are screen fractions; on a 1280x720 screen the box sits at (25.6, 14.4).
		coinsBox.x = Screen.width * 0.02f;
		coinsBox.y = Screen.height * 0.02f;

		var coins = GameCoinsManager.instance.GetTotalCoins();
		// The "000000" format pads to six digits, so 42 shows as "000042"; larger totals simply
		// show more digits.
		coinsValue = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_22_MAP_SCENE_FONT,coins.ToString("000000"),new GUIValues(0,Screen.width,0,0));	
		coinsValue.fontScale = GUIHelpers.instance.innerScale *1.2f;
		coinsValue.x = coinsBox.x + 76 *GUIHelpers.defaultScale;
		coinsValue.y = coinsBox.y + 39 *GUIHelpers.defaultScale;
		coinsValue.color = Color.yellow;

		btnAddCoins = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"stage_more_coins_btn",
		                                            new GUIValues(0,Screen.width,0,0));
		btnAddCoins.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
		btnAddCoins.drawLayer = 51;
		btnAddCoins.border = 5;
		btnAddCoins.scale = GUIHelpers.instance.innerScale;
		// The right edge of the box minus 0.7 of the button's width, so 30% of the button sticks
		// out past the box; the y value lets 10% hang below it.
		btnAddCoins.x = coinsBox.x + coinsBox.width - btnAddCoins.width *0.7f;
		btnAddCoins.y = coinsBox.y + coinsBox.height - (btnAddCoins.height *0.9f);
		
		btnAddCoins.AddCallback(AddCoinsClick,GUIEnums.CallbackType.CLICK);
		//---

		//---Lives
		livesBox = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"stage_stage_life",
		                                          new GUIValues(0,Screen.width,0,0));
		livesBox.scale = GUIHelpers.instance.innerScale;
		livesBox.drawLayer = 50;
		livesBox.x = coinsBox.x;
		// Stacking by 1.1 box heights leaves a gap of one tenth of a height; the gift, store and
		// key buttons repeat this pattern.
		livesBox.y = coinsBox.y + coinsBox.height * 1.1f;

		var lives = PlayerPrefsManager.instance.GetTotalLives();
		livesText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT, lives.ToString(),new GUIValues(0,Screen.width,0,0));	
		livesText.fontScale = GUIHelpers.instance.innerScale *1.5f;

		livesText.x = livesBox.x + livesBox.width *0.16f;
		livesText.y = livesBox.y + livesBox.height *0.3f;
		// The tick only matters below the cap; UpdateLivesText unsubscribes itself once the cap is
		// reached or the scene changes.
		if(GameLivesManager.instance.totalLives < GameLivesManager.LIFE_CAP){
			GameLivesManager.instance.TickBounceEvent += UpdateLivesText;
		}
		// Runs before livesClock exists, so it only fills livesTextStr and livesText; the clock
		// below then starts with that string.
		UpdateLivesText();

		livesClock = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT,livesTextStr ?? " ",new GUIValues(0,Screen.width,0,0));	
		livesClock.fontScale = GUIHelpers.defaultScale;

		livesClock.x = livesBox.x + livesBox.width *0.23f + 45*GUIHelpers.defaultScale;
		livesClock.y = livesBox.y + livesBox.height *0.3f + 5*GUIHelpers.defaultScale;

		// Reuses the coin button's sprite at a smaller scale.
		btnAddLives = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"stage_more_coins_btn",
		                                            new GUIValues(0,Screen.width,0,0));
		btnAddLives.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
		btnAddLives.drawLayer = 51;
		btnAddLives.border = 5;
		btnAddLives.scale = GUIHelpers.instance.innerScale *0.85f;
		btnAddLives.x = livesBox.x + livesBox.width *0.8f;
		btnAddLives.y = livesBox.y + livesBox.height *0.45f;
		
		btnAddLives.AddCallback(LivesClick,GUIEnums.CallbackType.CLICK);
		//---

		
		//---Gifts
		btnGifts = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"stage_gift_box",
		                                         new GUIValues(0,Screen.width,0,0));
		btnGifts.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
		btnGifts.scale = GUIHelpers.instance.innerScale;
		btnGifts.drawLayer = 50;
		btnGifts.x = livesBox.x;
		btnGifts.y = livesBox.y + livesBox.height * 1.1f;
		                                                 
		btnGifts.AddCallback(GiftsClick,GUIEnums.CallbackType.CLICK);

		giftsNumber = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT,"...",new GUIValues(0,Screen.width,0,0));
		giftsNumber.fontScale = GUIHelpers.instance.innerScale;
		giftsNumber.x = btnGifts.x + btnGifts.width *0.7f;
		giftsNumber.y = btnGifts.y + btnGifts.height *0.62f;

		// Both handlers are attached before the download is requested. The load handler removes
		// itself after its first call.
		GiftConnection.OnGiftsLoaded += HandleOnGiftsLoaded;
		GiftConnection.OnGiftsChanged += HandleOnGiftsChanged;

		// A request is started only when none is already running.
		if(!GiftConnection.isDownloading){
			GiftConnection.GetRemoteGifts();
		}

		// Gifts already held show their count at once; otherwise "..." stays until a load or
		// change event.
		if(GiftConnection.gifts != null){
			giftsNumber.text = GiftConnection.gifts.Count.ToString();
		}

	

		//---Store
		btnStore = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"stage_powerup",
		                                         new GUIValues(0,Screen.width,0,0));
		btnStore.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
		btnStore.scale = GUIHelpers.instance.innerScale;
		btnStore.drawLayer = 50;
		// Each lower button is shifted 7 scaled units right of the one above it.
		btnStore.x = btnGifts.x + 7f * GUIHelpers.instance.innerScale;
		btnStore.y = btnGifts.y + btnGifts.height * 1.1f;

		btnStore.AddCallback(StoreClick,GUIEnums.CallbackType.CLICK);

		// The key button is left out of this feedback list.
		GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[]{btnAddCoins,btnAddLives,btnGifts,btnStore});
		//---

		//---Keys
		btnKey = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"total_keys",
		                                       new GUIValues(0,Screen.width,0,0));
		btnKey.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
		btnKey.scale = GUIHelpers.instance.innerScale;
		btnKey.drawLayer = 50;
		btnKey.x = btnStore.x + 7f * GUIHelpers.instance.innerScale;
		btnKey.y = btnStore.y + btnStore.height * 1.1f;
	
		btnKey.AddCallback(KeyButtonClickHandler,GUIEnums.CallbackType.CLICK);


		// Its position is set later in UpdateKeyValue, not here.
		keyText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT,KeyController.GetAvailableKeyCount().ToString(),new GUIValues(0,Screen.width,0,0),
		                                      GUIHelpers.defaultScale * 1.4f);

		// The information handler runs once and detaches itself; the key-used handler stays until
		// RemoveScreen.
		KeyController.OnKeyInformationUpdated += HandleOnKeyInformationUpdated;
		KeyController.OnKeyUsed += HandleOnKeyUsed;

		// Places keyText beside the key button and fills in the current count.
		UpdateKeyValue();

		//---



		GameCoinsManager.OnCoinChanged += ChangedCoins;

		//---Watermarks
		msp = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"msp");
		msp.drawLayer = 99;
		msp.width *= GUIHelpers.defaultScale;
		msp.height *= GUIHelpers.defaultScale;
		msp.yPercent = 1;
		msp.x = 40*GUIHelpers.defaultScale;
		// The offset includes the sprite's full height plus a 30-unit scaled margin, measured from
		// the edge chosen by yPercent.
		msp.y = -(30*GUIHelpers.defaultScale + msp.heightTotal);

		assinaturaFennotro = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE,"assinatura_fennotro");
		assinaturaFennotro.drawLayer = 100;
		assinaturaFennotro.width *= GUIHelpers.defaultScale;
		assinaturaFennotro.height *= GUIHelpers.defaultScale;
		assinaturaFennotro.xPercent = 1;
		assinaturaFennotro.x = -(20*GUIHelpers.defaultScale + assinaturaFennotro.widthTotal);
		assinaturaFennotro.y = 15*GUIHelpers.defaultScale;
		//---
	}

	void HandleOnKeyUsed ()
	{
		UpdateKeyValue();
	}

	void HandleOnKeyInformationUpdated ()
	{
		// One-shot: later key changes reach this object only through OnKeyUsed.
		KeyController.OnKeyInformationUpdated -= HandleOnKeyInformationUpdated;
		UpdateKeyValue();
	}

	void UpdateKeyValue ()
	{
		// Skipped once RemoveScreen has nulled the text.
		if(keyText != null){
			keyText.x = btnKey.x + 4f * GUIHelpers.defaultScale;
			keyText.y = btnKey.y + 7f * GUIHelpers.defaultScale;
			keyText.text = KeyController.GetAvailableKeyCount().ToString();
		}
	}

	void KeyButtonClickHandler (GUIButton sender, object parameters)
	{
		var pop = new PopUpWindow();
		string text;
		bool addInviteButton = false;
		// A logged-in player sees how many friends unlock the next key plus an invite button;
		// anyone else sees only a connect message.
		if((FaceParseConnection.instance.loggedIn)){
			int count = KeyController.GetFriendsNeededToNextKey();
			// Picks the singular or plural glossary entry: a count of 1 uses "need_more_friends",
			// and 3 uses "need_more_friends2".
			var locString = (count ==1) ? "need_more_friends" : "need_more_friends2";
			text = string.Format(Glossary.Get(locString),count);
			// Blank lines pad the message; only this branch adds the invite button below it.
			text += "\n\n\n\n";

			addInviteButton = true;
		}
		else {
            text = Glossary.Get("fb_precisa_conectar");
		}

		pop.CreateWindow(text,1,GUIEnums.TextAlign.CENTER);

		if(addInviteButton){
			var btn = GUIManager.instance.AddButton(GUISheetsEnum.POP_UP_WINDOW_MAP_SCENE,Glossary.Get("key_invite_friends"));
			btn.AddCallback(HandleHandleGUIButtonCallbackpFunction,GUIEnums.CallbackType.CLICK);
			btn.scale = GUIHelpers.defaultScale * 1.4f;
			pop.AddButtonToContainer(btn);
		}

		pop.AddCloseButton();

	}

	void HandleHandleGUIButtonCallbackpFunction (GUIButton sender, object parameters)
	{
        // Sends a Facebook app request whose message and title come from the glossary; the other
        // arguments are null, 0 or empty.
        FB.AppRequest(Glossary.Get("fbrequest_nome_do_jogo"),null,null,null,0,string.Empty,Glossary.Get("fbrequest_titulo"),null);
	}
	/// <summary>
	/// Fires on every change after the first load.
	/// </summary>
	void HandleOnGiftsChanged ()
	{
		giftsNumber.text = GiftConnection.gifts.Count.ToString();
	}

	void HandleOnGiftsLoaded ()
	{
		// One-shot; later counts arrive through HandleOnGiftsChanged.
		GiftConnection.OnGiftsLoaded -= HandleOnGiftsLoaded;

		giftsNumber.text = GiftConnection.gifts.Count.ToString();
		// Bouncing starts only when at least one gift exists.
		if(GiftConnection.gifts.Count > 0){
			StartBouncingGiftButton();
		}

	}

	void StartBouncingGiftButton(){
		_bounceUpParams = new TweenParms();
		_bounceUpParams.Ease(EaseType.EaseOutQuad);
		// The target is the gift button's rest position from CreateScreen (livesBox.y plus 1.1 box
		// heights) raised by 15 scaled units.
		_bounceUpParams.Prop("y", livesBox.y + livesBox.height * 1.1f - 15 *GUIHelpers.defaultScale);
		// The full cycle is a 1.5 s pause, a 0.3 s rise, then a 1 s fall with a bounce ease,
		// repeated.
		_bounceUpParams.Delay(1.5f);
		_bounceUpParams.OnComplete(BounceDown);
		_bounceUpParams.OnUpdate(UpdateBounceText);
		
		_bounceDownParams = new TweenParms();
		_bounceDownParams.Ease(EaseType.EaseOutBounce);
		_bounceDownParams.Prop("y", livesBox.y + livesBox.height * 1.1f);
		_bounceDownParams.OnComplete(BounceUp);
		_bounceDownParams.OnUpdate(UpdateBounceText);
		
		BounceUp();
	}

	void BounceUp(){
		// The count is checked before each leg, so the loop ends at the next leg after gifts reach
		// zero, and the button stays wherever the last tween left it.
		if(GiftConnection.gifts.Count > 0){
			HOTween.To(btnGifts,0.3f,_bounceUpParams);
		}
	}
	
	void BounceDown(){
		if(GiftConnection.gifts.Count > 0){
			HOTween.To(btnGifts,1f,_bounceDownParams);
		}

	}

	void UpdateBounceText(){
		// Called on every tween update so the count text follows the moving button.
		giftsNumber.y = btnGifts.y + btnGifts.height *0.62f;
	}

	public void UpdateLivesText(){
		// Once the map is no longer the loaded scene, the tick stops driving this object.
		if(Application.loadedLevelName != "MapScene"){
			GameLivesManager.instance.TickBounceEvent -= UpdateLivesText;
			return;
		}
		// At or above the cap, the clock shows the "cheio" glossary text and the tick subscription
		// is dropped.
		if(GameLivesManager.instance.totalLives >= GameLivesManager.LIFE_CAP){
			GameLivesManager.instance.TickBounceEvent -= UpdateLivesText;

			livesTextStr = Glossary.Get("cheio");
		}
		else{
			// The default DateTime plus the remaining seconds formats as minutes and seconds: 125
			// s gives "02:05". Hours are dropped, so 3725 s also gives "02:05". A negative value
			// leaves "00:00".
			var dt = new System.DateTime();
			if(GameLivesManager.instance.lifeTimer != null){
				GameLivesManager.instance.lifeTimer = InsaneTimer.GetTimer("LifeTimer");
			}
			var remainingSeconds = GameLivesManager.instance.GetRemainingSeconds();
			if(remainingSeconds < 0){
				Debug.LogWarning("Life Counter remainingSeconds < 0!!!!!!");
			}
			else{
				dt = dt.AddSeconds(remainingSeconds);
			}
			livesTextStr = dt.ToString("mm:ss");
		}
		if(livesClock!=null){
			livesClock.text = livesTextStr;
		}
		if(livesText != null){
			livesText.text = GameLivesManager.instance.totalLives.ToString();
		}

	}

	void AddCoinsClick(GUIButton sender,object parameters = null){
			// Passes ChangedCoins so the coin screen can trigger a refresh of the counter.
			mainScene.OpenMoreCoinsScreen(ChangedCoins,true);
	}

	void GiftsClick(GUIButton sender,object parameters = null){
		mainScene.OpenGiftsScreen();
	}

	void LivesClick(GUIButton sender,object parameters = null){
		// With a cap of 5, the lifecap screen opens; any other cap shows a popup built from
		// "maximo_de_vidas".
		if(GameLivesManager.LIFE_CAP == 5){
			mainScene.OpenLifecapScreen(false);
		}
		else{
			if(lifeCappedPopWindow == null){
				lifeCappedPopWindow = new PopUpWindow();
			}
			WindowInfo.OpenIfPossible(()=>{
					lifeCappedPopWindow.CreateWindow(Glossary.Get("maximo_de_vidas"),1,GUIEnums.TextAlign.CENTER);
					lifeCappedPopWindow.AddCloseButton();
			},1);
		}
	}

	void StoreClick(GUIButton sender,object parameters = null){
			mainScene.OpenUpgradesScreen();
	}

	public void ChangedCoins() {
		int coins = GameCoinsManager.instance.GetTotalCoins();
		if(coinsValue != null){
			// Uses the same six-digit padding as CreateScreen.
			coinsValue.text = coins.ToString("000000");
		}
	}


	public void RemoveScreen() {
		// Every event handler is detached before the elements they update are removed.
		instance = null;
		KeyController.OnKeyInformationUpdated -= HandleOnKeyInformationUpdated;
		KeyController.OnKeyUsed -= HandleOnKeyUsed;
		GiftConnection.OnGiftsChanged -= HandleOnGiftsChanged;
		GiftConnection.OnGiftsLoaded -= HandleOnGiftsLoaded;

		GameCoinsManager.OnCoinChanged -= ChangedCoins;
		GameLivesManager.instance.TickBounceEvent -= UpdateLivesText;

		GUIManager.instance.RemoveSprite(coinsBox);
		coinsBox = null;
		GUIManager.instance.RemoveText(coinsValue);
		coinsValue = null;
		GUIManager.instance.RemoveButton(btnAddCoins);
		btnAddCoins = null;
		GUIManager.instance.RemoveSprite(livesBox);
		livesBox = null;
		GUIManager.instance.RemoveText(livesText);
		livesText = null;
		GUIManager.instance.RemoveText(livesClock);
		livesClock = null;
		GUIManager.instance.RemoveButton(btnAddLives);
		btnAddLives = null;
		GUIManager.instance.RemoveButton(btnGifts);
		btnGifts = null;
		GUIManager.instance.RemoveText(giftsNumber);
		giftsNumber = null;
		GUIManager.instance.RemoveButton(btnStore);
		btnStore = null;
		GUIManager.instance.RemoveButton(btnKey);
		btnKey = null;
		GUIManager.instance.RemoveText(keyText);
		keyText = null;
		GUIManager.instance.RemoveSprite(msp);
		msp = null;
		GUIManager.instance.RemoveSprite(assinaturaFennotro);
		assinaturaFennotro = null;
		// Only the reference is dropped; no window is closed here.
		lifeCappedPopWindow = null;
	}
	




}
