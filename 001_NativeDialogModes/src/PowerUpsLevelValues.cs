/*
 * Static tuning tables with seven entries per power-up, indexed by upgrade level from 0 to
 * LevelCap. The power-up constructors read the duration tables using the stored level.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpsLevelValues 
{
	/// <summary>
	/// This is the Headstart tween length and counter target: level 3 gives 3.5.
	/// </summary>
	public static float[] headstart = new float[7]{2f, 2.5f, 3f, 3.5f, 4f, 4.5f, 5f};
	public static float[] bulletTime = new float[7]{8f, 9f, 10f, 11f, 12f, 13f, 14f};
	public static float[] skate = new float[7]{4f, 5f, 6f, 7f, 8f, 9f, 10f};
	public static float[] magnet = new float[7]{5f, 5.5f, 6f, 6.5f, 7f, 7.5f, 8f};
	
	/// <summary>
	/// The last entry is 0 at index 6, the cap level, here and in the per-level cost tables.
	/// </summary>
	public static int[] UpgradeTimePerLevel = new int[7]{60, 1560, 2700, 10800, 86400, 172800, 0};
	
	public static int[] UpgradeSpeedUpCostPerLevel = new int[7]{150, 700, 2000, 7000, 10200, 10200, 0};
	
	public static Dictionary<PowerUpsEnum, int[]> UpgradeCostPerLevel = new Dictionary<PowerUpsEnum, int[]> 
	{
		{PowerUpsEnum.BulletTime, new int[7]{200, 350, 700, 1600, 4000, 9000, 0}},
		{PowerUpsEnum.Headstart, new int[7]{500, 750, 1600, 4000, 9500, 25000, 0}},
		{PowerUpsEnum.Magnet, new int[7]{300, 650, 1500, 3200, 7000, 16000, 0}},
		{PowerUpsEnum.Skate, new int[7]{1000, 2500, 6000, 13500, 27000, 60000, 0}}
	};
	
	public static Dictionary<PowerUpsEnum, int> Cost = new Dictionary<PowerUpsEnum, int> 
	{
		{PowerUpsEnum.BulletTime, 150},
		{PowerUpsEnum.Headstart, 300},
		{PowerUpsEnum.Magnet, 200},
		{PowerUpsEnum.Skate, 600}
	};
	
	/// <summary>
	/// This is the highest valid index into the seven-entry arrays.
	/// </summary>
	public static int LevelCap =  6;
}
