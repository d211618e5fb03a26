/*
 * Controls the main menu scene. Awake ensures a scene changer exists, initializes MainThread and
 * publishes the instance; Start builds the menu animation, the buttons and a cross-promotion
 * screen. Update maps escape to the exit box and several joystick and return keys to starting
 * play, and the pressedStart and pressedEscape flags make these two actions exclusive, so
 * whichever fires first blocks the other. GoToMap tears everything down and routes the first run
 * straight into level 1, and later runs to the map.
 */
using UnityEngine;

public class MenuScene : InsaneMonoBehaviour 
{

    public static MenuScene instance;

    public SceneChanger sceneChangerReference;

    #region attributes
    private MainMenuAnimation mainMenu;
    private MainMenuButtons buttons;
    private DorvovelCrossPromotion dorvovel;

    public bool pressedStart;
    public bool pressedEscape;
    #endregion

    public override void Awake() 
	{
        base.Awake();

        if ( SceneChanger.instance == null )
        {
            Instantiate(sceneChangerReference);
        }

        MainThread.Initialize();

        instance = this;
    }

    // Use this for initialization
    private void Start ()
    {
        SoundManager.instance.soundsEnabled = PlayerPrefsManager.instance.GetSoundState();

        mainMenu = new MainMenuAnimation();
        mainMenu.CreateScreen(this);

        buttons = new MainMenuButtons();
        buttons.CreateScreen(this);

        dorvovel = new DorvovelCrossPromotion();
        dorvovel.CreateScreen();
    }

    public override void Update()
    {
        base.Update();

        // GetKeyDown fires once per press, and pressedEscape keeps a second press from reopening
        // the exit box.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (pressedEscape == false && pressedStart == false)
            {
                pressedEscape = true;
                buttons.ShowExitBox();
            }
        }
        // Uses GetKey, so the held key is seen every frame; the pressedStart flag keeps the start
        // sequence from repeating.
        if (Input.GetKey(KeyCode.JoystickButton10) || Input.GetKey(KeyCode.JoystickButton0) || Input.GetKey(KeyCode.JoystickButton2) || Input.GetKey(KeyCode.Return))
        {
            if (pressedStart == false && pressedEscape == false)
            {
                pressedStart = true;
                GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAINMENUBUTTONS, false);
                buttons.RemoveButtons();
                StartPlayAnimation();
            }
        }
    }

    public void ReplayBirdsLoop() 
	{
        mainMenu.ReplayBirdsLoop();
    }

    public void StartPlayAnimation()
    {
        // Set here too so a start triggered from the buttons also blocks escape and the start keys
        // in Update.
        pressedStart = true;
        StartCoroutine(mainMenu.StartPlayAnimation());
        dorvovel.RemoveScreen();        
    }

    public void GoToMap() 
	{
        // Cleared before teardown so nothing reaches this menu through the static reference during
        // the change.
        instance = null;
        mainMenu.RemoveScreen();
        buttons.RemoveScreen();
        dorvovel.DeleteSprites();
        
        GUIManager.instance.ClearGUI();

        // A default of -1 means the key was never saved; writing 1 makes this branch happen once
        // per saved preferences, sending a new player into level 1 without the power-up screen.
        if (PlayerPrefs.GetInt("FirstTimeRunning", -1) == -1)
        {
            PlayerPrefs.SetInt("FirstTimeRunning", 1);

            LevelManager.levelNumber = 1;
            LevelManager.skipPowerUpScreen = true;

            SceneChanger.instance.ChangeScene(Scenes.Game);
        }
        else
        {
            SceneChanger.instance.ChangeScene(Scenes.Map);
        }
    }

}
