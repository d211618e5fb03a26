/*
 * Drives the main menu's button layer and a separate animated cross-promotion banner. CreateScreen
 * places the logo and the sound, restore-purchases and play buttons. Each sound click rebuilds its
 * button with the other image, and play disables the menu control group and slides the buttons
 * away. Restore opens a loading popup and subscribes to IAP events, and on completion the stored
 * world progress rises to the highest unlocked product. The exit box slides in and gets its
 * callbacks and per-frame key handler only after the tween ends. RemoveExitCompleted tears the box
 * down and re-enables the menu group.
 */
using Holoville.HOTween;
using UnityEngine;

public class MainMenuButtons
{
    private MenuScene mainScene;

    private GUISprite title;

    /// <summary>
    /// Replaced by a new button on every toggle, so any other reference to the old instance goes
    /// stale.
    /// </summary>
    private GUIButton btnSound;
    private GUIButton btnRestorePurchases;
    private GUIButton btnPlay;
    private GUIContainer boxContainer;
    private GUISprite exitBoxBackground;
    private GUITextObject exitBoxText;
    private GUIButton btnExitBoxYes;
    private GUIButton btnExitBoxNo;

    /// <summary>
    /// Holds whichever popup is showing, the loading one or the no-internet message. Every handler
    /// destroys it before clearing or replacing it.
    /// </summary>
    private PopUpWindow restorePurchaseWindow;

    public MainMenuButtons() { }

    public void CreateScreen(MenuScene scene)
    {
        // Because this subscribes at screen creation, OnRestoreComplete also runs for restore
        // completions that DoRestorePurchases did not start, and then there is no popup to close.
        IAPManager.OnRestoreComplete += OnRestoreComplete;

        //cache the mainScene for later references
        mainScene = scene;

        //title
        title = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUBUTTONS, Glossary.Get("menuScreen_game_logo"), new GUIValues(0, Screen.width, 0, 0));
        title.scale = GUIHelpers.instance.innerScale * 0.8f;
        title.drawLayer = 3;
        title.x = Screen.width / 2 - title.width / 2;
        // Only the en-us layout pushes the logo 55 default-scaled units further down.
        if (Glossary.selectedLanguage == GameLanguages.enus)
        {
            title.y += 55 * GUIHelpers.defaultScale;
        }

        //sound
        //get sound state
        if (PlayerPrefsManager.instance.GetSoundState())
        {
            btnSound = GUIManager.instance.AddButton(GUISheetsEnum.MAINMENUBUTTONS, "sound_on", new GUIValues(0, Screen.width, 0, 0));
        }
        else
        {
            btnSound = GUIManager.instance.AddButton(GUISheetsEnum.MAINMENUBUTTONS, "sound_off", new GUIValues(0, Screen.width, 0, 0));
        }
        btnSound.scale = GUIHelpers.instance.innerScale;
        btnSound.drawLayer = 3;
        // Placed by screen fractions rather than pixels: 5% of the width and 13% of the height.
        // SoundClick repeats these exact values when it rebuilds the button.
        btnSound.x = Screen.width * 0.05f;
        btnSound.y = Screen.height * 0.13f;
        btnSound.AddCallback(SoundClick, GUIEnums.CallbackType.CLICK);

        btnRestorePurchases = GUIManager.instance.AddButton(GUISheetsEnum.MAINMENUBUTTONS, "restore_purchase", new GUIValues(0, Screen.width, 0, 0));
        btnRestorePurchases.scale = GUIHelpers.instance.innerScale;
        btnRestorePurchases.drawLayer = 3;
        btnRestorePurchases.controlGroup = GUIEnums.GUIControlGroups.MAINMENUBUTTONS;
        // The left edge sits 1.3 button widths from the screen edge, leaving a gap of 0.3 widths
        // on the right. On a 1000-wide screen with a 100-wide button, x is 870 and the button ends
        // at 970.
        btnRestorePurchases.x = Screen.width - btnRestorePurchases.width * 1.3f;
        btnRestorePurchases.y = btnSound.y;
        btnRestorePurchases.AddCallback(DoRestorePurchases, GUIEnums.CallbackType.CLICK);

        //play
        btnPlay = GUIManager.instance.AddButton(GUISheetsEnum.MAINMENUBUTTONS, Glossary.Get("menuScreen_play_button"), new GUIValues(0, Screen.width, 0, 0));
        btnPlay.scale = GUIHelpers.instance.innerScale;
        btnPlay.drawLayer = 3;
        btnPlay.controlGroup = GUIEnums.GUIControlGroups.MAINMENUBUTTONS;
        btnPlay.x = Screen.width / 2 - btnPlay.width / 2;
        btnPlay.y = Screen.height * 0.8f;
        btnPlay.AddCallback(PlayClick, GUIEnums.CallbackType.CLICK);

        // Play and sound get click feedback with no sound; restore gets the menu click sound.
        GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[] { btnPlay, btnSound }, EnumSounds.NONE);
        GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[] { btnRestorePurchases }, EnumSounds.CLICKIN_RELEASE_MENU);
    }

    /// <summary>
    /// Flips the stored sound state and applies it to SoundManager. Turning sound on restarts the
    /// scene's bird loop; turning it off stops every playing sound at once.
    /// </summary>
    private void SoundClick(GUIButton sender, object parameters = null)
    {
        //get sound state
        bool soundState = PlayerPrefsManager.instance.GetSoundState();
        soundState = !soundState;
        PlayerPrefsManager.instance.SetSoundState(soundState);
        SoundManager.instance.soundsEnabled = soundState;

        //change image related to sound state
        string img;
        if (soundState)
        {
            img = "sound_on";
            mainScene.ReplayBirdsLoop();
        }
        else
        {
            img = "sound_off";
            SoundManager.instance.StopAll(0);
        }
        //remove click feedback from sprite
        GUIHelpers.instance.RemoveClickFeedbackFromButton(btnSound);
        //remove og sprite
        GUIManager.instance.RemoveButton(btnSound);
        btnSound = null;
        //create sprite with new image
        btnSound = GUIManager.instance.AddButton(GUISheetsEnum.MAINMENUBUTTONS, img, new GUIValues(0, Screen.width, 0, 0));
        btnSound.scale = GUIHelpers.instance.innerScale;
        btnSound.drawLayer = 3;
        btnSound.x = Screen.width * 0.05f;
        btnSound.y = Screen.height * 0.13f;
        // The new button starts without callbacks, so the click handler must be bound again or the
        // toggle works only once.
        btnSound.AddCallback(SoundClick, GUIEnums.CallbackType.CLICK);
        GUIHelpers.instance.AddClickFeedbackToButton(btnSound, EnumSounds.NONE);
    }

    private void PlayClick(GUIButton sender, object parameters = null)
    {
        // Disabling the group first stops further clicks on play and restore while they slide out.
        GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAINMENUBUTTONS, false);
        RemoveButtons();
        mainScene.StartPlayAnimation();
    }

    private void DoRestorePurchases(GUIButton pButton, object pParam)
    {
        // The popup, the subscriptions and the restore request all run inside the delegate, so
        // nothing happens unless WindowInfo.OpenIfPossible invokes it.
        WindowInfo.OpenIfPossible(delegate
        {
            restorePurchaseWindow = new PopUpWindow();
            restorePurchaseWindow.CreateWindow(Glossary.Get("carregando"), 1, GUIEnums.TextAlign.CENTER);
            IAPManager.OnRestoreComplete += OnRestoreComplete;
            IAPManager.OnRestoreFailed += OnRestoreFailed;
            IAPManager.OnNoInternet += OnNoInternet;
            // The handlers are subscribed before the request so that events it raises reach them.
            IAPManager.instance.RestorePurchases();
        }, 1);
    }

    private void OnRestoreComplete()
    {
        // Products are checked from highest to lowest and the first match wins, with UNLOCK_n
        // giving n+1. Owning UNLOCK_3 and UNLOCK_5 gives 6. With no match the value stays -1.
        int handCrafted = -1;

        if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_9))
        {
            handCrafted = 10;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_8))
        {
            handCrafted = 9;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_7))
        {
            handCrafted = 8;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_6))
        {
            handCrafted = 7;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_5))
        {
            handCrafted = 6;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_4))
        {
            handCrafted = 5;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_3))
        {
            handCrafted = 4;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_2))
        {
            handCrafted = 3;
        }
        else if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.UNLOCK_1))
        {
            handCrafted = 2;
        }

        // The strict comparison means progress can only rise here, never fall.
        if (handCrafted > PlayerPrefsManager.instance.GetWorldProgress())
        {
            PlayerPrefsManager.instance.SetWorldProgress(handCrafted);
        }

        if (restorePurchaseWindow != null)
        {
            restorePurchaseWindow.Destroy();
            restorePurchaseWindow = null;
        }
    }

    private void OnRestoreFailed()
    {
        if (restorePurchaseWindow != null)
        {
            restorePurchaseWindow.Destroy();
            restorePurchaseWindow = null;
        }
    }

    private void OnNoInternet()
    {
        if (restorePurchaseWindow != null)
        {
            restorePurchaseWindow.Destroy();
            restorePurchaseWindow = null;
        }

        // The loading popup is replaced by a message with a close button, which stays until the
        // user closes it.
        restorePurchaseWindow = new PopUpWindow();
        restorePurchaseWindow.CreateWindow(Glossary.Get("sem_internet"), 1, GUIEnums.TextAlign.CENTER);
        restorePurchaseWindow.AddCloseButton();
    }

    public void RemoveButtons()
    {
        // The slide-out is staggered: play drops to 110% of the height, sound leaves by two widths
        // to the left after 0.1s, and restore passes the right edge after 0.15s. The buttons stay
        // alive until RemoveScreen frees them.
        HOTween.To(btnPlay, 0.4f, new TweenParms().Prop("y", (Screen.height * 1.1f)).Ease(EaseType.EaseInBack));
        HOTween.To(btnSound, 0.4f, new TweenParms().Prop("x", -btnSound.width* 2).Ease(EaseType.EaseInBack).Delay(0.1f));
        HOTween.To(btnRestorePurchases, 0.4f, new TweenParms().Prop("x", Screen.width * 1.1f).Ease(EaseType.EaseInBack).Delay(0.15f));
    }

    /// <summary>
    /// Acts as a toggle: calling it while the box exists starts the slide-out instead of building a
    /// second box.
    /// </summary>
    public void ShowExitBox()
    {
        if (exitBoxBackground != null)
        {
            RemoveExitBox(null);
            return;
        }

        //adds exit game box
        boxContainer = GUIManager.instance.AddContainer("ExitGameBox", new GUIValues(0, 0, 1, 0));

        exitBoxBackground = GUIManager.instance.AddSprite(GUISheetsEnum.MAINMENUBUTTONS, "quit_box");
        exitBoxBackground.scale = GUIHelpers.instance.innerScale;
        exitBoxBackground.drawLayer = 5;
        exitBoxBackground.x = Screen.width / 2 - exitBoxBackground.width / 2f;
        exitBoxBackground.y = Screen.height / 2 - exitBoxBackground.height / 2f;

        // The text is inset 10% of the box width and 25% of its height, and it spans 80% by 50% of
        // the box.
        exitBoxText = GUIManager.instance.AddText(GUISheetsEnum.MAINMENUTEXT, Glossary.Get("exitbox_text"), new GUIValues(0, exitBoxBackground.x + exitBoxBackground.width * 0.1f, 0, exitBoxBackground.y + exitBoxBackground.height * 0.25f), GUIHelpers.instance.innerScale * 1.3f, new GUIValues(0, exitBoxBackground.width * 0.8f, 0, exitBoxBackground.height * 0.5f), GUIEnums.TextAlign.CENTER);
        exitBoxText.tint = new Color(0.72156864f, 0.84705883f, 0.8862745f, 1f);

        btnExitBoxYes = GUIManager.instance.AddButton(GUISheetsEnum.MAINMENUBUTTONS, "quit_yes_btn");
        btnExitBoxYes.scale = GUIHelpers.instance.innerScale;
        btnExitBoxYes.drawLayer = 6;
        // Yes is centred at a quarter of the box width and No at three quarters. Both tops sit at
        // bottom minus 0.7 of a button's height, so 30% of each button hangs below the box.
        btnExitBoxYes.x = exitBoxBackground.x + exitBoxBackground.width * 0.25f - btnExitBoxYes.width / 2;
        btnExitBoxYes.y = exitBoxBackground.y + exitBoxBackground.height - btnExitBoxYes.height * 0.7f;
        btnExitBoxNo = GUIManager.instance.AddButton(GUISheetsEnum.MAINMENUBUTTONS, "quit_no_btn");
        btnExitBoxNo.scale = GUIHelpers.instance.innerScale;
        btnExitBoxNo.drawLayer = 6;
        btnExitBoxNo.x = exitBoxBackground.x + exitBoxBackground.width * 0.75f - btnExitBoxNo.width / 2;
        btnExitBoxNo.y = exitBoxBackground.y + exitBoxBackground.height - btnExitBoxNo.height * 0.7f;

        GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[] { btnExitBoxYes, btnExitBoxNo }, EnumSounds.CLICKIN_RELEASE_MENU);

        //lock buttons for input
        GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAINMENUBUTTONS, false);

        //add to container
        boxContainer.AddChild(exitBoxBackground, false);
        boxContainer.AddChild(exitBoxText, false);
        boxContainer.AddChild(btnExitBoxYes, false);
        boxContainer.AddChild(btnExitBoxNo, false);

        //tween in
        HOTween.To(boxContainer, 0.4f, new TweenParms().Prop("yPercent", 0).Ease(EaseType.EaseOutBack).OnComplete(AddListeners));
    }

    /// <summary>
    /// Runs when the slide-in ends, so clicks and keys during the 0.4s tween do nothing.
    /// </summary>
    private void AddListeners()
    {
        btnExitBoxYes.AddCallback(ExitGame, GUIEnums.CallbackType.CLICK);
        btnExitBoxNo.AddCallback(RemoveExitBox, GUIEnums.CallbackType.CLICK);
        MainThread.helper.OnUpdate += HandleOnUpdate;
    }

    private void RemoveListeners()
    {
        btnExitBoxYes.RemoveCallback(GUIEnums.CallbackType.CLICK);
        btnExitBoxNo.RemoveCallback(GUIEnums.CallbackType.CLICK);
        MainThread.helper.OnUpdate -= HandleOnUpdate;

    }

    /// <summary>
    /// Polled every frame, and GetKey stays true while a key is held. Listeners are removed before
    /// acting, so a held key cannot trigger the action again on the next frame.
    /// </summary>
    private void HandleOnUpdate()
    {
        if (Input.GetKey(KeyCode.Return))
        {
            RemoveListeners();
            ExitGame(null);
        }

        if (Input.GetKey(KeyCode.Escape))
        {
            RemoveListeners();
            RemoveExitBox(null);
        }
    }

    /// <summary>
    /// Callbacks and the key handler are removed at once, but the elements stay until the
    /// slide-out tween ends.
    /// </summary>
    public void RemoveExitBox(GUIButton sender, object parameters = null)
    {
        // Inputs are unhooked at once so the closing box cannot be clicked or keyed a second time
        // during its slide-out.
        GUIHelpers.instance.RemoveClickFeedbackFromButton(new GUIButton[] { btnExitBoxYes, btnExitBoxNo });
        btnExitBoxYes.RemoveCallback(GUIEnums.CallbackType.CLICK);
        btnExitBoxNo.RemoveCallback(GUIEnums.CallbackType.CLICK);
        MainThread.helper.OnUpdate -= HandleOnUpdate;

        HOTween.To(boxContainer, 0.4f, new TweenParms().Prop("yPercent", 1).Ease(EaseType.EaseInBack).OnComplete(RemoveExitCompleted));
    }

    /// <summary>
    /// Reached from the end of the slide-out and also called directly by ExitGame, which skips
    /// RemoveExitBox. That is why the update handler is removed here too.
    /// </summary>
    private void RemoveExitCompleted()
    {
        // remove listener for Return key so that the call back wouldn't be triggered twice
        MainThread.helper.OnUpdate -= HandleOnUpdate;
        // Clears the scene's key flags so it can open the box again.
        mainScene.pressedEscape = false;
        mainScene.pressedStart = false;

        //remove listeners and all
        boxContainer.RemoveChild(exitBoxBackground);
        boxContainer.RemoveChild(exitBoxText);
        boxContainer.RemoveChild(btnExitBoxYes);
        boxContainer.RemoveChild(btnExitBoxNo);

        // Each element is detached from the container before GUIManager removes it, and the
        // container goes last.
        GUIManager.instance.RemoveSprite(exitBoxBackground);
        exitBoxBackground = null;
        GUIManager.instance.RemoveButton(btnExitBoxYes);
        btnExitBoxYes = null;
        GUIManager.instance.RemoveButton(btnExitBoxNo);
        btnExitBoxNo = null;
        GUIManager.instance.RemoveText(exitBoxText);
        exitBoxText = null;
        GUIManager.instance.RemoveContainer(boxContainer);
        boxContainer = null;

        //unlock buttons for input
        GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAINMENUBUTTONS, true);

        // After this, restore events no longer reach this object until DoRestorePurchases
        // subscribes again.
        IAPManager.OnRestoreComplete -= OnRestoreComplete;
        IAPManager.OnRestoreFailed -= OnRestoreFailed;
        IAPManager.OnNoInternet -= OnNoInternet;
    }

    /// <summary>
    /// Tears the box down at once, with no slide-out, before asking Unity to quit. Application.Quit
    /// has no effect in the editor.
    /// </summary>
    public void ExitGame(GUIButton sender, object parameters = null)
    {
        RemoveExitCompleted();
        Application.Quit();
    }

    /// <summary>
    /// Frees only the four menu elements; the exit box and any popup are untouched.
    /// </summary>
    public void RemoveScreen()
    {
        GUIManager.instance.RemoveSprite(title);
        GUIManager.instance.RemoveButton(btnSound);
        GUIManager.instance.RemoveButton(btnRestorePurchases);
        GUIManager.instance.RemoveButton(btnPlay);
        title = null;
        btnSound = null;
        btnRestorePurchases = null;
        btnPlay = null;
    }
}

/// <summary>
/// Shows an animated character with a speech balloon along the bottom of the screen, with an
/// invisible button over them that opens a store listing.
/// </summary>
public class DorvovelCrossPromotion
{
    private GUIAnimatedSprite background;
    private GUIAnimatedSprite dorvovel;
    private GUIAnimatedSprite balloon;
    GUIButton btnCrossPromotion;

    public DorvovelCrossPromotion() { }

    public void CreateScreen()
    {
        //ADD BACKGROUND
        background = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.CROSSPROMOTION, "back", new GUIValues(0, 0, 0, Screen.height));
        background.scale = new Vector2(GUIHelpers.instance.innerScale, GUIHelpers.instance.innerScale);
        background.Play("dorvovel", 0, 0);
        // Every sprite is bottom-aligned: y is the screen height minus its own frame height.
        background.y = Screen.height - background.frameHeight;

        //ADD DORVOVEL
        dorvovel = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.CROSSPROMOTION, "dorvovel", new GUIValues(0, 0, 0, Screen.height));
        dorvovel.scale = new Vector2(GUIHelpers.instance.innerScale, GUIHelpers.instance.innerScale);
        dorvovel.drawLayer = 1;
        dorvovel.Play("comeco", 0, 0);
        dorvovel.y = Screen.height - dorvovel.frameHeight;
        // The one-off "comeco" intro hands over to PlayDorvovelLoop when it finishes. That method
        // starts "loop" with -1 where the intro used 0.
        dorvovel.OnAnimationComplete = PlayDorvovelLoop;

        //ADD TALK BALLOON
        string balloonAnimation;
        // Only ptbr gets the "br" balloon; every other language falls back to "us".
        if (Glossary.selectedLanguage == GameLanguages.ptbr)
        {
            balloonAnimation = "br";
        }
        else
        {
            balloonAnimation = "us";
        }
        balloon = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.CROSSPROMOTION, "balao", new GUIValues(0, 0, 0, Screen.height));
        balloon.scale = new Vector2(GUIHelpers.instance.innerScale, GUIHelpers.instance.innerScale);
        balloon.drawLayer = 2;
        balloon.Play(balloonAnimation, 0, 0);
        balloon.y = Screen.height - balloon.frameHeight;

        //ADD CROSS PROMOTION BUTTON
        btnCrossPromotion = GUIManager.instance.AddButton(GUISheetsEnum.CROSSPROMOTION, "balao_us_0024", new GUIValues(0, 0, 0, Screen.width));
        // The button spans from the balloon's top to the screen bottom and is as wide as the
        // character's frame. Alpha 0 leaves it invisible but still clickable.
        btnCrossPromotion.y = balloon.y;
        btnCrossPromotion.height = Screen.height - btnCrossPromotion.y;
        btnCrossPromotion.width = dorvovel.frameWidth;
        btnCrossPromotion.alpha = 0;
        btnCrossPromotion.AddCallback(CrossPromotionClick, GUIEnums.CallbackType.CLICK);
    }

    private void PlayDorvovelLoop(GUIAnimatedSprite sender)
    {
        dorvovel.Play("loop", -1, 0);
    }

    private void CrossPromotionClick(GUIButton sender, object parameters = null)
    {
        // The analytics event is recorded through GA.API before Application.OpenURL opens the
        // store listing.
        GA.API.Design.NewEvent("CrossPromotion:Dorvovel");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.promotedgame");
    }

    public void RemoveScreen()
    {
        // A single TweenParms drives all four tweens, so every element slides to 105% of the
        // height together after a 0.5s delay, over 0.8s.
        TweenParms _tween = new TweenParms();
        _tween.Prop("y", Screen.height * 1.05f);
        _tween.Ease(EaseType.EaseOutExpo);
        _tween.Delay(0.5f);

        const float TIME = 0.8f;

        HOTween.To(background, TIME, _tween);
        HOTween.To(dorvovel, TIME, _tween);
        HOTween.To(balloon, TIME, _tween);
        HOTween.To(btnCrossPromotion, TIME, _tween);
    }

    /// <summary>
    /// Frees the elements that RemoveScreen only moved out of view; it should run after that
    /// slide-down.
    /// </summary>
    public void DeleteSprites()
    {
        GUIManager.instance.RemoveAnimatedSprite(background);
        background = null;
        GUIManager.instance.RemoveAnimatedSprite(dorvovel);
        dorvovel = null;
        GUIManager.instance.RemoveAnimatedSprite(balloon);
        balloon = null;
        GUIManager.instance.RemoveButton(btnCrossPromotion);
        btnCrossPromotion = null;
    }
}
