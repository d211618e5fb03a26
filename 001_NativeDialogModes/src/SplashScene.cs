/*
 * Runs the opening splash. Awake keeps the screen awake, caps the frame rate at 60, picks a
 * quality level from the screen's longest side and loads the local glossary. Start loads store
 * products, schedules reminder notifications and lays out a centered background with a tab on each
 * side. A chain of HOTween completion callbacks then shows the first logo growing in, blows it up
 * while fading it out, shows the second logo after a one second delay, blows that out too and
 * finally loads the menu. The shared logoAlpha field is tweened by name and copied into whichever
 * logo is current by the OnUpdate callbacks.
 */
using UnityEngine;
using Holoville.HOTween;

public class SplashScene : InsaneMonoBehaviour
{
    private float gameScale;

    private GUISprite logoInsane, logoBidu;

    public override void Awake()
    {
        base.Awake();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;


        gameScale = GUIHelpers.defaultScale;

        // Longest side of at least 640 gives level 2, under 320 gives level 0, and anything else
        // gives 1; a 480 by 320 screen has 480 as its longest side and gets level 1.
        if (Mathf.Max(Screen.width, Screen.height) >= 640)
        {
            QualitySettings.SetQualityLevel(2);
        }
        else if (Mathf.Max(Screen.width, Screen.height) < 320)
        {
            QualitySettings.SetQualityLevel(0);
        }
        else if (Mathf.Max(Screen.width, Screen.height) < 640)
        {
            QualitySettings.SetQualityLevel(1);
        }

        Glossary.InitializeLocalGlossary();
    }

    // Use this for initialization
    public void Start()
    {
        MainThread.Initialize();
        IAPManager.instance.LoadAllProducts();

        // Each key gets a time counted from now, so every launch recomputes the 3, 7, 14, 21 and
        // 28 day times.
        NotificationManager.RegisterOrUpdateNotification("AnjinhoEm3Dias", Glossary.Get("Anjinho3Dias"), System.DateTime.Now.AddDays(3));
        NotificationManager.RegisterOrUpdateNotification("ComeBackToGame7", Glossary.Get("ComeBackToGame"), System.DateTime.Now.AddDays(7));
        NotificationManager.RegisterOrUpdateNotification("ComeBackToGame14", Glossary.Get("ComeBackToGame"), System.DateTime.Now.AddDays(14));
        NotificationManager.RegisterOrUpdateNotification("ComeBackToGame21", Glossary.Get("ComeBackToGame"), System.DateTime.Now.AddDays(21));
        NotificationManager.RegisterOrUpdateNotification("ComeBackToGame28", Glossary.Get("ComeBackToGame"), System.DateTime.Now.AddDays(28));

        StartSplashSequence();

        PlayerPrefsManager.instance.EarnAnjinhoBonus();
    }

    private void StartSplashSequence()
    {
        // The offsets are exactly minus half the 1024 by 768 size, paired with 0.5 fractions, and
        // every size is multiplied by gameScale.
        GUISprite center = GUIManager.instance.AddSprite(GUISheetsEnum.SPLASHCENTER, "splash_screen_iPad",
                    new GUIValues(0.5f, -512.0f * gameScale, 0.5f, -384.0f * gameScale),
                    new GUIValues(0.0f, 1024.0f * gameScale, 0.0f, 768.0f * gameScale));

        GUISprite rightTab = GUIManager.instance.AddSprite(GUISheetsEnum.SPLASHWIDESCREENBORDERS, "splash_screen_neutro_dir",
                    new GUIValues(0.0f, 0.0f, 0.0f, 0.0f),
                    new GUIValues(0.0f, 200.0f * gameScale, 0.0f, 768.0f * gameScale));
        // Placed directly past the center image's right edge and aligned with its top.
        rightTab.x = center.xTotal + center.widthTotal;
        rightTab.y = center.yTotal;


        //Left side tab
        GUISprite leftTab = GUIManager.instance.AddSprite(GUISheetsEnum.SPLASHWIDESCREENBORDERS, "splash_screen_neutro_esq",
            new GUIValues(0.0f, 0.0f, 0.0f, 0.0f),
            new GUIValues(0.0f, 200.0f * gameScale, 0.0f, 768.0f * gameScale));
        // Subtracting its own width makes the left tab end exactly at the center image's left
        // edge.
        leftTab.x = center.xTotal - leftTab.widthTotal;
        leftTab.y = center.yTotal;

        ShowInsaneLogo();
    }

    /// <summary>
    /// Public because HOTween sets it by the name "logoAlpha"; renaming the field breaks both fade
    /// tweens.
    /// </summary>
    public float logoAlpha = 0f;

    void ShowInsaneLogo()
    {
        logoInsane = GUIManager.instance.AddSprite(GUISheetsEnum.SPLASHLOGOS, "insane_logo",
                    new GUIValues(0.5f, -251f * gameScale, 0.5f, -171f * gameScale),
                    new GUIValues(0.0f, 502f * gameScale, 0.0f, 342f * gameScale));

        logoInsane.alpha = 0f;
        // Starts at 0.2 of full size with x and y at minus half that size; at gameScale 1 the
        // width is 100.4 and x is -50.2, tweened to 602.4 and -301.2, the 1.2 scale.
        logoInsane.width = 502 * gameScale * 0.2f;
        logoInsane.height = 342 * gameScale * 0.2f;
        logoInsane.x = -251 * gameScale * 0.2f;
        logoInsane.y = -171 * gameScale * 0.2f;

        /// scale
        TweenParms parms = new TweenParms();
        parms.Prop("width", 502 * gameScale * 1.2f);
        parms.Prop("height", 342 * gameScale * 1.2f);
        parms.Prop("x", -251 * gameScale * 1.2f);
        parms.Prop("y", -171 * gameScale * 1.2f);
        parms.Ease(EaseType.EaseOutExpo);
        // Completion of this 2.25 second grow, not the 0.75 second fade that runs beside it,
        // starts the exit step.
        parms.OnComplete(HideLogoInsane);

        HOTween.To(logoInsane, 2.25f, parms);

        /// fade
        parms = new TweenParms();
        parms.Prop("logoAlpha", 1f);
        parms.OnUpdate(UpdateInsaneAlpha);

        HOTween.To(this, 0.75f, parms);
    }

    void UpdateInsaneAlpha()
    {
        logoInsane.alpha = logoAlpha;
    }

    void HideLogoInsane()
    {
        TweenParms parms = new TweenParms();
        parms.Prop("alpha", 0f);
        // Grows to four times full size while alpha drops to 0 over 0.75 seconds; at gameScale 1
        // the width ends at 2008.
        parms.Prop("width", 502 * gameScale * 4);
        parms.Prop("height", 342 * gameScale * 4);
        parms.Prop("x", -251 * gameScale * 4);
        parms.Prop("y", -171 * gameScale * 4);
        parms.Ease(EaseType.EaseInExpo);
        parms.OnComplete(ShowBiduLogo);

        HOTween.To(logoInsane, 0.75f, parms);
    }

    void ShowBiduLogo()
    {
        // Removed only after its exit tween completes, just before the second logo is added.
        GUIManager.instance.RemoveSprite(logoInsane);

        logoBidu = GUIManager.instance.AddSprite(GUISheetsEnum.SPLASHLOGOS, "logo_mso",
                    new GUIValues(0.5f, -214f * gameScale, 0.5f, -214f * gameScale),
                    new GUIValues(0.0f, 429f * gameScale, 0.0f, 429f * gameScale));

        logoBidu.alpha = 0f;
        logoBidu.width = 429 * gameScale * 0.2f;
        logoBidu.height = 429 * gameScale * 0.2f;
        logoBidu.x = -214.5f * gameScale * 0.2f;
        logoBidu.y = -214.5f * gameScale * 0.2f;

        /// scale
        TweenParms parms = new TweenParms();
        parms.Prop("width", 429 * gameScale * 1.2f);
        parms.Prop("height", 429 * gameScale * 1.2f);
        parms.Prop("x", -214.5f * gameScale * 1.2f);
        parms.Prop("y", -214.5f * gameScale * 1.2f);
        parms.Ease(EaseType.EaseOutExpo);
        // Both tweens for the second logo wait one second, leaving a gap after the first logo
        // leaves.
        parms.Delay(1f);
        parms.OnComplete(HideLogoBidu);

        HOTween.To(logoBidu, 2.25f, parms);

        /// fade
        parms = new TweenParms();
        parms.Prop("logoAlpha", 1f);
        parms.OnUpdate(UpdateBiduAlpha);
        parms.Delay(1f);

        HOTween.To(this, 0.75f, parms);
    }

    void UpdateBiduAlpha()
    {
        logoBidu.alpha = logoAlpha;
    }

    void HideLogoBidu()
    {
        TweenParms parms = new TweenParms();
        parms.Prop("alpha", 0f);
        parms.Prop("width", 429 * gameScale * 4);
        parms.Prop("height", 429 * gameScale * 4);
        parms.Prop("x", -214.5f * gameScale * 4);
        parms.Prop("y", -214.5f * gameScale * 4);
        parms.Ease(EaseType.EaseInExpo);
        parms.OnComplete(LoadMenu);

        HOTween.To(logoBidu, 0.75f, parms);
    }

    void LoadMenu()
    {
        GUIManager.instance.RemoveSprite(logoBidu);

        // Finishes and kills every tween before destroying the object, so no running tween stays
        // attached to this object or its sprites.
        HOTween.Complete();
        HOTween.Kill();

        DestroyMe();

        // Called after Destroy because Unity defers destruction to the end of the frame, so this
        // line still runs.
        SceneChanger.instance.ChangeScene(Scenes.Menu);
    }

    void DestroyMe()
    {
        logoInsane = null;
        logoBidu = null;

        HOTween.Complete();
        HOTween.Kill();

        Destroy(gameObject);
        Destroy(this);
    }
}
