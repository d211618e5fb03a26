/*
 * Scripted first level: the first three tutorial chunks in order, each at distance 400, with a
 * finish-line objective and no looping.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level1 : BaseScriptedLevel
{
    public Level1()
    {
        isScripted = true;
        looped = false;
        objectiveType = ObjectiveEnum.FINISH_LINE;
        objectiveValue = 0;

        chunkList = new List<ChunkListItemInfo>();
        chunkDistanceList = new List<int>();

		chunkList.Add(ChunkList.Tutorial[0]);
        chunkDistanceList.Add(400);
        
		chunkList.Add(ChunkList.Tutorial[1]);
        chunkDistanceList.Add(400);

        chunkList.Add(ChunkList.Tutorial[2]);
        chunkDistanceList.Add(400);
    }
}
