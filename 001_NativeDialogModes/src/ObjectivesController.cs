/*
 * A singleton that stores the level's objective type and value, picks the background for it and
 * routes progress. Init hands the value to the coin or time objective, Update ticks the time
 * objective each frame, and the first matching ObjectiveCompleted report starts the win and stops
 * power-ups. SetObjectiveType must run before Init, because Init switches on the stored type.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Objectives controller.
/// Holds the current objective for the level and send commands to other controllers
/// </summary>
public class ObjectivesController : InsaneMonoBehaviour
{
	public static ObjectivesController instance;
	private bool objectiveCompleted = false;

	public bool gamePaused = false;
	public bool gameEnded = false;

	public ObjectiveEnum objectiveType {get; private set;}
	public int objectiveValue {get; private set;}
	
	public InGameGUI inGameGUI {get; set;}
	
	public override void Awake() 
	{
		base.Awake();
		instance = this;
	}
	
	/// <summary>
	/// Sets the type of the objective.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="param">Parameter.</param>
	public void SetObjectiveType(ObjectiveEnum type, int param)
	{
		objectiveType = type;
		objectiveValue = param;
		
		// Types without a case leave backgroundType unchanged.
		switch(objectiveType)
		{
			case ObjectiveEnum.COLLECT_COINS:
				BackgroundController.backgroundType = "Cidade";
				break;
			case ObjectiveEnum.TIME:
				BackgroundController.backgroundType = "Parque";
				break;
			case ObjectiveEnum.FINISH_LINE:
				BackgroundController.backgroundType = "Campo";
				break;
		}

		// Outside play mode, only the type and background name are set.
		if (Application.isPlaying)
		{
			BackgroundController.instance.InitBackgrounds();
		}
	}
		
	/// <summary>
	/// Init this objective
	/// </summary>
	public void Init()
	{
		// Clearing the latch lets the next run complete again.
		objectiveCompleted = false;
		
		switch(objectiveType)
		{
			case ObjectiveEnum.COLLECT_COINS:
				CoinsController.instance.InitObjective(objectiveValue);
				break;
			case ObjectiveEnum.TIME:
				TimeObjective.instance.InitObjective(objectiveValue);				
				break;
			case ObjectiveEnum.FINISH_LINE:
				break;
		}
		
		gameEnded = false;
	}
	
	public override void Update() 
	{
		base.Update();
		
		// The timer is frozen while paused, after the game ends, while usingAnjinho is set and
		// during headstart.
		if(objectiveType == ObjectiveEnum.TIME && !gamePaused && !gameEnded && !GameController.instance.usingAnjinho && !CascaoController.doingHeadStart)
		{
			TimeObjective.instance.UpdateTimer(myDeltaTime);
		}
	}
	
	public void ObjectiveCompleted(ObjectiveEnum type)
	{
		// Reports for another objective type, and repeats after the first, are ignored.
		if(type == objectiveType && !objectiveCompleted)
		{
			objectiveCompleted = true;
			GameController.instance.StartWinGame();
			
			PowerUpsController.instance.StopAllPowerUps();
		}
	}
}
