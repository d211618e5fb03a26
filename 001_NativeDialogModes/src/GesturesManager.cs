/*
 * Turns player input into calls on a CascaoController. Init creates two invisible touch buttons
 * for jumping and dashing, and Update polls the keyboard and gamepad for jump, dash, pause and
 * power-up keys. The touch callbacks share one tracked finger id, so only the finger that began a
 * press can continue or end it, and other fingers are ignored until it lifts. Init must run first,
 * and Dispose removes the buttons and drops the singleton so the next access builds a fresh
 * instance.
 */
using UnityEngine;

public class GesturesManager
{
	#region Singleton

	private static GesturesManager _instance;
	
	public static GesturesManager instance
	{
		get
		{
			if( _instance == null )
				_instance = new GesturesManager();
			
			return _instance;
		}
	}

	#endregion

	#region Vars

	private CascaoController cascao;
	private GUIButton btnJump;
	private GUIButton btnDash;

	/// <summary>
	/// Finger that owns touch input, where -100 means none. Jump and dash share it, so a finger
	/// held on one button blocks the other.
	/// </summary>
	private int fingerId = -100;

	/// <summary>
	/// True from JumpStart until the first stationary or moved event, so the jump starts once and
	/// is held afterwards.
	/// </summary>
	private bool firstUpdate;

	private bool axisJumpHeld;

	/// <summary>
	/// While true, every touch callback ignores input, and a finger that is already down keeps
	/// fingerId claimed.
	/// </summary>
	public bool gameLost;
	private GUIButton btnSkipAnimation;

	#endregion

	#region Init

	public void Init( CascaoController _cascao )
	{
		cascao = _cascao;

		// Create jump button
		btnJump = GUIManager.instance.AddButton( GUISheetsEnum.GAME_CASCAO, "casca_correndo_0001", new GUIValues( 0, 0, 0, 0 ), new GUIValues( 0.5f, 0, 1, 0 ), 1 );
		// Alpha 0 below makes the buttons invisible touch areas, and this group is the one Update
		// re-enables on resume.
		btnJump.controlGroup = GUIEnums.GUIControlGroups.INGAMEINPUT;
		btnJump.AddCallback( JumpStart, GUIEnums.CallbackType.BEGAN );
		btnJump.AddCallback( JumpUpdate, GUIEnums.CallbackType.STATIONARY );
		btnJump.AddCallback( JumpUpdate, GUIEnums.CallbackType.MOVED );
		btnJump.AddCallback( JumpEnded, GUIEnums.CallbackType.ENDED );
		btnJump.alpha = 0;

		// Create dash button
		btnDash = GUIManager.instance.AddButton( GUISheetsEnum.GAME_CASCAO, "casca_correndo_0001", new GUIValues( 0.5f, 0, 0, 0 ), new GUIValues( 0.5f, 0, 1, 0 ), 1 );
		btnDash.controlGroup = GUIEnums.GUIControlGroups.INGAMEINPUT;
		btnDash.AddCallback( DashStart, GUIEnums.CallbackType.BEGAN );
		btnDash.AddCallback( DashEnded, GUIEnums.CallbackType.ENDED );
		btnDash.alpha = 0;
	}
	
	#endregion

	#region Callbacks

	public void DashStart( GUIButton sender, object parameters = null )
	{
		if( fingerId == -100 && !gameLost )
		{
			fingerId = sender.beganTouch.touch.fingerId;
			cascao.Dash();
		}
	}

	public void DashEnded( GUIButton sender, object parameters = null )
	{
		if( fingerId == sender.endedTouch.touch.fingerId && !gameLost )
		{
			fingerId = -100;
		}
	}

	public void JumpStart( GUIButton sender, object parameters = null )
	{
		if( fingerId == -100 && !gameLost )
		{
			fingerId = sender.beganTouch.touch.fingerId;
			firstUpdate = true;
		}
	}

	/// <summary>
	/// A null stationary touch means the event came from movement.
	/// </summary>
	public void JumpUpdate( GUIButton sender, object parameters = null )
	{
		if( !gameLost )
		{
			InsaneTouchObject mTouch;
			if( sender.stationaryTouch == null )
				mTouch = sender.movedTouch;
			else
				mTouch = sender.stationaryTouch;
			
			if( fingerId == mTouch.touch.fingerId )
			{
				if( firstUpdate )
				{
					firstUpdate = false;
					cascao.StartJump( false );
				}
				else
				{
					cascao.HoldJump();
				}
			}
		}
	}

	/// <summary>
	/// A tap that ends before any stationary or moved event still starts the jump here, then
	/// releases it at once.
	/// </summary>
	public void JumpEnded( GUIButton sender, object parameters = null )
	{
		if( fingerId == sender.endedTouch.touch.fingerId && !gameLost )
		{
			if( firstUpdate )
			{
				cascao.StartJump( false );
			}
			
			fingerId = -100;
			cascao.ReleaseJump();
			firstUpdate = true;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Expects Init to have run, since both buttons are dereferenced.
	/// </summary>
	public void Dispose()
	{
		btnJump.RemoveCallback( GUIEnums.CallbackType.BEGAN );
		btnJump.RemoveCallback( GUIEnums.CallbackType.MOVED );
		btnJump.RemoveCallback( GUIEnums.CallbackType.STATIONARY );
		btnJump.RemoveCallback( GUIEnums.CallbackType.ENDED );
		GUIManager.instance.RemoveButton( btnJump );
		btnJump = null;

		btnDash.RemoveCallback( GUIEnums.CallbackType.BEGAN );
		btnDash.RemoveCallback( GUIEnums.CallbackType.ENDED );
		GUIManager.instance.RemoveButton( btnDash );
		btnDash = null;

		_instance = null;
	}

	public void CreateAnimationSkipButton()
	{
		btnSkipAnimation = GUIManager.instance.AddButton( GUISheetsEnum.GAME_CASCAO, "casca_correndo_0001", new GUIValues( 0, 0, 0, 0 ), new GUIValues( 1, 0, 1, 0 ) );
		btnSkipAnimation.AddCallback( SkipAnimationClick, GUIEnums.CallbackType.CLICK );
		btnSkipAnimation.alpha = 0;
	}

	private void SkipAnimationClick( GUIButton sender, object parameters = null )
	{
		// Makes repeated clicks, or a click after RemoveSkipAnimationButton, do nothing.
		if( btnSkipAnimation != null )
		{
			btnSkipAnimation.RemoveCallback( GUIEnums.CallbackType.CLICK );
			GUIManager.instance.RemoveButton( btnSkipAnimation );
			RainController.instance.FinishLose();
			cascao.cascaoAnimation.HoldLastUmbrellaFrame();
			btnSkipAnimation = null;
		}
	}

	public void RemoveSkipAnimationButton()
	{
		if( btnSkipAnimation != null )
		{
			btnSkipAnimation.RemoveCallback( GUIEnums.CallbackType.CLICK );
			GUIManager.instance.RemoveButton( btnSkipAnimation );
			btnSkipAnimation = null;
		}
	}
	#endregion
	// --------------------------------- DEBUG INIT -----------------------------------
	public void Update()
	{
		if( cascao == null )
			return;

		if (Input.GetKeyDown (KeyCode.K))
			CascaoController.imortalAfterPowerUp = !CascaoController.imortalAfterPowerUp;


		// Pause / Resume
		if (Input.GetKeyDown( KeyCode.Escape ) || Input.GetKeyDown( KeyCode.JoystickButton10 )) 
		{
			if( !GameController.instance.gameEnded )
			{
				// Resume re-enables the in-game touch group and disables the pause group, while
				// pause only calls PauseGame here.
				if (GameController.instance.gamePaused) 
				{
					Debug.Log ("RESUME");
					GUIManager.instance.SetControlGroupState( GUIEnums.GUIControlGroups.PAUSEGAME, false );
					GUIManager.instance.SetControlGroupState( GUIEnums.GUIControlGroups.INGAMEINPUT, true );
					GameController.instance.ResumeGame();
				} 
				else 
				{
					Debug.Log ("PAUSE");
				GameController.instance.PauseGame();
				}
			}
		}

		if( !GameController.instance.gamePaused )
		{
			bool mAction = false;
			bool mAxisJump = Input.GetAxis( "6th axis" ) == -1;
			// Space down on frame 1 starts the jump, still down on frame 2 holds it, and up on
			// frame 3 releases it. The axis presses on its first frame at exactly -1 and releases
			// on the first frame after it leaves -1, which axisJumpHeld detects.
			if( Input.GetKeyDown( KeyCode.Space ) || Input.GetKeyDown( KeyCode.JoystickButton0 ) || ( mAxisJump && !axisJumpHeld ) )	// A XBOX  6th AXIS jumpe para baixo quando usar nifty store
			{
				mAction = true;
				cascao.StartJump( false );
			}
			else if( Input.GetKey( KeyCode.Space ) || Input.GetKey( KeyCode.JoystickButton0 ) || mAxisJump )
			{
				if( !mAction )
				{
					mAction = true;
					cascao.HoldJump();
				}
			}
			else if( Input.GetKeyUp( KeyCode.Space ) || Input.GetKeyUp( KeyCode.JoystickButton0 ) || axisJumpHeld )
			{
				cascao.ReleaseJump();
			}
			// Stored last so the next frame compares against this one.
			axisJumpHeld = mAxisJump;

			if( Input.GetKeyDown( KeyCode.LeftShift ) || Input.GetKeyDown( KeyCode.RightShift ) || Input.GetKeyDown( KeyCode.JoystickButton2 ) || Input.GetAxis("5th axis") == 1)//x nos storekits e input stick no google, 5th axi up no storekit store
			{
				// No dash on a frame that started or held a jump, or while zipping is set.
				if( !mAction && !CascaoController.zipping )
				{
					cascao.Dash();
				}
			}

			// Powerup 1
			if( Input.GetKeyDown( KeyCode.Q ) || Input.GetKeyDown( KeyCode.LeftArrow ) )
			{
				// These keys map to power-up slots 0, 1 and 2.
				PowerUpsController.instance.ActivatePowerUp( 0 );
			}

			// Powerup 2
			if( Input.GetKeyDown( KeyCode.W ) || Input.GetKeyDown( KeyCode.UpArrow ) )
			{
				PowerUpsController.instance.ActivatePowerUp( 1 );
			}

			// Powerup 3
			if( Input.GetKeyDown( KeyCode.E ) || Input.GetKeyDown( KeyCode.RightArrow ) )
			{
				PowerUpsController.instance.ActivatePowerUp( 2 );
			}
		}
	}

}
