/*
 * Builds a fixed level from two parallel lists filled by a subclass. Entry i of chunkList is
 * paired with distance i of chunkDistanceList, in list order, and every chunk keeps its full
 * coins, so the distance list must be at least as long as the chunk list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BaseScriptedLevel : BaseLevel
{
    public List<ChunkListItemInfo> chunkList;
    public List<int> chunkDistanceList;

    public override ChunkInfo[] LoadChunkInfo(int pLevel)
    {
        List<ChunkInfo> _infoList = new List<ChunkInfo>();
        for (int i = 0; i < chunkList.Count; i++)
        {
            _infoList.Add(PopulateChunkInfo(i));
        }

        return _infoList.ToArray();
    }

    private ChunkInfo PopulateChunkInfo(int pIndex)
    {
        ChunkListItemInfo _item = chunkList[pIndex];
        int _distance = chunkDistanceList[pIndex];

        return new ChunkInfo() { chunkName = _item.id, 
            chunkDistance = _distance, coinsNumber = _item.maxCoins,
		bigCoinsNumber = _item.maxBigCoins, pointsNoCoin = _item.pointsNoCoin };
    }

    protected int RandomComparer(ChunkListItemInfo pItem1, ChunkListItemInfo pItem2)
    {
        return UnityEngine.Random.value > .5f? -1 : 1;
    }
}
