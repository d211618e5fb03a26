/*
 * A lazily created singleton that runs the timed objective. InitObjective loads the time and
 * creates a hidden, centred countdown text. UpdateTimer subtracts each frame's delta and shows a
 * fading countdown from 5. It also reports the time to the in-game GUI and forces a loss at zero.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Time objective.
/// </summary>
public class TimeObjective
{
	private static TimeObjective _instance;
	private GUITextObject countDownText;
	
	public float currentTime = 0f;
	public bool initialized = false;
	
	private float fadeCounter = 0f;
	/// <summary>
	/// 6 is one above the first shown value, so the first check after the time rounds to 5 changes
	/// the text.
	/// </summary>
	private int currentCountDownValue = 6;
	
	public static TimeObjective instance
	{
		get{
			if (_instance == null) 
			{
				_instance = new TimeObjective();
			}
			return _instance;
		}
	}
	
	public void InitObjective(int timerDuration)
	{
		currentTime = timerDuration;
		initialized = true;
		
		countDownText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_70_GAME, "5", new GUIValues(0.5f, 0f, 0.5f, 0f), GUIHelpers.defaultScale * 3f, new GUIValues(1f, 0f, 1f, 0f), GUIEnums.TextAlign.CENTER);
		countDownText.alpha = 0;
		countDownText.x = -countDownText.textWidth*0.5f; 
		countDownText.y = -countDownText.textHeight*0.5f; 
		
		fadeCounter = 0;
		currentCountDownValue = 6;
	}
	
	public void AddTime(float pTime)
	{
		currentTime += pTime;
		
		// Resetting to 6 and hiding the text rearms the countdown. Call this only while
		// countDownText exists: after InitObjective and before the timer ends.
		currentCountDownValue = 6;
		countDownText.alpha = 0;
	}
	
	public void UpdateTimer(float pDeltaTime)
	{
		if(initialized)
		{
			currentTime -= pDeltaTime;
			
			// RoundToInt rounds halves to even, so this becomes true once the time drops below
			// 5.5.
			if(Mathf.RoundToInt(currentTime) <= 5)
			{
				UpdateCountDown();
			}
			
			if(ObjectivesController.instance.inGameGUI != null)
			{
				ObjectivesController.instance.inGameGUI.UpdateTimedMission(currentTime);
			}
			
			// Clearing initialized makes later calls do nothing, so the loss fires once.
			if(currentTime <= 0)
			{
				GameController.instance.ForceLoseGame(false);
				GUIManager.instance.RemoveText(countDownText);
				countDownText = null;
				initialized = false;
			}
		}
	}
	
	private void UpdateCountDown()
	{
		if(Mathf.RoundToInt(currentTime) < currentCountDownValue)
		{
			currentCountDownValue = Mathf.RoundToInt(currentTime);
			countDownText.alpha = 0f;
			
			countDownText.text = currentCountDownValue.ToString();
			
			countDownText.x = -countDownText.textWidth*0.5f; 
			countDownText.y = -countDownText.textHeight*0.5f; 
			
			fadeCounter = 0f;
		} else {
			// The fade runs on Time.deltaTime: alpha reaches about 0.45 after 0.15 s, then falls
			// back to 0 by about 0.45 s and holds there.
			if(fadeCounter < 0.15f){
				countDownText.alpha = Mathf.Clamp(countDownText.alpha + 3f*Time.deltaTime, 0f, 10f);
			} else if(fadeCounter < 0.5f){ 
				countDownText.alpha = Mathf.Clamp(countDownText.alpha - 1.5f*Time.deltaTime, 0f, 10f);
			}
		
			fadeCounter += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Forcing removal because at editor it was happening a SceneManager error
	/// </summary>
	public void ForcedRemoveText()
	{
		if(countDownText != null) 
		{
			GUIManager.instance.RemoveText(countDownText);
			countDownText = null;
		}
	}
}
