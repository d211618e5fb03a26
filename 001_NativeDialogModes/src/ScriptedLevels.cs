/*
 * Fixed level layouts. Each constructor marks the level as scripted, sets whether its sequence
 * loops and sets its objective type and value. It then fills two parallel lists, where
 * chunkDistanceList[i] belongs to chunkList[i]. Each line adds one entry to both lists, so they
 * keep equal length. Chunks are picked by index from the Tutorial, Easy, Medium and Hard pools. In
 * this file every COLLECT_COINS level loops, and every FINISH_LINE or TIME level does not.
 */
using System.Collections.Generic;

/// <summary>
/// A looping coin level with objective value 70 over nine Easy chunks, each paired with 800; the
/// distances sum to 7200.
/// </summary>
public class Level10 : BaseScriptedLevel
{
	public Level10() 
	{
		isScripted = true;
		looped = true;
		
		objectiveType = ObjectiveEnum.COLLECT_COINS;
		objectiveValue = 70;
		
		// Each instance builds fresh lists, so levels never share a chunk sequence.
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Easy[9]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[47]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[41]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[14]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[10]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[44]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[15]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[54]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[20]); chunkDistanceList.Add(800);
	}
}
/// <summary>
/// A non-looping finish-line level made of Tutorial chunks 3 to 5. Its objective value is 0, and
/// ObjectivesController.Init does no setup for FINISH_LINE.
/// </summary>
public class Level2 : BaseScriptedLevel
{
	public Level2() 
	{
		isScripted = true;
		looped = false;
		
		objectiveType = ObjectiveEnum.FINISH_LINE;
		objectiveValue = 0;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Tutorial[3]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Tutorial[4]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Tutorial[5]); chunkDistanceList.Add(800);
	}
}
/// <summary>
/// Continues the Tutorial chunks with 6 to 8, in the same finish-line shape as Level2.
/// </summary>
public class Level3 : BaseScriptedLevel
{
	public Level3() 
	{
		isScripted = true;
		looped = false;
		
		objectiveType = ObjectiveEnum.FINISH_LINE;
		objectiveValue = 0;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Tutorial[6]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Tutorial[7]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Tutorial[8]); chunkDistanceList.Add(800);
	}
}
/// <summary>
/// Uses Tutorial chunks 9 to 11, then two Easy chunks at the shorter 400 spacing. It loops with a
/// coin objective value of 60.
/// </summary>
public class Level4 : BaseScriptedLevel
{
	public Level4() 
	{
		isScripted = true;
		looped = true;
		
		objectiveType = ObjectiveEnum.COLLECT_COINS;
		objectiveValue = 60;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Tutorial[9]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Tutorial[10]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Tutorial[11]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[6]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Easy[5]); chunkDistanceList.Add(400);
	}
}
/// <summary>
/// A TIME objective with value 20 over seven Easy chunks, not looped; only the last chunk has 600
/// instead of 800.
/// </summary>
public class Level5 : BaseScriptedLevel
{
	public Level5() 
	{
		isScripted = true;
		looped = false;
		
		objectiveType = ObjectiveEnum.TIME;
		objectiveValue = 20;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Easy[38]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[3]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[52]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[22]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[46]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[4]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[35]); chunkDistanceList.Add(600);
	}
}
/// <summary>
/// Nine Easy chunks; the seventh and eighth take 300 and 550, breaking the 800 spacing, and the
/// distances sum to 6450.
/// </summary>
public class Level6 : BaseScriptedLevel
{
	public Level6() 
	{
		isScripted = true;
		looped = false;
		
		objectiveType = ObjectiveEnum.FINISH_LINE;
		objectiveValue = 0;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Easy[37]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[9]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[17]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[48]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[26]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[43]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[44]); chunkDistanceList.Add(300);
		chunkList.Add(ChunkList.Easy[33]); chunkDistanceList.Add(550);
		chunkList.Add(ChunkList.Easy[8]); chunkDistanceList.Add(800);
	}
}
/// <summary>
/// A looping coin level with value 60, reusing Level6's spacing (300 and 550 at positions seven and
/// eight) with a different Easy selection.
/// </summary>
public class Level7 : BaseScriptedLevel
{
	public Level7() 
	{
		isScripted = true;
		looped = true;
		
		objectiveType = ObjectiveEnum.COLLECT_COINS;
		objectiveValue = 60;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Easy[46]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[53]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[50]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[22]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[42]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[20]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[54]); chunkDistanceList.Add(300);
		chunkList.Add(ChunkList.Easy[17]); chunkDistanceList.Add(550);
		chunkList.Add(ChunkList.Easy[38]); chunkDistanceList.Add(800);
	}
}
/// <summary>
/// The same spacing pattern for a TIME objective with value 20. The sixth entry is the only Medium
/// chunk among the Easy ones.
/// </summary>
public class Level8 : BaseScriptedLevel
{
	public Level8() 
	{
		isScripted = true;
		looped = false;
		
		objectiveType = ObjectiveEnum.TIME;
		objectiveValue = 20;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Easy[49]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[1]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[24]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[0]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[9]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Medium[45]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[11]); chunkDistanceList.Add(300);
		chunkList.Add(ChunkList.Easy[31]); chunkDistanceList.Add(550);
		chunkList.Add(ChunkList.Easy[30]); chunkDistanceList.Add(800);
	}
}
/// <summary>
/// A finish-line level whose later entries tighten: after four 800 entries come 350, 500, 280 and
/// 550, then a final 800, for a sum of 5680.
/// </summary>
public class Level9 : BaseScriptedLevel
{
	public Level9() 
	{
		isScripted = true;
		looped = false;
		
		objectiveType = ObjectiveEnum.FINISH_LINE;
		objectiveValue = 0;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Easy[47]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[28]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[3]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[12]); chunkDistanceList.Add(800);
		chunkList.Add(ChunkList.Easy[36]); chunkDistanceList.Add(350);
		chunkList.Add(ChunkList.Easy[45]); chunkDistanceList.Add(500);
		chunkList.Add(ChunkList.Easy[35]); chunkDistanceList.Add(280);
		chunkList.Add(ChunkList.Easy[13]); chunkDistanceList.Add(550);
		chunkList.Add(ChunkList.Easy[11]); chunkDistanceList.Add(800);
	}
}
/// <summary>
/// A looping coin level with value 1000 and uniform 400 spacing over 29 chunks: 5 Easy, then 6
/// Medium, then 18 Hard, for a sum of 11600.
/// </summary>
public class Level999 : BaseScriptedLevel
{
	public Level999() 
	{
		isScripted = true;
		looped = true;
		
		objectiveType = ObjectiveEnum.COLLECT_COINS;
		objectiveValue = 1000;
		
		chunkList = new List<ChunkListItemInfo>();
		chunkDistanceList = new List<int>();
		
		chunkList.Add(ChunkList.Easy[9]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Easy[10]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Easy[11]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Easy[13]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Easy[14]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Medium[15]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Medium[16]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Medium[17]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Medium[18]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Medium[20]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Medium[21]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[8]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[9]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[10]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[11]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[17]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[18]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[19]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[20]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[23]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[24]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[26]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[27]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[28]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[29]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[30]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[31]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[32]); chunkDistanceList.Add(400);
		chunkList.Add(ChunkList.Hard[33]); chunkDistanceList.Add(400);
	}
}
