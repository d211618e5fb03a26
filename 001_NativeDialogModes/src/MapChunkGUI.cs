/*
 * Builds one horizontal slice of a level map inside a shared scroll container: stage buttons with
 * earned stars, gift buttons every fifth level, locked world gates and friend portraits, all
 * placed from a MapChunkInfo layout and the saved progress. CreateGUI must run first; it reads
 * progress, fills the per-element lists and subscribes DestroyGUI to scene changes. The click
 * handlers then act on that stored progress and layout. DestroyGUI clears isOpen before anything
 * else, so a late friends-loaded callback adds nothing once the chunk is gone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class MapChunkGUI{

	private MapChunkInfo chunkInfo;
	private int chunkIndex;
	/// <summary>
	/// Filled in the same order as chunkInfo's arrays, so a button's position in this list is also
	/// its index into levelNumber; ButtonLevelClick depends on that.
	/// </summary>
	private List<GUIButton> chunkButtons;
	private List<GUIButton> giftButtons;
	private List<GUISprite[]> starSprites;
	private List<GUIButton> gatesButtons;
	private List<FacebookFriendsProgressPortrait> friendsButtons;
	private GUIScrollObject scrollContainer;
	/// <summary>
	/// One flag per gift, indexed by levelNumber / 5 - 1, read from and written back to saved
	/// preferences.
	/// </summary>
	private bool[] grabbedGifts;
	
	/// <summary>
	/// Reused as scratch space by CreateGUI and AddFacebookFriendsProgress; each loop pass
	/// overwrites both coordinates.
	/// </summary>
	private Vector2 _buttonPosition;
	
	private int unlockedLevel;
	private int unlockedWorld;

	private bool isOpen;
	private int giftCount;

	public MapChunkGUI() {
	}
	
	/// <summary>
	/// Returns a scroll x offset for the stage the player is on, or 0 if that stage isn't in this
	/// chunk. Chunks sit side by side 1024 scaled units apart, so chunk 2 at innerScale 1 starts at
	/// x = 2048.
	/// </summary>
	public float CreateGUI(GUIScrollObject pScrollContainer, int pChunkIndex, MapChunkInfo pInfo){
		float currentStagePos = 0;
		if (!PlayerProgressSync.initialized) {
			PlayerProgressSync.Init();
		}
		unlockedLevel = PlayerPrefsManager.instance.GetProgress();
		unlockedWorld = PlayerPrefsManager.instance.GetWorldProgress();
		
		SceneChanger.OnSceneChange += DestroyGUI;
		
		this.chunkInfo = pInfo;
		chunkIndex = pChunkIndex;
		this.scrollContainer = pScrollContainer;
		
		chunkButtons = new List<GUIButton>();
		giftButtons = new List<GUIButton>();
		starSprites = new List<GUISprite[]>();
		gatesButtons = new List<GUIButton>();
		friendsButtons = new List<FacebookFriendsProgressPortrait>();
		grabbedGifts = PlayerPrefsManager.instance.GetGrabbedGifts();
		
		float chunkPosition = 1024f * GUIHelpers.instance.innerScale * chunkIndex;
		_buttonPosition = Vector2.zero;

		GUISprite star;
		for (int i = 0; i < chunkInfo.buttonCount; i++) {
			_buttonPosition.x = chunkPosition + (chunkInfo.buttonPosition[i].x * GUIHelpers.instance.innerScale);
			_buttonPosition.y = (chunkInfo.buttonPosition[i].y * GUIHelpers.instance.innerScale);
			GUIButton stageButton = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE, "stage_spot", new GUIValues(0,_buttonPosition.x,0,_buttonPosition.y) );
			stageButton.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
			stageButton.width =  108 * GUIHelpers.instance.innerScale;
			stageButton.height =  95 * GUIHelpers.instance.innerScale;
			chunkButtons.Add(stageButton);
			scrollContainer.AddChild(stageButton);
			
			// Level numbers are zero-based here, so the button whose levelNumber is one below
			// unlockedLevel is the current stage. For example, unlockedLevel 7 matches levelNumber
			// 6, and that button's x is shifted left by 384 scaled units plus its width.
			if(unlockedLevel == chunkInfo.levelNumber[i]+1){
				currentStagePos = _buttonPosition.x - (384 * GUIHelpers.instance.innerScale) + stageButton.width;
			}
			
			// A stage is playable only if the level is reached and its world is open. Each world
			// covers ten levels, so with unlockedWorld 1, levelNumber 10 passes and 11 stays
			// dimmed at 0.7 alpha.
			if(unlockedLevel >= chunkInfo.levelNumber[i] && unlockedWorld*10  >= chunkInfo.levelNumber[i]){
				stageButton.AddCallback(ButtonLevelClick, GUIEnums.CallbackType.CLICK);
				stageButton.normalState.alpha = 0;

				// Stars go only on levels strictly below unlockedLevel, meaning finished ones.
				// They are created off-screen at Screen.width and then moved under the button, one
				// star width apart.
				if(unlockedLevel > chunkInfo.levelNumber[i]){
					int starsCount = PlayerProgressSync.localData.stars[chunkInfo.levelNumber[i]];
					GUISprite[] stars = new GUISprite[3];
					for (int istars = 0; istars < stars.Length; istars++) {
						if (istars < starsCount) {
							star = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE, "stage_star_on", new GUIValues(0, Screen.width, 0, 0));
						} else {
							star = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE, "stage_star_off", new GUIValues(0, Screen.width, 0, 0));
						}
						star.drawLayer = 1;
						star.width  *= GUIHelpers.instance.innerScale;
						star.height *= GUIHelpers.instance.innerScale;
						star.x = stageButton.x + (istars * star.width) + (5 * GUIHelpers.instance.innerScale);
						star.y = stageButton.y + stageButton.heightTotal - (10 * GUIHelpers.instance.innerScale);
						stars[istars] = star;
						scrollContainer.AddChild(star);
					}
					starSprites.Add(stars);
				}
			} else {
				stageButton.normalState.alpha = 0.7f;
			}
			
			// A gift appears on levels 5, 10, 15 and so on while not yet grabbed. Level 5 maps to
			// flag 0 and level 10 to flag 1; the level > 0 test keeps level 0 from reading index
			// -1.
			if((chunkInfo.levelNumber[i] % 5) == 0 && chunkInfo.levelNumber[i] > 0
			   && !grabbedGifts[(chunkInfo.levelNumber[i] / 5) - 1]){
				// The gift position is taken from the previous button's slot, clamped at 0, so
				// button 0 and button 1 both use giftPosition[0] and button 3 uses
				// giftPosition[2].
				int p = Mathf.Clamp(i-1, 0, 999);
				GUIButton giftButton = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE, "stage_gift_powerup", new GUIValues(0, Screen.width, 0, 0));
				giftButton.width *= GUIHelpers.instance.innerScale;
				giftButton.height *= GUIHelpers.instance.innerScale;
				giftButton.x = chunkPosition + (chunkInfo.giftPosition[p].x * GUIHelpers.defaultScale);
				giftButton.y = (chunkInfo.giftPosition[p].y * GUIHelpers.defaultScale);
				giftButton.drawLayer = 3;
				giftButton.AddCallback(OnGiftClicked, GUIEnums.CallbackType.CLICK, chunkInfo.levelNumber[i]);
				giftButton.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
				giftButtons.Add(giftButton);
				scrollContainer.AddChild(giftButton);
				
				GUIHelpers.instance.AddClickFeedbackToButton(giftButton, EnumSounds.STAGE_SELECTION);
			}
		}
		for (int i = 0; i < chunkInfo.gateIndex.Length; i++) {
			// A gate stays visible for every gate index not beyond the unlocked world; its click
			// receives the gate index as its parameter.
			if (unlockedWorld <= chunkInfo.gateIndex[i]) {
				GUIButton gateButton = GUIManager.instance.AddButton(GUISheetsEnum.MAP_SCENE_BASE_INTERFACE, "stage_locked", new GUIValues(0, 0, 0, 0));
				gateButton.width *= GUIHelpers.instance.innerScale;
				gateButton.height *= GUIHelpers.instance.innerScale;
				gateButton.x = chunkPosition + (chunkInfo.gatePosition[i].x * GUIHelpers.instance.innerScale);
				gateButton.y = (chunkInfo.gatePosition[i].y * GUIHelpers.instance.innerScale);
				gateButton.AddCallback(GateClick, GUIEnums.CallbackType.CLICK, chunkInfo.gateIndex[i]);
				gateButton.drawLayer = 2;
				gatesButtons.Add(gateButton);
				scrollContainer.AddChild(gateButton);
			}
		}

		isOpen = true;
		// If friends aren't loaded yet, the portraits are added later from
		// OnFriendsLoadedCallback; isOpen is already true, so that later call isn't skipped.
		if (RemoteConnection.instance.loadedFriends) {
			AddFacebookFriendsProgress();
		} else {
			FaceParseConnection.OnFriendsLoaded += OnFriendsLoadedCallback;
		}
		return currentStagePos;
	}

	/**
	 * Animations.
	 */ 
	private void AnimateCurrentStageSprite(GUISprite pSprite){
		TweenParms configSprite = new TweenParms();
		configSprite.Loops(-1, LoopType.YoyoInverse);
		float v = 30;
		configSprite.Prop("width", v * 2 * GUIHelpers.defaultScale, true);
		configSprite.Prop("height", v * 2 * GUIHelpers.defaultScale, true);
		configSprite.Prop("x", -v * GUIHelpers.defaultScale, true);
		configSprite.Prop("y", -v * GUIHelpers.defaultScale, true);
		configSprite.Ease(EaseType.EaseInOutQuad);
		configSprite.Id("currentStageAnimation");
		HOTween.To(pSprite, 0.5f, configSprite);
		
		configSprite = new TweenParms();
		configSprite.Loops(-1, LoopType.YoyoInverse);
		configSprite.Prop("alpha", 0f);
		configSprite.Ease(EaseType.EaseInOutExpo);
		configSprite.Id("currentStageAnimation2");
		HOTween.To(pSprite, 0.5f, configSprite);
	}


	/**
	 * Gate.
	 */ 
	private void GateClick(GUIButton pButton, object pParams){
		PlayLockedSound();	
		 // The unlock screen opens only at the gate of the current world once its last level is
		 // reached. With gate 2, that means unlockedWorld 2 and unlockedLevel 20; any other case
		 // shows a popup naming level gateIndex * 10.
		 if(unlockedWorld == int.Parse(pParams.ToString()) && unlockedLevel == unlockedWorld * 10 ){
			MapScreen.instance.ShowUnlockWorldScreen();
		}else{
			PopUpWindow popupLockedLevel = new PopUpWindow();
			popupLockedLevel.CreateWindow(string.Format(Glossary.Get("gate_precisa_passar_da_fase"), (int.Parse(pParams.ToString()) * 10).ToString()), 1, GUIEnums.TextAlign.CENTER);
			popupLockedLevel.AddCloseButton();
		}
	}

	/**
	 * Friends load.
	 */
	public void OnFriendsLoadedCallback(List<FriendData> data)
	{
		// Unsubscribes first so the handler runs once per subscription. The portrait work is sent
		// to the main thread because the event may be raised elsewhere.
		FaceParseConnection.OnFriendsLoaded -= OnFriendsLoadedCallback;
		if (isOpen)
		{
			MainThread.Call(()=>AddFacebookFriendsProgress());
		}
	}

	/**
	 * Friends Stuff.
	 */ 
	private void AddFacebookFriendsProgress () {
		if (isOpen) {
			float chunkPosition = 1024f * GUIHelpers.instance.innerScale * chunkIndex;
			_buttonPosition = Vector2.zero;
			
			for (int i = 0; i < chunkInfo.buttonCount; i++) {
				_buttonPosition.x = chunkPosition + (chunkInfo.buttonPosition[i].x * GUIHelpers.instance.innerScale);
				_buttonPosition.y = (chunkInfo.buttonPosition[i].y * GUIHelpers.instance.innerScale);

				//create a button with position and levelNumber
				int friendsCount = 0;

				if (FriendsProgress.friendsPerLevel.ContainsKey(chunkInfo.levelNumber[i])){
					// At most four portraits per stage, whatever the number of friends at that
					// level.
					friendsCount = Mathf.Clamp(FriendsProgress.friendsPerLevel[chunkInfo.levelNumber[i]].Count, 0, 4);
				}
				
				if(friendsCount > 0){
					FacebookFriendsProgressPortrait fb = new FacebookFriendsProgressPortrait(
						friendsCount,
						FriendsProgress.friendsPerLevel[chunkInfo.levelNumber[i]],
						new Vector2(_buttonPosition.x + (76 * GUIHelpers.instance.innerScale),
							_buttonPosition.y - (30 * GUIHelpers.instance.innerScale)),
						scrollContainer);
				
					friendsButtons.Add(fb);

				}

			}
		}
	}

	private void PlayLockedSound () {
		SoundObject lockedSound = SoundManager.instance.CreateSound (EnumSounds.LOCKED, true);
		lockedSound.Play ();
	}
	
	/**
	 * Gifts.
	 */ 
	private void OnGiftClicked (GUIButton sender, object pParams = null) {
		// pParams is the gift's level number, boxed by AddCallback in CreateGUI. A gift can be
		// claimed only once progress reaches that level.
		if ((int)pParams <= PlayerPrefsManager.instance.GetProgress()) {
			// The int overload of Random.Range excludes its upper bound, so the gift type value is
			// 2, 3, 4 or 5.
			int randomGiftInt = UnityEngine.Random.Range (2, 6);
			GiftType gift = (GiftType)randomGiftInt;
			new Gift (gift, 1).ApplyGift ();
			giftButtons.Remove (sender);
			scrollContainer.RemoveChild (sender);
			
			GUIManager.instance.RemoveButton(sender);

			PopUpWindow giftPopUp = new PopUpWindow ();
			string popMessage = string.Format(Glossary.Get("novo_gift"), Glossary.Get(gift.ToString().ToLower()));
			popMessage += "\n\n\n\n";
			giftPopUp.CreateWindow (popMessage, 1, GUIEnums.TextAlign.CENTER);
			
			GUIButton button = GUIManager.instance.AddButton(GUISheetsEnum.POP_UP_WINDOW_MAP_SCENE, Glossary.Get(gift.ToString().ToUpper()));
			button.scale = GUIHelpers.defaultScale * 1.4f;
			giftPopUp.AddButtonToContainer(button, -50 * GUIHelpers.defaultScale);
			
			giftPopUp.AddCloseButton();

			// Marks the flag and saves right away, so this gift is not rebuilt the next time the
			// chunk is created.
			grabbedGifts [(int)pParams / 5 - 1] = true;
			PlayerPrefsManager.instance.SetGrabbedGifts(grabbedGifts);
			
		} else {
			PopUpWindow popupLockedLevel = new PopUpWindow();
			popupLockedLevel.CreateWindow(string.Format(Glossary.Get("gift_precisa_passar_da_fase"), pParams.ToString()), 1, GUIEnums.TextAlign.CENTER);
			popupLockedLevel.AddCloseButton();
		}
	}
	
	/**
	 * Button Level.
	 */ 
	private void ButtonLevelClick (GUIButton sender, object parameters = null) {
		if (GameLivesManager.instance.totalLives > 0) {
			// Finds which stage was clicked from the button's place in chunkButtons, then stores
			// the one-based level number for the game scene.
			int numberOfLevel = chunkButtons.IndexOf (sender);
			LevelManager.levelNumber = chunkInfo.levelNumber[numberOfLevel]+1;
			SceneChanger.instance.ChangeScene (Scenes.Game, true);
			PersistentSoundPlayer.instance.StopMapSound();
		} else {
			// With no lives left, the lives screen opens instead of the level.
			MapScene.instance.OpenLivesScreen (true);
		}
	}
	
	/**
	 * Destroy.
	 */
	public void DestroyGUI () {
		// Cleared first so a pending friends callback or queued main-thread call adds nothing to a
		// torn-down chunk.
		isOpen = false;
		HOTween.Kill("currentStageAnimation");
		HOTween.Kill("currentStageAnimation2");
		SceneChanger.OnSceneChange -= DestroyGUI;
		FaceParseConnection.OnFriendsLoaded -= OnFriendsLoadedCallback;

		// Removing the scroll object takes the whole container with it; only friend portraits get
		// an explicit Destroy call below.
		GUIManager.instance.RemoveScrollObject(scrollContainer);
		this.scrollContainer = null;
		
		for (int i = 0; i < chunkButtons.Count; i++) {
			chunkButtons[i] = null;
		}
		chunkButtons.Clear ();
		this.chunkButtons = null;


		for (int j = 0; j < friendsButtons.Count; j++) {
			friendsButtons[j].Destroy();
		}
		friendsButtons.Clear ();
		this.friendsButtons = null;

		for (int j = 0; j < giftButtons.Count; j++) {
			giftButtons[j] = null;
		}
		giftButtons.Clear ();
		this.giftButtons = null;
		
		for (int j = 0; j < starSprites.Count; j++) {
			for(int i = 0; i < starSprites[j].Length; i++){
				starSprites[j][i] = null;
			}
			starSprites[j] = null;
		}
		starSprites.Clear ();
		this.starSprites = null;
		
		for (int j = 0; j < gatesButtons.Count; j++) {
			gatesButtons[j] = null;
		}
		gatesButtons.Clear ();
		this.gatesButtons = null;
		this.chunkInfo = null;
	}
	
}

public class MapChunkInfo {
	/// <summary>
	/// These arrays run in parallel by button index; gatePosition and gateIndex run in parallel by
	/// gate.
	/// </summary>
	public int[] levelNumber;
	public Vector2[] buttonPosition;
	public Vector2[] picturesPosition;
	public FriendsPicturesDirection[] direction;
	public Vector2[] giftPosition;
	public Vector2[] gatePosition;
	public int[] gateIndex;
	public Vector2[] coinPosition;
	
	/// <summary>
	/// -1 means not yet computed; the count is taken once from buttonPosition's length and cached,
	/// so later changes to that array aren't seen.
	/// </summary>
	private int _buttonCount = -1; 
	
	public MapChunkInfo() {
	
	}
	
	public int buttonCount {
		get {
			if (_buttonCount == -1 ) {
				_buttonCount = buttonPosition.Length;
			}
			return _buttonCount;
		}
	}
	
}
