/*
 * Shows the pause panel's background box. CreateGUI measures the box at full scale, centred on
 * maxX/2 horizontally and on the screen vertically, and stores that rectangle. It then grows the
 * box from zero, with OnUpdateScale re-centring it each frame. GetBoxX and GetBoxY report the
 * stored full-size left and bottom edges, so other widgets can lay out before the animation ends.
 * RemoveGUI shrinks the box, and OnCompleteRemove then frees it.
 */
using UnityEngine;
using Holoville.HOTween;

public class PauseBackgroundGUI
{
	GUISprite backgroundBox;
	
	float maxX;
	
	Rect boxSize;

	public PauseBackgroundGUI ()
	{
		
	}
	
	public void CreateGUI(float maxX)
	{
		this.maxX = maxX;
		backgroundBox = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2,"paused_big_box",new GUIValues(0,Screen.width,0,0));
		backgroundBox.drawLayer = 2;
		backgroundBox.scale = GUIHelpers.instance.innerScale;  
		
		backgroundBox.y = Screen.height / 2 - backgroundBox.height * 0.5f;
		backgroundBox.x = maxX / 2 - backgroundBox.width / 2;
		
		// Captured before scale is reset to 0, so the getters return full-size layout. For
		// example, y=100 and height=200 give GetBoxY 300.
		boxSize = new Rect(backgroundBox.x,backgroundBox.y,backgroundBox.width,backgroundBox.height);
		
		backgroundBox.scale = 0;
		
		TweenParms pauseBoxInit = new TweenParms();
		
		pauseBoxInit.Prop("scale",GUIHelpers.instance.innerScale);
		
		pauseBoxInit.Ease(EaseType.EaseOutBack);
		pauseBoxInit.OnUpdate(OnUpdateScale);
		
		HOTween.To(backgroundBox,0.3f,pauseBoxInit);
		
	}
	
	void OnUpdateScale() 
	{
		backgroundBox.y = Screen.height / 2 - backgroundBox.height * 0.5f;
		backgroundBox.x = maxX / 2 - backgroundBox.width / 2;
	}
	
	public float GetBoxY()
	{
		return boxSize.y + boxSize.height;
	}
	
	public float GetBoxX()
	{
		return boxSize.x;
	}
	
	public void RemoveGUI()
	{
		// Does nothing once OnCompleteRemove has removed the sprite and cleared the field.
		if(backgroundBox != null) {
			TweenParms pauseBoxEnd = new TweenParms();
			
			pauseBoxEnd.Prop("scale",0);
			
			pauseBoxEnd.Ease(EaseType.EaseOutBack);
			pauseBoxEnd.OnUpdate(OnUpdateScale);
			pauseBoxEnd.OnComplete(OnCompleteRemove);
			
			// A completion callback is attached here, so OnCompleteRemove is called once the box
			// has shrunk.
			HOTween.To(backgroundBox,0.3f,pauseBoxEnd);
		}
		
	}
	
	void OnCompleteRemove()
	{
		GUIManager.instance.RemoveSprite(backgroundBox);
		backgroundBox = null;
	}

}
