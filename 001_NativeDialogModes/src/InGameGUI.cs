/*
 * Builds the in-game HUD: a pause button that slides in from the right, then the score, power-up,
 * control and mission panels, and finally it enables the in-game input group. The remaining public
 * methods forward mission progress to the mission panel. They also pair each tutorial start or
 * stop with showing or hiding the matching control, so CreateGUI must run before any of them.
 */
using Holoville.HOTween;
using UnityEngine;

public class InGameGUI
{
	private PowerUpsGUI powerUps;
	private MissionGUI mission;
	private ControlsGUI controls;
    private GUIButton pauseBtn;

    public ScoreGUI score{get;private set;}

    private TutorialGUI tutorialGUI;
	
    public void CreateGUI()
    {
        pauseBtn =  GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "pause_btn", new GUIValues(0, Screen.width, 0, 0f));
		pauseBtn.scale = GUIHelpers.instance.innerScale;
		
        pauseBtn.y = Screen.height * 0.06f;
        // Starts one button width past the right edge. After a 0.3 s delay the tween below moves
        // it to Screen.width - 1.2 × width, e.g. from 1380 to 1160 on a 1280-wide screen with a
        // 100-wide button.
        pauseBtn.x = Screen.width+pauseBtn.width;

        pauseBtn.AddCallback(PauseGame, GUIEnums.CallbackType.CLICK);
        pauseBtn.controlGroup = GUIEnums.GUIControlGroups.INGAMEINPUT;

        TweenParms parms = new TweenParms();
        parms.Prop("x", Screen.width - pauseBtn.width * 1.2f);
        parms.Ease(EaseType.EaseOutExpo);
        parms.Delay(0.3f);
        HOTween.To(pauseBtn, 0.2f, parms);

        score = new ScoreGUI();
        score.CreateGUI();

        powerUps = new PowerUpsGUI();
        powerUps.CreateGUI();

        controls = new ControlsGUI();
        controls.CreateGUI();

        mission = new MissionGUI();
        // The mission panel is built from the objective type and value current at this moment.
        mission.CreateGUI(ObjectivesController.instance.objectiveType, ObjectivesController.instance.objectiveValue);

        GUIHelpers.instance.AddClickFeedbackToButton(pauseBtn, EnumSounds.NONE);

        // Enabled last, after every panel is built.
        GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, true);
    }

    private void PauseGame(GUIButton sender, object parameters = null)
    {
		GameController.instance.PauseGame();
    }
	
	public void UpdateTimedMission( float time ) 
	{
		mission.UpdateTimeMission (time);
	}
	
	public void UpdateCoinsMission( int coins ) 
	{
		mission.UpdateCoinsMission (coins);
	}
	
	public void UpdateEndLevelMission( float percentage )
	{
		mission.UpdateEndLevelMission (percentage);
	}

	public void StartJumpTutorial(CascaoController pCascaoController)
	{
		// One TutorialGUI is created lazily and shared by all three tutorials; once it exists, the
		// controller passed to later calls is ignored.
		if (tutorialGUI == null) {			
			tutorialGUI = new TutorialGUI( pCascaoController );
		}
		
		tutorialGUI.StartJumpTutorial();
		
		controls.CreateJump( 0 );
	}
	
	public void StopJumpTutorial( )
	{
        // The null check lets Stop run even if no tutorial started; the control is removed either
        // way.
        if (tutorialGUI != null)
        {
		    tutorialGUI.StopJumpTutorial();
        }
		controls.RemoveJump( 2f );
    }


    public void StartJumpHoldTutorial(CascaoController pCascaoController)
    {
        if (tutorialGUI == null)
        {
            tutorialGUI = new TutorialGUI(pCascaoController);
        }

        tutorialGUI.StartJumpHoldTutorial();

        controls.CreateJump(0);
    }

    public void StopJumpHoldTutorial()
    {
        if (tutorialGUI != null)
        {
            tutorialGUI.StopJumpHoldTutorial();
        }
        controls.RemoveJump(2f);
    }

    public void StartSlideTutorial(CascaoController pCascaoController)
	{
		if (tutorialGUI == null) {			
			tutorialGUI = new TutorialGUI( pCascaoController );
        }

		tutorialGUI.StartSlideTutorial();

        controls.CreateDash(0);
    }

    public void StopSlideTutorial()
    {
        if (tutorialGUI != null)
        {
            tutorialGUI.StopSlideTutorial();
        }
        controls.RemoveDash(2f);
    }
}
