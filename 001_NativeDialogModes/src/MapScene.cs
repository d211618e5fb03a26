/*
 * Controls the map scene. Awake makes sure a scene changer and a persistent sound player exist by
 * instantiating the inspector prefabs when no instance is live, then publishes itself as the
 * static instance. Start hooks RemoveScreens to the scene-change event, builds the map buttons and
 * every popup screen object, and may queue a rating prompt, a summary of finished upgrades and,
 * once per process, a life cap offer. Each Open method defers creation through
 * WindowInfo.OpenIfPossible. Escape or a scene change runs RemoveScreens, which tears the screens
 * down and unhooks itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapScene : InsaneMonoBehaviour
{
    /// <summary>
    /// Static, so once the first map Start sets it false it stays false for the rest of the
    /// process, and later map loads skip the life cap check.
    /// </summary>
    static bool isFirstRun = true;
    static List<string> _upgradeCompleteList;
    /// <summary>
    /// Lazily created so entries can be added before any map scene starts; being static it survives
    /// scene loads until Start shows and clears it, and assigning null just makes the next get
    /// build a fresh empty list.
    /// </summary>
    public static List<string> upgradeCompleteList
    {
        get
        {
            if (_upgradeCompleteList == null)
                _upgradeCompleteList = new List<string>();

            return _upgradeCompleteList;
        }
        set
        {
            if (_upgradeCompleteList == null)
                _upgradeCompleteList = new List<string>();

            _upgradeCompleteList = value;
        }
    }

    public static MapScene instance;

    #region attributes
    public MapButtons buttons;

    private BuyCoinsScreen buyCoins;
    private GiftsScreen gifts;
    private UpgradesScreen upgrades;
    private BuyLivesScreen lives;
    private BuyLifecapScreen lifeCap;
    #endregion

    public SceneChanger changer;
    public PersistentSoundPlayer soundPlayer;

    public override void Awake()
    {
        // Checks first so that re-entering the map does not stack a second changer, since
        // SceneChanger marks itself DontDestroyOnLoad.
        if ( SceneChanger.instance == null )
        {
            if ( changer != null )
            {
                Instantiate(changer);
            }
            else
            {
                Debug.LogWarning("SceneChanger nao definido");   
            }
        }

        // Without an assigned prefab no sound player is made here, and Start then relies on one
        // already existing.
        if (PersistentSoundPlayer.instance == null && soundPlayer != null)
        {
            Instantiate(soundPlayer);
        }

        // Set last and unconditionally, so the newest map replaces any earlier reference.
        instance = this;
    }


    // Use this for initialization
    private void Start ()
    {
        // Paired with the removal at the top of RemoveScreens, so each Start adds one subscription
        // and the first teardown drops it.
        SceneChanger.OnSceneChange += RemoveScreens;

        SoundManager.instance.soundsEnabled = PlayerPrefsManager.instance.GetSoundState();

        buttons = new MapButtons(this);
        buttons.CreateScreen();

        // Only the coins screen receives its sprite sheets and fonts at construction; lives and
        // life cap screens get theirs when CreateScreen runs.
        buyCoins = new BuyCoinsScreen(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT_LAYER2, GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, GUISheetsEnum.FENNOTRO_KIDS_22_MAP_SCENE_FONT_LAYER2, GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT_MASKED_LAYER2);
        gifts = new GiftsScreen(this);
        upgrades = new UpgradesScreen();
        lives = new BuyLivesScreen();
        lifeCap = new BuyLifecapScreen();

        PersistentSoundPlayer.instance.PlayMapSound();

        // rating pop up
        int progress = PlayerPrefsManager.instance.GetProgress();
        // Eligible only on multiples of 5 above zero: progress 10 gives 10 % 5 == 0 and qualifies,
        // 7 does not, and 0 is excluded by the check below.
        bool checkProgress = progress % 5 == 0;

        RatingScreen rating = new RatingScreen();
        if (rating.available && checkProgress && progress > 0)
        {
            var state = PlayerPrefsManager.instance.GetRatingState();
            // Players in any other rating state never see the prompt again from here.
            if (state == PlayerPrefsManager.RatingState.NOT_RATED || state == PlayerPrefsManager.RatingState.REMINDME)
            {
                WindowInfo.OpenIfPossible(() =>
                {
                        rating.Create();
                        rating.Show();
                }, 1);
            }
        }

        // upgrade popup
        if (upgradeCompleteList.Count > 0)
        {
            string msg = string.Empty;

            // Every entry is followed by a newline, so ["A", "B"] becomes "A\nB\n" with a trailing
            // break.
            for (int i = 0; i < upgradeCompleteList.Count; i++)
            {
                msg += upgradeCompleteList[i] + "\n";
            }

            // Destroys a popup left from an earlier Start before replacing the reference.
            if (_popUpUpgradeComplete != null)
            {
                _popUpUpgradeComplete.Destroy();
            }

            _popUpUpgradeComplete = new PopUpWindow();
            _popUpUpgradeComplete.CreateWindow(msg, 1, GUIEnums.TextAlign.CENTER);
            _popUpUpgradeComplete.AddCloseButton();

            // Cleared after building the message so the same upgrades are not announced on the
            // next map load.
            upgradeCompleteList.Clear();
        }

        // life cap popup
        if (isFirstRun)
        {
            // Offered only when the stored cap equals 5 and the ad check also agrees.
            if (PlayerPrefsManager.instance.GetLifeCap() == 5 && PlayerPrefsManager.instance.ShowLifeCapAd())
                OpenLifecapScreen();

            // Cleared whether or not the offer opened, so the check happens once.
            isFirstRun = false;
        }
    }


    PopUpWindow _popUpUpgradeComplete;

    private void Update ()
    {
        // GetKey stays true every frame the key is held; checkKey is never reset here, so this
        // MapScene runs the teardown and scene change only once.
        if (Input.GetKey(KeyCode.Escape) && checkKey)
        {
            checkKey = false;
            RemoveScreens();
            // RemoveScreens already unhooked itself, so the OnSceneChange raised inside
            // ChangeScene does not run it a second time.
            SceneChanger.instance.ChangeScene(Scenes.Menu);
            PersistentSoundPlayer.instance.StopMapSound();
        }
    }
    bool checkKey = true;

    public void OpenMoreCoinsScreen(BuyCoinsScreen.OnCoinsChanged callback, bool fromMap)
    {
        WindowInfo.OpenIfPossible(() => {
            buyCoins.CreateScreen(callback, fromMap);
        }, 1);
    }

    public void OpenGiftsScreen()
    {
        WindowInfo.OpenIfPossible(() =>
        {
            // Skips the whole branch, including the warning popup, while the gifts screen is
            // already open.
            if (!gifts.isOpen)
            {
                Debug.Log("GiftConnection.hasGifts = " + GiftConnection.hasGifts);

                if (GiftConnection.hasGifts)
                {
                    gifts.CreateScreen();
                }
                else
                {
                    PopUpWindow warn = new PopUpWindow();
                    warn.CreateWindow(Glossary.Get("precisa_conectar"), 1, GUIEnums.TextAlign.CENTER);
                    warn.AddCloseButton();
                }
            }
        }, 1);
    }

    public void OpenUpgradesScreen()
    {
        WindowInfo.OpenIfPossible(() =>
        {
            upgrades.CreateScreen(this);
        }, 1);
    }

    public void OpenLivesScreen(bool pUseThunderSound = false)
    {
        WindowInfo.OpenIfPossible(() =>
        {
            lives.CreateScreen(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT_LAYER2, GUISheetsEnum.FENNOTRO_KIDS_22_MAP_SCENE_FONT_LAYER2_2, pUseThunderSound);
        }, 1);
    }

    public void OpenLifecapScreen(bool pUseThunderSound = false)
    {
        WindowInfo.OpenIfPossible(() =>
        {
            lifeCap.CreateScreen(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT_LAYER2, GUISheetsEnum.FENNOTRO_KIDS_22_MAP_SCENE_FONT_LAYER2_2, pUseThunderSound);
        }, 1);
    }



    #region Remove Screens

    /// <summary>
    /// Removes the map buttons unconditionally and each popup only if open, then clears all GUI;
    /// unhooking first keeps the handler from lingering after this scene is gone.
    /// </summary>
    public void RemoveScreens()
    {
        SceneChanger.OnSceneChange -= RemoveScreens;

        buttons.RemoveScreen();
        if (buyCoins.isOpen)
            buyCoins.RemoveScreen();
        if (gifts.isOpen)
            gifts.RemoveScreen();
        if (upgrades.isOpen)
            upgrades.RemoveScreen();
        if (lives.isOpen)
            lives.RemoveScreen();
        
        GUIManager.instance.ClearGUI();
    }

    #endregion
}
