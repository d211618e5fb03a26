/*
 * Base class for power-ups: holds the usability flags and the player controller, and draws a
 * duration bar beside the player. Subclasses call CreateDurationInterface once cascaoController is
 * set. They call UpdateDurationInterface with the fraction remaining on each tween update, and
 * DestroyDurationInterface when the effect ends.
 */
using UnityEngine;
using Holoville.HOTween;

public class PowerUp
{	
	protected bool isPassive;
	protected bool isUsable;
	
	public bool isUsing;

	protected CascaoController cascaoController;
	
	private GUISprite durationHolder;
	private GUISprite durationBar;
	private Vector2 cascaoPosition;
	
	public PowerUp(){}
	
	public virtual void Activate(CascaoController cascao)
	{
		cascaoController = cascao;
	}
	
	protected virtual void DurationUpdate() {}
	
	public virtual void Deactivate() {}
	
	protected void CreateDurationInterface()
	{
		// The holder is placed once from the player position, offset by 127 and 100 scaled units;
		// later updates move only its y.
		cascaoPosition = cascaoController.CascaoPosition();
		
		durationHolder = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "power_up_bar_holder", new GUIValues(0f, cascaoPosition.x + 127f*GUIHelpers.defaultScale, 0f, cascaoPosition.y + 100f*GUIHelpers.defaultScale));
		durationHolder.drawLayer = 1;
		durationHolder.scale = GUIHelpers.defaultScale;
		
		durationBar = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "power_up_bar_fill", new GUIValues(0f, durationHolder.xTotal + 7f*GUIHelpers.defaultScale, 0f, durationHolder.yTotal + 6f*GUIHelpers.defaultScale));
		durationBar.drawLayer = 2;
		durationBar.scale = GUIHelpers.defaultScale;
		durationBar.width = 140f*GUIHelpers.defaultScale;
		
		Rect uv = durationBar.GetUV();
		// Trims 5 units from each side of the fill texture: x moves in by 5 and width shrinks by
		// 10.
		uv.x += 5f;
		uv.width -= 10f;
		
		durationBar.SetUV(uv);
	}
	
	protected void UpdateDurationInterface(float pPercent)
	{
		cascaoPosition = cascaoController.CascaoPosition();
		
		// Updates that arrive after DestroyDurationInterface find null sprites and leave the bar
		// alone.
		if((durationBar != null && durationHolder != null))
		{
			// For example, pPercent 0.5 at scale 1 gives a width of 70 out of the full 140.
			durationBar.width = 140f*pPercent*GUIHelpers.defaultScale;
			durationHolder.y = cascaoPosition.y + 100f*GUIHelpers.defaultScale;
			durationBar.y =  durationHolder.yTotal + 6f*GUIHelpers.defaultScale;
		}
	}
	
	protected void DestroyDurationInterface()
	{
		GUIManager.instance.RemoveSprite(durationHolder);
		GUIManager.instance.RemoveSprite(durationBar);
		
		durationHolder = null;
		durationBar = null;
	}
}
