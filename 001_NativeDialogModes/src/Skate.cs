/*
 * Power-up that, once activated while isUsable, clears that flag and for a duration read from the
 * upgrade level doubles the time scale of background, chunks and score and the character's
 * animation framerate, doubles coin points and cross-fades to the skate music. A linear tween of
 * counter up to the duration drives the remaining-time display and, on completion, Deactivate,
 * which restores every scale to 1.
 */
using UnityEngine;
using Holoville.HOTween;

public class Skate : PowerUp
{
    public float counter;
    int level;
    float modifier;

    GUISprite skyLayer;
    float speedUp = 2;

    public Skate():base()
    {
        isUsable = true;
        // Upgrade slot 1 holds the skate level; its table entry is the duration in seconds.
        level = PlayerPrefsManager.instance.GetUpgradeLevels()[1];
        modifier = PowerUpsLevelValues.skate[level];
    }

    public override void Activate(CascaoController cascao)
    {
        if(!isUsable)
        {
            return;
        }
        cascaoController = cascao;
        isUsing = true;

        BackgroundController.instance.myTimeScale = speedUp;
        ChunksController.instance.myTimeScale = speedUp;
        ScoreController.instance.myTimeScale = speedUp;
        cascaoController.cascaoAnimation.ScaleFramerate(speedUp);

        cascao.StartSkate();

        isUsable = false;

        CreateGUI();
        HOTween.To( this , modifier , new TweenParms()
            .Prop("counter",modifier)
            .OnComplete(Deactivate)
            .OnUpdate( DurationUpdate )
            .Ease(EaseType.Linear)
        );
        ScoreController.instance.StartSkateScore();
        CreateDurationInterface();
        
        GameMusicController.instance.CrossFadeToSkate();
    }

    public void Pause()
    {
        HOTween.Pause(this);
    }

    public void Resume()
    {
        HOTween.Play(this);
    }

    protected override void DurationUpdate()
    {
        // Remaining fraction: duration 8 with counter 2 shows 0.75.
        UpdateDurationInterface(1 - counter/modifier);
    }

    public override void Deactivate()
    {
        // The isUsing guard makes repeat calls do nothing.
        if(isUsing)
        {
            DestroyDurationInterface();
            isUsing = false;
            BackgroundController.instance.myTimeScale = 1;
            ChunksController.instance.myTimeScale = 1;
            ScoreController.instance.myTimeScale = 1;
            cascaoController.cascaoAnimation.ScaleFramerate(1);
            RemoveGUI();
            cascaoController.StopSkate();
            ScoreController.instance.StopSkateScore();

            GameMusicController.instance.CrossFadeFromSkate();
        }
    }

    void CreateGUI()
    {
        skyLayer = GUIManager.instance.AddSprite(GUISheetsEnum.POWERUPS, "efeito_skate", new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0));
        skyLayer.ShrinkUV(2);
        skyLayer.drawLayer = 1;
    }

    void RemoveGUI()
    {
        // Kills the duration tween so an early deactivation does not fire Deactivate again.
        HOTween.Kill(this);
        GUIManager.instance.RemoveSprite(skyLayer);
        skyLayer = null;
    }
}
