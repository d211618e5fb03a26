/*
 * Slides a full-height panel in from the right edge after a 0.3 s delay, and slides it back out on
 * RemoveGUI, freeing the sprite once it is off screen. GetBackgroundX returns the panel's resting
 * left edge, Screen.width minus its width.
 */
using UnityEngine;
using Holoville.HOTween;

public class PauseFriendsGUI
{	

	public GUISprite background;
	
	public PauseFriendsGUI ()
	{
	}
	
	public void CreateGUI()
	{
		Debug.Log ("PauseFriendsGUI::CreateGUI");
		
		background = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2,"facebook_record_background",new GUIValues(0,Screen.width,0,0));
		background.ShrinkUV(5);
		background.drawLayer = 1;
		
		background.scaleWidth = GUIHelpers.instance.innerScale;
		background.height = Screen.height;
		
		// Starts just past the right edge so the tween to Screen.width - width slides it fully
		// into view.
		background.x = Screen.width;
		
		HOTween.To(background,0.30f, new TweenParms()
			.Prop("x",Screen.width - background.width)
			.Ease(EaseType.EaseOutExpo)
			.Delay(0.3f));
		
	}
	
	public float GetBackgroundX(){
		return  Screen.width - background.width;
	}
	
	public void RemoveGUI() 
	{
		// Stops any unfinished slide-in so the slide-out starts from the current position.
		HOTween.Kill(background);
		HOTween.To(background,0.30f, new TweenParms()
			.Prop("x",Screen.width)
			.Ease(EaseType.EaseOutExpo)
			.OnComplete(OnCompleteRemove)
			.Delay(0.3f));
	}
	

	
	public void OnCompleteRemove() 
	{
		GUIManager.instance.RemoveSprite(background);
		background = null;
	}
	
}
