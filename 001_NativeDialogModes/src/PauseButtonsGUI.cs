/*
 * Builds the row of four pause buttons (resume, retry, menu, sound) and handles their clicks.
 * CreateGUI chooses the sound icon from the saved preference and creates each button invisible. It
 * staggers each button's grow-and-fade-in by 0.05 s per index, and OnCompleteScale attaches click
 * handlers and enables the PAUSEGAME group when the grow tween completes. RemoveGUI reverses the
 * animation, and OnRemoveCompleted frees the buttons. Retry and menu tear down game state before
 * changing scene.
 */
using UnityEngine;
using Holoville.HOTween;

public class PauseButtonsGUI
{
	/// <summary>
	/// Order matters: OnCompleteScale and DisableButtons bind handlers by index 0–3, and
	/// SetSoundSprite overwrites index 3.
	/// </summary>
	string[] buttonNames = new string[]{   "paused_resume","paused_retry", "paused_menu","paused_sound_on"
	};
	GUIButton[] buttons;
	
	Vector2 startPosition;
	
	public PauseButtonsGUI ()
	{
	}
	
	public void CreateGUI(float startX,float startY)
	{		
		startPosition = new Vector2(startX,startY);
		TweenParms positionSet = new TweenParms();
		positionSet.Prop("scale",GUIHelpers.instance.innerScale);
		positionSet.Ease(EaseType.EaseOutBack);
		positionSet.Prop("alpha",1);
		positionSet.OnUpdate(OnUpdateScale);
		positionSet.OnComplete(OnCompleteScale);
		
		SetSoundSprite();
		
		//Creates Buttons
		buttons = new GUIButton[buttonNames.Length];
		for(int i = 0; i<buttonNames.Length;i++) {
			buttons[i] = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2,buttonNames[i],new GUIValues(0,Screen.width,0,0));
			buttons[i].scale = 0;
			buttons[i].alpha = 0;

			buttons[i].y = startY;
			// This spacing (widthTotal plus 5 units) is temporary. OnUpdateScale re-places each
			// button on every tween frame, using width plus 62 units and 35 units lower. With
			// width 80 and defaultScale 1, button 2 ends at startX + 284.
			buttons[i].x = startX + (buttons[i].widthTotal + 5 * GUIHelpers.defaultScale) * i;
			buttons[i].drawLayer = 2;
			buttons[i].controlGroup = GUIEnums.GUIControlGroups.PAUSEGAME;
			
			//Adds a click feedback except on the sound button
			if(buttonNames[i]!="paused_sound_on")
				GUIHelpers.instance.AddClickFeedbackToButton(buttons[i],EnumSounds.CLICKIN_RELEASE_GAME);
			
			//Animate on
			HOTween.To(buttons[i],0.3f,positionSet.Delay(0.05f + 0.05f*i));
		}
	}
	
	/// <summary>
	/// Must run before the buttons are created so that buttonNames[3] selects the matching sprite.
	/// </summary>
	void SetSoundSprite() {
		bool pref = PlayerPrefsManager.instance.GetSoundState();
		
		if(pref)
			buttonNames[3] = "paused_sound_on";
		else
			buttonNames[3] = "paused_sound_off";
	}
	
	void OnUpdateScale() 
	{
		for(int i = 0; i<buttonNames.Length;i++) {
			// Runs on each tween frame because width changes as scale animates.
			buttons[i].y = startPosition.y + 35 * GUIHelpers.defaultScale;
			buttons[i].x = startPosition.x + (buttons[i].width + 62 * GUIHelpers.defaultScale) * i;
		}
	}
	
	void OnCompleteScale() 
	{
		buttons[0].AddCallback(ResumeGame,GUIEnums.CallbackType.CLICK);
		buttons[1].AddCallback(RestartGame,GUIEnums.CallbackType.CLICK);
		buttons[2].AddCallback(MainMenu,GUIEnums.CallbackType.CLICK);
		buttons[3].AddCallback(ChangeSound,GUIEnums.CallbackType.CLICK);
		// Enables the PAUSEGAME group that each button was assigned to in CreateGUI.
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.PAUSEGAME,true);
	}
	
	
	public void RemoveGUI()
	{
		if(buttons!=null) {
			
			TweenParms positionSet = new TweenParms();
			positionSet.Prop("scale",0);
			positionSet.Ease(EaseType.EaseOutBack);
			positionSet.Prop("alpha",0);
			
			//Resize on update to new resolution
			positionSet.OnUpdate(OnUpdateScale);
			
			//Animate on
			for(int i = 0; i<buttonNames.Length;i++) {
				// OnComplete is set only before the last tween is built. It has the longest delay
				// (0.2 s), so OnRemoveCompleted runs after every button has shrunk.
				if(i == buttonNames.Length - 1)
					positionSet.OnComplete(OnRemoveCompleted);
				
				HOTween.To(buttons[i],0.3f,positionSet.Delay(0.05f + 0.05f*i));
			}
		}
	}
	
	void OnRemoveCompleted()
	{
		for(int i = 0; i<buttonNames.Length;i++) {
			GUIHelpers.instance.RemoveClickFeedbackFromButton(buttons[i]);
			GUIManager.instance.RemoveButton(buttons[i]);
			buttons[i]=null;
		}
		buttons = null;
	}
	
	void ResumeGame(GUIButton sender,System.Object parameters=null) 
	{
		// Only the resume handler is removed here; the PAUSEGAME group is switched off and in-game
		// input is re-enabled.
		buttons[0].RemoveCallback(GUIEnums.CallbackType.CLICK);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.PAUSEGAME,false);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT,true);
		GameController.instance.ResumeGame();
	}
	
	void RestartGame(GUIButton sender,System.Object parameters=null) 
	{
		ExitGame();
		SceneChanger.instance.ChangeScene(Scenes.Game, true);
	}
	
	void MainMenu(GUIButton sender,System.Object parameters=null) 
	{
		ExitGame();
		SceneChanger.instance.ChangeScene(Scenes.Map, true);
	}
	
	void ChangeSound(GUIButton sender,System.Object parameters=null) 
	{
		bool pref = PlayerPrefsManager.instance.GetSoundState();
		pref = !pref;
		PlayerPrefsManager.instance.SetSoundState(pref);
		// The saved preference and the SoundManager flag are kept in step; music restarts only
		// when sound is being turned on.
		SoundManager.instance.soundsEnabled = pref;
		
		string spriteName;
		
		if(pref) {		
			spriteName = "paused_sound_on";
		
			GameMusicController.instance.PlayGameMusic(0.2f);
		
		}
		else {
			spriteName = "paused_sound_off";
		}
	
		// Only the normal-state UV is swapped, to the sprite's rect on the in-game sheet; the
		// button object itself is kept.
		sender.normalState.SetUV(GUIManager.instance.sheets[GUISheetsEnum.INGAMEINTERFACE_LAYER2.GetHashCode()].GetTextureRect(spriteName).uvRect);
	}
	
	/// <summary>
	/// Disables all buttons and clears game objects, the time objective, the GUI and chunks before
	/// the caller changes scene.
	/// </summary>
	void ExitGame()
	{
		DisableButtons();
		GameController.instance.RemoveAll();	
		TimeObjective.instance.initialized = false;
		GUIManager.instance.ClearGUI();
		ChunksController.instance.DestroyAllChunks();
	}
	
	void DisableButtons()
	{
		buttons[0].RemoveCallback(GUIEnums.CallbackType.CLICK);
		buttons[1].RemoveCallback(GUIEnums.CallbackType.CLICK);
		buttons[2].RemoveCallback(GUIEnums.CallbackType.CLICK);
		buttons[3].RemoveCallback(GUIEnums.CallbackType.CLICK);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.PAUSEGAME,false);
	}

}
