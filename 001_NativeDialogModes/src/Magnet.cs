/*
 * Enables the coin magnet on construction, using the magnet table value for the stored upgrade
 * level.
 */
using UnityEngine;

public class Magnet : PowerUp 
{
	private int level;
	private float modifier;
	
	public Magnet ()
	{
		isPassive = true;
		
		level = PlayerPrefsManager.instance.GetUpgradeLevels()[3];
		modifier = PowerUpsLevelValues.magnet[level];
		
		CoinsController.instance.EnableMagnet(modifier);
	}
}
