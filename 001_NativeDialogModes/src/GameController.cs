/*
 * Runs a play session from start to finish. ShowPowerUps or ShowObjectiveScreen prepares the run,
 * StartGame builds the in-game GUI and starts scoring, and Update ramps the speed and pushes it to
 * the background and chunk controllers each frame. Pausing, losing, continuing and winning all
 * work through the shared flags gamePaused and gameEnded, which are mirrored onto
 * ObjectivesController. They also work through HOTween tweens with the ids "Timer",
 * "HeadstartCounter" and "RegainGameSpeed", which are paused and played together. Speed changes
 * made by tweens reach the controllers only through OnUpdate callbacks that call SetGameSpeed.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public class GameController : InsaneMonoBehaviour
{
	public static GameController instance;
	private ScoreController scoreController;
    private CascaoController cascao;
	
	public delegate void PauseChange(bool pause);
	/// <summary>
	/// Starts with an empty handler so that raising the event without subscribers does not throw.
	/// </summary>
	public event PauseChange OnPauseChanged = delegate { };

    private PowerUpsScreen powerUpsScreen;
    private InGameGUI inGame;
    private PauseGUI pause;
    private EndGameGUI endGameScreen;
    private ContinueGUI continueScreen;
    private BuyLivesScreen livesScreen;
    private ObjectiveScreen objectiveScreen;
    

    [HideInInspector] public float startSpeed = 10;
    [HideInInspector] public readonly float headStartSpeed = 50;
    [HideInInspector] public float maxSpeed = 10;
    [HideInInspector] public float speedIncrement;

    public float speed;
    private float lastSpeedValue;
    
    public bool canUseAnjinho {get; set;}
    public bool usingAnjinho {get; set;}


    public bool gameEnded;
    public bool gamePaused;

    public bool gameStarted {get; private set;}

    private bool canAddSpeed;

    public override void Awake()
    {
        base.Awake();
        instance = this;
        GUIHelpers.instance.RenewInstance();
		
		MainThread.Initialize();
		
		// Subscribed here and removed in OnDestroy, so the helper stops calling this controller
		// once it is destroyed.
		MainThread.helper.OnPauseChanged += HandleOnPauseChanged;
		
    }
	
	private void HandleOnPauseChanged (bool pPaused)
	{
		SetPauseState(pPaused);
	}
	
	
	private void OnDestroy() 
	{
		MainThread.helper.OnPauseChanged -= HandleOnPauseChanged;
	}



	private void SetPauseState(bool pPaused){	
		// Only a pause request has any effect, and only during a started, unended game not already
		// paused through ObjectivesController. An unpause request does nothing, so resuming is
		// left to ResumeGame.
		if(pPaused && !ObjectivesController.instance.gamePaused && !gameEnded  && gameStarted){
        	PauseGame();
		}
    }	
    

    public void ShowPowerUps(ObjectiveEnum objective, int objectiveValue)
    {
        powerUpsScreen = new PowerUpsScreen();
        powerUpsScreen.CreateGUI(objective, objectiveValue);
        // Marks the game as ended so that Update does not ramp the speed while the power-up screen
        // is shown.
        gameEnded = true;
    }

    public void ShowObjectiveScreen(ObjectiveEnum actualMission, int missionValue)
    {
        WindowInfo.OpenIfPossible(() => {
            
            objectiveScreen = new ObjectiveScreen();
            objectiveScreen.CreateScreen(actualMission, missionValue);

        }, 1);
        // Must run before StartGame, which uses the player and the score controller found here.
        cascao = FindObjectOfType(typeof(CascaoController)) as CascaoController;
        cascao.Init();
        scoreController = GetComponent<ScoreController>();
        gameEnded = false;

        SetGameSpeed(startSpeed);
        GameLivesManager.instance.RemoveLife(1);
        RainController.instance.StartRain();
    }

    public void StartGame()
    {
    	GUIAnimatedSprite.pauseAll = false;
        GesturesManager.instance.Init(cascao);
        
        inGame = new InGameGUI();
        continueScreen = new ContinueGUI();

        inGame.CreateGUI();
        ObjectivesController.instance.inGameGUI = inGame;
        ObjectivesController.instance.Init();

        scoreController.SetScoreGUI(inGame.score);

        scoreController.StartScore();

        PowerUpsController.instance.SetCascao(cascao);
        
        gameEnded = false;
        // Continuing is offered only from level 5 onward.
        canUseAnjinho = (LevelManager.levelNumber > 4);

        canAddSpeed = true;
        gameStarted = true;
        
        AdColonyManager.instance.Init();
    }

	public override void Update(){
		base.Update();
		
		if(!gameEnded && !gamePaused){
			
			if(canAddSpeed && speed < maxSpeed){
				// Speed rises by speedIncrement per second and is capped at maxSpeed. Starting
				// from 8, with an increment of 0.5 and a maximum of 10, it takes 4 seconds to
				// reach the cap.
				speed += myDeltaTime * speedIncrement;
                if(speed > maxSpeed) speed = maxSpeed;
			}
			
			SetGameSpeed(speed);
		}
		
		// Scrolling continues after the game has ended, so a slowdown tween stays visible; only
		// pausing stops it.
		if(!gamePaused)			
		{
			ChunksController.instance.MoveObjects();
			BackgroundController.instance.MoveBackground();	
	
		}
		
		
	}
	

    public void SetGameSpeed(float _speed)
    {
        speed = _speed;
        // The background scrolls in pixels, so its speed is scaled by worldToPixelsRatio.
        BackgroundController.instance.speed = speed *GUIHelpers.instance.worldToPixelsRatio;

        // Chunks receive the speed only once the objective screen exists and has been closed, so
        // while it is visible only the background moves.
        if (objectiveScreen != null && !objectiveScreen.onScreen)
        {
            ChunksController.instance.speed = speed;
        }
    }

    public void ZeroGameSpeed()
    {
        BackgroundController.instance.speed = 0;
        ChunksController.instance.speed = 0;
    }

    public void LoseGameSpeed()
    {
        // Saved so that ResumeGameSpeed can tween back to it.
        lastSpeedValue = speed;

        // Setting gameEnded stops Update from ramping the speed and overwriting the slowdown
        // tween.
        gameEnded = true;
        ObjectivesController.instance.gameEnded = true;
        
        // Passing false keeps scrolling on, so the tween below is seen easing to a stop.
        PauseGameSpeed(false);

        HOTween.To(this, 1, new TweenParms().
		    			Prop("speed", 0).
		    			Id("RegainGameSpeed").
		    			Ease(EaseType.EaseOutExpo).
		    			OnUpdate(GameSpeedTweenUpdate));
    }

    public void PauseGameSpeed(bool stopScroll)
    {
        HOTween.Pause("Timer");
        HOTween.Pause("HeadstartCounter");
        HOTween.Pause("RegainGameSpeed");
        scoreController.StopScore();
        if (stopScroll)
        {
            SetGameSpeed(0);
        }

    }

	public void ResumeGameSpeed(){
        gameEnded = false;
		scoreController.ResumeScore();

        ObjectivesController.instance.gameEnded = false;
        HOTween.Play("Timer");
        HOTween.Play("HeadstartCounter");
        HOTween.Play("RegainGameSpeed");
        // A new RegainGameSpeed tween brings the speed back to its saved value over one second.
        HOTween.To(this, 1, new TweenParms().
		          		 Prop("speed", lastSpeedValue).
		          		 Id("RegainGameSpeed").
		          		 Ease(EaseType.EaseOutExpo).
		          		 OnUpdate(GameSpeedTweenUpdate));
		
	}

    private void GameSpeedTweenUpdate()
    {
        SetGameSpeed(speed);
    }

	public void PauseGame(){
        // Ignored while the tutorial holds its own pause.
        if(!CascaoController.tutorialPaused){
    		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, false);
    	
    		GameMusicController.instance.DecreaseGameMusicVolume();
    	
    		OnPauseChanged(true);
    		StopGameLoop();
            ObjectivesController.instance.gamePaused = true;
            PowerUpsController.instance.PauseGame();
            if(pause == null){
                pause = new PauseGUI();
            }
            pause.CreateGUI();
        }

	}
	
	public void ResumeGame(){
        // The pause GUI is removed even when the game has ended, but the loop resumes only if it
        // has not.
        if (pause != null)
        {
            pause.RemoveGUI();
            pause = null;
	    }
        if (!gameEnded)
        {
			GameMusicController.instance.IncreaseGameMusicVolume();
			
			ObjectivesController.instance.gamePaused = false;
            PowerUpsController.instance.ResumeGame();
			
			OnPauseChanged(false);
			ResumeGameLoop();
        }
	}

	public void StopGameLoop(){
		gamePaused = true;
		// ZeroGameSpeed stops the controllers without changing speed, so ResumeGameLoop can
		// restore the same value.
		ZeroGameSpeed();
        scoreController.StopScore();
        cascao.PauseGame();
        ObjectivesController.instance.gameEnded = true;
        HOTween.Pause("Timer");
        HOTween.Pause("HeadstartCounter");
        HOTween.Pause("RegainGameSpeed");
	}

	public void ResumeGameLoop(){
		gamePaused = false;
        scoreController.ResumeScore();
        SetGameSpeed(speed);
        cascao.ResumeGame();
        ObjectivesController.instance.gameEnded = false;


        HOTween.Play("Timer");
        HOTween.Play("HeadstartCounter");
        HOTween.Play("RegainGameSpeed");
	}
	
    private bool gameWon;

    public void EndGame()
    {
        // Skipped when the game is already paused, since the loop is already stopped in that case.
        if (!gamePaused)
        {
            StopGameLoop();
        }
        
        if (CascaoController.doingHeadStart)
        {
            cascao.StopHeadstart();
        }
        GesturesManager.instance.RemoveSkipAnimationButton();
        ObjectivesController.instance.gameEnded = true;
        TimeObjective.instance.ForcedRemoveText();
        endGameScreen = new EndGameGUI();
        endGameScreen.SetParams(scoreController.actualScore, CoinsController.instance.numberOfCoins, inGame.score.numberOfStars, gameWon);
        endGameScreen.CreateGUI();

        if (gameWon)
        {
            GameLivesManager.instance.AddLife(1);
            PlayerPrefsManager.instance.SetLevelScore(LevelManager.levelIndex, scoreController.actualScore);
            PlayerPrefsManager.instance.SetLevelStars(LevelManager.levelIndex, inGame.score.numberOfStars);
        }
    }

    public void StartWinGame()
    {
        // Acts only while the objectives are running and ends them at once, so any later call does
        // nothing.
        if (!ObjectivesController.instance.gameEnded)
        {
            ObjectivesController.instance.gameEnded = true;
            gameWon = true;

            cascao.WinGame();
            LoseGameSpeed();
        }
    }


    public void StartHeadstart()
    {
        cascao.StartHeadstart();
    }

    public void StopHeadstart()
    {
        cascao.StopHeadstart();
    }

    public void ShowContinueScreen()
    {
        continueScreen.CreateGUI(RefuseAnjinho, ContinueGame);
    }

    public void ContinueGame()
    {
        Debug.Log("CONTINUE");
        usingAnjinho = true;
        canUseAnjinho = false;
        cascao.UseAnjinho();
        if (ObjectivesController.instance.objectiveType == ObjectiveEnum.TIME)
        {
			// The bonus is twice the time one chunk takes at the start speed, rounded. A
			// levelLength of 5000, a startSpeed of 10 and 10 chunks give round(2 × 500 / 10) =
			// 100.
			TimeObjective.instance.AddTime(Mathf.Round(2 * (ChunksController.instance.levelLength / startSpeed) / ChunksController.instance.chunkCount));
        }
        
    }

    public void ForceLoseGame(bool pPlayHit = true)
    {
        // Ignored once the objectives have ended; clears canUseAnjinho before the player loses.
        if(!ObjectivesController.instance.gameEnded){
            canUseAnjinho = false;
            cascao.LoseGame(pPlayHit);
        }
        
    }

    public void RefuseAnjinho()
    {
        canUseAnjinho = false;
        cascao.cascaoAnimation.HitToLose();
    }

    public void LoseAndRegainGameSpeed()
    {
        // Tweens speed toward its current value over five seconds. canAddSpeed stays false
        // meanwhile so that Update's ramp does not compete, and CompleteSpeed turns the ramp back
        // on.
        HOTween.To(this, 5, new TweenParms().
		          		 Prop("speed", speed).
		          		 Ease(EaseType.Linear).
		          		 OnUpdate(UpdateSpeed).
                         OnComplete(CompleteSpeed).
		          		 Id("RegainGameSpeed"));

        SetGameSpeed(0);

        canAddSpeed = false;
    }

    void UpdateSpeed()
    {
        SetGameSpeed(speed);

    }

    void CompleteSpeed()
    {
        canAddSpeed = true;
    }

    public void RemoveAll()
    {
        HOTween.Kill(this);
        if (pause != null)
        {
            pause.RemoveGUI();
            pause = null;
        }
        if (cascao != null)
        {
            cascao.Dispose();
        }
        else
        {
            // When no player controller was found, the tagged floor and player objects are
            // disabled directly.
            GameObject.FindGameObjectWithTag("Floor").SetActive(false);
            GameObject.FindGameObjectWithTag("Player").SetActive(false);
        }
        
		
		RainController.instance.DestroyRain();
        
        BackgroundController.instance.RemoveBackground();
        
		ChunksController.instance.DestroyAndDisableCreation();
		
	}
	
	
	public void StartJumpTutorial(CascaoController pCascaoController)
	{
		inGame.StartJumpTutorial(pCascaoController);
	}
	
	/// <summary>
	/// The Stop methods ignore their argument.
	/// </summary>
	public void StopJumpTutorial(CascaoController pCascaoController)
	{
		inGame.StopJumpTutorial();
	}
	
	public void StartJumpHoldTutorial(CascaoController pCascaoController)
	{
		inGame.StartJumpHoldTutorial(pCascaoController);
	}
	
	public void StopJumpHoldTutorial(CascaoController pCascaoController)
	{
		inGame.StopJumpHoldTutorial();
	}
	
	public void StartSlideTutorial(CascaoController pCascaoController)
	{
		inGame.StartSlideTutorial(pCascaoController);
	}
	
	public void StopSlideTutorial(CascaoController pCascaoController)
	{
		inGame.StopSlideTutorial();
	}
}
