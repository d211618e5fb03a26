/*
 * Shows the mission popup at the start of a level. CreateScreen picks an icon and localized text
 * for the objective and builds a box, title, icon, text and close button at scale zero. After a
 * one-second delay it tweens them up, while UpdateScreenPosition keeps them laid out around the
 * growing box. A five-second tween on counter calls RemoveScreen if the player never clicks close.
 * Both paths shrink everything, and when the last tween finishes RemoveScreenCompleted frees the
 * GUI objects and calls GameController.instance.StartGame.
 */
using UnityEngine;
using Holoville.HOTween;

public class ObjectiveScreen {
	
	GUISprite missionBox;
	GUITextObject missionBoxTitle;
	GUISprite missionIcon;
	GUITextObject missionText;
	GUIButton btnMissionClose;
	
	/// <summary>
	/// Tweened toward 0 over five seconds only as a timer; its value is not read in this class.
	/// </summary>
	public float counter;
	
	/// <summary>
	/// True from CreateScreen until RemoveScreen begins shrinking, which is before the GUI objects
	/// are actually freed.
	/// </summary>
	public bool onScreen;
	
	public void CreateScreen(ObjectiveEnum actualMission,int missionValue)
	{
		//This is not the counter for the counter itself
		//It's for the automatic, dumb close, in case the player doesnt click the close title 
		HOTween.To(this,5,new TweenParms().Prop("counter",0).OnComplete(RemoveScreen));
		
		// Both stay empty if actualMission matches none of the three cases below.
		string spriteName = string.Empty;
		string missionText = string.Empty; 
		
		
		switch(actualMission) {
		
			case ObjectiveEnum.COLLECT_COINS:
			spriteName = "coins_mission";
			// missionValue fills the glossary format string for coins and time; FINISH_LINE
			// ignores it.
			missionText = string.Format(Glossary.Get("missao_moedas"),missionValue);
			break;
			
			case ObjectiveEnum.FINISH_LINE:
			spriteName = "distance_mission";
			missionText = Glossary.Get("missao_distancia");
			break;
			
			case ObjectiveEnum.TIME:
			spriteName = "time_mission";
			missionText = string.Format(Glossary.Get("missao_tempo"),missionValue);
			break;	
		}
		
		// Every element starts at scale or fontScale 0, so nothing shows until the delayed grow
		// tweens run.
		missionBox = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "box_missao", new GUIValues(0,Screen.width,0,0));
		missionBox.scale = 0;
		missionBox.drawLayer = 1;
		
		btnMissionClose = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "continue_esc_btn", new GUIValues(0,Screen.width,0,0));
		btnMissionClose.scale = 0;
		btnMissionClose.drawLayer = 2;
		btnMissionClose.AddCallback(CloseMissionClick,GUIEnums.CallbackType.CLICK);
		
		missionBoxTitle = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_GAME_LAYER2, Glossary.Get("objetivo"), new GUIValues(0,Screen.width,0,0));
		missionBoxTitle.fontScale = 0;
		
		
		missionIcon = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, spriteName, new GUIValues(0,Screen.width,0,0));
		missionIcon.scale = 0;
		missionIcon.drawLayer = 2;
		
		// this. is required because the local missionText string shadows the field. The text field
		// starts at 300x100 times defaultScale, and UpdateScreenPosition resizes it from fontScale
		// afterwards.
		this.missionText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME_LAYER2, missionText, new GUIValues(0,0,0,0),0,new GUIValues(0,300*GUIHelpers.defaultScale,0,100*GUIHelpers.defaultScale));
		
		GUIHelpers.instance.AddClickFeedbackToButton(btnMissionClose, EnumSounds.CLICKIN_RELEASE_GAME);
		
		
		
		// Places the zero-scale elements once, so they are already positioned during the
		// one-second delay.
		UpdateScreenPosition();
		
		float time = 0.3f;
		TweenParms initParms = new TweenParms();
		initParms.Prop("scale",GUIHelpers.instance.innerScale);
		initParms.Ease(EaseType.EaseOutBack);
		initParms.OnUpdate(UpdateScreenPosition);
		initParms.Delay(1);  //delay to give time for level to load
		
		HOTween.To(missionBox,time,initParms);
		HOTween.To(btnMissionClose,time,initParms);
		HOTween.To(missionIcon,time,initParms);
		// NewProp reuses the ease, delay and update callback but replaces the tweened property;
		// the title grows to 1.5 times innerScale.
		HOTween.To(missionBoxTitle,time,initParms.NewProp("fontScale",GUIHelpers.instance.innerScale * 1.5f));
		
		// Only the last tween gets OnComplete, which does one final layout pass once all sizes
		// have settled.
		HOTween.To(this.missionText,time,initParms.NewProp("fontScale",GUIHelpers.instance.innerScale).OnComplete(UpdateScreenPosition));
		
		
		onScreen = true;
	}
	
	void UpdateScreenPosition() 
	{
		// The box is centred from its current, mid-tween size. Every other element is placed as a
		// fraction of the box, so it follows the box as it scales.
		missionBox.x = Screen.width / 2 - missionBox.width / 2;
		missionBox.y = Screen.height / 2 - missionBox.height / 2;
		
		missionBoxTitle.x = missionBox.x + missionBox.width * 0.02f;
		missionBoxTitle.y = missionBox.y + missionBox.height * 0.065f;
		
		// Puts the close button over the box's top-right corner, overlapping the edge by 65% of
		// its width and 40% of its height.
		btnMissionClose.x = missionBox.x + missionBox.width - btnMissionClose.width * 0.65f;
		btnMissionClose.y = missionBox.y - btnMissionClose.height * 0.4f;	
		
		missionIcon.x = missionBox.x + missionBox.width * 0.08f;
		missionIcon.y = missionBox.y + missionBox.height * 0.55f - missionIcon.height / 2;
		
		missionText.x = missionBox.x + missionBox.width * 0.36f;
		missionText.y = missionBox.y + missionBox.height * 0.50f;
		
		//reload the box dimensions
		missionText.fieldDimensions = new GUIValues(0,300 * missionText.fontScale,0,100 * missionText.fontScale);
	}
	
	
	/// <summary>
	/// Killing the tween on this stops the timed RemoveScreen. Killing the grow tweens keeps them
	/// from competing with the shrink tweens that RemoveScreen starts.
	/// </summary>
	void CloseMissionClick(GUIButton sender,System.Object parameters=null) 
	{
		//prevent 2 clicks at the same time
		btnMissionClose.RemoveCallback(GUIEnums.CallbackType.CLICK);
		GUIHelpers.instance.RemoveClickFeedbackFromButton(btnMissionClose);
		
		//Stop Count-Down
		HOTween.Kill(this);
		//Stop Animations
		HOTween.Kill(missionBox);
		HOTween.Kill(btnMissionClose);
		HOTween.Kill(missionIcon);
		HOTween.Kill(missionBoxTitle);
		HOTween.Kill(missionText);
		
		RemoveScreen();
	}
	
	public void RemoveScreen() 
	{
		float time = 0.3f;
		
		WindowInfo.RegisterWindowClose(1);
		
		TweenParms endParms = new TweenParms();
		endParms.Prop("scale",0);
		endParms.Ease(EaseType.EaseInBack);
		endParms.OnUpdate(UpdateScreenPosition);
		
		HOTween.To(missionBox,time,endParms);
		HOTween.To(btnMissionClose,time,endParms);
		HOTween.To(missionIcon,time,endParms);
		HOTween.To(missionBoxTitle,time,endParms.NewProp("fontScale",0));
		// Only the text tween calls RemoveScreenCompleted. All five tweens share the same 0.3 s
		// duration, so cleanup runs once after they have all shrunk.
		HOTween.To(missionText,time,endParms.NewProp("fontScale",0).OnComplete(RemoveScreenCompleted));
		
		onScreen = false;
	}
	
	//Called after remove
	void RemoveScreenCompleted()
	{
		//Remove Feedbacks
		GUIHelpers.instance.RemoveClickFeedbackFromButton(btnMissionClose);
		
		//Remove Sprites
		GUIManager.instance.RemoveSprite(missionBox);
		missionBox = null;
		
		GUIManager.instance.RemoveText(missionBoxTitle);
		missionBoxTitle = null;
		
		GUIManager.instance.RemoveSprite(missionIcon);
		missionIcon = null;
		
		GUIManager.instance.RemoveText(missionText);
		missionText = null;
		
		GUIManager.instance.RemoveButton(btnMissionClose);
		btnMissionClose = null;
		
		// Both close paths end here, so the game starts only after the popup has fully gone.
		GameController.instance.StartGame();
	}
	
}
