/*
 * Builds a Facebook friends ranking panel on the right edge of the screen through GUIManager.
 * Create builds the base layout once, then picks a path from network and login state. Logging in,
 * loading friends and loading pictures each subscribe to an event and unsubscribe inside the
 * handler. The chain CreateFriendsScreen, LoadFriendsImages, FriendsImageLoader,
 * HandleAllImagesLoaded ends in CreateUserList, which packs the pictures into one atlas, ranks the
 * entries and draws one row each. isOpen, createdBaseLayout and the shared layerIndex counter gate
 * and order all drawing, and Destroy tears everything down. Gift sending, invites and logout hang
 * off row and button callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Facebook.MiniJSON;

/// <summary>
/// Holds no Unity component state of its own; every visual is a GUIManager element referenced by
/// the fields below and released in Destroy.
/// </summary>
public class FacebookTabView
{
	#region Members
	/// <summary>
	/// Sheet ids copied into the view by Initialize; they must be set before Create, because
	/// CreateBaseLayout and every row read them.
	/// </summary>
	public class InitializeParams {
		public GUISheetsEnum layout;
		public GUISheetsEnum facebookFaces;
		public GUISheetsEnum layout_layer2;
		public GUISheetsEnum scoreFont;
		public GUISheetsEnum font;
		public GUISheetsEnum layout_layer3;
		public GUISheetsEnum font_layer2;
	}
	
	bool reloadScene = false;
	/// <summary>
	/// Set in CreateUserList when the scene is GameScene; switches ranking and score text from high
	/// score to the score of the current level.
	/// </summary>
	bool isInGame = false;
	/// <summary>
	/// True from the end of CreateBaseLayout until Destroy; CreateMessage, CreateConnectButton,
	/// CreateUserEntry and ContinueHandleOnMainThread draw nothing while it is false.
	/// </summary>
	private bool isOpen
	{
		get { return _isOpen; }
		set { _isOpen = value; }
	}
	/// <summary>
	/// Static, so the login failure popup appears once across all instances until ConnectClick
	/// clears it for a new manual attempt.
	/// </summary>
	static bool shownConnectionWarning = false;
	bool createdBaseLayout = false;
	bool _isOpen = false;
	
	FriendsImageLoader imageLoader;
	GUISheetsEnum facebookFont;
	GUISheetsEnum facebookFontLayer2;
	GUISheetsEnum facebookLayout;
	GUISheetsEnum facebookLayoutLayer2;
	GUISheetsEnum facebookLayoutLayer3;
	GUISheetsEnum facebookFaces;
	GUISheetsEnum facebookScoreFont;
	GUIButton btConnect;
	public GUIScrollObject charScrolls;
	GUIButton facebookRecordBackground;
	GUIButton facebookTituloHolder;
	GUITextObject connectText;
	GUITextObject connectTextTitle;
	GUITextObject connectTextBonus1;
	GUITextObject connectTextBonus2;
    GUITextObject title;
    GUITextObject loadingText;
	/// <summary>
	/// Number of loaded pictures and so of rows; CreateDisconnectButton also uses it as the row
	/// slot below the last entry.
	/// </summary>
	int count;
	/// <summary>
	/// Copy of LevelManager.levelIndex taken in CreateUserList and used as the index into each
	/// FriendData.scores list.
	/// </summary>
	int currentLevel;
	/// <summary>
	/// Shared draw order counter: reset to 0 in CreateBaseLayout and increased by every created
	/// element, so later elements draw above earlier ones.
	/// </summary>
	int layerIndex;
	/// <summary>
	/// Caps how many friend ids LoadFriendsImages requests, together with its limit of 30.
	/// </summary>
	readonly int numFriends = 20;
	List<FriendData> rankingData;
	List<GUIButton> friendButtons;
	List<UserPictureData> pictureDataList;
	string currentScene;
	/// <summary>
	/// Runtime atlas of all friend pictures built in CreateUserList; Destroy releases it
	/// explicitly.
	/// </summary>
	Texture2D packedTexture;
	/// <summary>
	/// Atlas size in pixels, used to turn the normalized rects from PackTextures into pixel UVs.
	/// </summary>
	Vector2 packedTextureSize;
	float friendNameMaxSize = 0;
	private PopUpWindow sendingGift;
	private PopUpWindow popUpWindow;
	PopUpWindow savingAlert;
	#endregion
	
	/// <summary>
	/// Unsubscribes, removes every tracked GUI element, clears the lists and releases the atlas;
	/// fields are nulled so a later Create rebuilds from scratch.
	/// </summary>
	public void Destroy()
	{
		WindowInfo.OnLevelChanged -= HandleOnLevelChanged;
		
		// With createdBaseLayout false the next Create builds the layout again, and with isOpen
		// false a late image result is dropped in ContinueHandleOnMainThread.
		isOpen = createdBaseLayout = false;

        if (imageLoader != null)
        {
            // Unsubscribe before destroying the loader so its completion event no longer reaches
            // this view.
            imageLoader.AllImagesLoaded -= HandleAllImagesLoaded;
            imageLoader.Destroy();
            imageLoader = null;
        }
		
		if (charScrolls != null)
		{
			GUIManager.instance.RemoveScrollObject(charScrolls);
			charScrolls = null;
		}
		if (facebookRecordBackground != null)
		{
			GUIManager.instance.RemoveButton(facebookRecordBackground);
			facebookRecordBackground = null;
		}
		if (facebookTituloHolder != null)
		{
			GUIManager.instance.RemoveButton(facebookTituloHolder);
			facebookTituloHolder = null;
		}
		if (loadingText != null)
		{
			GUIManager.instance.RemoveText(loadingText);
			loadingText = null;
		}
		if (title != null)
		{
			GUIManager.instance.RemoveText(title);
			title = null;
		}
		if (connectText != null)
		{
			GUIManager.instance.RemoveText(connectText);
			connectText = null;
		}
		if (btConnect != null)
		{
			GUIManager.instance.RemoveButton(btConnect);
			btConnect = null;
		}
		if (connectTextTitle != null)
		{
			GUIManager.instance.RemoveText(connectTextTitle);
			connectTextTitle = null;
		}
		if (connectTextBonus1 != null)
		{
			GUIManager.instance.RemoveText(connectTextBonus1);
			connectTextBonus1 = null;
		}
		if (connectTextBonus2 != null)
		{
			GUIManager.instance.RemoveText(connectTextBonus2);
			connectTextBonus2 = null;
		}
	
		if (friendButtons != null)
		{
			friendButtons.Clear();
			friendButtons = null;
		}
		
		if (rankingData != null)
		{
			rankingData.Clear();
			rankingData = null;
		}
		
		if (pictureDataList != null)
		{
			pictureDataList.Clear();
			pictureDataList = null;
		}

		// The atlas is a Texture2D made at runtime, so it is released with Destroy rather than
		// left to the scene.
		if (packedTexture != null)
		{
			GameObject.Destroy(packedTexture);
			packedTexture = null;
		}
	}
	
	/// <summary>
	/// Only stores the sheet ids; call before Create.
	/// </summary>
	public void Initialize(InitializeParams _params)
	{		
		facebookLayout = _params.layout;
		facebookFaces = _params.facebookFaces;
        facebookLayoutLayer2 = _params.layout_layer2;
        facebookScoreFont = _params.scoreFont;
		facebookFont = _params.font;
        facebookFontLayer2 = _params.font_layer2;
        facebookLayoutLayer3 = _params.layout_layer3;
	}
	
	/// <summary>
	/// Offline shows the error message; online and connected with friends loaded goes straight to
	/// the friends screen; connected without friends calls LoadFriends; not connected but with a
	/// stored active player calls CallLogin; otherwise the connect button is shown.
	/// </summary>
	public void Create()
	{
		bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;

        // Remembered so ContinueHandleOnMainThread can discard picture results that arrive after
        // the scene has changed.
        currentScene = Application.loadedLevelName;

        if (!createdBaseLayout)
            CreateBaseLayout();
			
		
		if (hasInternet)
		{
            if (RemoteConnection.instance != null && RemoteConnection.instance.isConnected)
            {
                if (RemoteConnection.instance.loadedFriends)
                {
                    CreateMessage(Glossary.Get("carregando"));
					CreateFriendsScreen();
                }
                else
                {
                    LoadFriends();
                }
            }
            else
            {
                if (PlayerPrefsManager.instance.activePlayer != string.Empty)
                {
                    CallLogin();
               }
                else
                {
                   CreateConnectButton();
                }
            }
        }
		else
		{
			CreateMessage(Glossary.Get("erro_faceparse"));
		}
	}


	/// <summary>
	/// On the first ever Facebook connection it records it, grants 2000 coins and shows a bonus
	/// popup; later logins go straight to LoadFriends.
	/// </summary>
	public void HandleOnParseLoggedIn()
	{
		if(!PlayerPrefsManager.instance.HasPlayerConnectedToFacebookBefore()) {
			PlayerPrefsManager.instance.RegisterFacebookConnection();
			
			GameCoinsManager.instance.AddCoins(2000);
			
			PopUpWindow popUp = new PopUpWindow();
			popUp.CreateWindow(Glossary.Get("conectou_bonus"), 1, GUIEnums.TextAlign.CENTER);
			popUp.AddCloseButton();	
		}
		
		LoadFriends();
	}

	/// <summary>
	/// Unsubscribes both login events so one attempt is handled once, then runs the success path
	/// through MainThread.Call, as the other asynchronous callbacks here do before touching GUI.
	/// </summary>
	private void HandleOnParseLogin()
	{
        FaceParseConnection.OnParseLoggedIn -= HandleOnParseLogin;
        FaceParseConnection.OnFacebookLoginFailed -= HandleOnFacebookLoginFailed;
        MainThread.Call(HandleOnParseLoggedIn);
	}

	/// <summary>
	/// Subscribes before calling Login so a result raised during Login is not missed.
	/// </summary>
	private void CallLogin()
	{
		CreateMessage(Glossary.Get("carregando"));
		FaceParseConnection.OnParseLoggedIn += HandleOnParseLogin;
		FaceParseConnection.OnFacebookLoginFailed += HandleOnFacebookLoginFailed;
		RemoteConnection.instance.Login();		
	}

	/// <summary>
	/// Removes any connect button first; CreateMessage does nothing if a message is already up. The
	/// subscription is made before FriendsLoad for the same reason as in CallLogin.
	/// </summary>
	private void LoadFriends()
    {
		
        DestroyConnectButton();
        CreateMessage(Glossary.Get("carregando"));
        FaceParseConnection.OnFriendsLoaded += HandleOnFriendsLoaded;
        RemoteConnection.instance.FriendsLoad();
    }

    /// <summary>
    /// Unsubscribes both login events, warns once while shownConnectionWarning is false, and falls
    /// back to the connect button, which also removes the loading message.
    /// </summary>
    void HandleOnFacebookLoginFailed()
    {
        FaceParseConnection.OnParseLoggedIn -= HandleOnParseLogin;
        FaceParseConnection.OnFacebookLoginFailed -= HandleOnFacebookLoginFailed;
		
		if(!shownConnectionWarning) {
			shownConnectionWarning = true;
	        PopUpWindow popUp = new PopUpWindow();
	        popUp.CreateWindow(Glossary.Get("erro_faceparse"), 1, GUIEnums.TextAlign.CENTER);
	        popUp.AddCloseButton();	
		}
		
        CreateConnectButton();
    }

    /// <summary>
    /// Calls DownloadProgress with its second flag true only in MapScene, then starts loading
    /// pictures.
    /// </summary>
    void CreateFriendsScreen()
	{
        if (Application.loadedLevelName == "MapScene")
        {
            RemoteConnection.instance.DownloadProgress(true, true);
		}
        else
		{
            RemoteConnection.instance.DownloadProgress(true, false);
		}
		LoadFriendsImages();
	}

    /// <summary>
    /// The data argument is not read; LoadFriendsImages reads FriendsProgress.facebookFriends
    /// instead.
    /// </summary>
    void HandleOnFriendsLoaded(List<FriendData> data = null)
    {
        FaceParseConnection.OnFriendsLoaded -= HandleOnFriendsLoaded;
        CreateFriendsScreen();
    }

    /// <summary>
    /// Builds the panel frame: full height background on the right, title holder and title drawn
    /// from 900 upward to stay above the rows, and the scroll area below the title.
    /// </summary>
    void CreateBaseLayout()
	{
		layerIndex = 0;
		
		facebookRecordBackground = GUIManager.instance.AddButton(facebookLayout, "facebook_record_background", GUIValues.zero);
		facebookRecordBackground.drawLayer = layerIndex++;
		facebookRecordBackground.scale = GUIHelpers.defaultScale;
		// Right aligns the panel by placing its left edge one panel width from the screen's right
		// edge.
		facebookRecordBackground.x = Screen.width - facebookRecordBackground.widthTotal;
		facebookRecordBackground.height = Screen.height;
		facebookRecordBackground.AddCallback(delegate(GUIButton a, System.Object b) {
            //Consumes all click events
        }, GUIEnums.CallbackType.CLICK);
		
		facebookTituloHolder = GUIManager.instance.AddButton(facebookLayoutLayer3, "facebook_titulo_holder");
		// The 900 offset keeps the title holder above every row element, whose layers start near
		// 0.
		facebookTituloHolder.drawLayer = 900 + layerIndex++;
        facebookTituloHolder.width *= GUIHelpers.defaultScale * 1.2f;
        facebookTituloHolder.height *= GUIHelpers.defaultScale * 1.2f;
		// Centers the holder over the background, then shifts it 10 scaled pixels right.
		facebookTituloHolder.x = facebookRecordBackground.x + facebookRecordBackground.widthTotal * 0.5f - facebookTituloHolder.widthTotal * 0.5f + 10*GUIHelpers.defaultScale;
		facebookTituloHolder.y = -5*GUIHelpers.defaultScale;
		facebookTituloHolder.AddCallback(delegate(GUIButton a, System.Object b) {
            //Consumes all click events
        }, GUIEnums.CallbackType.CLICK);
		
		title = GUIManager.instance.AddText(facebookFontLayer2, Glossary.Get("recorde_amigos"), GUIValues.zero, 0, new GUIValues(0, facebookTituloHolder.widthTotal, 0, facebookTituloHolder.heightTotal));
		title.drawLayer = 900 + layerIndex++;
		title.fontScale = 1.45f * GUIHelpers.defaultScale;
		title.alignment = GUIEnums.TextAlign.CENTER;
		title.x = facebookTituloHolder.xTotal + facebookTituloHolder.widthTotal * 0.5f - title.textWidth * 0.5f;
		title.y = facebookTituloHolder.yTotal + facebookTituloHolder.heightTotal * 0.5f - title.textHeight * 0.5f - 10 * GUIHelpers.defaultScale;
		
		// Scroll area starts 6 scaled pixels inside the holder's left edge and 6 above its bottom,
		// is 31 wider than the holder and reaches 7 past the screen bottom.
		charScrolls = GUIManager.instance.AddScrollObject("friendsScroll", new GUIValues(0, facebookTituloHolder.xTotal + 6 * GUIHelpers.defaultScale, 0, facebookTituloHolder.yTotal + facebookTituloHolder.heightTotal - 6 * GUIHelpers.defaultScale), new GUIValues(0, facebookTituloHolder.widthTotal + 31 * GUIHelpers.defaultScale, 0, Screen.height - (facebookTituloHolder.yTotal + facebookTituloHolder.heightTotal) + 7 * GUIHelpers.defaultScale), false);
		charScrolls.type = ScrollType.ALL;
		charScrolls.containerLayer = 2;
		// Subscribed here and removed in Destroy; HandleOnLevelChanged locks scrolling outside
		// level 0.
		WindowInfo.OnLevelChanged += HandleOnLevelChanged;
			
		createdBaseLayout = true;
		isOpen = true;
	}

	/// <summary>
	/// Scrolling is unlocked only when the reported level is 0; every other value locks it.
	/// </summary>
	void HandleOnLevelChanged(int level)
	{
		if (charScrolls != null)
		{
			charScrolls.Locked(level != 0);
		}
	}

	/// <summary>
	/// Sorts friends by high score, highest first, and requests pictures for the leading registered
	/// friends plus the player, up to min(30, friend count, 20) friends, stopping at the first
	/// unregistered one.
	/// </summary>
	void LoadFriendsImages()
	{
		if (facebookLayout == (GUISheetsEnum)99999999){
			return;
		}

        friendButtons = new List<GUIButton>();
        // The comparator y minus x gives descending order and sorts the shared FriendsProgress
        // list in place.
        FriendsProgress.facebookFriends.Sort((x, y) => y.highScore - x.highScore);
        int index = 0;
        int friendCount = FriendsProgress.facebookFriends.Count;
        Debug.Log("friendCount: " + friendCount);
        int limit = Mathf.Min(30, friendCount);
        Debug.Log("limit: " + limit);
        string[] ids = new string [limit + 1];
		// With no friends no loader is created, so HandleAllImagesLoaded never runs and no rows
		// are built.
		if (friendCount > 0)
		{
			// Example: 25 friends with the first 3 registered gives limit 25, an array of 26,
			// ids[0..2] filled, the loop stopping at index 3, and ids[25] set to the player below.
			for (int i = 0; i < limit && i < numFriends; i++) {
                if (FriendsProgress.facebookFriends[i].isRegistered)
                {
                
				    ids[i] = FriendsProgress.facebookFriends[i].id;
                    index = i;
				}
				else
				{
					break;
				}
			}
            // The player's own id always goes in the last slot, however many friend slots were
            // filled.
            ids[limit] = PlayerProgressSync.FbId;
		    imageLoader = new FriendsImageLoader();
		    imageLoader.GetImages(ids);
            imageLoader.AllImagesLoaded += HandleAllImagesLoaded;
		}
	}



	/// <summary>
	/// Returns 1 or -1 at random and never 0.
	/// </summary>
	int RandomSort(FriendData a, FriendData b )
	{
        return UnityEngine.Random.value > 0.5f? 1: -1;
	}

    /// <summary>
    /// Unsubscribes so the result is taken once, keeps the list and checks whether it may still be
    /// drawn.
    /// </summary>
    void HandleAllImagesLoaded(List<UserPictureData> pPictureDataList)
    {
        imageLoader.AllImagesLoaded -= HandleAllImagesLoaded;
        pictureDataList = pPictureDataList;
		ContinueHandleOnMainThread();
    }

    /// <summary>
    /// Draws only if the view is open, the scene is the one Create saw, no level is loading and the
    /// base layout exists; otherwise the pictures are kept but nothing is built.
    /// </summary>
    void ContinueHandleOnMainThread()
    {
        if (isOpen)
        {
			
            if (currentScene == Application.loadedLevelName && !Application.isLoadingLevel && createdBaseLayout)
            {
                CreateUserList();
            }
        }
        else
        {
            Debug.Log("Not showing facebook tab friends: window is closed");
        }
    }
	
	/// <summary>
	/// Packs all pictures into one atlas, builds one FriendData per picture with the player's own
	/// entry made from PlayerProgressSync, ranks them and draws a row each; pictureDataList,
	/// textures and rects share one index order.
	/// </summary>
	void CreateUserList()
	{
		count = pictureDataList.Count;
		Texture2D[] textures = new Texture2D[count];
		Rect[] textureRectArray = new Rect[count];
		isInGame = Application.loadedLevelName == "GameScene";
		currentLevel = LevelManager.levelIndex;
		
		for (int i = 0; i < count; i++)
		{
			textures[i] = pictureDataList[i].texture;
		}
		
		packedTexture = new Texture2D(512, 512, TextureFormat.ARGB32, false, true);
		// PackTextures returns normalized rects in the same order as the input textures, at most
		// 512 pixels per side with 1 pixel padding, so textureRectArray[i] belongs to
		// pictureDataList[i].
		textureRectArray = packedTexture.PackTextures(textures, 1, 512, false);
		packedTextureSize = new Vector2(packedTexture.width, packedTexture.height);	
		FriendData className = null;
		className = new FriendData();
		className.firstName = PlayerProgressSync.UserName;
		className.highScore = PlayerProgressSync.GetHighScore();
		className.scores = PlayerProgressSync.localData.scores;
		className.id = PlayerProgressSync.FbId;
		className.progress = PlayerProgressSync.GetProgress();
		
		// Counts registered entries; an unscored player is moved to this index, just after them.
		int userIndex = 0;		
		rankingData = new List<FriendData>();
		for (int i = 0; i < count; i++) {
			if (pictureDataList[i].id == PlayerProgressSync.FbId) {
				rankingData.Add(className);
			} else {
				rankingData.Add(FriendsProgress.GetFriend(new FriendsProgress.GetFriendParam{
					id = pictureDataList[i].id
				}));
			}
	
			if (isInGame)
			{
				// Example: currentLevel 4 and 2 stored scores adds 3 zeros, giving 5, so
				// scores[currentLevel] can be read below and in CreateUserEntry.
				int scoreCount = rankingData[i].scores.Count;
				if (scoreCount < (currentLevel + 1))// se a contagem de scores for menor que o level atual entao eh por que ainda nao foi casada a quantidade maxima de levels que essa pessoa ja passou...
				{
					// o que significa que para comparar os levels desta pessoa nao deveria ser do mesmo nivel do atual( mesmo se ela tivesse passado desse level ), pois a pontuacao dela esta zerada. 
					// vai comparar sempre do level certo pra baixo.
					rankingData[i].scores.AddRange(new int[(currentLevel + 1) - scoreCount]);
				}
				if (rankingData[i].isRegistered)
				{
					userIndex++;
				}
			}
			else if (rankingData[i].isRegistered)
			{
				userIndex++;
			}
			rankingData[i].pictureData = pictureDataList[i];
			rankingData[i].textureRect = textureRectArray[i];
		}
		
		// Sort do Progresso no level
		if (isInGame)
		{
			// Descending by score at the current level; an entry without a score there counts as
			// 0.
			rankingData.Sort((x, y) => {
				int firstVal = 0;
				int secondVal = 0;
				if (y.scores.Count > currentLevel)
				{
					firstVal = y.scores[currentLevel];
				}
				
				if (x.scores.Count > currentLevel)
				{
					secondVal = x.scores[currentLevel];
				}
				
				return firstVal - secondVal;
			});
			if (className.scores[currentLevel] <= 0) // se eu estiver testando a tela de jogo, e o level que estou jogando ainda nao foi passado, remove o user do topo
			{
				rankingData.Remove(className);
				// Example: userIndex 3 moves the unscored player from the sorted position to
				// fourth place.
				rankingData.Insert(userIndex, className);
			}
		}
		else // Sort do Progresso no High Score
		{
			// Descending by high score, as in LoadFriendsImages.
			rankingData.Sort((x, y) => y.highScore - x.highScore);
			if (className.highScore <= 0)
			{
		
				rankingData.Remove(className);
				rankingData.Insert(userIndex, className);
			}
		}
		
		// All face sprites share the facebookFaces sheet material, so one atlas texture there
		// serves every row; each row picks its slice with SetUV.
		GUIManager.instance.sheets[(int)facebookFaces].manager.material.SetTexture("_MainTex", packedTexture);
		for (int i = 0; i < count; i++)
		{
			CreateUserEntry(i, rankingData[i]);
		}
		DestroyMessage();
        if (Application.loadedLevelName == "MapScene")
        {
            CreateDisconnectButton();
        }
		
		if(!KeyController.updated) KeyController.UpdateKeyCount();
	}
	
	/// <summary>
	/// Creates one row at slot index: holder, picture, name, score or status, medal for the top
	/// three, rank badge or add icon, and a gift button for registered friends outside GameScene.
	/// </summary>
	void CreateUserEntry(int index, FriendData userData)
	{
		string userGameFriendIdTest = PlayerProgressSync.FbId;
		bool  isCurrentUser = userData.id == userGameFriendIdTest;
		
		if (isOpen)
		{
			GUIButton userEntry;
		
			if (isCurrentUser)
			{
				userEntry = GUIManager.instance.AddButton(facebookLayoutLayer2, "facebook_user_record_holder");
			}
			else
			{
				userEntry = GUIManager.instance.AddButton(facebookLayoutLayer2, "facebook_record_holder");
			}
			
			userEntry.drawLayer = layerIndex++;
			userEntry.scale = GUIHelpers.defaultScale;
			userEntry.x = 31 * GUIHelpers.defaultScale;
			// Rows are 96 high with 10 between them after a 30 offset; at scale 1, index 2 gives y
			// = 30 + 2 × 106 = 242.
			userEntry.y = 30 * GUIHelpers.defaultScale + (((index) * (96 * GUIHelpers.defaultScale)) + ((10 * GUIHelpers.defaultScale) * (index)));
			// Only entries with high score -1 get the invite click handler and the Facebook
			// control group.
			if (userData.highScore == -1) // is invite
			{
				userEntry.AddCallback(FacebookClickHandler, GUIEnums.CallbackType.CLICK, userData);
                userEntry.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE;
			}
			
			GUISprite gUIUserImage;
		
			gUIUserImage = GUIManager.instance.AddSprite(facebookFaces, "icon");
			gUIUserImage.x = userEntry.xTotal + 22 * GUIHelpers.defaultScale;
			gUIUserImage.y = userEntry.yTotal + 20 * GUIHelpers.defaultScale;
			gUIUserImage.width = 52 * GUIHelpers.defaultScale;
			gUIUserImage.height = 52 * GUIHelpers.defaultScale;
			
			Rect textureRect = userData.textureRect;

			// Converts the normalized rect to pixels and flips y, since the rect counts from the
			// bottom; a rect with y 0.25 and height 0.25 in a 512 atlas starts at (1 − 0.25 −
			// 0.25) × 512 = 256.
			gUIUserImage.SetUV(new Rect(textureRect.x * packedTextureSize.x, (1-textureRect.y-textureRect.height)*packedTextureSize.y, textureRect.width * packedTextureSize.x, textureRect.height * packedTextureSize.y ));
		
			// Space left for the name: row width minus the picture's right edge and an 8 pixel
			// gap.
			friendNameMaxSize = userEntry.widthTotal - (gUIUserImage.xTotal + gUIUserImage.widthTotal + 8 * GUIHelpers.defaultScale);
			string fullName = userData.firstName;
		
			GUITextObject txtFriendName = GUIManager.instance.AddText(facebookFont, fullName, GUIValues.zero, GUIHelpers.defaultScale, new GUIValues(1, 0, 0, 30 * GUIHelpers.defaultScale), GUIEnums.TextAlign.LEFT,1,false);
			
			txtFriendName.x = gUIUserImage.xTotal + gUIUserImage.widthTotal + 8 * GUIHelpers.defaultScale;
			txtFriendName.y = gUIUserImage.yTotal;
			txtFriendName.drawLayer = layerIndex++;
			// Drops one character at a time until the name fits, then appends "..." unless it ends
			// in a space.
			if (txtFriendName.textWidth > friendNameMaxSize) // sized down
			{
				while (txtFriendName.textWidth > friendNameMaxSize) {
					txtFriendName.text = txtFriendName.text.Substring(0, txtFriendName.text.Length - 1);
				}
				
				if (txtFriendName.text[txtFriendName.text.Length - 1] != ' ')
				{
					txtFriendName.text = txtFriendName.text + "...";
				}
			}
		
		
			string pointsDisplayed = null;
			bool userPlayed = false;
			// In GameScene a player counts as having played if the current level score is above 0;
			// elsewhere if the high score is above 0.
			if (!isInGame)
				userPlayed = userData.highScore > 0;
			else
				userPlayed = userData.scores[currentLevel] > 0;
			
			if (isInGame)
			{
				if (userData.isRegistered || isCurrentUser) 
				{
					if (userPlayed)
					{
		        		var scoreToEval =  userData.scores[currentLevel];
		        		// Format "000000" pads to six digits, so 4321 shows as 004321.
		        		pointsDisplayed = scoreToEval.ToString("000000");
					}
					else 
					{
						pointsDisplayed = Glossary.Get("nao_jogou");
					}
				}
				else 
				{
					// Unregistered friends get the invite text instead of a score.
					pointsDisplayed = Glossary.Get("convidar");
				}
				 
			}
			else
			{
				if (userData.isRegistered || isCurrentUser)
				    pointsDisplayed = userData.highScore.ToString("000000");
				else
					pointsDisplayed = Glossary.Get("convidar");
			}
		
			GUITextObject txtScore;
		
			txtScore = GUIManager.instance.AddText(facebookScoreFont, pointsDisplayed, GUIValues.zero, GUIHelpers.defaultScale, new GUIValues(0, 150 * GUIHelpers.defaultScale, 0, 30 * GUIHelpers.defaultScale));
			txtScore.color = Color.yellow;
			txtScore.x = gUIUserImage.xTotal + gUIUserImage.widthTotal + 8 * GUIHelpers.defaultScale;;
			txtScore.y = gUIUserImage.yTotal + 25 * GUIHelpers.defaultScale;
		
			charScrolls.AddChild(userEntry); 
			charScrolls.AddChild(gUIUserImage);
			charScrolls.AddChild(txtFriendName);
			charScrolls.AddChild(txtScore);
		
		
		if (index < 3) {
			if (userData.isRegistered || userData.id == PlayerProgressSync.FbId) 
			{
				if (userPlayed)
				{
					// Index 0 gets gold, 1 silver and 2 bronze, and only for registered entries or
					// the player who have played.
					string img = index == 0 ? "facebook_gold" : (index == 2 ? "facebook_bronze" : "facebook_silver");
					GUISprite scorePosition = GUIManager.instance.AddSprite(facebookLayoutLayer2, img);
					scorePosition.scale = GUIHelpers.defaultScale;
					scorePosition.drawLayer = 200 + layerIndex++;
					scorePosition.x = userEntry.xTotal - 30 * GUIHelpers.defaultScale;
					scorePosition.y = userEntry.yTotal - scorePosition.heightTotal * 0.5f;
					charScrolls.AddChild(scorePosition, true);
				}
			}
		}
		
		// Registered entries and the player get a position badge with rank index + 1 at the
		// picture's top left corner; others get the add icon there.
		if (userData.isRegistered || isCurrentUser) {
	
					GUISprite scorePosition = GUIManager.instance.AddSprite(facebookLayoutLayer2, "facebook_position");
					scorePosition.scale = GUIHelpers.defaultScale;
					scorePosition.drawLayer = 300 + layerIndex++;
					scorePosition.x = gUIUserImage.xTotal - scorePosition.widthTotal * 0.5f;
					scorePosition.y = gUIUserImage.yTotal - scorePosition.heightTotal * 0.5f;
					charScrolls.AddChild(scorePosition, true);
	
			GUITextObject playerIndex = GUIManager.instance.AddText(facebookFont, (index + 1).ToString(), GUIValues.zero, 1.2f * GUIHelpers.defaultScale, new GUIValues(0, 50 * GUIHelpers.defaultScale, 0, 50 * GUIHelpers.defaultScale), GUIEnums.TextAlign.CENTER, 400);
			playerIndex.x = scorePosition.x - 5 * GUIHelpers.defaultScale;
			playerIndex.y = scorePosition.y + 8 * GUIHelpers.defaultScale;
			charScrolls.AddChild(playerIndex);
		}
		else {
			GUISprite positionPlus = GUIManager.instance.AddSprite(facebookLayoutLayer2, "facebook_add");
			positionPlus.scale = GUIHelpers.defaultScale;
			positionPlus.drawLayer = 200 + layerIndex++;
			positionPlus.x = gUIUserImage.xTotal - positionPlus.widthTotal * 0.5f;
			positionPlus.y = gUIUserImage.yTotal - positionPlus.heightTotal * 0.5f;
			charScrolls.AddChild(positionPlus, true);
		}
		
		// The friend id is passed as the callback parameter so SendGiftTo knows the recipient.
		if (!isCurrentUser && userData.isRegistered && Application.loadedLevelName != "GameScene")
        {
            var giftButton = GUIManager.instance.AddButton(facebookLayoutLayer2, "presente_facebook", new GUIValues(1, 0, 0, 0));
            giftButton.scale = GUIHelpers.defaultScale;
            giftButton.xPercent = 0;
            giftButton.x = userEntry.x + userEntry.widthTotal - giftButton.widthTotal * 0.5f;
            giftButton.y = userEntry.y + userEntry.heightTotal * 0.5f - giftButton.heightTotal * 0.5f;
            giftButton.AddCallback(SendGiftTo, GUIEnums.CallbackType.CLICK, userData.id);
            giftButton.drawLayer = layerIndex++;
            charScrolls.AddChild(giftButton);
		}
			
			// Collects each row holder; Destroy clears this list.
			friendButtons.Add(userEntry);
		}
	}
    /// <summary>
    /// Removes the clicked gift button so that row offers no second gift, shows a sending popup and
    /// opens the request dialog for that one friend.
    /// </summary>
    void SendGiftTo(GUIButton pButton, object pParam)
    {
        Debug.Log("Send gift to: " + pParam.ToString());
        string[] ids = { pParam.ToString() };
		charScrolls.RemoveChild(pButton);
		GUIManager.instance.RemoveButton(pButton);
		pButton = null;
		
		sendingGift = new PopUpWindow();
		sendingGift.CreateWindow(Glossary.Get("enviando_gift"), 1, GUIEnums.TextAlign.CENTER);
		FB.AppRequest(Glossary.Get("te_enviei_um_presente"), ids, null, null, 1, string.Empty, Glossary.Get("escolha_amigos_titulo"), SendGiftsClickHandler);
    }

    /// <summary>
    /// Parses the response JSON; if it is not cancelled, has no error and has a "to" list, every
    /// listed recipient is sent a gift through GiftConnection, whose callbacks close the sending
    /// popup.
    /// </summary>
    void SendGiftsClickHandler(FBResult result = null)
    {
        if (result != null)
        {
            var dict = Json.Deserialize(result.Text) as IDictionary;
            var cancelled = dict["cancelled"] != null ? bool.Parse(dict["cancelled"].ToString()) : false;
            if (!cancelled && dict["error"] == null && dict["to"] != null)
            {
                var otherSelectedFriends = new List<object>(dict["to"] as IList<object>);
                var parameters = new SendRemoteMultipleGiftParameters();
                parameters.toFbIds = otherSelectedFriends.ToArray();
                parameters.onPostSuccess += OnSendGiftsSuccess;
                parameters.onPostError += OnSendGiftsError;
				GiftConnection.SendRemoteMultipleGift(parameters);
            }
        }
    }
    /// <summary>
    /// The popup work goes through MainThread.Call, like the other asynchronous results here.
    /// </summary>
    void OnSendGiftsSuccess(string pMessage)
    {
		MainThread.Call(() => { sendingGift.Destroy(); ShowPopup(Glossary.Get("gift_enviado")); });
    }
    
    void OnSendGiftsError()
    {
		MainThread.Call(() => { sendingGift.Destroy(); ShowPopup(Glossary.Get("gift_enviado_error")); });
    }
    
    /// <summary>
    /// Destroys any popup still showing, then asks WindowInfo.OpenIfPossible to open the new one.
    /// </summary>
    void ShowPopup(string text)
    {
        if ((this.popUpWindow != null) && (this.popUpWindow.created))
        {
            this.popUpWindow.Destroy();
        }

        WindowInfo.OpenIfPossible(delegate
        {
            this.popUpWindow = new PopUpWindow();
            this.popUpWindow.CreateWindow(text, 2, GUIEnums.TextAlign.CENTER);
            this.popUpWindow.AddCloseButton(null);
        }, 2);
    }

    /// <summary>
    /// Uses the row formula with count as the slot, putting the button just below the last row;
    /// count 3 at scale 1 gives y = 30 + 3 × 106 = 348.
    /// </summary>
    void CreateDisconnectButton()
    {
        var disconnectBg =  GUIManager.instance.AddButton(facebookLayoutLayer2, "facebook_titulo_holder");
        disconnectBg.drawLayer = layerIndex++;
        disconnectBg.scale = GUIHelpers.defaultScale * 0.9f;
        disconnectBg.x = 31 * GUIHelpers.defaultScale;
        disconnectBg.y = 30 * GUIHelpers.defaultScale + (((count) * (96 * GUIHelpers.defaultScale)) + ((10 * GUIHelpers.defaultScale) * (count)));
        disconnectBg.AddCallback(DisconnectClick, GUIEnums.CallbackType.CLICK);
        disconnectBg.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE;

        var txtDisconnect = GUIManager.instance.AddText(facebookFont, Glossary.Get("desconectar"), GUIValues.zero, 1.2f * GUIHelpers.defaultScale, new GUIValues(0, disconnectBg.widthTotal, 0, disconnectBg.heightTotal), GUIEnums.TextAlign.CENTER);
        txtDisconnect.drawLayer = layerIndex++;
        txtDisconnect.x = disconnectBg.xTotal;
        txtDisconnect.y = disconnectBg.yTotal + disconnectBg.heightTotal * 0.5f - txtDisconnect.textHeight * 0.5f - 10*GUIHelpers.defaultScale;

        charScrolls.AddChild(disconnectBg);
        charScrolls.AddChild(txtDisconnect);
    }

    /// <summary>
    /// Removes the loading message, then places the connect button against the right side at mid
    /// height. A returning player gets one centered label; a first time player gets the label and
    /// two bonus lines stacked 20 scaled pixels apart, the second larger and yellow.
    /// </summary>
    void CreateConnectButton()
	{
		DestroyMessage();

		if (isOpen)
		{
			btConnect = GUIManager.instance.AddButton(facebookLayoutLayer2, "2k_coins_btn");
			btConnect.drawLayer = layerIndex++;
	        btConnect.scale = GUIHelpers.defaultScale * 0.9f;
            btConnect.xPercent = 1;
            btConnect.x = -(btConnect.widthTotal + 30 * GUIHelpers.defaultScale);
            btConnect.yPercent = 0.5f;
	        btConnect.y = -btConnect.heightTotal * 0.5f;
			btConnect.AddCallback(ConnectClick, GUIEnums.CallbackType.CLICK);
			btConnect.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE;
			
			if(PlayerPrefsManager.instance.HasPlayerConnectedToFacebookBefore()) {
				connectText = GUIManager.instance.AddText(facebookFont, Glossary.Get("conectar"), GUIValues.zero, 1 * GUIHelpers.defaultScale , new GUIValues(0, btConnect.widthTotal, 0, btConnect.heightTotal), GUIEnums.TextAlign.CENTER);
                connectText.drawLayer = layerIndex++;
				connectText.x = btConnect.xTotal;
				connectText.y = btConnect.yTotal + btConnect.heightTotal * 0.5f - connectText.textHeight * 0.5f - 10*GUIHelpers.defaultScale;
			} else {
				connectText = GUIManager.instance.AddText(facebookFont, Glossary.Get("conectar"), GUIValues.zero, 1 * GUIHelpers.defaultScale , new GUIValues(0, btConnect.widthTotal, 0, btConnect.heightTotal), GUIEnums.TextAlign.CENTER);
				connectText.drawLayer = layerIndex++;
				connectText.x = btConnect.xTotal;
				connectText.y = btConnect.yTotal + 15 * GUIHelpers.defaultScale;
				
				connectTextBonus1 = GUIManager.instance.AddText(facebookFont, Glossary.Get("conectar_bonus1"), GUIValues.zero, 1 * GUIHelpers.defaultScale , new GUIValues(0, btConnect.widthTotal, 0, btConnect.heightTotal), GUIEnums.TextAlign.CENTER);
				connectTextBonus1.drawLayer = layerIndex++;
				connectTextBonus1.x = btConnect.xTotal;
				connectTextBonus1.y = connectText.yTotal + connectText.textHeight + 20 * GUIHelpers.defaultScale;
				
				connectTextBonus2 = GUIManager.instance.AddText(facebookFont, Glossary.Get("conectar_bonus2"), GUIValues.zero, 1.25f * GUIHelpers.defaultScale , new GUIValues(0, btConnect.widthTotal, 0, btConnect.heightTotal), GUIEnums.TextAlign.CENTER);
				connectTextBonus2.drawLayer = layerIndex++;
				connectTextBonus2.x = btConnect.xTotal;
				connectTextBonus2.y = connectTextBonus1.yTotal + connectTextBonus1.textHeight + 20 * GUIHelpers.defaultScale;
				connectTextBonus2.color = Color.yellow;
			}
		}
	}
	
	/// <summary>
	/// Each element is null-checked and nulled, so repeated calls remove nothing twice.
	/// </summary>
	void DestroyConnectButton()
	{
		if (connectText != null)
		{
			GUIManager.instance.RemoveText(connectText);
			connectText = null;
		}
		
		if (btConnect != null)
		{
			GUIManager.instance.RemoveButton(btConnect);
			btConnect = null;
		}
		
		if (connectTextTitle != null)
		{
			GUIManager.instance.RemoveText(connectTextTitle);
			connectTextTitle = null;
		}
		
		if (connectTextBonus1 != null)
		{
			GUIManager.instance.RemoveText(connectTextBonus1);
			connectTextBonus1 = null;
		}
		
		if (connectTextBonus2 != null)
		{
			GUIManager.instance.RemoveText(connectTextBonus2);
			connectTextBonus2 = null;
		}
	}
	
	/// <summary>
	/// Shows one centered message at a time: while one exists, later calls are ignored, even with
	/// different text.
	/// </summary>
	void CreateMessage(string message)
	{
		if(isOpen && loadingText == null) {
			loadingText = GUIManager.instance.AddText(facebookFont, message, GUIValues.zero, 0, new GUIValues(0, facebookTituloHolder.widthTotal, 0, facebookTituloHolder.heightTotal));
			loadingText.drawLayer = layerIndex++;
			loadingText.fontScale = 1.3f * GUIHelpers.defaultScale;
			loadingText.alignment = GUIEnums.TextAlign.CENTER;
			loadingText.x = facebookRecordBackground.xTotal + facebookRecordBackground.widthTotal * 0.5f - loadingText.textWidth * 0.5f;
			loadingText.y = facebookRecordBackground.yTotal + facebookRecordBackground.heightTotal * 0.5f - loadingText.textHeight * 0.5f- 10 * GUIHelpers.defaultScale;
		}
	}
	
	/// <summary>
	/// Removal runs through MainThread.Call; the inner null check covers the field being cleared
	/// before the queued call runs.
	/// </summary>
	void DestroyMessage()
	{
		
		if (loadingText != null && isOpen)
		{
			MainThread.Call(delegate{
			
				if(loadingText != null)
				{
					lock(GUIManager.instance)
					{
						if(GUIManager.instance != null)
						{
							GUIManager.instance.RemoveText(loadingText);
							loadingText = null;
						}
						else
						{
							Debug.LogError("GUI MANAGER INSTANCE EH NULL");
						}
					}
				}
			});
		}
	}

	/// <summary>
	/// Clears the warning flag so a failure after this manual attempt shows the popup again.
	/// </summary>
	void ConnectClick(GUIButton sender, System.Object parameters)
	{
		shownConnectionWarning = false;
		DestroyConnectButton();
		CallLogin();	
	}
	
	/// <summary>
	/// Shows a saving alert and saves locally; when connected, uploads first and logs out from the
	/// upload callbacks, otherwise logs out at once.
	/// </summary>
	void DisconnectClick(GUIButton sender, System.Object parameters)
	{
		savingAlert = new PopUpWindow();
		savingAlert.CreateWindow(Glossary.Get("info_desconectar"), 1, GUIEnums.TextAlign.CENTER);

		PlayerProgressSync.Save();

        if (RemoteConnection.instance.isConnected)
        {
            Debug.Log("Logging out. Connected to Parse");
            PlayerProgressSync.OnUploadSuccess += OnUploadSuccess;
            PlayerProgressSync.OnUploadFailed += OnUploadFailed;
            PlayerProgressSync.Upload();
        }
        else
        {
            Debug.Log("Logging out. Not connected to Parse");
            ContinueLogout();
        }
	}
 
    /// <summary>
    /// Both handlers unsubscribe both events, so only the first outcome of an upload is handled.
    /// </summary>
    void OnUploadSuccess()
    {
        Debug.Log("Save Uploaded");
        PlayerProgressSync.OnUploadSuccess -= OnUploadSuccess;
        PlayerProgressSync.OnUploadFailed -= OnUploadFailed;
        MainThread.Call(ContinueLogout);
    }

    void OnUploadFailed()
    {
        Debug.Log("Save Upload Failed");
        PlayerProgressSync.OnUploadSuccess -= OnUploadSuccess;
        PlayerProgressSync.OnUploadFailed -= OnUploadFailed;
        // Closes the alert early on failure; ContinueLogout checks it again, so it is destroyed
        // once.
        if (savingAlert != null)
        {
            savingAlert.Destroy();
            savingAlert = null;
        }
        MainThread.Call(ContinueLogout);
    }

    /// <summary>
    /// Logs out, clears the shared friends list so the next load starts empty, and reloads the Map
    /// scene from MapScene or the Game scene from any other scene.
    /// </summary>
    void ContinueLogout()
    {
        Debug.Log("Continuing Logout");
        if (savingAlert != null)
        {
            savingAlert.Destroy();
            savingAlert = null;
        }

        RemoteConnection.instance.Logout();
        FriendsProgress.facebookFriends.Clear();
        if (Application.loadedLevelName == "MapScene")
        {
            SceneChanger.instance.ChangeScene(Scenes.Map, false);
        }
        else
        {
            SceneChanger.instance.ChangeScene(Scenes.Game, false);
        }   
    }

	/// <summary>
	/// The parameter is the FriendData given when the invite callback was registered in
	/// CreateUserEntry.
	/// </summary>
	void FacebookClickHandler(GUIButton sender, System.Object parameters)
	{
		Debug.Log("FB CLICK");
        FriendData userData = parameters as FriendData;
		FB.AppRequest(
			Glossary.Get("fbrequest_nome_do_jogo"),
			new string[] { userData.id }, 
			null,
			null, 
			1,
			string.Empty,
			Glossary.Get("fbrequest_titulo"), 
			FacebookUserClickResponse);
	}

	/// <summary>
	/// Only logs the response text, or the error when one is set.
	/// </summary>
	void FacebookUserClickResponse(FBResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("FB Response: " + result.Text);
		}
		else
		{
			Debug.Log("FB Error: " + result.Error);
		}
	}
}
