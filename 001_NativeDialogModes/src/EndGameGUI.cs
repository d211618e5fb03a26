/*
 * Builds and runs the screen shown when a level run ends, in either a success or a failure layout.
 * SetParams stores the run result, logs an analytics design event and may open a video offer
 * pop-up; CreateGUI must follow it, since it reads those fields to choose the layout, place the
 * stars and buttons, and credit the coins. CreateGUI slides one container of sprites onto the
 * screen with a tween. When the tween completes, the coin displays start counting, the rating
 * screen may be offered and the button group is enabled. Menu, retry and next clicks detach the
 * button callbacks, fade the music and, after a delay, tear the screen down and change scene;
 * RemoveScreen is also hooked to scene changes, so teardown happens even if the scene changes
 * another way.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class EndGameGUI 
{
    private FacebookTabView facebookView;
    private GUISprite totalCoinsBackground;
    private GUITextObject totalCoinsText;
    private GUITextObject coinsText;

    /// <summary>
    /// These are copied in by SetParams and only read later, by CreateGUI and DisableButtons. coins
    /// is the amount earned in this run, and it is credited to the saved total only when success is
    /// true.
    /// </summary>
    private int score;
    private int coins;
    private int numberStars;
    private bool success;

    private GUIButton btnNext, btnMenu, btnRetry;
    private PopUpWindow _adPop;

    /// <summary>
    /// HOTween animates these two fields by name in EnterScreenComplete. coinsTextTween counts down
    /// from the earned coins to 0 while totalCoinsTextTween counts up by the same amount, and the
    /// OnUpdate callbacks print each as six-digit text.
    /// </summary>
    public int coinsTextTween, totalCoinsTextTween;

    public EndGameGUI()
    {

    }

    /// <summary>
    /// Must run before CreateGUI, because the layout branches on these fields. It logs a success
    /// event, or a failure event that carries the level name, and then builds the video offer if
    /// its conditions hold.
    /// </summary>
    public void SetParams(int score, int coins, int stars, bool success)
    {
        this.score = score;
        this.coins = coins;
        this.numberStars = stars;
        this.success = success;

        if (success)
        {
            GA.API.Design.NewEvent("EndLevelv2:Success");
        }
        else
        {
            // Unity adds "(Clone)" to the names of instantiated objects. Removing it logs the
            // plain level name. Once the last chunk has gone (a timed run that ends at the finish
            // line) there is no name to log.
            Chunk[] chunks = ChunksController.instance.chunks;
            string levelName = chunks.Length > 0 ? chunks[0].gameObject.name.Replace("(Clone)", string.Empty) : string.Empty;
            GA.API.Design.NewEvent("EndLevelv2:Fail:" + levelName);
        }


        #region AD COLONY
        // The offer is built only when GetAnjinhos returns zero and a video is available. The four
        // trailing newlines add empty lines below the glossary text in the window.
        if (PlayerPrefsManager.instance.GetAnjinhos() == 0 && AdColonyManager.instance.CheckVideoAvailability())
        {
            _adPop = new PopUpWindow();
            _adPop.CreateWindow(Glossary.Get("video4Anjinho") + "\n\n\n\n", 1, GUIEnums.TextAlign.CENTER);
            GUIButton buttonPlayTrevino = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER4, Glossary.Get("video4AnjinhoTexture"));
            buttonPlayTrevino.AddCallback(PlayAdForAnjinho, GUIEnums.CallbackType.CLICK);
            // Layer 10 is above every draw layer set elsewhere in this class, so the button draws
            // over the pop-up.
            buttonPlayTrevino.drawLayer = 10;
            buttonPlayTrevino.scale = 1.25f * GUIHelpers.defaultScale;
            _adPop.AddButtonToContainer(buttonPlayTrevino);
            _adPop.AddCloseButton();
            GA.API.Design.NewEvent("AdColony:Offer");
        }
        #endregion

    }
    #region AD COLONY
    /// <summary>
    /// The pop-up is destroyed before the video starts. _adPop is assigned only when the offer was
    /// built, and this callback is attached only to that offer's button.
    /// </summary>
    private void PlayAdForAnjinho(GUIButton pButton, object pParam)
    {
        _adPop.Destroy();
        AdColonyManager.instance.PlayV4VC();
        GA.API.Design.NewEvent("AdColony:Show");
    }
    #endregion

    /// <summary>
    /// The scene-change subscription is made first, so teardown still runs if the scene changes
    /// before any button is pressed. The button group stays disabled until the entry tween
    /// completes and AddCoinsComplete enables it.
    /// </summary>
    public void CreateGUI()
    {
        SceneChanger.OnSceneChange += RemoveScreen;

        GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.ENDGAMESCREEN, false);

        facebookView = new FacebookTabView();
        facebookView.Initialize(
            new FacebookTabView.InitializeParams
            {
                layout = GUISheetsEnum.FACEBOOKLAYOUTINGAME,
                facebookFaces = GUISheetsEnum.FACEBOOKFACESINGAME,
                layout_layer2 = GUISheetsEnum.FACEBOOKLAYOUT_LAYER2,
                scoreFont = GUISheetsEnum.FENNOTRO_24_GAME,
                font = GUISheetsEnum.FENNOTRO_KIDS_70_GAME,
                font_layer2 = GUISheetsEnum.FENNOTRO_24_GAME_LAYER2,
                layout_layer3 = GUISheetsEnum.INGAMEINTERFACE_LAYER2
            }
            );

        facebookView.Create();

        // The box, the level text and the result text are centred in this width rather than the
        // full screen. For example, a screen 1280 wide with defaultScale 1 gives 966, so the
        // centre lands at 483.
        float realWidth = Screen.width - 314 * GUIHelpers.defaultScale;


        GUISprite black_overlay;
        black_overlay = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "black_overlay", new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0));
        // Layer 0 keeps the overlay under every other sprite this method adds.
        black_overlay.drawLayer = 0;
        black_overlay.ShrinkUV(5);

        // Every sprite, text and button below is added to this container, so they all move
        // together. The closing tween animates its yPercent to 0, which slides the whole screen in
        // from the starting value of -1 given here.
        GUIContainer gameOverContainer = GUIManager.instance.AddContainer("EndGameScreen", new GUIValues(0, 0, -1, 0));

        totalCoinsBackground = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "score_holder", new GUIValues(0, Screen.width * 0.01f, 0, Screen.height * 0.01f));
        totalCoinsBackground.drawLayer = 1;
        totalCoinsBackground.scale = GUIHelpers.instance.innerScale;
        gameOverContainer.AddChild(totalCoinsBackground);


        int totalCoins = GameCoinsManager.instance.GetTotalCoins();
        // The "000000" format pads to six digits, so 42 shows as "000042". This is the total
        // before this run's coins are credited.
        totalCoinsText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME, totalCoins.ToString("000000"), new GUIValues(0, totalCoinsBackground.x + totalCoinsBackground.width * 0.3f, 0, totalCoinsBackground.y + totalCoinsBackground.height * 0.2f), GUIHelpers.instance.innerScale * 0.95f);
        totalCoinsText.tint = new Color(255 / 255.0f, 228 / 255.0f, 0 / 255.0f, 1.0f);
        gameOverContainer.AddChild(totalCoinsText);

        #region WINDOW BACKGROUD
        string win_window = success ? "box_holder_ganhou" : "box_holder_perdeu";
        GUISprite win_boxholder = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, win_window, new GUIValues(0, Screen.width, 0, 0));
        win_boxholder.scale = GUIHelpers.instance.innerScale * 0.85f;

        // This is an x position despite its name: the left edge that centres the box within
        // realWidth. For example, realWidth 966 and a box 500 wide give 233.
        float desiredScale = realWidth / 2 - win_boxholder.width / 2;

        win_boxholder.drawLayer = 1;

        win_boxholder.x = desiredScale;
        win_boxholder.y = (Screen.height / 2 - win_boxholder.height / 2);
        gameOverContainer.AddChild(win_boxholder);

        //Add rollge of cord DIREITO
        GUISprite rolled_cord_right = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "roldana_cidade_direita", new GUIValues(0, Screen.width, 0, 0));
        rolled_cord_right.scale = GUIHelpers.instance.innerScale * 0.85f;
        // Each pulley is anchored to a bottom corner of the box and overlaps it by fractions of
        // its own width and height.
        rolled_cord_right.x = win_boxholder.x + win_boxholder.width - rolled_cord_right.width * 0.9f;
        rolled_cord_right.y = win_boxholder.y + win_boxholder.height - rolled_cord_right.height * 0.7f;
        gameOverContainer.AddChild(rolled_cord_right);

        // Add combo right

        GUISprite[] comboRight = new GUISprite[5];
        // Five rope tiles are stacked upward from the pulley. Tile c sits (c + 1) tile heights
        // above the pulley's top edge, so tile 0 ends at the pulley and tile 4 reaches five
        // heights up.
        for (int c = 0; c < comboRight.Length; c++)
        {
            comboRight[c] = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "corda_tile", new GUIValues(0, Screen.width, 0, 0));
            comboRight[c].scale = GUIHelpers.instance.innerScale * 0.85f;
            comboRight[c].x = rolled_cord_right.x + rolled_cord_right.width / 2;
            comboRight[c].y = rolled_cord_right.y - comboRight[c].height * (c + 1);
            gameOverContainer.AddChild(comboRight[c]);
        }


        //Add rollge of cord ESQUERDO
        GUISprite rolled_cord_left = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "roldana_cidade_esquerda", new GUIValues(0, Screen.width, 0, 0));
        rolled_cord_left.scale = GUIHelpers.instance.innerScale * 0.85f;
        rolled_cord_left.x = win_boxholder.x - rolled_cord_left.width * 0.15f;
        rolled_cord_left.y = win_boxholder.y + win_boxholder.height - rolled_cord_left.height * 0.7f;
        gameOverContainer.AddChild(rolled_cord_left);

        //Add cord left

        GUISprite[] comboLeft = new GUISprite[5];
        for (int c = 0; c < comboLeft.Length; c++)
        {
            comboLeft[c] = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "corda_tile", new GUIValues(0, Screen.width, 0, 0));
            comboLeft[c].scale = GUIHelpers.instance.innerScale * 0.85f;
            // The left rope sits 0.37 of the pulley's width in from its left edge, while the right
            // rope sits at half the pulley's width.
            comboLeft[c].x = rolled_cord_left.x + rolled_cord_left.width * 0.37f;
            comboLeft[c].y = rolled_cord_left.y - comboLeft[c].height * (c + 1);
            gameOverContainer.AddChild(comboLeft[c]);
        }




        //add level number text
        GUITextObject levelText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_GAME, string.Format("{0} {1}", Glossary.Get("fase"), LevelManager.levelNumber.ToString("00")), new GUIValues(0, Screen.width, 0, 0));
        // levelNumber is one-based, padded to two digits: level 1 shows as "01".
        levelText.fontScale = GUIHelpers.instance.innerScale;
        // fontScale must be set before textWidth is read, otherwise the centring would use the
        // unscaled width.
        levelText.x = realWidth / 2 - levelText.textWidth / 2;
        levelText.y = Screen.height * 0.15f;
        gameOverContainer.AddChild(levelText);
        #endregion

        #region HIGHSCORE+COINS

        GUITextObject scoreText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME, Glossary.Get("score"), new GUIValues(0, Screen.width, 0, 0));
        scoreText.fontScale = GUIHelpers.instance.innerScale;
        // These y values apply to the failure layout; the success branch below replaces them with
        // offsets scaled by innerScale.
        scoreText.y = win_boxholder.y + Screen.height * 0.048f;
        scoreText.x = win_boxholder.x + win_boxholder.width * 0.1f;
        gameOverContainer.AddChild(scoreText);


        GUITextObject scoreNumberText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME_LAYER2, score.ToString(), new GUIValues(0, Screen.width, 0, 0));
        scoreNumberText.fontScale = GUIHelpers.instance.innerScale * 0.8f;
        scoreNumberText.tint = new Color(255 / 255.0f, 228 / 255.0f, 0 / 255.0f, 1.0f);
        scoreNumberText.y = win_boxholder.y + Screen.height * 0.04f;
        scoreNumberText.x = win_boxholder.x + win_boxholder.width * 0.22f;
        gameOverContainer.AddChild(scoreNumberText);

        // The text starts at six zeros and stays that way on failure; only the success branch
        // writes the earned coins into it.
        coinsText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME_LAYER2, "000000", new GUIValues(0, Screen.width, 0, 0));
        coinsText.fontScale = GUIHelpers.instance.innerScale * 0.8f;
        coinsText.tint = new Color(255 / 255.0f, 228 / 255.0f, 0 / 255.0f, 1.0f);
        coinsText.y = win_boxholder.y + Screen.height * 0.04f;
        coinsText.x = win_boxholder.x + win_boxholder.width * 0.69f;
        gameOverContainer.AddChild(coinsText);
        #endregion

        #region stars
        if (success)
        {
            coinsText.text = coins.ToString("000000");

            GUISprite[] star = new GUISprite[3];
            for (int i = 0; i < star.Length; i++)
            {

                // Only the first numberStars of the three slots get a sprite. A count of 0 or less
                // shows none, and a count above 3 is capped by the array length. Stars are spaced
                // 1.315 star widths apart, so the third star sits 2.63 widths right of the first.
                if (i < numberStars)
                {
                    star[i] = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "estrela", new GUIValues(0, Screen.width, 0, 0));
                    star[i].scale = GUIHelpers.instance.innerScale * 0.85f;

                    star[i].drawLayer = 3;

                    star[i].x = win_boxholder.x + win_boxholder.width * 0.2595f + (star[i].width * i * 1.315f);
                    star[i].y = win_boxholder.y + win_boxholder.height * 0.43f;
                    gameOverContainer.AddChild(star[i]);

                }
            }
        }
        #endregion

        #region sucess or fail

        GUITextObject result_text;
        if (success)
        {
            result_text = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME, Glossary.Get("missao_cumprida"), new GUIValues(0, Screen.width, 0, 0));
            result_text.tint = Color.white;
        }
        else
        {
            result_text = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME, Glossary.Get("voce_perdeu"), new GUIValues(0, Screen.width, 0, 0));
            result_text.tint = Color.white;
        }

        result_text.drawLayer = 1;
        result_text.fontScale = GUIHelpers.instance.innerScale * 2;

        result_text.y = Screen.height * 0.28f;
        // The text is centred after its fontScale is doubled, so textWidth already reflects the
        // larger size.
        result_text.x = realWidth / 2 - result_text.textWidth / 2;
        gameOverContainer.AddChild(result_text);
        #endregion

        btnMenu = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "btn_menu", new GUIValues(0, Screen.width, 0, 0));
        btnMenu.drawLayer = 1;
        btnMenu.controlGroup = GUIEnums.GUIControlGroups.ENDGAMESCREEN;

        btnMenu.scale = 0.85f * GUIHelpers.instance.innerScale;
        // This is a provisional two-button layout; both branches further down set the button
        // positions again.
        btnMenu.x = win_boxholder.x + win_boxholder.width / 2 - btnMenu.width * 1.5f;
        btnMenu.y = win_boxholder.y + win_boxholder.height + Screen.height * 0.05f;

        btnMenu.AddCallback(MenuClick, GUIEnums.CallbackType.CLICK);
        gameOverContainer.AddChild(btnMenu);

        btnRetry = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "btn_recomecar", new GUIValues(0, Screen.width, 0, 0));
        btnRetry.drawLayer = 1;
        btnRetry.controlGroup = GUIEnums.GUIControlGroups.ENDGAMESCREEN;
        btnRetry.scale = 0.85f * GUIHelpers.instance.innerScale;
        btnRetry.x = btnMenu.x + btnMenu.width * 2;
        btnRetry.y = win_boxholder.y + win_boxholder.height + Screen.height * 0.05f;
        btnRetry.AddCallback(RetryClick, GUIEnums.CallbackType.CLICK);
        gameOverContainer.AddChild(btnRetry);

        GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[] { btnMenu, btnRetry }, EnumSounds.CLICKIN_RELEASE_GAME);

        // On success the buttons are laid out as a row of three: menu, then retry, then next, each
        // step 1.5 button widths.
        if (success)
        {
            scoreText.y = win_boxholder.y + 28 * GUIHelpers.instance.innerScale;
            scoreNumberText.y = win_boxholder.y + 22 * GUIHelpers.instance.innerScale;
            coinsText.y = win_boxholder.y + 22 * GUIHelpers.instance.innerScale;

            btnMenu.x = win_boxholder.x + win_boxholder.width / 2 - btnMenu.width * 1.0f;
            btnMenu.y = win_boxholder.y + win_boxholder.height + Screen.height * 0.05f;
            btnRetry.x = btnMenu.x + btnMenu.width * 1.5f;
            btnRetry.y = win_boxholder.y + win_boxholder.height + Screen.height * 0.05f;

            // Next appears only below levelCap. When it does appear, menu is pushed off screen,
            // leaving retry and next. On the last level the screen keeps menu and retry.
            if (LevelManager.levelNumber < LevelManager.levelCap)
            {
                btnNext = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "btn_next", new GUIValues(0, Screen.width, 0, 0));
                btnNext.drawLayer = 1;
                btnNext.controlGroup = GUIEnums.GUIControlGroups.ENDGAMESCREEN;

                btnNext.scale = 0.85f * GUIHelpers.instance.innerScale;
                btnNext.x = btnRetry.x + btnRetry.width * 1.5f;
                btnNext.y = win_boxholder.y + win_boxholder.height + Screen.height * 0.05f;

                btnNext.AddCallback(NextClick, GUIEnums.CallbackType.CLICK);
                gameOverContainer.AddChild(btnNext);

                GUIHelpers.instance.AddClickFeedbackToButton(btnNext, EnumSounds.CLICKIN_RELEASE_GAME);

                btnMenu.x = -win_boxholder.width; // botão fora da tela
            }


            GUIAnimatedSprite cascao = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.CASCAOENDGAME, "cascao", new GUIValues(0, Screen.width, 0, 0));
            cascao.Play("ganhou", -1, 0);

            cascao.scale = Vector2.one * GUIHelpers.instance.innerScale * 0.9f;
            cascao.x = win_boxholder.x - win_boxholder.width * 0.2f;
            cascao.y = win_boxholder.y + win_boxholder.height * 0.8f;
            gameOverContainer.AddChild(cascao);

            GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[] { btnMenu, btnRetry }, EnumSounds.CLICKIN_RELEASE_GAME);

            // The saved total is credited here, before any counting starts. totalCoins was read
            // before this credit, so the displayed total begins at the old value and the tween
            // carries it to old plus earned.
            GameCoinsManager.instance.AddCoins(coins);
            coinsTextTween = coins;
        }
        else
        {
            // Zero makes EnterScreenComplete skip both counting tweens, so the failure screen
            // keeps its static numbers.
            coinsTextTween = 0;
            btnMenu.x = win_boxholder.x + win_boxholder.width / 2 - btnMenu.width * 1.5f;
            btnMenu.y = win_boxholder.y + win_boxholder.height + Screen.height * 0.05f;
            btnRetry.x = btnMenu.x + btnMenu.width * 2;
            btnRetry.y = win_boxholder.y + win_boxholder.height + Screen.height * 0.05f;
        }


        totalCoinsTextTween = totalCoins;
        GUIObject container = gameOverContainer as GUIObject;

        // The slide-in lasts 0.4 seconds with an overshooting ease, and its completion starts the
        // coin counters, the rating check and the button enable.
        HOTween.To(
            container,
            0.4f,
            new TweenParms()
            .Prop("yPercent", 0)
            .Ease(EaseType.EaseOutBack)
            .OnComplete(EnterScreenComplete)
            );
    }

    private void EnterScreenComplete()
    {
        // Both counters run for 4 seconds at a linear rate. For example, with 150 earned and a
        // total of 1000, the run text goes from 000150 to 000000 while the total goes from 001000
        // to 001150.
        if (coinsTextTween > 0)
        {
            HOTween.To(this, 4, new TweenParms().Prop("coinsTextTween", 0).Ease(EaseType.Linear).OnUpdate(UpdateCoinsText));
            HOTween.To(this, 4, new TweenParms().Prop("totalCoinsTextTween", totalCoinsTextTween + coinsTextTween).Ease(EaseType.Linear).OnUpdate(UpdateTotalCoinsText));
        }

        #region Rating Screen
        // The rating screen is offered when the saved progress is a positive multiple of 5 (5, 10,
        // 15 and so on), the RatingScreen reports itself available, and the stored state is
        // NOT_RATED or REMINDME. Creation and display are passed to WindowInfo.OpenIfPossible as a
        // callback rather than run here.
        int progress = PlayerPrefsManager.instance.GetProgress();
        bool condicao = progress % 5 == 0;
        RatingScreen ratingScreen = new RatingScreen();
        if(ratingScreen.available && condicao && progress > 0) {
            PlayerPrefsManager.RatingState state = PlayerPrefsManager.instance.GetRatingState();
            if(state == PlayerPrefsManager.RatingState.NOT_RATED || state == PlayerPrefsManager.RatingState.REMINDME) {
                WindowInfo.OpenIfPossible(()=>{
                    ratingScreen.Create();
                    ratingScreen.Show();
                },1);
            }
        }
        // This runs right after the counters start, without waiting for them, so the buttons
        // become usable while the numbers are still counting.
        AddCoinsComplete();
        #endregion
    }

    private void UpdateCoinsText()
    {
        this.coinsText.text = coinsTextTween.ToString("000000");
    }

    private void UpdateTotalCoinsText()
    {
        this.totalCoinsText.text = totalCoinsTextTween.ToString("000000");
    }

    private void AddCoinsComplete()
    {
        // This re-enables the button group that CreateGUI disabled before building the screen.
        GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.ENDGAMESCREEN, true);
        RainController.instance.KillRainTweens();
    }

    #region Social Callbacks

    private void FacebookClick(GUIButton sender, object parameters = null)
    {
        Debug.Log("FACEBOOK");
    }

    private void TwitterClick(GUIButton sender, object parameters = null)
    {
        Debug.Log("TWITTER");
    }

    private void MailClick(GUIButton sender, object parameters = null)
    {
        Debug.Log("MAIL");
    }

    private void MenuClick(GUIButton sender, object parameters = null)
    {
        // Callbacks are removed first, so further taps during the 0.45 second delay do nothing.
        // The delay is slightly longer than the 0.4 second music fade.
        DisableButtons();
        GameMusicController.instance.StopGameMusic(.4f);
        MainThread.Call(DoGotoMenu, .45f);
    }

    private void RetryClick(GUIButton sender, object parameters = null)
    {
        DisableButtons();
        GameMusicController.instance.StopGameMusic(.4f);
        MainThread.Call(DoRetry, .45f);
    }

    private void NextClick(GUIButton sender, object parameters = null)
    {
        DisableButtons();
        GameMusicController.instance.StopGameMusic(.4f);
        // If the next level number is above ten times the world progress, the unlock flag is set
        // and levelNumber stays unchanged; otherwise levelNumber advances. For example, world
        // progress 2 on level 20 gives 21 > 20, so the flag is set. In both cases the map scene is
        // loaded.
        if ((LevelManager.levelNumber + 1) > PlayerPrefsManager.instance.GetWorldProgress() * 10)
        {
           Debug.Log("NextClick");
            PlayerPrefsManager.instance.requireUnlock = true;
        }
        else {

            LevelManager.levelNumber++;
        }

        MainThread.Call(DoGotoMenu, .45f);
    }

    #endregion

    private void DoRetry()
    {
        // The current screen and level objects are torn down before the Game scene is loaded
        // again.
        RemoveScreen();
        SceneChanger.instance.ChangeScene(Scenes.Game);
    }

    private void DoGotoMenu()
    {
        RemoveScreen();
        SceneChanger.instance.ChangeScene(Scenes.Map);
    }

    /// <summary>
    /// This is reached from DoRetry, DoGotoMenu and the OnSceneChange event. It unsubscribes itself
    /// before either Do method calls ChangeScene, so a later OnSceneChange event does not call it a
    /// second time.
    /// </summary>
    private void RemoveScreen()
    {
        DisableButtons();
        facebookView.Destroy();
        SceneChanger.OnSceneChange -= RemoveScreen;

        // Game objects, the time objective flag, level chunks and finally every GUI element are
        // cleared in turn.
        GameController.instance.RemoveAll();

        TimeObjective.instance.initialized = false;

        ChunksController.instance.DestroyAllChunks();

        GUIManager.instance.ClearGUI();
    }

    private void DisableButtons()
    {
        btnMenu.RemoveCallback(GUIEnums.CallbackType.CLICK);
        btnRetry.RemoveCallback(GUIEnums.CallbackType.CLICK);

        // btnNext is null on failure and on the capped last level, so its callback is removed only
        // when it was created.
        if (success && btnNext != null)
        {
            btnNext.RemoveCallback(GUIEnums.CallbackType.CLICK);
        }
    }
}
