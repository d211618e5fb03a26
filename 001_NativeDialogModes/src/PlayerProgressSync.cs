/*
 * Keeps player progress in three places and reconciles them: PlayerPrefsManager storage, an
 * in-memory localData, and a Parse "Progress" row mirrored into serverData. Init fills localData
 * from storage. Download fetches the remote row and can chain into Merge, which combines both
 * copies field by field and writes the result to storage and localData. Upload merges first if
 * needed and then pushes localData to Parse. The flags downloaded, merged and isUploading enforce
 * that order, and changing FbId switches players, possibly copying anonymous progress to the new
 * account.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using System.Threading.Tasks;

public class PlayerProgressSync {

	/// <summary>
	/// Snapshot of one player's progress, used for both the local copy and the server copy; the
	/// constructor leaves the lists empty, and FillMyLocalInfo and Download replace them with sized
	/// lists.
	/// </summary>
	public class UserData
	{
		public List<int> scores;
		public List<int> stars;	
		public List<int> stash;
		public List<int> powerUpLevels;
        public List<bool> grabbedGifts;
        public int worldProgress;
		public int coins;	
		public int stashVersion;
        public int earnedKeys;
        public int usedKeys;

		public UserData()
		{
			scores = new List<int>();
			stars = new List<int>();
			powerUpLevels = new List<int>();
			stash = new List<int>();
            grabbedGifts = new List<bool>();
            worldProgress = 1;
			coins = 0;
			stashVersion = 0;
            earnedKeys = KeyController.initialKeys;
            usedKeys = 0;
		}
	}

	#region Events
	/// <summary>
	/// Each event starts with an empty handler, so it can be raised with no subscribers and no null
	/// check.
	/// </summary>
	public static event Action OnMergeCompleted = () =>{};
	public static event Action OnUploadSuccess  = () =>{};
	public static event Action OnUploadFailed   = () =>{};
	#endregion

	#region Attribs
	public static string _FbId;
    public static string UserName;

	/// <summary>
	/// _localData is the working copy that Save and Upload write out, while serverData only holds
	/// what Download read and is consulted by Merge.
	/// </summary>
	static UserData _localData;
	static UserData serverData;

    /// <summary>
    /// Cached Parse row; Upload reuses it, so later uploads update the same object instead of
    /// building a new one.
    /// </summary>
    static ParseObject parseRemoteProgress;

	/// <summary>
	/// downloaded is set only when an existing remote row was read, merged once Merge finishes,
	/// isUploading blocks overlapping uploads, and statisticsSent turns true only after a
	/// successful device save.
	/// </summary>
	static bool downloaded;
	static bool merged = false;
    static bool isUploading = false;
    static bool statisticsSent = false;

	#endregion

	#region getters/setters
	public static string FbId
	{
		get { return _FbId; }
		// Three cases: an empty id forces a fresh Init for the anonymous player; a new id tears
		// down lives and timers around Migrate; the same id only initializes if that has not
		// happened yet.
		set
		{
			if(string.IsNullOrEmpty(value)){
				// Clearing initialized lets Init run again, and Init reads _FbId back from
				// activePlayer, so the empty value ends up in both.
				initialized = false;
				PlayerPrefsManager.instance.activePlayer = value;
				Init();
			}else if(_FbId != value){
                GameLivesManager.instance.DestroyMe();
				// Migrate runs before _FbId changes, and it only copies data when the stored
				// active player is still empty.
				Migrate(value);
				_FbId = value;
                InsaneTimer.DestroyAllTimers();
				// Lives are reloaded from storage after the switch, so they match the new player's
				// stored total.
				GameLivesManager.instance.SetLife(PlayerPrefsManager.instance.GetTotalLives());
			}else if(!initialized)
				Init();
		}
	}

    public static UserData localData
    {
        get { return _localData; }
        private set { _localData = value; }
    }

    public static bool initialized { get; private set; }
	#endregion

	#region Init
	public static void Init()
	{
		// Repeat calls keep the current data; the flags and both snapshots reset only after the
		// FbId setter clears initialized.
		if (!initialized) {
			initialized = true;
			merged = false;
			downloaded = false;
			parseRemoteProgress = null;
			localData  = new UserData();
			serverData = new UserData();
            _FbId = PlayerPrefsManager.instance.activePlayer;
			FillMyLocalInfo();
			// MainThread is set up here because Download later schedules Merge through
			// MainThread.Call.
			MainThread.Initialize();
		}
	}
	#endregion

	#region FillMyLocalInfo
	static void FillMyLocalInfo(){
		// The stashVersion key marks saved progress: when it exists, 100 level entries and the
		// other fields are read from storage.
		if(PlayerPrefsManager.instance.HasKey("stashVersion"))
		{
			localData.scores        = new List<int>();
			localData.stars        = new List<int>();
			for (int i = 0; i < 100; i++) 
			{
				localData.scores.Add(PlayerPrefsManager.instance.GetLevelScore(i));
				localData.stars.Add(PlayerPrefsManager.instance.GetLevelStars(i));
            }
			localData.stash   = new List<int>(PlayerPrefsManager.instance.GetStash());
			localData.powerUpLevels = new List<int>(PlayerPrefsManager.instance.GetUpgradeLevels());
			localData.stashVersion = PlayerPrefsManager.instance.GetInt("stashVersion", 0);
			localData.coins = PlayerPrefsManager.instance.GetTotalCoins();
            localData.worldProgress = PlayerPrefsManager.instance.GetWorldProgress();
            localData.grabbedGifts = new List<bool>(PlayerPrefsManager.instance.GetGrabbedGifts());
            localData.earnedKeys = PlayerPrefsManager.instance.GetEarnedKeys();
            localData.usedKeys = PlayerPrefsManager.instance.GetUsedKeys();
        }
		else
		{
			// With no saved progress, fixed-size defaults are built and Save writes them out,
			// raising stashVersion from 0 to 1 along the way.
			localData.scores        = new List<int>(new int[100]);
			localData.stars        = new List<int>(new int[100]);
			localData.coins = 0;
			localData.stash   = new List<int>();
			localData.worldProgress = 1;
			localData.powerUpLevels = new List<int>(new int[6]);
			localData.stashVersion = 0;
            localData.grabbedGifts = new List<bool>(new bool[19]);
            localData.earnedKeys = KeyController.initialKeys;
            localData.usedKeys = 0;
            Save();
        }
	}
	#endregion

    #region Downloads and fills remote data
    public static void Download(bool autorunMerge = false, bool pReloadMapSceneAfterMerge = false)
	{
        ParseQuery<ParseObject> query = ParseObject.GetQuery("Progress")
            .WhereEqualTo("player", ParseUser.CurrentUser);
      
        FaceParseConnection.instance.ParseRequest<ParseObject> (query, (response) => {
            // A null response counts as a failed request: serverData and downloaded stay
            // unchanged, and no merge runs even with autorunMerge.
            if (response == null)
            {
                Debug.LogWarning("Parse Download Progress ERROR!");

            }
            else
            {
                if (response.Count > 0)
                {
                    // If several rows match, only the first one is used.
                    parseRemoteProgress = response[0];

                    serverData.coins = parseRemoteProgress.Get<int>("coins");
                    serverData.scores = new List<int>(parseRemoteProgress.Get<IList<int>>("scores"));
                    serverData.stars = new List<int>(parseRemoteProgress.Get<IList<int>>("stars"));
                    serverData.powerUpLevels = new List<int>(parseRemoteProgress.Get<IList<int>>("powerUpLevels"));
                    serverData.stash = new List<int>(parseRemoteProgress.Get<IList<int>>("items"));
                    serverData.stashVersion = parseRemoteProgress.Get<int>("stashVersion");
                    serverData.worldProgress = parseRemoteProgress.Get<int>("worldProgress");
                    serverData.grabbedGifts = new List<bool>(parseRemoteProgress.Get<IList<bool>>("grabbedGifts"));
                    serverData.earnedKeys = parseRemoteProgress.Get<int>("earnedKeys");
                    serverData.usedKeys = parseRemoteProgress.Get<int>("usedKeys");

                    downloaded = true;
                }
                else
                {
                    // With no remote row yet, a new unsaved object is kept for Upload and
                    // serverData gets defaults, while downloaded stays false; only an autorun
                    // Merge then lets a later Upload proceed.
                    parseRemoteProgress = new ParseObject("Progress");

                    serverData.scores = new List<int>(new int[100]);
                    serverData.stars = new List<int>(new int[100]);
                    serverData.coins = 0;
                    serverData.stash = new List<int>();
                    serverData.worldProgress = 1;
                    serverData.powerUpLevels = new List<int>(new int[6]);
                    serverData.stashVersion = 0;
                    serverData.grabbedGifts = new List<bool>(new bool[20]);
                    serverData.earnedKeys = KeyController.initialKeys;
                    serverData.usedKeys = 0;
                }
                
                if (autorunMerge)
                {
                    // Merge is queued through MainThread.Call rather than run inside the request
                    // callback, because it touches storage, coins and scene changes.
                    MainThread.Call(() =>
                    {
                        Merge(pReloadMapSceneAfterMerge);
                    });
                }
            }
        });
    }

    public static void SendDeviceStatistics()
    {
        // Repeats on every call until one save succeeds; a failed save leaves the flag false, so
        // the next Upload tries again.
        if (!statisticsSent) {
            ParseQuery<ParseObject> query = ParseObject.GetQuery("Device")
                .WhereEqualTo("Identifier", SystemInfo.deviceUniqueIdentifier);

            // Device values are read before the request, so the callback only uses these local
            // copies.
            string id = SystemInfo.deviceUniqueIdentifier;
            int memory = SystemInfo.systemMemorySize;
            string model = SystemInfo.deviceModel;
            int graphicsMemory = SystemInfo.graphicsMemorySize;
            int shaderLevel = SystemInfo.graphicsShaderLevel;
            string graphicsVersion = SystemInfo.graphicsDeviceVersion;
            string os = SystemInfo.operatingSystem;

            FaceParseConnection.instance.ParseRequest<ParseObject>(query, (response) =>
            {
                if (response == null)
                {
                    return;
                }
                // Updates the row that matches this device identifier, or creates one when none
                // matches.
                ParseObject parseObject = response.Count == 0 ? new ParseObject("Device") : response[0];

                parseObject["Identifier"] = id;
                parseObject["DeviceMemory"] = memory;
                parseObject["DeviceModel"] = model;
                parseObject["GraphicsMemory"] = graphicsMemory;
                parseObject["GraphicsShaderLevel"] = shaderLevel;
                parseObject["GraphicsVersion"] = graphicsVersion;
                parseObject["OS"] = os;
                parseObject["User"] = ParseUser.CurrentUser;
                parseObject["BundleVersion"] = BundleVersion.current;

                parseObject.SaveAsync().ContinueWith(arg =>
                    {
                        statisticsSent = arg.IsCompleted && !arg.IsFaulted;
                        Debug.Log(string.Format("Statistics Upload: {0}", statisticsSent));
                    });
            });
        }
    }
	#endregion

	#region Merge
	public static void Merge(bool pReloadMapScene = false)
	{
		// Progress counts levels with a score above zero. Example: server 12 and local 10 give
		// SetProgress(12), and reloadMapScene is true.
		int serverProgress = serverData.scores.Where (item => item > 0).Count ();
		int localProgress = localData.scores.Where (item => item > 0).Count ();
		bool reloadMapScene = serverProgress > localProgress;
		
		//Salva o número do progresso que vai prevalecer
		PlayerPrefsManager.instance.SetProgress (Mathf.Max (localProgress, serverProgress));

		//Mescla as pontuações de cada fase
		for (int i = 0; i < localData.scores.Count; i++)
		{
			// Scores take the per-level maximum, only over indices both lists share; server
			// entries beyond the local length are ignored.
			if (serverData.scores != null && i < serverData.scores.Count) {
				localData.scores[i] = Mathf.Max(localData.scores[i], serverData.scores[i]);
				PlayerPrefsManager.instance.SetLevelScore(i, localData.scores[i]);
            }
		}

		//Mescla as estrelas de cada fase
		for (int i = 0; i < localData.stars.Count; i++)
		{
			if (serverData.stars != null && i < serverData.stars.Count) {
				localData.stars [i] = Mathf.Max (localData.stars [i], serverData.stars [i]);
				PlayerPrefsManager.instance.SetLevelStars (i, localData.stars [i]);
			}
		}

		//Se tiver versão nova no stash, prevalece a versão nova
		if (localData.stashVersion < serverData.stashVersion)
		{
			// Coins, power-up levels and stash move together from the server only when its
			// stashVersion is higher; on a tie, or when local is newer, all three stay local.
			// Example: local 4 and server 7 take the server set and store version 7.
			localData.coins = serverData.coins;
			GameCoinsManager.instance.SetCoins(localData.coins);
			for (int i = 0; i < localData.powerUpLevels.Count; i++)
			{
				if (serverData.powerUpLevels != null && i < serverData.powerUpLevels.Count)
				{
					localData.powerUpLevels[i] = serverData.powerUpLevels[i];
				}
			}
			PlayerPrefsManager.instance.SetUpgradeLevels(localData.powerUpLevels.ToArray());
			localData.stash = serverData.stash;
			localData.stashVersion = serverData.stashVersion;
			PlayerPrefsManager.instance.SetStash(localData.stash.ToArray());
			PlayerPrefsManager.instance.SetStashVersion(localData.stashVersion);
		}

        //Mescla os presentes grabiados
        for (int i = 0; i < localData.grabbedGifts.Count; i++)
        {
            //Se algum foi pego localmente, prevalece como grabbed
            if (serverData.grabbedGifts != null && i < serverData.grabbedGifts.Count)
            {
                localData.grabbedGifts[i] = localData.grabbedGifts[i] || serverData.grabbedGifts[i];
            }
        }
        PlayerPrefsManager.instance.SetGrabbedGifts(localData.grabbedGifts.ToArray());

        //Mescla o progresso das fases
        if (localData.worldProgress < serverData.worldProgress)
        {
            localData.worldProgress = serverData.worldProgress;
            PlayerPrefsManager.instance.SetWorldProgress(serverData.worldProgress);
        }

        //Mescla as chaves
        PlayerPrefsManager.instance.SetEarnedKeys(Mathf.Max(localData.earnedKeys, serverData.earnedKeys));
        PlayerPrefsManager.instance.SetUsedKeys(Mathf.Max(localData.usedKeys, serverData.usedKeys));

        merged = true;

		OnMergeCompleted ();

		// The map scene reloads only when the caller asked for it and the server had more cleared
		// levels than the device.
		if (pReloadMapScene && reloadMapScene) {
			SceneChanger.instance.ChangeScene(Scenes.Map, false);
		}
	}
	#endregion

	#region Save
	/// <summary>
	/// Writes localData to storage and raises stashVersion by one on every call, so local changes
	/// count as newer in the next Merge comparison; stars are written with the scores index, so
	/// both lists need the same length.
	/// </summary>
	public static void Save(){
		for (int i = 0; i < localData.scores.Count; i++) 
		{
			PlayerPrefsManager.instance.SetLevelScore(i, localData.scores[i]);
			PlayerPrefsManager.instance.SetLevelStars(i, localData.stars[i]);
        }
		PlayerPrefsManager.instance.SetTotalCoins(localData.coins);
		localData.stashVersion++;
		PlayerPrefsManager.instance.SetStashVersion(localData.stashVersion);
		PlayerPrefsManager.instance.SetStash(localData.stash.ToArray());
		PlayerPrefsManager.instance.SetUpgradeLevels(localData.powerUpLevels.ToArray());
        PlayerPrefsManager.instance.SetGrabbedGifts(localData.grabbedGifts.ToArray());
        PlayerPrefsManager.instance.SetWorldProgress(localData.worldProgress);
        PlayerPrefsManager.instance.SetEarnedKeys(localData.earnedKeys);
        PlayerPrefsManager.instance.SetUsedKeys(localData.usedKeys);

    }
	#endregion

	#region Migrate
	public static void Migrate(string fbid){
		// Copies only when a real id is given and the stored active player is still empty, moving
		// the anonymous profile's progress to the first account that logs in.
		if (string.IsNullOrEmpty (fbid)) {
			return;
		}
		if (PlayerPrefsManager.instance.activePlayer != string.Empty) {
			return;
		}
		// Init makes sure localData exists, and the length of its scores list sets how many levels
		// are copied.
		Init ();
		List<int> scores          = new List<int> ();
		List<int> stars          = new List<int> ();
		
		// All values are read while activePlayer is still empty, because the writes below happen
		// after it switches to fbid.
		int lifeCap               = PlayerPrefsManager.instance.GetLifeCap ();
		int totalCoins            = PlayerPrefsManager.instance.GetTotalCoins ();
		int stashVersion          = PlayerPrefsManager.instance.GetStashVersion ();
		int[] stash               = PlayerPrefsManager.instance.GetStash ();
		int[] powerUpLevels       = PlayerPrefsManager.instance.GetUpgradeLevels ();
        bool[] grabbedGifts       = PlayerPrefsManager.instance.GetGrabbedGifts();
        int worldProgress         = PlayerPrefsManager.instance.GetWorldProgress();
        int earnedKeys            = PlayerPrefsManager.instance.GetEarnedKeys();
        int usedKeys              = PlayerPrefsManager.instance.GetUsedKeys();
     
		for (int i = 0; i < localData.scores.Count; i++){
			scores.Add(PlayerPrefsManager.instance.GetLevelScore(i));
			stars.Add(PlayerPrefsManager.instance.GetLevelStars(i));
        }
	
		PlayerPrefsManager.instance.activePlayer = fbid;
	
		for (int i = 0; i < localData.scores.Count; i++) {
			PlayerPrefsManager.instance.SetLevelScore(i, scores[i]);
			PlayerPrefsManager.instance.SetLevelStars(i, stars[i]);
        }
		
		PlayerPrefsManager.instance.SetTotalCoins(totalCoins);
		localData.stashVersion++;
		PlayerPrefsManager.instance.SetStashVersion(stashVersion);
		PlayerPrefsManager.instance.SetStash(stash);
		PlayerPrefsManager.instance.SetUpgradeLevels(powerUpLevels);
		PlayerPrefsManager.instance.SetLifeCap(lifeCap);
        PlayerPrefsManager.instance.SetGrabbedGifts(grabbedGifts);
        PlayerPrefsManager.instance.SetWorldProgress(worldProgress);
        PlayerPrefsManager.instance.SetEarnedKeys(earnedKeys);
        PlayerPrefsManager.instance.SetUsedKeys(usedKeys);

        // localData is rebuilt from the copied values so memory matches what was just written.
        localData.scores     = scores;
		localData.stars     = stars;
		localData.stash      = new List<int>(stash);
		localData.powerUpLevels = new List<int>(powerUpLevels);
        localData.grabbedGifts = new List<bool>(grabbedGifts);
        localData.worldProgress = worldProgress;
        localData.coins      = totalCoins;
		localData.stashVersion = stashVersion;
        localData.earnedKeys = earnedKeys;
        localData.usedKeys = usedKeys;

        // When online, the account's server progress is fetched and merged right away, and the map
        // reloads if the server is ahead.
        if (RemoteConnection.instance.isConnected) {
			Download(true, true);
		}
			
	}
	#endregion

	#region Upload
	public static void Upload(){
		// Only one upload runs at a time; every exit below clears the flag again, and the save
		// path does so in ProgressSaveCallback.
		if (isUploading) {
			return;
		}
		isUploading = true;

        SendDeviceStatistics();

        // Without a finished merge, a successful download is required so Merge can run first;
        // otherwise the upload is dropped.
        if (!merged) {
			if (downloaded){
                Merge();
            } else {
				isUploading = false;
				return;
			}
		}

		// Without a logged-in Parse user nothing is sent.
		if(ParseUser.CurrentUser != null){
	        if(parseRemoteProgress == null){
	            parseRemoteProgress = new ParseObject("Progress");
	        }

	        parseRemoteProgress["player"] = ParseUser.CurrentUser;
	        parseRemoteProgress["scores"] = localData.scores.ToArray();
	        parseRemoteProgress["stars"] = localData.stars.ToArray();
	        parseRemoteProgress["items"] = localData.stash.ToArray();
	        parseRemoteProgress["powerUpLevels"] = localData.powerUpLevels.ToArray();
            parseRemoteProgress["grabbedGifts"] = localData.grabbedGifts.ToArray();
            parseRemoteProgress["worldProgress"] = localData.worldProgress;
	        parseRemoteProgress["coins"] = localData.coins;
	        parseRemoteProgress["stashVersion"] = localData.stashVersion;
            parseRemoteProgress["earnedKeys"] = localData.earnedKeys;
            parseRemoteProgress["usedKeys"] = localData.usedKeys;

            // Ranking fields: highscore is the sum of all level scores, and progress is the count
            // of nonzero scores. Example: [300, 0, 150] gives highscore 450 and progress 2.
            int highscore = 0;
            int progress = 0;
            foreach (int i in localData.scores) {
                highscore += i;
                if (i > 0) progress++;
            }

            parseRemoteProgress["highscore"] = highscore;
            parseRemoteProgress["progress"] = progress;

	        parseRemoteProgress.SaveAsync().ContinueWith(ProgressSaveCallback);
		}else{
			isUploading = false;
		}
	}

	private static void ProgressSaveCallback(Task t)
	{
		// The flag is cleared before the events fire, so a handler can start another upload.
		isUploading = false;
		// A task that did not complete, or that faulted, raises OnUploadFailed; any other outcome
		// raises OnUploadSuccess.
		if (t.IsCompleted) {
			if (!t.IsFaulted) {
				OnUploadSuccess();
            }
            else {
				OnUploadFailed();
			}
		} else {
			OnUploadFailed();
		}
	}
    #endregion

    #region RankingInfos
    /// <summary>
    /// Counted from localData once Init has run; before that, the stored progress value is
    /// returned.
    /// </summary>
    public static int GetProgress(){
		if(localData != null){
			int level = 0;
			localData.scores.ForEach(value => {
				if(value > 0)
					level++;
			});
			return level;
		}else{
            return PlayerPrefsManager.instance.GetProgress();
		}
	}

	/// <summary>
	/// Sum of all level scores, falling back to the stored high score while localData is unset.
	/// </summary>
	public static int GetHighScore(){
		if(localData != null){
			int highscore = 0;
			localData.scores.ForEach(value => {
				highscore += value;
			});
			return highscore;
		}else{
            return PlayerPrefsManager.instance.GetHighScore();
		}
	}
	#endregion
}
