/*
 * Slows the background, chunks, score, objectives and player controllers to 0.65 speed for a
 * duration set by the upgrade level, then restores them. Activate sets those scales and starts a
 * linear HOTween that moves _counter up to duration. Each tween update refreshes the duration bar,
 * and completion calls Deactivate, which sets every scale back to 1.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BulletTime : PowerUp 
{
	/// <summary>
	/// HOTween finds this field by the name "_counter", so renaming it breaks the tween.
	/// </summary>
	public float _counter;
	
	private int level;
	private float duration;
	
	private GUISprite effect;
	private float timeRedution = 0.65f;
	
	public BulletTime()
	{
		isUsable = true;
		
		level = PlayerPrefsManager.instance.GetUpgradeLevels()[5];
		duration = PowerUpsLevelValues.bulletTime[level];
	}
	
	/// <summary>
	/// Forces the duration for instant power ups.
	/// </summary>
	/// <param name="cascao">Cascao.</param>
	/// <param name="pForcedDuration">Duration of actual power</param>
	public void Activate(CascaoController cascao, float? pForcedDuration = null)
	{
		// isUsable goes false below, so each instance activates once. A one-argument call through
		// a BulletTime reference binds to this overload with no forced duration.
		if (isUsable) 
		{
			isUsing = true;
			
			if (pForcedDuration != null)
			{
				duration = (float) pForcedDuration;
			}
			
			cascaoController = cascao;
			
			BackgroundController.instance.myTimeScale = timeRedution;
			ChunksController.instance.myTimeScale = timeRedution;
			ScoreController.instance.myTimeScale = timeRedution;
			ObjectivesController.instance.myTimeScale = timeRedution;
			
			cascaoController.myTimeScale = timeRedution;
			cascaoController.cascaoAnimation.ScaleFramerate(timeRedution);
			
			HOTween.To (this, duration, new TweenParms()
					   .Prop ("_counter", duration)
					   .OnComplete ((TweenDelegate.TweenCallback) this.Deactivate)
					   .OnUpdate((TweenDelegate.TweenCallback)this.DurationUpdate)
					   .Ease(EaseType.Linear)
			);
			
			isUsable = false;
			CreateGUI();
			
			GameMusicController.instance.SetMusicPitch(0.8f, 0.5f);
			
			CreateDurationInterface();
		}
	}
	
	protected override void DurationUpdate()
	{
		// This is the fraction left: duration 10 and _counter 4 give 0.6.
		UpdateDurationInterface(1f - _counter/duration);
	}
	
	public override void Deactivate()
	{
		// This guard makes repeated calls do nothing, such as the tween completing after a forced
		// stop.
		if(isUsing)
		{
			DestroyDurationInterface();
			
			isUsing = false;
			
			BackgroundController.instance.myTimeScale = 1f;
			ChunksController.instance.myTimeScale = 1f;
			ScoreController.instance.myTimeScale = 1f;
			ObjectivesController.instance.myTimeScale = 1f;
			
			cascaoController.myTimeScale = 1f;
			cascaoController.cascaoAnimation.ScaleFramerate(1f);
			
			RemoveGUI();
			
			GameMusicController.instance.SetMusicPitch(1f, 0f);
		}
	}
	
	private void CreateGUI()
	{
		effect = GUIManager.instance.AddSprite(GUISheetsEnum.POWERUPS, "efeito_bullet", new GUIValues(0f, 0f, 0f, 0f), new GUIValues(1f, 0f, 1f, 0f), 10);
		effect.ShrinkUV(2);
	}
	
	private void RemoveGUI()
	{
		GUIManager.instance.RemoveSprite(effect);
		effect = null;
	}
}
