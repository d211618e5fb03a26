/*
 * A singleton that turns the selected power-ups into objects for a run. SetPowerUps copies the
 * selection, and SetCascao, which depends on it, builds each entry. Headstart and Magnet are
 * removed from the saved stash, started at once and logged. BulletTime and Skate wait for
 * ActivatePowerUp by list index. The two timed powers exclude each other, and StopAllPowerUps ends
 * them when the objective completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpsController : InsaneMonoBehaviour 
{
	public static PowerUpsController instance;
	
	private CascaoController cascao;
	
	private PowerUp[] powers;
	
	private BulletTime bulletTime;
	private Skate skate;
	private Headstart headStart;
	
	public List<PowerUpsEnum> powerUpsList {get; private set;}
	
	public override void Awake()
	{
		base.Awake();
		instance = this;
	}
	
	public void SetPowerUps(List<PowerUpsEnum> powerUps)
	{
		powerUpsList = new List<PowerUpsEnum>(powerUps);
	}
	
	public void SetCascao(CascaoController cascao)
	{
		this.cascao = cascao;
		
		for (int i = powerUpsList.Count-1; i >= 0; i--) 
		{
			switch(powerUpsList[i])
			{
				case PowerUpsEnum.Skate:
					skate = new Skate();
					break;
				case PowerUpsEnum.BulletTime:
					bulletTime = new BulletTime();
					break;
				case PowerUpsEnum.Headstart:
					Stash.powerUps.items.Remove(PowerUpsEnum.Headstart);
					Stash.powerUps.Save();

					headStart = new Headstart();
					headStart.Activate(cascao);
					RegisterPowerUpUseOnGameAnalytics(PowerUpsEnum.Headstart);
					
					break;
				case PowerUpsEnum.Magnet:
					Stash.powerUps.items.Remove(PowerUpsEnum.Magnet);
					Stash.powerUps.Save();

					new Magnet();
					RegisterPowerUpUseOnGameAnalytics(PowerUpsEnum.Magnet);
					break;
			}
		}
	}
	
	public bool HasPowerUp(int index)
	{
		// This bounds index from above only: with two entries, 0 and 1 return true and 2 returns
		// false.
		return powerUpsList.Count > index;
	}
	
	public void ActivatePowerUp(int index)
	{
		if(powerUpsList.Count > index)
		{
			Activate(powerUpsList[index]);
		}
	}
	
	private void Activate(PowerUpsEnum power)
	{
		switch(power)
		{
			case PowerUpsEnum.BulletTime:
				
				if(bulletTime != null)
				{
					// A running skate is stopped first so the two timed powers do not overlap.
					if(skate != null && skate.isUsing) skate.Deactivate();
					bulletTime.Activate(cascao);
					Stash.powerUps.items.Remove(PowerUpsEnum.BulletTime);
					Stash.powerUps.Save();
					RegisterPowerUpUseOnGameAnalytics(PowerUpsEnum.BulletTime);
				}
				break;
			case PowerUpsEnum.Skate:
				
				if(skate != null)
				{
					if(bulletTime != null && bulletTime.isUsing) bulletTime.Deactivate();
					skate.Activate(cascao);
					Stash.powerUps.items.Remove(PowerUpsEnum.Skate);
					Stash.powerUps.Save();
					RegisterPowerUpUseOnGameAnalytics(PowerUpsEnum.Skate);
				}
				break;
		}
	}
	
	public void PauseGame()
	{
		// Only skate responds to pause; the other powers are not paused here.
		if(skate != null && skate.isUsing) skate.Pause();
	}
	
	public void ResumeGame()
	{
		if(skate != null && skate.isUsing) skate.Resume();
	}
	
	public void StopAllPowerUps()
	{
		if(skate != null) skate.Deactivate();
		if(bulletTime != null) bulletTime.Deactivate();
		// Headstart only has its heads removed; its speed tween is not stopped here.
		if(headStart != null) headStart.RemoveGUI();
	}
	
	private void RegisterPowerUpUseOnGameAnalytics(PowerUpsEnum pPowerUp)
	{
		// The event is named after the enum value, with the level number as its value.
		GA.API.Design.NewEvent(pPowerUp.ToString(), (float)LevelManager.levelNumber);	
	}
}
