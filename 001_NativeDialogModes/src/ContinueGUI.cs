/*
 * Shows a timed prompt that offers to continue by spending one anjinho, and ends by calling one of
 * two callbacks. CreateGUI builds an overlay and a container of sprites, slides the container in,
 * and tweens counter from 5 to 0 over three seconds. UpdateCounter redraws the digit and the bar
 * on each tween step, and reaching zero leads to the exit callback. Clicking continue stops that
 * tween, then either spends a stored anjinho or starts a purchase. Each of the purchase's four
 * result handlers unsubscribes all of them, closes the loading window and finishes through
 * UseAnjinho or DontUseAnjinho. RemoveGUI slides the container out and frees its pieces when that
 * slide ends.
 */
using UnityEngine;
using Holoville.HOTween;
public class ContinueGUI
{
	public delegate void CascaoContinueCallback();
	
    private GUIContainer container;
    private GUISprite overlay;
	
    private GUISprite background;
    private GUITextObject timerText;
    private GUIButton btnContinue;
    

    private GUITextObject anjinhoCountText;
    private GUISprite progressBar;
    private GUISprite progressBarHolder;
    

    private CascaoContinueCallback exitCallback;
    private CascaoContinueCallback continueCallback;

    /// <summary>
    /// The counter tween animates this field by its name as a string, so renaming it breaks the
    /// tween. Its starting value sets the first digit shown, and together with the divisor 5 in
    /// UpdateCounter it starts the bar full.
    /// </summary>
    public float counter = 5f;
    /// <summary>
    /// The last whole second that played the tick sound, compared against CeilToInt(counter) so the
    /// sound fires once per second boundary.
    /// </summary>
    private int lastCounter;

    private PopUpWindow iapLoadingWindow;

    /// <summary>
    /// A snapshot of the stored count taken in CreateGUI; ContinueClick decides from this value
    /// rather than from a fresh read.
    /// </summary>
    private int anjinhoCount;

    private SoundObject counterSound;
    public void CreateGUI(CascaoContinueCallback exit, CascaoContinueCallback cont)
    {
        anjinhoCount = PlayerPrefsManager.instance.GetAnjinhos();
        exitCallback = exit;
        continueCallback = cont;

        overlay = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "black_overlay", new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0));
        overlay.ShrinkUV(5);

        container = GUIManager.instance.AddContainer("ContinueGUI", new GUIValues(0, 0, -1, 0));

        background = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "continue_box", new GUIValues(0, Screen.width, 0, 0));
		background.scale = GUIHelpers.instance.innerScale;
		background.drawLayer = 1;
        // Centers the box: on a 1280-wide screen with a 600-wide box, x = 640 - 300 = 340. Every
        // later element is offset from this position, so it must be set first.
        background.x = Screen.width / 2 - background.width / 2;
        background.y = Screen.height / 2 - background.height / 2;

        timerText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_70_GAME_LAYER2, string.Format("{0}",counter.ToString("0")), new GUIValues(0, background.x + 257 * GUIHelpers.defaultScale, 0, background.y + 60 * GUIHelpers.defaultScale), GUIHelpers.instance.innerScale * 1.5f, new GUIValues(0,70 * GUIHelpers.defaultScale,0,30 * GUIHelpers.defaultScale), GUIEnums.TextAlign.CENTER);

		btnContinue = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "continue_continuar_btn", new GUIValues(0, Screen.width, 0, 0));
		btnContinue.scale = GUIHelpers.instance.innerScale;
		btnContinue.drawLayer = 3;
        btnContinue.x = background.x + 70 * GUIHelpers.defaultScale;
        btnContinue.y = background.y + 125 * GUIHelpers.defaultScale;
        btnContinue.AddCallback(ContinueClick, GUIEnums.CallbackType.CLICK);
        GUIHelpers.instance.AddClickFeedbackToButton(btnContinue, EnumSounds.CLICKIN_RELEASE_GAME);

        anjinhoCountText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_GAME_LAYER2, anjinhoCount.ToString(), new GUIValues(0,background.x+120*GUIHelpers.defaultScale,0,background.y+45*GUIHelpers.defaultScale));
        anjinhoCountText.fontScale = GUIHelpers.instance.innerScale * 1.2f;

        progressBarHolder = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "fill_holder", new GUIValues(0, Screen.width, 0, 0));
        progressBarHolder.scale =  GUIHelpers.defaultScale;
		progressBarHolder.drawLayer = 3;
        progressBarHolder.x = background.x + 177 * GUIHelpers.defaultScale;
        progressBarHolder.y = background.y + 50 * GUIHelpers.defaultScale;

        progressBar = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "fill", new GUIValues(0, Screen.width, 0, 0));
        // Trims 5 units off each side of the fill's source rectangle (x + 5, width - 10).
        Rect uv = progressBar.GetUV();
        uv.x += 5;
        uv.width -= 10;
        progressBar.SetUV(uv);
        progressBar.scale =  GUIHelpers.defaultScale;
		progressBar.drawLayer = 4;
        progressBar.x = background.x + 182 * GUIHelpers.defaultScale;
        progressBar.y = background.y + 55 * GUIHelpers.defaultScale;

        // The full bar is the holder width less 15 scaled units; a holder widthTotal of 200 at
        // scale 1 gives 185. UpdateCounter recomputes the same value times counter/5.
        progressBar.width = progressBarHolder.widthTotal - 15 * GUIHelpers.defaultScale;

        container.AddChild(background);
        container.AddChild(timerText);
        container.AddChild(btnContinue);
        container.AddChild(anjinhoCountText);
        container.AddChild(progressBarHolder);
        container.AddChild(progressBar);

        // Slides the container from the yPercent of -1 it was created with to 0; RemoveGUI tweens
        // it back to -1.
        HOTween.To(container, 0.4f, new TweenParms().Prop("yPercent",0).Ease(EaseType.EaseOutBack));

        SoundObject teste = SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN_GAME,true);
        teste.Play();

        // Starts at ceil(5) = 5, so the first tick plays once counter reaches 4.
        lastCounter = Mathf.CeilToInt(counter);
        counterSound = SoundManager.instance.CreateSound(EnumSounds.COUNT_ANJINHO);

        // The tween runs the displayed five seconds in 3 real seconds, so each digit lasts 0.6 s.
        // OnComplete leads to the exit path.
        HOTween.To(this, 3f, new TweenParms().Prop("counter", 0).Ease(EaseType.Linear).OnUpdate(UpdateCounter).OnComplete(CompleteCounter).Id("AnjinhoCounter"));
    }

    private void UpdateCounter()
    {
        // Ticks only when the ceiling drops. At counter 4.3 the ceiling is 5, so no sound plays.
        // At 4.0 the ceiling is 4, which is below 5, so the sound plays and lastCounter becomes 4.
        // The final drop to 0 also ticks.
        if (Mathf.CeilToInt(counter)< lastCounter)
        {
            lastCounter = Mathf.CeilToInt(counter);
            counterSound.Play();
        }
        timerText.text = string.Format("{0}", Mathf.CeilToInt(counter).ToString("0"));
        // The bar shrinks linearly: counter 2.5 gives half the full width.
        progressBar.width = (progressBarHolder.widthTotal - 15 * GUIHelpers.defaultScale) * (counter / 5);
    }

    private void CompleteCounter()
    {
        DontUseAnjinho();
    }

    private void DontUseAnjinho()
    {
        // Stops the counter tween in case this runs from a purchase result rather than from the
        // tween's own completion.
        HOTween.Kill(this);
        RemoveGUI();
        exitCallback();
    }

    private void UseAnjinho()
    {
        // Decrements the stored count, not the anjinhoCount snapshot.
        PlayerPrefsManager.instance.SetAnjinho(PlayerPrefsManager.instance.GetAnjinhos() - 1);
        GA.API.Design.NewEvent("Anjinho", LevelManager.levelNumber);
        // continueCallback runs before the slide-out starts, whereas DontUseAnjinho removes the
        // GUI before calling exitCallback.
        continueCallback();
        RemoveGUI();
    }

    private void ContinueClick(GUIButton sender,object parameters = null)
    {
        // Killing the counter first keeps CompleteCounter from taking the exit path while a
        // purchase is pending.
        HOTween.Kill(this);
        if (anjinhoCount > 0)
        {
            UseAnjinho();
        }
        else
        {
            iapLoadingWindow = new PopUpWindow();
            iapLoadingWindow.CreateWindow(Glossary.Get("carregando"), 1, GUIEnums.TextAlign.CENTER);

            // All four handlers are subscribed together, and each handler removes all four, so
            // whichever result arrives first ends the purchase for this instance.
            IAPManager.OnPurchaseDone += OnAnjinhoBought;
            IAPManager.OnPurchaseFailed += OnAnjinhoCanceled;
            IAPManager.OnNoInternet += OnNoInternetConection;
            IAPManager.OnRequestFailed += OnRequestFailed;
            IAPManager.instance.BuyProduct(ProductsEnum.ANJINHO);
        }
    }

    private void OnAnjinhoBought()
    {
        IAPManager.OnPurchaseDone -= OnAnjinhoBought;
        IAPManager.OnPurchaseFailed -= OnAnjinhoCanceled;
        IAPManager.OnNoInternet -= OnNoInternetConection;
        IAPManager.OnRequestFailed -= OnRequestFailed;
        
        iapLoadingWindow.Destroy();
        iapLoadingWindow = null;
		// After a purchase the stored count is set to 3, and UseAnjinho then subtracts one,
		// leaving 2.
		PlayerPrefsManager.instance.SetAnjinho( 3 );
        UseAnjinho();
    }

    private void OnAnjinhoCanceled()
    {
        IAPManager.OnPurchaseDone -= OnAnjinhoBought;
        IAPManager.OnPurchaseFailed -= OnAnjinhoCanceled;
        IAPManager.OnNoInternet -= OnNoInternetConection;
        IAPManager.OnRequestFailed -= OnRequestFailed;

        iapLoadingWindow.Destroy();
        iapLoadingWindow = null;
        DontUseAnjinho();
    }

    private void OnNoInternetConection()
    {
        IAPManager.OnPurchaseDone -= OnAnjinhoBought;
        IAPManager.OnPurchaseFailed -= OnAnjinhoCanceled;
        IAPManager.OnNoInternet -= OnNoInternetConection;
        IAPManager.OnRequestFailed -= OnRequestFailed;

        iapLoadingWindow.Destroy();
        iapLoadingWindow = null;

        // Swaps the loading window for a message window that has a close button, then takes the
        // exit path.
        iapLoadingWindow = new PopUpWindow();
        iapLoadingWindow.CreateWindow(Glossary.Get("sem_internet"), 1, GUIEnums.TextAlign.CENTER);
        iapLoadingWindow.AddCloseButton(null);
        DontUseAnjinho();
    }

    private void OnRequestFailed()
    {
        IAPManager.OnPurchaseDone -= OnAnjinhoBought;
        IAPManager.OnPurchaseFailed -= OnAnjinhoCanceled;
        IAPManager.OnNoInternet -= OnNoInternetConection;
        IAPManager.OnRequestFailed -= OnRequestFailed;

        iapLoadingWindow.Destroy();
        iapLoadingWindow = null;

        iapLoadingWindow = new PopUpWindow();
        iapLoadingWindow.CreateWindow(Glossary.Get("compra_erro"), 1, GUIEnums.TextAlign.CENTER);
        iapLoadingWindow.AddCloseButton(null);
        DontUseAnjinho();
    }

    public void RemoveGUI()
    {
        // Detaches the click handler first so the button cannot start another continue during the
        // slide-out.
        btnContinue.RemoveCallback(GUIEnums.CallbackType.CLICK);
        GUIHelpers.instance.RemoveClickFeedbackFromButton(btnContinue);

        // The overlay is not a child of the container, so it is removed here at once instead of
        // after the tween.
        GUIManager.instance.RemoveSprite(overlay);
        overlay = null;

        HOTween.To(container, 0.4f, new TweenParms().Prop("yPercent", -1).Ease(EaseType.EaseInBack).OnComplete(RemoveGUICompleted));
    }

    private void RemoveGUICompleted()
    {
        // Runs from the slide-out tween's OnComplete. Afterwards the container and these
        // references are null, so RemoveGUI must run only once per CreateGUI.
        container.RemoveChild(background);
        container.RemoveChild(timerText);
        container.RemoveChild(btnContinue);
        
        GUIManager.instance.RemoveContainer(container);
        container = null;
        
        GUIManager.instance.RemoveSprite(background);
        background = null;
        
        GUIManager.instance.RemoveText(timerText);
        timerText = null;

        GUIManager.instance.RemoveButton(btnContinue);
        btnContinue = null;
    }
}
