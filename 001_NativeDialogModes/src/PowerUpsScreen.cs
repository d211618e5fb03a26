/*
 * Builds and runs the pre-level screen where the player picks up to three power-ups, sees the
 * level number, coin total and mission, and starts the run. CreateGUI lays out every element
 * relative to a holder sprite centered in the screen width minus a scaled 314-unit strip. It
 * builds four PowerUpCard items, fills three active slots from the saved Stash list, and slides
 * the container in before the cards appear. The activePowerUps and btnRemovePowerUp arrays and
 * powerUpsSelected follow Stash.powerUps.items by index, so SelectPowerUp and RemovePowerUpClick
 * update the slots, the coins and the saved list together. Play either leaves through RemoveGUI's
 * exit animation or opens a lives purchase when no lives remain, and the mission button opens a
 * popup that disables this screen's control group until it closes.
 */
using UnityEngine;
using Holoville.HOTween;

public class PowerUpsScreen {
	private FacebookTabView facebookView;
	private BuyLivesScreen buyLivesScreen;
	private BuyLifecapScreen buyLifeCapScreen;

	private GUIContainer container, cardContainer;
	private GUITextObject levelNumberText, titleText, coinsText;
	private GUISprite powerUpsHolder, powerUpsListHolder;
	private GUISprite missionBox, missionIcon;
	private GUIButton btnBuyCoins, btnMission, btnPlay, btnMenu, missionOverlay, btnMissionClose;
	private GUITextObject missionBoxTitle, missionText;
	private GUIButton[] activePowerUps, btnRemovePowerUp;
	private PowerUpCard[] cards;
	/// <summary>
	/// Number of filled active slots, from 0 to 3. It is also the slot index that
	/// AddPowerUpButtonGUI fills next, so it must stay in step with the length of
	/// Stash.powerUps.items.
	/// </summary>
	private int powerUpsSelected;
	/// <summary>
	/// Right edge of the area used for horizontal centering: the screen width minus 314 scaled
	/// units. For example, at width 1280 and scale 1 it is 966, so the holder centers on 483 rather
	/// than 640.
	/// </summary>
	private float screenMaxX;

	public BuyCoinsScreen buyCoinsScreen { get; private set; }
	/// <summary>
	/// Mission type and value kept from CreateGUI. They choose the mission button sprite and the
	/// popup text, and StartGame passes them to the objective screen.
	/// </summary>
	private ObjectiveEnum actualMission;
	private int missionValue;
	private GUISprite missionTextSprite;
	private bool clickPlay;

	/// <summary>
	/// Creates the coin shop once, with its sheets, so every OpenBuyCoins call reuses the same
	/// instance.
	/// </summary>
	public PowerUpsScreen() {
		this.buyCoinsScreen = new BuyCoinsScreen( GUISheetsEnum.FENNOTRO_KIDS_36_GAME_LAYER3, GUISheetsEnum.INGAMEINTERFACE_LAYER3, GUISheetsEnum.INGAMEINTERFACE_LAYER3_MASKED, GUISheetsEnum.FENNOTRO_KIDS_22_GAME_LAYER3, GUISheetsEnum.FENNOTRO_KIDS_36_GAME_LAYER3_MASKED);
	}

	/// <summary>
	/// Must run before any of this screen's handlers, since they all read the fields set here.
	/// mValue is formatted into the popup text for coin and time missions.
	/// </summary>
	public void CreateGUI(ObjectiveEnum mission, int mValue) {
		screenMaxX = Screen.width - 314f * GUIHelpers.defaultScale;
		actualMission = mission;
		missionValue = mValue;
		container = GUIManager.instance.AddContainer("PowerUpsScreen", new GUIValues(0f, 0f, -1f, 0f));
		GUISheetsEnum powerUpsIndexSheet = GUISheetsEnum.GAME_POWERUPSCREEN;
		powerUpsHolder = GUIManager.instance.AddSprite(powerUpsIndexSheet, "power_up_holder");
		powerUpsHolder.scale = GUIHelpers.instance.innerScale * 0.9f;
		// Centers the holder inside screenMaxX: x = 966/2 - width/2, so a 600-wide holder starts
		// at 183.
		powerUpsHolder.x = screenMaxX / 2 - powerUpsHolder.width / 2;
		powerUpsHolder.y = Screen.height * .17f;

		// Format "00" pads the level number, so 7 becomes "07". The trailing space is part of
		// textWidth, which the next lines use to center the label.
		levelNumberText = GUIManager.instance.AddText( GUISheetsEnum.FENNOTRO_KIDS_70_GAME, Glossary.Get("fase") + " " + LevelManager.levelNumber.ToString("00") + " ", new GUIValues(0f,0f,0f,0f));
		levelNumberText.fontScale = GUIHelpers.instance.innerScale;
		levelNumberText.x = (screenMaxX / 2) - (levelNumberText.textWidth / 2);
		levelNumberText.y = Screen.height * 0.05f;

		titleText = GUIManager.instance.AddText( GUISheetsEnum.FENNOTRO_KIDS_36_GAME, Glossary.Get("escolha_pup"), new GUIValues(0f, 0f, 0f, 0f));
		titleText.fontScale = GUIHelpers.instance.innerScale * 0.9f;
		titleText.x = powerUpsHolder.x + powerUpsHolder.width * 0.42f;
		titleText.y = powerUpsHolder.y + powerUpsHolder.height * 0.05f;

		// Format "000000" pads the total to six digits, so 1234 shows as "001234". UpdateCoins
		// uses the same format.
		string coinsStr = GameCoinsManager.instance.GetTotalCoins().ToString("000000");
		this.coinsText = GUIManager.instance.AddText( GUISheetsEnum.FENNOTRO_24_GAME, coinsStr, new GUIValues(0f, 0f, 0f, 0f));
		this.coinsText.fontScale = GUIHelpers.instance.innerScale;
		// 228/255 is about 0.894 green with no blue, which gives a gold-yellow tint.
		this.coinsText.tint = new Color(1f, 228 / 255f, 0f);
		this.coinsText.x = powerUpsHolder.x + powerUpsHolder.width * 0.1f;
		this.coinsText.y = powerUpsHolder.y + powerUpsHolder.height * 0.06f;

		btnBuyCoins = GUIManager.instance.AddButton( GUISheetsEnum.GAME_POWERUPSCREEN, "buy_coins");
		btnBuyCoins.drawLayer = 1;
		btnBuyCoins.scale = GUIHelpers.instance.innerScale * 0.9f;
		btnBuyCoins.x = this.powerUpsHolder.x + this.powerUpsHolder.width * .34f;
		btnBuyCoins.y = this.powerUpsHolder.y + this.powerUpsHolder.height * .19f;
		btnBuyCoins.controlGroup = GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN;
		btnBuyCoins.AddCallback( OpenBuyCoins, GUIEnums.CallbackType.CLICK );

		powerUpsListHolder = GUIManager.instance.AddSprite(	powerUpsIndexSheet, "power_up_items_holder");
		powerUpsListHolder.scale = GUIHelpers.instance.innerScale * 0.9f;
		powerUpsListHolder.x = powerUpsHolder.x + powerUpsHolder.width * .02f;
		powerUpsListHolder.y = powerUpsHolder.y + powerUpsHolder.height + Screen.height * 0.04f;

		// Cards are placed at x offsets relative to this container, whose origin sits 1% of the
		// list width inside the list holder.
		cardContainer = GUIManager.instance.AddContainer("PowerUpsContainer",
				new GUIValues(0f, powerUpsListHolder.x + powerUpsListHolder.width * 0.01f, 0f, powerUpsListHolder.y)
				);

		// The order of this array sets the left-to-right order of the cards.
		PowerUpsEnum[] powers = new PowerUpsEnum[] {
				PowerUpsEnum.BulletTime,
				PowerUpsEnum.Magnet,
				PowerUpsEnum.Skate,
				PowerUpsEnum.Headstart
		};
		cards = new PowerUpCard[powers.Length];
		float cardX = 0f;
		int i;
		for(i = 0 ; i < cards.Length ; i++) {
			cards[i] = new PowerUpCard();
			cards[i].CreateGUI(this, powers[i], cardX, powerUpsListHolder.height * 0.07f, powerUpsListHolder.width);
			cards[i].AddCardToContainer(cardContainer);
			// Each card steps 24% of the list width. With a width of 1000 the cards sit at 0, 240,
			// 480 and 720.
			cardX += powerUpsListHolder.width	* 0.24f;
		}

		string missionButtonSprite = string.Empty;

		// An objective outside these three cases leaves the sprite name empty for btnMission.
		switch(actualMission) {
				case ObjectiveEnum.COLLECT_COINS:
 					missionButtonSprite = "mission_coins_btn";
					break;
				case ObjectiveEnum.FINISH_LINE:
					missionButtonSprite = "mission_distance_btn";
					break;
				case ObjectiveEnum.TIME:
					missionButtonSprite = "mission_clock_btn";
					break;
			}

		btnMenu = GUIManager.instance.AddButton(powerUpsIndexSheet, "return_mainmenu_btn");
		btnMenu.scale = GUIHelpers.instance.innerScale * 0.9f;
		btnMenu.x = powerUpsListHolder.x;
		btnMenu.y = powerUpsListHolder.y + powerUpsListHolder.height + Screen.height * 0.02f;
		btnMenu.controlGroup = GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN;
		btnMenu.AddCallback(OnMenuClick, GUIEnums.CallbackType.CLICK);

		btnMission = GUIManager.instance.AddButton(powerUpsIndexSheet, missionButtonSprite);
		btnMission.scale = GUIHelpers.instance.innerScale * 0.9f;
		btnMission.x = powerUpsListHolder.x + powerUpsListHolder.width * .2f;
		// Centers the mission button on the menu button's midline: y = menuY + menuHeight/2 -
		// ownHeight/2.
		btnMission.y = btnMenu.y + btnMenu.height / 2 - btnMission.height / 2;
		btnMission.controlGroup = GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN;
		btnMission.AddCallback( OpenMissionPopUp, GUIEnums.CallbackType.CLICK );

		// The sprite name comes from Glossary, so the localized label is an image drawn over
		// btnMission at drawLayer 1.
		missionTextSprite = GUIManager.instance.AddSprite(powerUpsIndexSheet, Glossary.Get("powerUpScreen_mission_button") , new GUIValues(0f,(float)Screen.width,0f,0.0f));
		missionTextSprite.drawLayer = 1;
		missionTextSprite.scale = GUIHelpers.instance.innerScale*.9f;
		missionTextSprite.x = btnMission.x;
		missionTextSprite.y = btnMission.y;

		btnPlay = GUIManager.instance.AddButton( powerUpsIndexSheet, Glossary.Get("powerUpScreen_play_button"));
		btnPlay.scale = GUIHelpers.instance.innerScale * 0.9f;
		// Right-aligns Play inside the list holder, with its right edge 3% of its own width short
		// of the holder's right edge.
		btnPlay.x = powerUpsListHolder.x + powerUpsListHolder.width - btnPlay.width * 1.03f;
		btnPlay.y = btnMenu.y + btnMenu.height / 2 - btnPlay.height / 2;
		btnPlay.controlGroup = GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN;
		btnPlay.AddCallback( ButtonOkClick, GUIEnums.CallbackType.CLICK );

		GUIHelpers.instance.AddClickFeedbackToButton( btnPlay, EnumSounds.CLICKIN_RELEASE_GAME );
		GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[]{btnBuyCoins, btnMenu, btnMission}, EnumSounds.CLICKIN_RELEASE_GAME);

		this.container.AddChild(this.powerUpsHolder, false);
		this.container.AddChild( this.levelNumberText, false );
		this.container.AddChild( this.titleText, false );
		this.container.AddChild( this.coinsText, false );
		this.container.AddChild( this.btnBuyCoins, false );
		this.container.AddChild( this.powerUpsListHolder, false );
		this.container.AddChild( this.btnMenu, false );
		this.container.AddChild( this.btnMission, false );
		this.container.AddChild( this.missionTextSprite, false );
		this.container.AddChild( this.btnPlay, false );

		// GUI animation
		HOTween.To( this.container, 0.4f, new TweenParms().Prop("yPercent", 0).Ease(EaseType.EaseOutBack).OnComplete( OpenCards ));

		// The slots are added to the same container as the other elements, so they share its
		// slide-in and slide-out.
		this.CreateActivePowerUps();
		FacebookTabView.InitializeParams fbParams = new FacebookTabView.InitializeParams(){
				layout = GUISheetsEnum.FACEBOOKLAYOUTINGAME,
				facebookFaces = GUISheetsEnum.FACEBOOKFACESINGAME ,
				layout_layer2 = GUISheetsEnum.FACEBOOKLAYOUT_LAYER2,
				scoreFont = GUISheetsEnum.FACEBOOK_FENNOTRO_KIDS_22_GAME_SCOREFONT,
				font = GUISheetsEnum.FACEBOOK_FENNOTRO_KIDS_22_GAME_FONT,
				font_layer2 = GUISheetsEnum.FACEBOOK_FENNOTRO_KIDS_22_GAME_HEADERFONT,
				layout_layer3 = GUISheetsEnum.FACEBOOKLAYOUT_LAYER3
		};
		// The Facebook tab is created last. RemoveGUI and OnMenuClick both destroy it.
		this.facebookView = new FacebookTabView();
		this.facebookView.Initialize(fbParams);
		this.facebookView.Create();
	}

	/// <summary>
	/// Runs as the OnComplete of the slide-in, so cards show only after the container lands. Each
	/// card is staggered 0.05s, giving delays of 0, 0.05, 0.10 and 0.15 for the four cards.
	/// </summary>
	private void OpenCards()
	{
		for(int i = 0 ; i < cards.Length ; i++)
		{
			cards[i].ShowCard(0.05f * i);
		}
	}


	/// <summary>
	/// Tears the screen down at once through RemoveGUICompleted, skipping RemoveGUI's tween, and
	/// then clears the rest of the game before switching to the map scene.
	/// </summary>
	private void OnMenuClick(GUIButton sender, object parameters) {
		this.facebookView.Destroy();
		RemoveGUICompleted();
		GameController.instance.RemoveAll();
		GUIManager.instance.ClearGUI();
		ChunksController.instance.DestroyAllChunks();
		SceneChanger.instance.ChangeScene(Scenes.Map, true);
		PersistentSoundPlayer.instance.StopGameSound();
	}

	/// <summary>
	/// Creates three Empty placeholders first, then replaces them in saved order. This keeps slot i
	/// matching Stash.powerUps.items[i], and each AddPowerUpButtonGUI call raises powerUpsSelected
	/// by one.
	/// </summary>
	private void CreateActivePowerUps() {
		this.activePowerUps = new GUIButton[3];
		this.btnRemovePowerUp = new GUIButton[3];
		for(int i = 0; i < 3; ++i) {
			this.activePowerUps[i] = this.CreatePowerUpIcon(PowerUpsEnum.Empty, i);
			this.container.AddChild( this.activePowerUps[i], false );
		}

		foreach(PowerUpsEnum power in Stash.powerUps.items) {
			this.AddPowerUpButtonGUI(power);
		}
	}

	/// <summary>
	/// Detaches the click callbacks first so the buttons stop reacting during the exit. Cards leave
	/// with the same 0.05s stagger as OpenCards. The container tween is delayed 0.05 × cards.Length
	/// (0.2s for four cards) so it starts after the last card, and its OnComplete frees everything.
	/// </summary>
	private void  RemoveGUI() {
		this.facebookView.Destroy();
		this.btnBuyCoins.RemoveCallback( GUIEnums.CallbackType.CLICK );
		this.btnMenu.RemoveCallback( GUIEnums.CallbackType.CLICK );
		this.btnMission.RemoveCallback( GUIEnums.CallbackType.CLICK );
		this.btnPlay.RemoveCallback( GUIEnums.CallbackType.CLICK );

		GUIHelpers.instance.RemoveClickFeedbackFromButton( new GUIButton[] {btnBuyCoins, btnMenu, btnMission, btnPlay} );

		for(int i = 0 ; i < cards.Length ; i++)
		{
			cards[i].RemoveGUI(0.05f * i );
		}

		HOTween.To( this.container, 0.4f, new TweenParms().Prop("yPercent", -1).Ease(EaseType.EaseOutBack).Delay(0.05f * this.cards.Length).OnComplete( RemoveGUICompleted ) );
	}

	/// <summary>
	/// Removes every element from GUIManager and nulls its reference. A btnRemovePowerUp entry is
	/// null for an empty slot, which is why it is checked while the icons are removed
	/// unconditionally.
	/// </summary>
	private void RemoveGUICompleted() {
		GUIManager.instance.RemoveText( this.levelNumberText );
		this.levelNumberText = null;

		GUIManager.instance.RemoveText( this.titleText );
		this.titleText = null;

		GUIManager.instance.RemoveSprite( this.powerUpsHolder );
		this.powerUpsHolder = null;

		GUIManager.instance.RemoveText( this.coinsText );
		this.coinsText = null;

		GUIManager.instance.RemoveButton( this.btnBuyCoins );
		this.btnBuyCoins = null;

		for(int i = 0; i < this.activePowerUps.Length; ++i) {
			GUIManager.instance.RemoveButton( this.activePowerUps[i] );
			this.activePowerUps[i] = null;
			if ( this.btnRemovePowerUp[i] != null ) {
				GUIManager.instance.RemoveButton( this.btnRemovePowerUp[i] );
				this.btnRemovePowerUp[i] = null;
			}
		}
		this.activePowerUps = null;
		this.btnRemovePowerUp = null;

		// Removing Card container
		GUIManager.instance.RemoveContainer( this.cardContainer );
		this.cardContainer = null;

		for(int i = 0 ; i < cards.Length ; i ++)
		{
			cards[i] = null;
		}
		cards = null;

		GUIManager.instance.RemoveSprite( this.powerUpsListHolder );
		this.powerUpsListHolder = null;

		GUIManager.instance.RemoveButton( this.btnMission );
		this.btnMission = null;

		GUIManager.instance.RemoveSprite( missionTextSprite );
		this.missionTextSprite = null;

		GUIManager.instance.RemoveButton( this.btnPlay );
		this.btnPlay = null;

		GUIManager.instance.RemoveButton( this.btnMenu );
		this.btnMenu = null;
	}

	/// <summary>
	/// Public way to open the coin shop without a button; it passes null for the sender and
	/// parameters.
	/// </summary>
	public void NotEnoughtCoins() {
		this.OpenBuyCoins(null, null);
	}

	/// <summary>
	/// Every popup here goes through OpenIfPossible with 2, and CloseMissionPopUp releases the
	/// mission popup with RegisterWindowClose(2). UpdateCoins is passed so the coin label refreshes
	/// after a purchase.
	/// </summary>
	private void OpenBuyCoins(GUIButton sender, object parameters = null) {
		WindowInfo.OpenIfPossible(delegate() {
			this.buyCoinsScreen.CreateScreen( UpdateCoins, false );
		}, 2);
	}

	private void UpdateCoins() {
		this.coinsText.text = GameCoinsManager.instance.GetTotalCoins().ToString("000000");
	}

	private PopUpWindow noPowerUpsOnTutorial = null;
	/// <summary>
	/// Shows a localized popup with a close button, kept in a field for reference.
	/// </summary>
	public void NoPowerUpsOnTutorial() {
		this.noPowerUpsOnTutorial = new PopUpWindow();
		this.noPowerUpsOnTutorial.CreateWindow( Glossary.Get("powerups_no_tutorial"), 2, GUIEnums.TextAlign.LEFT);
		this.noPowerUpsOnTutorial.AddCloseButton(null);
	}

	/// <summary>
	/// With at least one life the run starts. With zero or fewer lives the buy-lives screen opens,
	/// and closing it triggers OnCloseBuyLivesScreen.
	/// </summary>
	public void ButtonOkClick(GUIButton sender, object parameters = null) {
		if(GameLivesManager.instance.totalLives > 0) {
			this.StartGame();
		}else {
			WindowInfo.OpenIfPossible(delegate() {
				this.buyLivesScreen = new BuyLivesScreen();
				this.buyLivesScreen.CreateScreen(GUISheetsEnum.INGAMEINTERFACE_LAYER3, GUISheetsEnum.FENNOTRO_KIDS_36_GAME_LAYER3, GUISheetsEnum.FENNOTRO_KIDS_22_GAME_LAYER3, true);
				this.buyLivesScreen.OnCloseWindow += OnCloseBuyLivesScreen;
			}, 2);
		}
	}

	/// <summary>
	/// After the lives screen closes, offers the life-cap screen only when LIFE_CAP equals 5. Both
	/// login branches run the same check.
	/// </summary>
	private void OnCloseBuyLivesScreen() {
		if(FaceParseConnection.instance.loggedIn) {
			if (GameLivesManager.LIFE_CAP == 5) {
				this.buyLifeCapScreen = new BuyLifecapScreen();
				this.buyLifeCapScreen.CreateScreen(GUISheetsEnum.INGAMEINTERFACE_LAYER3, GUISheetsEnum.FENNOTRO_KIDS_36_GAME_LAYER3, GUISheetsEnum.FENNOTRO_KIDS_22_GAME_LAYER3, false);
			}
		}else {
			if (GameLivesManager.LIFE_CAP == 5) {
				this.buyLifeCapScreen = new BuyLifecapScreen();
				this.buyLifeCapScreen.CreateScreen(GUISheetsEnum.INGAMEINTERFACE_LAYER3, GUISheetsEnum.FENNOTRO_KIDS_36_GAME_LAYER3, GUISheetsEnum.FENNOTRO_KIDS_22_GAME_LAYER3, false);
			}
		}
	}

	/// <summary>
	/// Hands the chosen list to PowerUpsController before any teardown. RemoveGUI only starts the
	/// exit animation, so the objective screen is shown without waiting for RemoveGUICompleted.
	/// </summary>
	private void StartGame() {
		PowerUpsController.instance.SetPowerUps(Stash.powerUps.items);

		GameMusicController.instance.StartGameMusic();

		RemoveGUI();
		GameController.instance.ShowObjectiveScreen(actualMission, missionValue);
	}

	private void OpenMissionPopUp(GUIButton sender, object parameters = null) {
		WindowInfo.OpenIfPossible(delegate() {
			_OpenMissionPopUp();
		}, 2);
	}

	/// <summary>
	/// Disables this screen's control group so its buttons ignore input while the popup is open.
	/// CloseMissionPopUpCompleted enables it again.
	/// </summary>
	private void _OpenMissionPopUp() {
		GUIManager.instance.SetControlGroupState( GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, false );
		string missionSprite = string.Empty;
		string missionDescription = string.Empty;
		switch(actualMission) {
			case ObjectiveEnum.COLLECT_COINS:
				missionSprite = "coins_mission";
				missionDescription = string.Format(Glossary.Get("missao_moedas") ,missionValue);
				break;
			case ObjectiveEnum.FINISH_LINE:
				missionSprite = "distance_mission";
				missionDescription = Glossary.Get("missao_distancia");
				break;
			case ObjectiveEnum.TIME:
				missionSprite = "time_mission";
				missionDescription = string.Format(Glossary.Get("missao_tempo"), missionValue );
				break;
		}

		this.missionOverlay = GUIManager.instance.AddButton( GUISheetsEnum.INGAMEINTERFACE_LAYER3, "black_overlay", new GUIValues(0f, 0f, 0f, 0f), new GUIValues(1f, 0f, 1f, 0f));
		this.missionOverlay.normalState.ShrinkUV(1);
		this.missionOverlay.AddCallback(delegate(GUIButton sender, object parameters) { }, GUIEnums.CallbackType.CLICK);

		this.missionBox = GUIManager.instance.AddSprite( GUISheetsEnum.INGAMEINTERFACE_LAYER3, "box_missao", new GUIValues(0f, (float)Screen.width, 0f, 0f));
		// Every popup part starts at scale 0 and grows through the tweens below.
		this.missionBox.scale = 0f;
		this.missionBox.drawLayer = 1;

		this.missionBoxTitle = GUIManager.instance.AddText(GUISheetsEnum.FACEBOOK_FENNOTRO_KIDS_22_GAME_FONT, Glossary.Get("objetivo"), new GUIValues(0f, (float)Screen.width, 0f, 0f));
		this.missionBoxTitle.fontScale = 0f;

		this.missionIcon = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER3, missionSprite, new GUIValues(0f, (float)Screen.width, 0f, 0f));
		this.missionIcon.scale = 0;
		this.missionIcon.drawLayer = 2;

		this.missionText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_22_GAME_LAYER3, missionDescription, new GUIValues(0f, 0f, 0f, 0f), 0f, new GUIValues(0f, 0f, 0f, 0f));

		this.btnMissionClose = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER3, "continue_esc_btn", new GUIValues(0f, (float)Screen.width, 0f, 0f));
		this.btnMissionClose.scale = 0f;
		this.btnMissionClose.drawLayer = 2;
		this.btnMissionClose.AddCallback( CloseMissionPopUp, GUIEnums.CallbackType.CLICK);
		GUIHelpers.instance.AddClickFeedbackToButton(this.btnMissionClose, EnumSounds.CLICKIN_RELEASE_GAME);

		// Animation
		float duration = 0.2f;
		// One TweenParms is shared by all five tweens. OnUpdate re-lays out the popup each frame
		// because the widths change with scale. NewProp swaps the property to fontScale for the
		// text objects while keeping the ease and OnUpdate. The title grows to 1.5 × innerScale,
		// and its OnComplete does a final layout pass.
		TweenParms parms = new TweenParms();
		parms.Prop("scale", GUIHelpers.instance.innerScale);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnUpdate(UpdateMissionPopUpPosition);

		HOTween.To( this.missionBox, duration, parms );
		HOTween.To( this.btnMissionClose, duration, parms );
		HOTween.To( this.missionIcon, duration, parms );
		HOTween.To( this.missionText, duration, parms.NewProp("fontScale", GUIHelpers.instance.innerScale) );
		HOTween.To( this.missionBoxTitle, duration, parms.NewProp("fontScale", GUIHelpers.instance.innerScale * 1.5f).OnComplete( UpdateMissionPopUpPosition ) );

		SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN_GAME, true).Play();
	}

	/// <summary>
	/// Recomputes the layout from the current sizes, centering the box in screenMaxX horizontally
	/// and in the screen height vertically.
	/// </summary>
	private void UpdateMissionPopUpPosition() {
		this.missionBox.x = screenMaxX / 2 - this.missionBox.width / 2;
		this.missionBox.y = Screen.height / 2 - this.missionBox.height / 2;

		this.missionBoxTitle.x = this.missionBox.x + this.missionBox.width * .02f;
		this.missionBoxTitle.y = this.missionBox.y + this.missionBox.height * .065f;

		this.missionIcon.x = this.missionBox.x + this.missionBox.width * .08f;
		this.missionIcon.y = this.missionBox.y + this.missionBox.height * .55f - this.missionIcon.height / 2;

		this.missionText.x = this.missionBox.x + this.missionBox.width * 0.36f;
		this.missionText.y = this.missionBox.y + this.missionBox.height * 0.45f;
		// The text field starts at 36% of the box width and spans 63%, so it ends at 99% of the
		// box.
		this.missionText.fieldDimensions = new GUIValues(0, this.missionBox.width * 0.63f, 0, this.missionBox.height * 0.50f);

		// The close button overhangs the box's top-right corner: 35% of its width sticks out past
		// the right edge and 40% of its height sits above the top.
		this.btnMissionClose.x = this.missionBox.x + this.missionBox.width - this.btnMissionClose.width * 0.65f;
		this.btnMissionClose.y = this.missionBox.y - this.btnMissionClose.height * 0.4f;
	}

	/// <summary>
	/// Removes the callback first so further clicks during the shrink do not run this handler
	/// again. RegisterWindowClose(2) matches the 2 used in OpenMissionPopUp, and the shared parms
	/// shrink each part to 0.
	/// </summary>
	private void CloseMissionPopUp(GUIButton sender, object parameters = null) {
		GUIHelpers.instance.RemoveClickFeedbackFromButton(this.btnMissionClose);
		this.btnMissionClose.RemoveCallback( GUIEnums.CallbackType.CLICK );
		WindowInfo.RegisterWindowClose(2);
		// Animation
		float duration = 0.2f;
		TweenParms parms = new TweenParms();
		parms.Prop("scale", 0);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnUpdate(UpdateMissionPopUpPosition);

		HOTween.To( this.missionBox, duration, parms );
		HOTween.To( this.btnMissionClose, duration, parms );
		HOTween.To( this.missionIcon, duration, parms );
		HOTween.To( this.missionText, duration, parms.NewProp("fontScale", 0) );
		HOTween.To( this.missionBoxTitle, duration, parms.NewProp("fontScale", 0).OnComplete( CloseMissionPopUpCompleted ) );
	}

	/// <summary>
	/// Runs after the shrink tween. It frees each popup element and re-enables the control group
	/// last, so the screen's buttons respond only once the popup is gone.
	/// </summary>
	private void CloseMissionPopUpCompleted() {
		GUIManager.instance.RemoveButton(missionOverlay);
		missionOverlay = null;

		GUIManager.instance.RemoveSprite( this.missionBox );
		this.missionBox = null;

		GUIManager.instance.RemoveText( this.missionBoxTitle );
		this.missionBoxTitle = null;

		GUIManager.instance.RemoveSprite(this.missionIcon);
		this.missionIcon = null;

		GUIManager.instance.RemoveText( this.missionText );
		this.missionText = null;

		GUIManager.instance.RemoveButton(this.btnMissionClose);
		this.btnMissionClose = null;

		GUIManager.instance.SetControlGroupState( GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, true );
	}

	/// <summary>
	/// Returns before charging coins when all three slots are full or the power-up is already
	/// chosen. The slot is filled before the list append, so the new item's list index equals the
	/// slot index AddPowerUpButtonGUI used.
	/// </summary>
	public void SelectPowerUp(PowerUpsEnum power, int price) {
		if(this.powerUpsSelected == 3 || Stash.powerUps.items.IndexOf(power) != -1) { return; }
		SoundManager.instance.CreateSound(EnumSounds.BUY_GAME, true).Play();
		GameCoinsManager.instance.RemoveCoins(price);
		AddPowerUpButtonGUI( power );
		Stash.powerUps.items.Add(power);
		Stash.powerUps.Save();

		this.UpdateCoins();
	}

	/// <summary>
	/// Replaces the placeholder at slot powerUpsSelected with the real icon and adds a remove badge
	/// at 70% of the icon's width and 20% of its height. Both the icon and the badge route clicks
	/// to RemovePowerUpClick.
	/// </summary>
	private void AddPowerUpButtonGUI(PowerUpsEnum power) {
		this.container.RemoveChild( this.activePowerUps[this.powerUpsSelected] );
		GUIManager.instance.RemoveButton( this.activePowerUps[this.powerUpsSelected] );
		this.activePowerUps[this.powerUpsSelected] = this.CreatePowerUpIcon(power, this.powerUpsSelected);
		this.container.AddChild( this.activePowerUps[this.powerUpsSelected], false );

		this.btnRemovePowerUp[this.powerUpsSelected] = GUIManager.instance.AddButton( GUISheetsEnum.GAME_POWERUPSCREEN, "remove_power_up", new GUIValues(1f, 0f, 1f, 0f));
		this.btnRemovePowerUp[this.powerUpsSelected].scale = GUIHelpers.instance.innerScale * 0.9f;
		this.btnRemovePowerUp[this.powerUpsSelected].y = this.activePowerUps[this.powerUpsSelected].y + this.activePowerUps[this.powerUpsSelected].height * .2f;
		this.btnRemovePowerUp[this.powerUpsSelected].x = this.activePowerUps[this.powerUpsSelected].x + this.activePowerUps[this.powerUpsSelected].width * .7f;
		this.btnRemovePowerUp[this.powerUpsSelected].yPercent = 0;
		this.btnRemovePowerUp[this.powerUpsSelected].xPercent = 0;
		this.btnRemovePowerUp[this.powerUpsSelected].controlGroup = GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN;
		this.btnRemovePowerUp[this.powerUpsSelected].drawLayer = 2;
		this.btnRemovePowerUp[this.powerUpsSelected].AddCallback( this.RemovePowerUpClick, GUIEnums.CallbackType.CLICK);
		this.container.AddChild( this.btnRemovePowerUp[this.powerUpsSelected], false );

		this.powerUpsSelected++;
	}

	/// <summary>
	/// Both the badge and the icon carry this callback, so the slot is looked up first among the
	/// remove buttons and then among the icons.
	/// </summary>
	private void RemovePowerUpClick(GUIButton sender, object parameters=null) {
		int indexToRemove = -1;
		for(int i = 0; i < this.btnRemovePowerUp.Length; ++i)
			if(this.btnRemovePowerUp[i] == sender) {
				indexToRemove = i;
				break;
			}
		if(indexToRemove == -1)
			for(int i = 0; i < this.activePowerUps.Length; ++i)
				if(this.activePowerUps[i] == sender) {
					indexToRemove = i;
					break;
				}
		this.container.RemoveChild( this.activePowerUps[indexToRemove] );
		this.container.RemoveChild( this.btnRemovePowerUp[indexToRemove] );
		GUIManager.instance.RemoveButton( this.activePowerUps[indexToRemove] );
		this.activePowerUps[indexToRemove] = null;
		GUIManager.instance.RemoveButton( this.btnRemovePowerUp[indexToRemove] );
		this.btnRemovePowerUp[indexToRemove] = null;
		// Shifts later slots left by 0.33 of the holder width, the same step CreatePowerUpIcon
		// uses. Removing slot 0 from three filled slots moves slots 1 and 2 to positions 0 and 1,
		// and the last slot is then refilled with an Empty placeholder.
		for(int i = indexToRemove+1; i < this.activePowerUps.Length; ++i) {
			this.activePowerUps[i].x -= this.powerUpsHolder.width * .33f;
			this.activePowerUps[i-1] = this.activePowerUps[i];
			if(this.btnRemovePowerUp[i] != null) {
				this.btnRemovePowerUp[i].x -= this.powerUpsHolder.width * .33f;
				this.btnRemovePowerUp[i-1] = this.btnRemovePowerUp[i];
				this.btnRemovePowerUp[i] = null;
			}
		}
		this.activePowerUps[this.activePowerUps.Length-1] = this.CreatePowerUpIcon(PowerUpsEnum.Empty, this.activePowerUps.Length-1);
		this.container.AddChild( this.activePowerUps[this.activePowerUps.Length-1], false );
		// The refund reads the cost of the item at the same index before RemoveAt drops it, which
		// relies on slot order matching list order.
		GameCoinsManager.instance.AddCoins( PowerUpsLevelValues.Cost[Stash.powerUps.items[indexToRemove]] );

		Stash.powerUps.items.RemoveAt(indexToRemove);
		Stash.powerUps.Save();

		this.powerUpsSelected--;

		this.UpdateCoins();
	}

	/// <summary>
	/// Maps each power-up to its slot sprite, with Empty and any other value falling back to
	/// "slot_powerup". For a holder 600 wide, slots sit at 42, 240 and 438 past the holder's x.
	/// Only non-Empty icons get the remove callback.
	/// </summary>
	private GUIButton CreatePowerUpIcon( PowerUpsEnum type , int positionIndex) {
		GUIButton icon;
		string spriteName = string.Empty;
		switch(type) {
			case PowerUpsEnum.BulletTime:
				spriteName = "slot_bulletime";
				break;
			case PowerUpsEnum.DoubleJump:
				spriteName = "slot_puloduplo";
				break;
			case PowerUpsEnum.Headstart:
				spriteName = "slot_headstart";
				break;
			case PowerUpsEnum.Magnet:
				spriteName = "slot_magnetismo";
				break;
			case PowerUpsEnum.Skate:
				spriteName = "slot_imortalidade";
				break;
			default:
				spriteName = "slot_powerup";
				break;
		}

		icon = GUIManager.instance.AddButton( GUISheetsEnum.GAME_POWERUPSCREEN,  spriteName , new GUIValues(1f, 0f, 1f, 0f));
		icon.scale = GUIHelpers.instance.innerScale * 0.9f;
		icon.y = this.powerUpsHolder.y + this.powerUpsHolder.height * .25f;
		icon.x = this.powerUpsHolder.x + this.powerUpsHolder.width * .07f + this.powerUpsHolder.width * .33f * positionIndex;
		icon.xPercent = 0;
		icon.yPercent = 0;
		icon.drawLayer = 1;
		if(type != PowerUpsEnum.Empty) {
			icon.AddCallback( this.RemovePowerUpClick, GUIEnums.CallbackType.CLICK);
		}
		return icon;
	}
}
