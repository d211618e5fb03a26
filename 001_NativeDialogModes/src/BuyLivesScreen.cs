/*
 * Builds a buy-lives popup over the current scene: a full-screen overlay, plus a container holding
 * a centred box, title, close button, buy button and a lives countdown, slid in by a HOTween tween
 * on the container's yPercent. CreateScreen disables two GUI control groups and marks the screen
 * open. RemoveScreen slides the container out, and once that tween completes RemoveScreenComplete
 * removes it, clears isOpen and re-enables the groups. Buying goes through IAPManager's static
 * events, which are subscribed per attempt and dropped by whichever outcome handler runs. A
 * successful purchase replenishes lives and closes the screen, and while open the countdown
 * follows GameLivesManager's TickBounceEvent.
 */
using UnityEngine;
using System;
using Holoville.HOTween;


public class BuyLivesScreen  {

    private GUIContainer container;
    private GUIButton overlay;
    private GUIButton background;
    private GUITextObject title;
    private GUIButton btnClose;
    private GUIButton btnBuy;
    private GUITextObject countDown;
    /// <summary>
    /// Becomes false only in RemoveScreenComplete, so it stays true through the 0.5 s slide-out,
    /// and a CreateScreen call in that time takes the else branch.
    /// </summary>
    public bool isOpen {get; private set;}

    private static System.Action db;
    /// <summary>
    /// Starts as an empty delegate so CloseClick can invoke it with no listener attached.
    /// </summary>
    public Action OnCloseWindow = delegate(){};
    private PopUpWindow popUpWindow;



    public BuyLivesScreen() {}

    public void CreateScreen(GUISheetsEnum screenSheet, GUISheetsEnum titleSheet, GUISheetsEnum priceSheet, bool pUseThunderSound)
    {
        if(!this.isOpen)
        {
            GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, false);

			GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, false);
            this.isOpen = true;

            // The overlay is never added to the container, so it doesn't slide with it; tapping it
            // closes the screen, and RemoveScreen removes it at once.
            this.overlay = GUIManager.instance.AddButton(
                screenSheet, "black_overlay",
                new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0) );
            this.overlay.normalState.ShrinkUV(5);
            this.overlay.AddCallback( this.CloseClick);
            container = GUIManager.instance.AddContainer("BuyLivesScreen", new GUIValues(0,0,1,0) );

            //
            // BOX
            //
            this.background = GUIManager.instance.AddButton( screenSheet, "get_more_lives_appurchase",
                new GUIValues(0, Screen.width, 0,0) );          
            this.background.scale = GUIHelpers.instance.innerScale;
            this.background.drawLayer = 1;
            //my shit halign
            this.background.x = ( Screen.width/2 - this.background.width/2);
            //Shit valign
            this.background.y = (Screen.height/2 - this.background.height/2);

            this.background.AddCallback(this.DoNothingClick);

            //
            // TITLE
            //
            this.title = GUIManager.instance.AddText( titleSheet, Glossary.Get("proxima_vida"),
                new GUIValues(0, Screen.width,0, 0) );
            this.title.fontScale = GUIHelpers.instance.innerScale*1.5f;

            this.title.x = this.background.x + this.background.width/2 - this.title.textWidth/2;
            this.title.y = this.background.y + 30*GUIHelpers.defaultScale;

            //
            // Button Close
            //
            this.btnClose = GUIManager.instance.AddButton( screenSheet, "close_btn",
                                                           new GUIValues(0, Screen.width,0,0) );
            this.btnClose.scale = GUIHelpers.instance.innerScale;
            this.btnClose.drawLayer =2;
            // The close button straddles the box's top-right corner: 40% of its width hangs past
            // the right edge and 40% of its height rises above the top, e.g. 40 units for a button
            // 100 wide.
            this.btnClose.x = this.background.x + this.background.width - this.btnClose.width*0.6f;
            this.btnClose.y = this.background.y - this.btnClose.height*0.4f;
            this.btnClose.AddCallback(this.CloseClick);

            //
            // Button Buy
            //
            this.btnBuy = GUIManager.instance.AddButton( screenSheet, Glossary.Get("buyLivesScreen_buy_button"),
                                                         new GUIValues(0, Screen.width,0,0) );
            this.btnBuy.scale = GUIHelpers.instance.innerScale;
            this.btnBuy.drawLayer = 2;
            this.btnBuy.x = this.background.x + this.background.width/2 - this.btnBuy.width/2;
            // Bottom-aligned with heightTotal, leaving 32 * defaultScale between the button's
            // bottom and the box's bottom.
            this.btnBuy.y = this.background.y + this.background.heightTotal - this.btnBuy.heightTotal - 32 * GUIHelpers.defaultScale;
            this.btnBuy.AddCallback(this.BuyClick);


            //
            // Nav buttons feedback
            //
            if(Application.loadedLevelName == "GameScene"){
                //ClickFeedback in the nav buttons of game screen is different (hurts eyes)
                GUIHelpers.instance.AddClickFeedbackToButton(this.btnClose,  EnumSounds.CLICKIN_RELEASE_GAME);
                GUIHelpers.instance.AddClickFeedbackToButton(this.btnBuy,    EnumSounds.CLICKIN_RELEASE_GAME);
            }
            else
            {
                GUIHelpers.instance.AddClickFeedbackToButton(this.btnClose,  EnumSounds.CLICKIN_RELEASE_MAP);
                GUIHelpers.instance.AddClickFeedbackToButton(this.btnBuy,    EnumSounds.CLICKIN_RELEASE_MAP);
                SoundObject sound;

                if (pUseThunderSound)
                {
                    sound = SoundManager.instance.CreateSound(EnumSounds.THUNDER_MAPSCENE, true);
                    sound.Play();
                }
                else
                {
                    sound = SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN, true);
                    sound.Play();
                }
            }

            // Without a lifeTimer the countdown shows 00:00 and UpdateClock is not subscribed, so
            // the text never changes while open.
            int pSecs = 0;
            if(GameLivesManager.instance.lifeTimer != null)
            {
                pSecs = GameLivesManager.instance.GetRemainingSeconds();
                GameLivesManager.instance.TickBounceEvent += UpdateClock;
            }

            // new DateTime() is midnight of day one, so formatting with mm:ss shows the remaining
            // minutes and seconds: 125 s gives 02:05. Hours are not shown, so 3725 s also gives
            // 02:05.
            DateTime date= new DateTime();
            date = date.AddSeconds(pSecs);

            this.countDown = GUIManager.instance.AddText( titleSheet,  date.ToString("mm:ss") ,
                                                     new GUIValues(0, Screen.width, 0, 0) );
            this.countDown.fontScale = GUIHelpers.instance.innerScale*1.3f;
            this.countDown.x = this.background.x + this.background.width/2 - this.countDown.textWidth/2  + 25 * GUIHelpers.defaultScale;
            this.countDown.y = this.background.y + 135*GUIHelpers.defaultScale;

            //Add childs to container
            container.AddChild(this.background, false);
            container.AddChild(this.title, false);
            container.AddChild(this.btnClose, false);
            container.AddChild(this.btnBuy, false);
            container.AddChild(this.countDown, false);

            // Slides the container to yPercent 0 over 0.5 s; EaseOutBack overshoots before
            // settling.
            HOTween.To(container, 0.5f, new TweenParms()
                    .Prop("yPercent", 0)
                    .Ease(EaseType.EaseOutBack)
            );
        }
        else
        {
            // Already open, including mid slide-out: nothing is built, only UnlockWindowLayer
            // runs.
            this.UnlockWindowLayer();
        }
    }

    private void UpdateClock(){
        int pSecs = 0;
        if(GameLivesManager.instance.lifeTimer != null)
        {
            pSecs = GameLivesManager.instance.GetRemainingSeconds();
        }

        DateTime date = new DateTime();
        date = date.AddSeconds(pSecs);

        this.countDown.text = date.ToString("mm:ss");
    }

    private void DoNothingClick(GUIButton pButton, System.Object pParams){}

    /// <summary>
    /// Starts the slide-out, then notifies listeners while isOpen is still true.
    /// </summary>
    private void CloseClick(GUIButton sender, System.Object parameters = null)
    {
        this.RemoveScreen();
        OnCloseWindow.Invoke();
    }

    private void BuyClick(GUIButton sender, System.Object parameters = null)
    {

        if (GameLivesManager.instance.totalLives < GameLivesManager.LIFE_CAP)
        {
            // popUpWindow keeps the loading popup so the outcome handler can destroy it and reuse
            // the object for the result. The handlers are attached before BuyProduct so a result
            // raised during that call still reaches them.
            popUpWindow = new PopUpWindow();
            popUpWindow.CreateWindow(Glossary.Get("carregando"), 1, GUIEnums.TextAlign.CENTER);
            IAPManager.OnPurchaseDone += this.OnBuyComplete;
            IAPManager.OnPurchaseFailed += this.OnBuyFailed;
            IAPManager.OnNoInternet += this.OnNoInternet;

            IAPManager.instance.BuyProduct(ProductsEnum.LIFE_REFIL);
        }
        else
        {
            // At or above LIFE_CAP no purchase starts; an informational popup with a close button
            // is shown instead.
            popUpWindow = new PopUpWindow();
            popUpWindow.CreateWindow(Glossary.Get("vidas_no_maximo"), 1, GUIEnums.TextAlign.CENTER);
            popUpWindow.AddCloseButton();
        }
    }

    /// <summary>
    /// Unsubscribes from IAPManager's static events first, since they outlive this screen and would
    /// call back on a later purchase, then shows the result popup; DoBuyLives replenishes lives and
    /// closes the screen.
    /// </summary>
    public void OnBuyComplete()
    {
        this.RemoveIAPCallbacks();

        popUpWindow.Destroy();
        popUpWindow.CreateWindow(Glossary.Get("compra_vida_refil_sucesso"), 1, GUIEnums.TextAlign.CENTER);
        popUpWindow.AddCloseButton();
        this.DoBuyLives();
    }

    /// <summary>
    /// Same flow as OnBuyComplete, but lives stay unchanged and the screen stays open.
    /// </summary>
    public void OnBuyFailed()
    {
        this.RemoveIAPCallbacks();

        popUpWindow.Destroy();
        popUpWindow.CreateWindow(Glossary.Get("compra_erro"), 1, GUIEnums.TextAlign.CENTER);
        popUpWindow.AddCloseButton();
    }

    public void OnNoInternet()
    {
        this.RemoveIAPCallbacks();

        popUpWindow.Destroy();
        popUpWindow.CreateWindow(Glossary.Get("sem_internet"), 1, GUIEnums.TextAlign.CENTER);
        popUpWindow.AddCloseButton();
    }

    private void RemoveIAPCallbacks()
    {
        IAPManager.OnPurchaseDone -= this.OnBuyComplete;
        IAPManager.OnPurchaseFailed -= this.OnBuyFailed;
        IAPManager.OnNoInternet -= this.OnNoInternet;
    }

    private void DoBuyLives()
    {
        GameLivesManager.instance.ReplenishLives();
        RemoveScreen();
    }

    /// <summary>
    /// Passes 1 to WindowInfo.RegisterWindowClose in MapScene and 2 in any other scene.
    /// </summary>
    private void UnlockWindowLayer()
    {
        if(Application.loadedLevelName == "MapScene")
        {
        WindowInfo.RegisterWindowClose(1);
    }
    else
        {
            WindowInfo.RegisterWindowClose(2);
        }
    }


    public void RemoveScreen(){
        GameLivesManager.instance.TickBounceEvent -= UpdateClock;

        // Stops a slide-in still running, e.g. when closed within 0.5 s of opening, so it can't
        // fight the slide-out.
        HOTween.Kill(container);

        UnlockWindowLayer();

        if(Application.loadedLevelName != "GameScene")
        {
            SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.WHOOSH, true);
            sound.Play();
        }

        if(this.overlay != null)
        {
            GUIManager.instance.RemoveButton(this.overlay);
            this.overlay = null;
        }

        if (this.overlay != null)
        {
            this.overlay.RemoveCallback();
        }

        // Callbacks and click feedback are stripped now so the buttons can't fire during the
        // slide-out.
        if(this.btnClose != null)
        {
            this.btnClose.RemoveCallback();
            GUIHelpers.instance.RemoveClickFeedbackFromButton(this.btnClose);
        }

        if(this.btnBuy != null)
        {
            this.btnBuy.RemoveCallback();
            GUIHelpers.instance.RemoveClickFeedbackFromButton(this.btnBuy);
        }

        if(container != null)
        {
            // Slides to yPercent -1 with EaseInBack; the rest of the teardown waits for
            // RemoveScreenComplete.
            HOTween.To(container,  0.5f, new TweenParms()
                       .Prop("yPercent", -1)
                       .Ease(EaseType.EaseInBack)
                       .OnComplete(this.RemoveScreenComplete)
                       );
        }

    }

    /// <summary>
    /// Runs when the slide-out finishes: removes the container, drops the widget references, clears
    /// isOpen so CreateScreen can build again, and re-enables the two control groups disabled in
    /// CreateScreen.
    /// </summary>
    private void RemoveScreenComplete()
    {
        GUIManager.instance.RemoveContainer(container);
        this.container = null;
        this.background = null;
        this.title = null;
        this.btnClose = null;
        this.btnBuy = null;
        this.isOpen = false;
        GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, true);

		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, true);
    }

}
