/*
 * Runs the opening speed boost. Construction alone switches the game to headStartSpeed, starts
 * headstart scoring, disables in-game input, covers the screen with animated heads and plays the
 * sound. Activate must follow, since only its tween ends these effects: it shows the duration bar
 * and tweens counter up to the level's modifier. On completion, ReturnGameSpeed restores
 * startSpeed and undoes the other steps.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Headstart : PowerUp 
{
	public float counter;
	
	private int level;
	private float modifier;
	
	private SoundObject headstartSound;
	
	private GUIAnimatedSprite[] heads;
	
	public Headstart()
	{
		level = PlayerPrefsManager.instance.GetUpgradeLevels()[2];
		modifier = PowerUpsLevelValues.headstart[level];
		
		isPassive = true;
		
		GameController.instance.SetGameSpeed(GameController.instance.headStartSpeed);
		GameController.instance.StartHeadstart();
		
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, false);
		
		CreateGUI();
		ScoreController.instance.StartHeadstartScore();
		
		headstartSound = SoundManager.instance.CreateSound(EnumSounds.HEADSTART, false);
		headstartSound.Play(0, EaseType.Linear, 0f);
		
		GameMusicController.instance.SetMusicPitch(2,3);
		
	}
	
	public override void Activate(CascaoController cascao)
	{
		cascaoController = cascao;
		
		CreateDurationInterface();
		
		// Duration and end value are both modifier, so counter tracks elapsed tween time; at level
		// 0 it runs from 0 to 2.
		HOTween.To (this, modifier, new TweenParms()
				   .Prop ("counter", modifier)
				   .OnComplete ((TweenDelegate.TweenCallback) this.ReturnGameSpeed)
				   .Id("HeadstartCounter")
				   .OnUpdate((TweenDelegate.TweenCallback)this.DurationUpdate)
				   .Ease(EaseType.Linear)
		);
	}
	
	protected override void DurationUpdate()
	{
		UpdateDurationInterface(1f - counter/modifier);
	}
	
	private void ReturnGameSpeed() 
	{
		ScoreController.instance.StopHeadstartScore();
		GameController.instance.SetGameSpeed(GameController.instance.startSpeed);
		GameController.instance.StopHeadstart();
		
		RemoveGUI();
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, true);
		headstartSound.Stop(0.5f, EaseType.Linear);
		
		GameMusicController.instance.SetMusicPitch(1,0);
		DestroyDurationInterface();
	}
	
	private void CreateGUI()
	{
		int rL = 0;
		
		// The 28 heads form 4 columns and 7 rows. For example, i = 5 sits in column 1, row 1, at
		// 0.27 of screen width and 0.15 of screen height.
		heads = new GUIAnimatedSprite[28];
		for (int i = 0; i < heads.Length; i++) 
		{
			heads[i] = GUIManager.instance.AddAnimatedSprite(GUISheetsEnum.POWERUPS, "head", new GUIValues(0f, 0f, 0f, 0f));
			heads[i].frameRate = 10f;
			heads[i].scale = GUIHelpers.instance.innerScale * Vector2.one;
			heads[i].Play("efeito");
			heads[i].x = Screen.width * 0.27f * (i%4);
			heads[i].y = Screen.height * 0.15f * rL;
			if(i%4 == 3) rL++;
		}
	}
	
	public void RemoveGUI()
	{
		// The null check lets StopAllPowerUps and ReturnGameSpeed both call this without failing
		// on the second call.
		if(heads != null)
		{
			for (int i = 0; i < heads.Length; i++)
			{
				GUIManager.instance.RemoveAnimatedSprite(heads[i]);
				heads[i] = null;
			}
		}
		
		heads = null;
	}
}
