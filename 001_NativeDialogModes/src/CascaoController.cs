/*
 * Drives a side-scrolling runner character from trigger contacts and gesture input. The character
 * can jump, float, dash, skate, headstart, zipline, lose and win. OnTriggerEnter and OnTriggerExit
 * keep a count of the surfaces the character stands on, and they switch between landing, falling
 * and losing. FixedUpdate moves the character vertically by hand, with two gravity values, and
 * runs a short window after each dash. HOTween timers and callbacks end dashes and play the win
 * banner. Init must run before the update methods, because it creates cascaoAnimation and caches
 * the collider. Dispose undoes Init, and also resets the static zipping and doingHeadStart flags.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public class CascaoController : InsaneMonoBehaviour
{
	/**********************************************************
	 *										GETTERS AND SETTERS
	 **********************************************************/
	public CascaoAnimation cascaoAnimation { get; private set; }
	
	/// <summary>
	/// Number of supporting triggers the character touches. Entering a Floor, Obstacle, Jumper or
	/// BreakableObstacle adds one, and leaving subtracts one. When leaving an obstacle brings it to
	/// zero, Fall runs.
	/// </summary>
	float _floorsAttached = 0;
	float floorsAttached { 
		get{ return _floorsAttached; }
		
		// Negative values are clamped to 0. An exit without a matching counted entry, for example
		// after UseAnjinho resets the count, therefore leaves 0 instead of -1.
		set{ 
			if(value < 0){
				value = 0;
			}
			
			_floorsAttached = value;
		}
	}

	
	public bool isJumping {
		get{ return jumping; }
	}
	
	public bool isFloating {
		get{ return floating; }
	}
	
	public bool gameStopped {get; private set;}
	
	
	/**********************************************************
	 *															VARIABLES
	 **********************************************************/
	// Components
	BoxCollider _collider;
	
	// Jump
	float jumpSpeed;
	/// <summary>
	/// jumping means airborne, whether rising or falling. canJump is re-armed only on a landing
	/// after release, or by ReleaseJump while grounded.
	/// </summary>
	bool jumping = false;
	bool dashing = false;
	bool floating = false;
	bool jumpingToDash = false;
	/// <summary>
	/// -1 means no fan force is stored; a Fan trigger sets it and leaving the fan resets it.
	/// </summary>
	float floatUpwardsSpeed = -1;
	
	bool canJump = false;
	bool canFloat = false;
	bool floatUpwards = false;
	
	public bool usingSkate = false;
	
	/// <summary>
	/// Gravity while the jump is held is 3.5 times Physics.gravity.y, and after release it is 6
	/// times. With -9.81 that gives -34.335 and -58.86, so holding the jump gives a higher arc.
	/// </summary>
	float holdingGravity;
	float releaseGravity;
	float actualGravity;
	
	[HideInInspector]
	public float cascaoX = 0;
	float startX = 0;
	/// <summary>
	/// -1 means no post-dash window is open. TryResetDash sets it to 0, and FixedUpdate counts it
	/// up before calling StopDash.
	/// </summary>
	float updatesSinceResetDash = -1;
	[HideInInspector]
	public float counter = 0;
	
	GUISprite winBackground;
	GUISprite winText;
	
	/// <summary>
	/// Static; while it is true, side hits do not call LoseGame. StopSkate and StopHeadstart set
	/// it.
	/// </summary>
	public static bool imortalAfterPowerUp = false;
	
	[SerializeField] BoxCollider ziplineCollider;
	
	/// <summary>
	/// Static; set when a TutorialPause trigger halts the game loop. Only the matching action in
	/// StartJump, Dash or Float clears it.
	/// </summary>
	public static bool tutorialPaused = false;
	TutorialPauseAction resumeOnAction;
	
	/**********************************************************
	 *															METHODS
	 **********************************************************/

	public Vector2 CascaoPosition()
	{
		return new Vector2(cascaoAnimation.sprite.x, cascaoAnimation.sprite.y);
	}
	
	
	/// <summary>
	/// Reverses Init. It unhooks the pause handler, clears every movement flag, restores the
	/// standing collider size, removes the win sprites, and deactivates this object and the first
	/// object tagged Floor.
	/// </summary>
	public void Dispose() {
		GameController.instance.OnPauseChanged -= HandleOnPauseChanged;
		
		usingSkate = false;
		doingHeadStart = false;
		zipping = false;
		
		jumping = false;
		dashing = false;
		floating = false;
		jumpingToDash = false;
		
		canJump = false;
		canFloat = false;
		floatUpwards = false;

		if(cascaoAnimation != null){
			cascaoAnimation.Dispose();
			cascaoAnimation = null;
		}
		
		if(_collider != null){
			_collider.size = new Vector3(0.4f, 1, 1);
			_collider.center = Vector3.zero;
			_collider = null;
		}
		
		if(winBackground != null){
			GUIManager.instance.RemoveSprite(winBackground);
			winBackground = null;
		}
		
		if(winText != null){
			GUIManager.instance.RemoveSprite(winText);
			winText = null;
		}

		if(gameObject != null){
			gameObject.SetActive(false);
		}
		
		GameObject floor = GameObject.FindGameObjectWithTag("Floor");
		if(floor != null){
			floor.SetActive(false);
		}
	}
	
	
	public void Init()
	{
		// Keeps the dash timer tween paused and resumed together with the game.
		GameController.instance.OnPauseChanged += HandleOnPauseChanged;
		
		GameController.instance.gamePaused = false;
		
		gameObject.SetActive(true);
		
		cascaoAnimation = new CascaoAnimation();
		cascaoAnimation.Init(this, GetComponent<GUIObjectProjection>());
		
		// startX is the anchor used later by RetreatCascao and AdvanceCascao.
		startX = cascaoX = transform.position.x;
		
		_collider = collider as BoxCollider;
		
		floorsAttached = 0;
		
		holdingGravity = Physics.gravity.y * 3.5f;
		releaseGravity = Physics.gravity.y * 6f;
		
		// jumping is false here, so Fall clears this again. The character starts airborne and
		// lands through a Floor trigger. Because actualGravity is releaseGravity, StopJump then
		// re-arms canJump.
		canJump = true;
		canFloat = false;
		
		actualGravity = releaseGravity;
		
		Fall();
	}
	
	void HandleOnPauseChanged (bool pause) {
		TweenPauseHandler("DashCounter", pause);
	}
	
	public float sicknessTime {get; private set;}
	/// <summary>
	/// Blocks gesture polling in Update until the time counts down. It also blocks StartJump,
	/// unless the jump comes from a jumper, and the dive in DashFromJump.
	/// </summary>
	public void StopInputFor(float seconds)
	{
		sicknessTime = seconds;
	}
	
	public override void Update ()
	{
		base.Update ();
		
		if(sicknessTime <= 0){
			GesturesManager.instance.Update();
			
		}else{
			// Counts down with Time.deltaTime, not the scaled myDeltaTime.
			sicknessTime -= Time.deltaTime;
		}
		
		if(zipping){
			// While zipping, game speed rises by 10 for every unit of myDeltaTime.
			GameController.instance.SetGameSpeed(GameController.instance.speed + (myDeltaTime * 10));
		}
	}
	
	public override void FixedUpdate ()
	{
		base.FixedUpdate ();

		// Jump physics run before the screen position update, so the sprite shows this step's
		// position.
		if(!GameController.instance.gamePaused){
			UpdateJump();
			UpdateScreenPosition();
			
			// TryResetDash sets 0. Two later steps raise it to 1 and then 2, and the third step
			// calls StopDash. Obstacle triggers therefore have two physics steps to renew the
			// dash.
			if(updatesSinceResetDash != -1){
				if(updatesSinceResetDash < 2){
					updatesSinceResetDash ++;
				}else{
					StopDash();
					updatesSinceResetDash = -1;
				}
			}
		}
	}
	
	void TweenPauseHandler(string id, bool pause) {
		if(pause){
			HOTween.Pause(id);
			
		}else{
			HOTween.Play(id);
		}
	}
	
	public void UpdateScreenPosition()
	{
		if(cascaoAnimation != null){
			cascaoAnimation.UpdateScreenPosition();
		}
	}
	
	
	/// <summary>
	/// Sets the inherited time scale to 0 and pauses the animation; ResumeGame sets it back to 1.
	/// </summary>
	public void PauseGame()
	{
		myTimeScale = 0;
		
		cascaoAnimation.Pause();
	}
	
	
	public void ResumeGame()
	{
		myTimeScale = 1;
		
		cascaoAnimation.Resume();
	}
	
	
	void OnTriggerEnter(  Collider target  ) {
		
		// After a loss or win, only landings are handled, so the character can still come to rest.
		// An obstacle counts only if it is walkable and the character's bottom is above the
		// obstacle's centre.
		if(gameStopped){
			if(target.CompareTag("Floor"))
			{
				floorsAttached++;
				StopJump(target.gameObject);
			}
			
			else if(target.CompareTag("Obstacle"))
			{
				if(target.GetComponent<Obstacle>().canWalkOver){
					if(transform.position.y - transform.localScale.y * 0.5f > target.transform.position.y){
						floorsAttached++;
						StopJump(target.gameObject);
					}
				}
			}
			return;
		}
		
		// True when a point a quarter of the character's height below its centre is above the
		// target's top face. Example: a character at y=2 with scale 1 gives 1.75, and an obstacle
		// at y=1 with scale 1 has its top at 1.5, so this is true.
		bool steppingOver = transform.position.y - transform.localScale.y * 0.25f > target.transform.position.y + target.transform.localScale.y * 0.5f;
		Obstacle obstacle;
		
		switch(target.tag)
		{
			case "Jumper":
				// ReleaseJump runs after StopJump while jumping is false, so it sets canJump and
				// StartJump(true) takes effect. The second ReleaseJump restores release gravity,
				// and jumpSpeed becomes 20*1.6=32. sicknessTime 0.2 briefly blocks input.
				floorsAttached++;
			
				if(steppingOver){
					Debug.Log("Jumper - Stepping Over");
					
					sicknessTime = 0.2f;
					
					ScoreController.instance.AddJumperScore();
					StopJump(target.gameObject);
					ReleaseJump();
					StartJump(true);
					
					canJump = false;
					
					jumping = true;
					ReleaseJump();
					
					jumpSpeed *= 1.6f;
					
					floating = false;
					canFloat = false;
					
					
					cascaoAnimation.PlaySpring();

					SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.JUMPER, true);
					sound.Play();
					
				}else if(usingSkate || doingHeadStart){
					obstacle = target.GetComponent<Obstacle>();
					if(!obstacle.isPlatform){
						obstacle.HitObstacleBySkate();
						ScoreController.instance.AddSkateHitScore();
						
						floorsAttached--;
					}
				}else{
					// Any other side hit loses, except during the invulnerability window.
					if(!imortalAfterPowerUp){
						LoseGame();
					}
				}
				break;
			
			
			case "Obstacle":
				
				floorsAttached++;
				
				// Within two steps after a dash reset, hitting an obstacle whose centre is above
				// the character renews the dash instead of colliding. That lets a slide continue
				// under low obstacles.
				if(updatesSinceResetDash > -1 && updatesSinceResetDash < 2){
					if(transform.position.y < target.transform.position.y){
						RenewDash();
						updatesSinceResetDash = -1;
						
						floorsAttached--;
						return;
					}
				}
				
				obstacle = target.GetComponent<Obstacle>();
				
				if(obstacle.canWalkOver){
					
					if(steppingOver){
						// The character already stands on another surface, so this landing is
						// skipped.
						if(floorsAttached > 1)
							return;
						
						if(floating){ StopFloat(); }
						
						// A dive from a jump lands straight into a ground dash.
						if(!jumpingToDash){
							StopJump(target.gameObject);
							
						}else{
							StopJumpStartDash(target.gameObject);
						}
						
					}else if(usingSkate || doingHeadStart){
						obstacle = target.GetComponent<Obstacle>();
						if(!obstacle.isPlatform){
							obstacle.HitObstacleBySkate();
							ScoreController.instance.AddSkateHitScore();
							
							floorsAttached--;
						}
					}else{
						if(!imortalAfterPowerUp){
							transform.position += new Vector3(0, 0.05f, 0);
							
							LoseGame();
						}
					}
				}
				else{
					Debug.LogWarning("SE CAIR AQUI, AVISA O FULANO! ISSO AQUI NAO DEVERIA ESTAR MAIS NO CODIGO EU ACHO");
				}

				break;
				
				
				
			case "BreakableObstacle":
			
				// While dashing, the obstacle breaks and scores without being counted as a
				// support.
				if(dashing){
					target.enabled = false;
					
					obstacle = target.GetComponent<Obstacle>();
					obstacle.BreakObject();
					
					ScoreController.instance.AddBreakableObjectScore();
				}
				else{
					floorsAttached++;
					
					if(steppingOver){
						if(floating){ StopFloat(); }
						
						if(!jumpingToDash){
							StopJump(target.gameObject);
							
						}else{
							StopJumpStartDash(target.gameObject);
						}
						
					}
					else if(usingSkate || doingHeadStart){
						obstacle = target.GetComponent<Obstacle>();
						if(!obstacle.isPlatform){
							obstacle.HitObstacleBySkate();
							ScoreController.instance.AddSkateHitScore();
							
							floorsAttached--;
						}
					}
					else{
						if(!imortalAfterPowerUp){
							LoseGame();
						}
					}
				}
				
				break;
				
			case "Fan":
				// The force is stored and used by UpdateJump on the next floating step that is
				// falling.
				if(!usingSkate){
					floatUpwards = true;
					floatUpwardsSpeed = target.GetComponent<Fan>().fanForce;
				}
					
				break;
				
			case "Coin":
				target.GetComponent<Coin>().GrabCoin(this);
				
				break;
					
			case "Clock":
				if(!doingHeadStart){
					target.GetComponent<Clock>().GrabClock();
				}
					
				break;
				
			
			case "TutorialJump":
				if(!jumping){
					GameController.instance.StartJumpTutorial(this);
				}
				
				break;
				
			case "TutorialJumpHold":
				if(!floating){
					GameController.instance.StartJumpHoldTutorial(this);
				}
				
				break;
				
			case "TutorialSlide":
				if(!dashing && !jumpingToDash){
					GameController.instance.StartSlideTutorial(this);
				}
				
				break;
				
			case "TutorialPause":
				TutorialTrigger trigger = target.GetComponent<TutorialTrigger>();
				resumeOnAction = trigger.resumeAction;
				
				// The game does not pause if the player is already doing the action this trigger
				// waits for. Otherwise the loop stops and the trigger's message pops up.
				bool pauseTutorial = true;
				if(resumeOnAction == TutorialPauseAction.DASH){
					if(dashing || jumpingToDash){
						pauseTutorial = false;
					}
				}
				else if(resumeOnAction == TutorialPauseAction.JUMP && jumping){
					pauseTutorial = false;
				}
				else if(resumeOnAction == TutorialPauseAction.HOVER && floating){
					pauseTutorial = false;
				}
				
				if(pauseTutorial){
					GameController.instance.StopGameLoop();
					tutorialPaused = true;
					
					switch(trigger.messageAction){
						case TutorialMessageAction.DASH:
							PopUpWindow dashPopUp = new PopUpWindow();
							dashPopUp.CreateWindow(Glossary.Get("tutorial_dash"), 1);
							dashPopUp.AddCloseButton(null);
							break;
							
						case TutorialMessageAction.HOVER:
							PopUpWindow hoverPopUp = new PopUpWindow();
							hoverPopUp.CreateWindow(Glossary.Get("tutorial_hover"), 1);
							hoverPopUp.AddCloseButton(null);
							break;
							
						case TutorialMessageAction.ROLL:
							PopUpWindow rollPopUp = new PopUpWindow();
							rollPopUp.CreateWindow(Glossary.Get("tutorial_roll"), 1);
							rollPopUp.AddCloseButton(null);
							break;
					}
					
				}
				
				break;
			
				
			case "Floor":
				// Landing on the floor; a dive from a jump continues into a dash.
				floorsAttached++;
				if(!jumpingToDash){
					StopJump(target.gameObject);
					
				}else{
					StopJumpStartDash(target.gameObject);
				}
				
				break;
				
				
			default:
				Debug.Log("Default :: Tag = " + target.tag);
				break;
		}
	}
	
	
	void OnTriggerExit( Collider target ) {
		if(target.CompareTag("Floor"))
		{
			floorsAttached--;
			
			
			// If the character's centre minus its full height lies below the floor's bottom face,
			// it is put back at the floor's top.
			if(transform.position.y - transform.localScale.y < target.transform.position.y - target.transform.localScale.y * 0.5f){
				transform.position = new Vector3(transform.position.x, target.transform.position.y + target.transform.localScale.y * 0.5f, transform.position.z);
			}
			
		}
		else if(target.CompareTag("Obstacle"))
		{
			// Leaving an obstacle that is above the character while dashing closes the window
			// without decrementing. The matching RenewDash path has already undone its increment.
			if(dashing){
				if(target.transform.position.y > transform.position.y){
					updatesSinceResetDash = -1;
					return;
				}
			}
			
			floorsAttached--;
			
			if(floorsAttached == 0){
				Fall();
			}
		}
		else if(target.CompareTag("BreakableObstacle"))
		{
			// Skipped after a loss or win, because entries during that state never count
			// breakables.
			if(!gameStopped){
				floorsAttached--;
				
				if(floorsAttached == 0){
					Fall();
				}
			}
		}
		else if(target.CompareTag("Jumper"))
		{
			floorsAttached--;
		}
		else if(target.CompareTag("Fan"))
		{
			// Clearing the flag stops UpdateJump from applying the stored force.
			floatUpwards = false;
			floatUpwardsSpeed = -1;
		}
		else if(target.CompareTag("TutorialJump"))
		{
			GameController.instance.StopJumpTutorial(this);
		}
		else if(target.CompareTag("TutorialJumpHold"))
		{
			GameController.instance.StopJumpHoldTutorial(this);
		}
		else if(target.CompareTag("TutorialSlide"))
		{
			GameController.instance.StopSlideTutorial(this);
		}
	}
	
	
	/// <summary>
	/// Cancels a dash even when the character is already airborne. The small upward speed of 0.1
	/// starts UpdateJump's integration, and canFloat allows the umbrella at once.
	/// </summary>
	public void Fall(){
		if(dashing){
			dashing = false;
			HOTween.Kill("DashCounter");
		}
		
		if(jumping){ return; }
		
		jumping = true;
		jumpSpeed = 0.1f;
		
		canFloat = true;
		
		if(!gameStopped && !usingSkate){
			cascaoAnimation.PlayFall(false);
		}
		
		canJump = false;
	}
	
	
	/// <summary>
	/// Disables input and stops float and dash. Setting gameStopped limits trigger handling to
	/// landings. pPlayHit picks the loss animation, and RetreatCascao slides the character back.
	/// </summary>
	public void LoseGame(bool pPlayHit = true)
	{
		Debug.Log("LostGame");
		
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, false);
		
		floating = false;
		canFloat = false;
		dashing = false;
		jumpSpeed = 0;
		
		gameStopped = true;
		
		SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.THUNDER, true);
		sound.Play();
		
		GameMusicController.instance.MuteGameMusicVolume();
		GameController.instance.LoseGameSpeed();
		
		if(pPlayHit){
			cascaoAnimation.PlayHit(true);
		}else{
			cascaoAnimation.VoltaBateuToLose(null);
		}
		
		RetreatCascao();
	}
	
		
	/// <summary>
	/// Input comes back only if no finish line exists yet.
	/// </summary>
	public void RestartGameFromAnjinho()
	{
		gameStopped = false;
		Fall();
		
		if(!ChunksController.instance.finishLineCreated){
			GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, true);
		}
	}
		
	
	
	public void WinGame()
	{
		// StopDash and StopZipline do nothing once gameStopped is set, so they run first.
		StopDash();
		StopZipline();
		
		floating = false;
		canFloat = false;
		gameStopped = true;
		
		cascaoAnimation.RotateCascao(0);
		
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, false);
		
		cascaoAnimation.PlayWin(WinExitComplete);
		
		
		
		#region Win Block
		// The banner background tweens its x to 0 over 0.5 s. The text follows after a 0.2 s
		// delay.
		winBackground = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "stage_completed_background", new GUIValues(0,Screen.width, 0, 0));
		winBackground.scale = GUIHelpers.instance.innerScale;
		winBackground.width = Screen.width;
		winBackground.ShrinkUV(5);
		winBackground.drawLayer = 10;
		// Centres the background vertically.
		winBackground.y = Screen.height/2 - winBackground.height/2;
		
		
		winText = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "stage_cleared_" + Glossary.selectedLanguage.ToString(), new GUIValues(0,Screen.width, 0, 0));
		winText.scale = GUIHelpers.instance.innerScale;
		winText.drawLayer = 11;
		// Places the text 0.4 of its own height above the background's centre.
		winText.y = winBackground.y + winBackground.height/2 - winText.height * 0.4f;
		
		TweenParms parms = new TweenParms();
		
		
		parms.Prop("x", 0);
		parms.Ease(EaseType.EaseInOutQuad);
		
		HOTween.To(winBackground, 0.5f, parms);
		
		// The same parms are reused: NewProp replaces the target value and keeps the ease.
		// Example: with a screen width of 1280 and a text width of 400, the text ends at x=440.
		parms.NewProp("x", Screen.width/2 - winText.width/2);
		parms.Delay(0.2f);
		parms.OnComplete(WinTextComplete);
		
		HOTween.To(winText, 0.5f, parms);
		#endregion
	}


	/// <summary>
	/// After 1.5 s, both sprites slide left by one screen width; the true flag makes the move
	/// relative.
	/// </summary>
	void WinTextComplete()
	{
		if(winBackground != null || winText != null)
		{
			TweenParms parms = new TweenParms();
			
			parms.Ease(EaseType.EaseInOutQuad);
			parms.Delay(1.5f);
			parms.Prop("x", -Screen.width, true);
			
			HOTween.To(winBackground, 0.5f, parms);
			HOTween.To(winText, 0.5f, parms);
		}
	}
	
	/// <summary>
	/// Runs as the completion of PlayWin. It removes the banner, unpauses and ends the game.
	/// </summary>
	void WinExitComplete()
	{
		if(winBackground != null)
		{
			GUIManager.instance.RemoveSprite(winBackground);
			winBackground = null;
		}
		
		if(winText != null)
		{
			GUIManager.instance.RemoveSprite(winText);
			winText = null;
		}
		
		GameController.instance.gamePaused = false;
		
		GameController.instance.EndGame();
	}
	
	
	
	
	
	
	
	void RetreatCascao()
	{
		// Killing every tween that targets this object also stops the DashCounter timer.
		HOTween.Kill(this);
		
		// Moves cascaoX to 2.5 units behind startX; UpdateCascaoTween copies it into the transform
		// on each update.
		HOTween.To(this, 1, new TweenParms().Prop("cascaoX", startX - 2.5f).OnUpdate(UpdateCascaoTween).Ease(EaseType.EaseInOutQuad));
	}
	
	public void AdvanceCascao()
	{
		HOTween.To(this, 1, new TweenParms().Prop("cascaoX", startX).OnUpdate(UpdateCascaoTween).Ease(EaseType.EaseInOutQuad));
	}
	
	void UpdateCascaoTween()
	{
		// Only x is driven here, so the vertical position stays under jump physics.
		transform.position = new Vector3(cascaoX, transform.position.y, transform.position.z);
	}
	
	
	
	
	
	
	// ANJINHO =====================================
	public void UseAnjinho()
	{
		cascaoAnimation.StartAnjinho();
		
		// Resets the surface count.
		floorsAttached = 0;
	}
	
	
	
	// JUMP ========================================
	public void StartJump(bool fromJumper = false)
	{
		// While the tutorial is paused, only the awaited action resumes it; any other jump is
		// ignored.
		if(tutorialPaused){
			if(resumeOnAction == TutorialPauseAction.JUMP){
				tutorialPaused = false;
				GameController.instance.ResumeGameLoop();
				
			}else{
				return;
			}
		}
		
		if(!fromJumper){
			if(gameStopped || doingHeadStart || zipping || sicknessTime > 0){
				return;
			}
		}
		
		// Uses up canJump. The jump starts at speed 20 with holding gravity, so at -34.335 the
		// apex comes after about 0.58 s.
		if(canJump){
			if(dashing){
				StopDash();
			}
			
			jumping = true;
			canJump = false;
			jumpSpeed = 20;
			
			actualGravity = holdingGravity;
			
			if(!usingSkate){
				cascaoAnimation.PlayJump();
			}else{
				cascaoAnimation.PlaySkateJump();
			}
		}
	}
	
	
	public void HoldJump()
	{
		// canFloat is set by Fall, by ReleaseJump while airborne, or by the apex check in
		// UpdateJump. Holding from take-off therefore floats only from the apex on.
		if(jumping && canFloat){
			Float();
		}
	}
	
	
	public void ReleaseJump()
	{
		actualGravity = releaseGravity;
		
		// On the ground, release re-arms the jump. In the air, it allows floating and ends any
		// float in progress.
		if(!jumping){
			canJump = true;
			canFloat = false;
			floating = false;

		}else{
			canFloat = true;
			
			if(floating){
				StopFloat();
			}
		}
	}

	void UpdateJump()
	{
		if(jumping){
			// Picks a rise or fall clip from the sign of jumpSpeed, but only when none of the
			// listed clips is playing and the character is neither floating nor stopped.
			if(!cascaoAnimation.IsPlaying("pulando_subindo") && !cascaoAnimation.IsPlaying("pulando_caindo") && !cascaoAnimation.IsPlaying("guardachuva_fechando")  && !cascaoAnimation.IsPlaying("skate_pulo")  && !cascaoAnimation.IsPlaying("skate_caindo_chao") && !floating && !gameStopped){
				if(jumpSpeed < 0){
					if(!usingSkate){
						cascaoAnimation.PlayFall(false);
					}else{
						cascaoAnimation.PlaySkateFall();
					}
				}else{
					if(!usingSkate){
						cascaoAnimation.PlayJump();
					}else{
						cascaoAnimation.PlaySkateJump();
					}
				}
			}
			
			// Detects the apex during this step: speed is positive now and negative after gravity.
			// ReleaseJump then switches to release gravity and enables floating.
			if(jumpSpeed > 0 && jumpSpeed + actualGravity*myFixedDeltaTime < 0 && !gameStopped){
				if(!usingSkate){
					if(!floating){
						cascaoAnimation.PlayFall(false);
						ReleaseJump();
					}
				}else{
					cascaoAnimation.PlaySkateFall();
				}
			}
			
			
			// Explicit Euler: position moves first, then speed. While floating and falling, the
			// character sinks at a steady -4. A stored fan force instead gives a one-step upward
			// speed that returns to the ballistic branch next step.
			if(jumpSpeed > 0 || !floating){
				transform.position += Vector3.up * jumpSpeed * myFixedDeltaTime;
				jumpSpeed += actualGravity*myFixedDeltaTime;
				
			}else if(!usingSkate){
				if(floatUpwards){
					ScoreController.instance.AddFanScore();
					
					jumpSpeed = floatUpwardsSpeed;
					floatUpwards = false;
					
				}else{
					jumpSpeed = -4;
				}
				
				transform.position += Vector3.up * jumpSpeed * myFixedDeltaTime;
			}
		}
	}
	
	
	
	/// <summary>
	/// Puts the character on the target's top face. Example: a target at y=0 with scale 1 and a
	/// self scale of 1 gives y=1. canJump is re-armed only if the jump was released.
	/// </summary>
	void StopJump(GameObject target)
	{
		jumping = false;
		jumpSpeed = 0;
		canFloat = false;
		
		if(actualGravity == releaseGravity){
			canJump = true;
		}
		
		float stopHeight = target.transform.position.y + target.transform.localScale.y/2 + transform.localScale.y/2;
		transform.position = new Vector3 (transform.position.x, stopHeight, transform.position.z);
		
		if(!gameStopped){
			if(!usingSkate){
				_collider.size = new Vector3(0.4f, 1, 1);
				_collider.center = Vector3.zero;
				cascaoAnimation.PlayRunning();
			}else{
				cascaoAnimation.PlaySkateLoop(null);
			}
		}
	}
	
	
	// DASH ========================================
	public void Dash()
	{
		// When the dash resumes the tutorial, sicknessTime is cleared and a short renewed dash
		// starts.
		if(tutorialPaused){
			if(resumeOnAction == TutorialPauseAction.DASH){
				tutorialPaused = false;
				GameController.instance.ResumeGameLoop();
				sicknessTime = 0;
				
				StopDash();
				RenewDash();
			}else{
				return;
			}
		}
		
		if(gameStopped || dashing || usingSkate){
			return;
		}
		
		// In the air, a dash becomes a dive.
		if(jumping){
			DashFromJump();
			return;
		}
		
		if(doingHeadStart){
			return;
		}
		
		
		// Shrinks the collider from the range -0.5..0.5 to -0.5125..0.2625. The bottom barely
		// moves and the top drops by about 0.24.
		_collider.size = new Vector3(0.4f, 0.775f, 1);
		_collider.center = new Vector3(0, -0.125f, 0);
		
		dashing = true;
		
		if(!usingSkate){
			cascaoAnimation.PlayDash(false, TryResetDash);
		}
		
		// Dispara o timer :: ====================================
		
		#region Timer Dash
		HOTween.Kill("DashCounter");
		
		// The fallback timer ends the dash after 0.8 s divided by myTimeScale if the animation
		// callback has not already done so.
		HOTween.To(this, 0.8f / myTimeScale, new TweenParms().Prop("counter", 1).OnComplete(() => TryResetDash()).Id("DashCounter"));
		#endregion
	}
	
	
	// Tenta dar reset no override para retornar aos frames de corrida. Caso não execute essa função, ela será chamada no final do comprimento do override, por segurança.
	void TryResetDash(GUIAnimatedSprite sender = null)
	{
		// Restores the standing collider and opens the two-step window; dashing stays true until
		// StopDash.
		HOTween.Kill("DashCounter");
		_collider.size = new Vector3(0.4f, 1, 1);
		_collider.center = Vector3.zero;
		
		updatesSinceResetDash = 0;
	}
	
	/// <summary>
	/// Shrinks the collider again and gives a shorter 0.2 s timer.
	/// </summary>
	void RenewDash()
	{
		_collider.size = new Vector3(0.4f, 0.775f, 1);
		_collider.center = new Vector3(0, -0.125f, 0);
		
		HOTween.Kill("DashCounter");
		HOTween.To(this, 0.2f / myTimeScale, new TweenParms().Prop("counter", 1).OnComplete(() => TryResetDash()).Id("DashCounter"));
		
		updatesSinceResetDash = -1;
	}
	
	void StopDash()
	{
		HOTween.Kill("DashCounter");
		
		// After a loss or win, this only kills the timer and leaves dashing and the collider
		// unchanged.
		if(!gameStopped){
			_collider.size = new Vector3(0.4f, 1, 1);
			_collider.center = Vector3.zero;
			
			if(!usingSkate){
				_collider.size = new Vector3(0.4f, 1, 1);
				_collider.center = Vector3.zero;
				cascaoAnimation.PlayRunning();
			}else{
				cascaoAnimation.PlaySkateLoop(null);
			}
			
			dashing = false;
		}
	}

	
	void DashFromJump()
	{
		Debug.Log("DashFromJump :: sicknessTime = " + sicknessTime);
		
		HOTween.Kill("DashCounter");
		
		// The dive at -40 is skipped while input is blocked; only the timer is killed.
		if(sicknessTime <= 0){
			jumpSpeed = -40;
			jumpingToDash = true;
			
			canFloat = false;
			canJump = false;
			
			if(!usingSkate){
				cascaoAnimation.PlayJumpToDash();
			}
		}
	}
	
	void StopJumpStartDash(GameObject target)
	{
		Debug.Log("StopJumpStartDash");
		
		if(gameStopped){
			Debug.LogWarning("StopJumpStartDash :: gameStopped = " + gameStopped);
			return;
		}
		
		// Cleared before StopJump, so Dash sees jumping false and takes the ground path.
		jumpingToDash = false;
		
		StopJump(target);
		
		Dash();
		
		if(!usingSkate){
			cascaoAnimation.PlayDash(true);
		}
	}
	
	// FLOAT ========================================
	public void Float()
	{
		// Floating requires an unpaused game, an airborne character and no skate. A repeated call
		// only re-shows the umbrella when neither umbrella clip is playing.
		if(tutorialPaused)
		{
			if(resumeOnAction == TutorialPauseAction.HOVER){
				tutorialPaused = false;
				GameController.instance.ResumeGameLoop();
				
			}else{
				return;
			}
		}
		
		if(gameStopped){
			return;
		}
		
		if(!jumping){
			return;
		}
		
		if(usingSkate){
			return;
		}
		
		if(floating){
			if(!cascaoAnimation.IsPlaying("guardachuva_abrindo") && !cascaoAnimation.IsPlaying("guardachuva_no_ar") && !usingSkate){
				cascaoAnimation.ShowFloat();
			}
		}else{
			floating = true;
			
			if(!usingSkate){
				cascaoAnimation.PlayFloat();
			}
		}
	}
	
	public void StopFloat()
	{
		// Returns early when not floating, so the fall animation is not replayed.
		if(!floating){	return; }
		
		floating = false;
		
		if(!usingSkate){
			cascaoAnimation.PlayFall(true);
		}
	}
	
	// SKATE ========================================
	public void StartSkate()
	{
		usingSkate = true;
		
		cascaoAnimation.PlaySkateStart();
	}
	
	public void StopSkate()
	{
		// Skating ends only during play. The flag is cleared by StopBeingImortalForGodSake, which
		// is passed to MainThread.Call with 1.
		if(!gameStopped){
			usingSkate = false;
			
			cascaoAnimation.PlaySkateExit();
			
			_collider.size = new Vector3(0.4f, 1, 1);
			_collider.center = Vector3.zero;
			
			imortalAfterPowerUp = true;
			MainThread.Call(StopBeingImortalForGodSake, 1);
		}
	}
	
	
	
	
	
	/**************/
	/*  ZIPLINE   */
	/**************/
	public static bool zipping = false;
	
	public void StartZipline()
	{
		zipping = true;
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, false);
		
		jumping = false;
		cascaoAnimation.PlayZipline();

		// Enlarges the zipline collider's height from 0.18 to 1 while zipping.
		ziplineCollider.size = new Vector3(0.64f, 1f, 1f);
		
		floating = false;
	}
	
	public void StopZipline()
	{
		// Restores input and start speed, and drops the character from the line.
		if(zipping && !gameStopped){
			zipping = false;
			GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, true);

			floating = false;
		
			Fall();
			ziplineCollider.size = new Vector3(0.64f, 0.18f, 1f);
			
			GameController.instance.SetGameSpeed( GameController.instance.startSpeed );
		}
	}
	
	/**************/
	/*  HEADSTART */
	/**************/
	
	public static bool doingHeadStart = false;
	
	public void StartHeadstart()
	{
		doingHeadStart = true;
		
		cascaoAnimation.PlayHeadstartAnimation();
	}
	
	public void StopHeadstart()
	{
		doingHeadStart = false;
		
		// Gives invulnerability that StopBeingImortalForGodSake ends, here passed to
		// MainThread.Call with 2.
		imortalAfterPowerUp = true;
		_collider.size = new Vector3(0.4f, 1, 1);
		_collider.center = Vector3.zero;
		
		cascaoAnimation.PlayRunning();
		
		MainThread.Call(StopBeingImortalForGodSake, 2f);
	}
	
	void StopBeingImortalForGodSake()
	{
		imortalAfterPowerUp = false;
	}
	
	
	
	
	
	
	
	
}
