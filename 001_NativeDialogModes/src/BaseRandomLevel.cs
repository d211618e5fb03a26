/*
 * Builds a random level for level numbers 11 to 100. LoadChunkInfo sets the easy, medium and hard
 * chances from the level number, along with the chunk count, objective and looping. It then draws
 * each chunk by weighted chance through the three Add methods. Each Add method takes a chunk from
 * its pool, adds that chunk's coin potential to totalCoins and builds a ChunkInfo through
 * PopulateChunkInfo. The scratch fields _index, _itemInfo and _info are shared by these methods,
 * and PopulateChunkInfo reads objectiveType and the distance range, so both must be set before the
 * draw loop. The finished list is shuffled before it is returned.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BaseRandomLevel : BaseLevel
{
    /// <summary>
    /// Chunks not yet used by this instance. Each pool is refilled from ChunkList only when it is
    /// empty, so every chunk of a tier is used once before any repeats.
    /// </summary>
    private List<ChunkListItemInfo> chunksEasy = new List<ChunkListItemInfo>();
    private List<ChunkListItemInfo> chunksMedium = new List<ChunkListItemInfo>();
    private List<ChunkListItemInfo> chunksHard = new List<ChunkListItemInfo>();

    private float easyChunkChance;
    private float mediumChunkChance;
    private float hardChunkChance;

    //CHANCES
    float level10easyChance = 80f;
    float level10mediumChance = 15f;
    float level10hardChance = 5f;

    /// <summary>
    /// The larger count is used when (level − 10) is a multiple of 4, for example at levels 14, 18
    /// and 50.
    /// </summary>
    int level10To50chunkCount = 9;
    int level10To50forthChunkCount = 16;

    float level10To50easyChange = 0 - (80f - 10f) / 40f; //-70 chance em 40 fases pra fechar em 10%
    /// <summary>
    /// With these slopes, medium reaches 15 + 40 × 0.125 = 20 and hard reaches 5 + 40 × 1.625 = 70
    /// at level 50, matching the level-50 values below.
    /// </summary>
    float level10To50mediumChange = 5 / 40f;
    float level10To50hardChange = 65f / 40f;

    float level50easyChance = 10f;
    float level50mediumChance = 20f;
    float level50hardChance = 70f;

    int level50To100chunkCount = 12;
    int level50To100forthChunkCount = 19;

    /// <summary>
    /// At level 100 these slopes give easy 10 − 50 × 0.2 = 0, medium 20 − 50 × 0.1 = 15 and hard 70
    /// + 50 × 0.3 = 85, which still sum to 100.
    /// </summary>
    float level50To100easyChange = 0 - 10 / 50f;
    float level50To100mediumChange = 0 - 5 / 50f;
    float level50To100hardChange = 15 / 50f;

    private int chunkCount;
    
    private int minChunkDistance;
    private int maxChunkDistance;

    private List<ChunkInfo> _infoList = new List<ChunkInfo>();
    private ChunkListItemInfo _itemInfo;
    private ChunkInfo _info;
    private int _index;

    int totalCoins = 0;

    public override ChunkInfo[] LoadChunkInfo(int pLevel)
    {
       _infoList = new List<ChunkInfo>();

        isScripted = false;
        // Levels outside 11 to 100 match neither branch, so the chances and chunk count keep their
        // earlier values; on a fresh instance these are zero, and an empty array is returned.
        if (pLevel > 10 && pLevel <= 50)
        {
            // Linear interpolation from level 10. For example, level 30 gives easy 80 - 20*1.75 =
            // 45, medium 15 + 20*0.125 = 17.5 and hard 5 + 20*1.625 = 37.5.
            easyChunkChance = level10easyChance + (pLevel - 10) * level10To50easyChange;
            mediumChunkChance = level10mediumChance + (pLevel - 10) * level10To50mediumChange;
            hardChunkChance = level10hardChance + (pLevel - 10) * level10To50hardChange;

            int forthLevel = (pLevel - 10);

            if (forthLevel % 4 == 0)
            {
                chunkCount = level10To50forthChunkCount;
            }
            else
            {
                chunkCount = level10To50chunkCount;
            }

            // The objective cycles every three levels: level 11 is TIME with 15, level 12 is
            // FINISH_LINE and level 13 is COLLECT_COINS. FINISH_LINE leaves objectiveValue
            // unchanged.
            if (forthLevel % 3 == 1)
            {
                objectiveType = ObjectiveEnum.TIME;
                objectiveValue = 15;
				looped = false;
			}
            else if (forthLevel % 3 == 2)
            {
                objectiveType = ObjectiveEnum.FINISH_LINE;
				looped = false;
            }
            else
            {
                objectiveType = ObjectiveEnum.COLLECT_COINS;
                looped = true;
                //SET ON THE END
            }
        }
        else if (pLevel > 50 && pLevel <= 100)
        {
            easyChunkChance = level50easyChance + (pLevel - 50) * level50To100easyChange;
            mediumChunkChance = level50mediumChance + (pLevel - 50) * level50To100mediumChange;
            hardChunkChance = level50hardChance + (pLevel - 50) * level50To100hardChange;

            int forthLevel = (pLevel - 50);
            if (forthLevel % 4 == 0)
            {
                chunkCount = level50To100forthChunkCount;
            }
            else
            {
                chunkCount = level50To100chunkCount;
            }

            if (forthLevel % 3 == 1)
            {
                objectiveType = ObjectiveEnum.TIME;
                objectiveValue = 20;
				looped = false;
			}
            else if (forthLevel % 3 == 2)
            {
                objectiveType = ObjectiveEnum.FINISH_LINE;
				looped = false;
            }
            else
            {
                objectiveType = ObjectiveEnum.COLLECT_COINS;
                looped = true;
            }
        }


        

        // Set before the loop because PopulateChunkInfo reads this range for each chunk's
        // distance.
        minChunkDistance = 300;
        maxChunkDistance = 800;
        int i;

        // Dividing by the total turns the chances into thresholds between 0 and 1. At level 30, a
        // draw below 0.45 gives an easy chunk, a draw below 0.625 gives a medium chunk, and
        // anything higher gives a hard one.
        float totalChunkChance = easyChunkChance + mediumChunkChance + hardChunkChance;
        totalCoins = 0;
        for (i = 0; i < chunkCount; i++)
        {
            float _chance = UnityEngine.Random.value;
            if (_chance < easyChunkChance / totalChunkChance)
            {
                AddEasyChunk();
            }
            else if (_chance < (easyChunkChance + mediumChunkChance) / totalChunkChance)
            {
                AddMediumChunk();
            }
            else
            {
                AddHardChunk();
            }
           
        }

        if (objectiveType == ObjectiveEnum.COLLECT_COINS)
        {
            // The target is 70% of the coins on offer, with a big coin counted as five. For
            // example, 150 small and 10 big coins give round(200 × 0.7) = 140.
            objectiveValue = Mathf.RoundToInt(totalCoins * .7f);
        }

        // Shuffled in place: a sort with a random comparer can throw on .NET, whose sort checks
        // that the comparisons agree.
        for (i = _infoList.Count - 1; i > 0; i--)
        {
            // Random.Range with int arguments excludes its upper bound, so i + 1 lets element i
            // stay where it is.
            _index = UnityEngine.Random.Range(0, i + 1);
            _info = _infoList[i];
            _infoList[i] = _infoList[_index];
            _infoList[_index] = _info;
        }

        return _infoList.ToArray();
    }

    private void AddEasyChunk()
    {
        if (chunksEasy.Count == 0)
        {
            chunksEasy.AddRange(ChunkList.Easy);
        }

        _index = UnityEngine.Random.Range(0, chunksEasy.Count);
        _itemInfo = chunksEasy[_index];

        // Adds the chunk's full coin value, whatever PopulateChunkInfo later places, so the coin
        // target is based on the maximum.
        totalCoins += _itemInfo.maxCoins + 5 * _itemInfo.maxBigCoins;
        
        chunksEasy.RemoveAt(_index);

        _info = PopulateChunkInfo(_itemInfo);
        _infoList.Add(_info);
    }

    private void AddMediumChunk()
    {
        if (chunksMedium.Count == 0)
        {
            chunksMedium.AddRange(ChunkList.Medium);
        }

        _index = UnityEngine.Random.Range(0, chunksMedium.Count);
        _itemInfo = chunksMedium[_index];
        totalCoins += _itemInfo.maxCoins + 5 * _itemInfo.maxBigCoins;
        
        chunksMedium.RemoveAt(_index);

        _info = PopulateChunkInfo(_itemInfo);
        _infoList.Add(_info);
    }

    private void AddHardChunk()
    {
        if (chunksHard.Count == 0)
        {
            chunksHard.AddRange(ChunkList.Hard);
        }

        _index = UnityEngine.Random.Range(0, chunksHard.Count);
        _itemInfo = chunksHard[_index];
        
        totalCoins += _itemInfo.maxCoins + 5 * _itemInfo.maxBigCoins;
        
        chunksHard.RemoveAt(_index);

        _info = PopulateChunkInfo(_itemInfo);
        _infoList.Add(_info);
    }

    private ChunkInfo PopulateChunkInfo(ChunkListItemInfo pItemInfo)
    {
        ChunkInfo _info = new ChunkInfo();
        _info.chunkName = pItemInfo.id;
        // The distance is uniform between 300 and 800 and then rounded; a draw of 0.5 gives 550.
        _info.chunkDistance = Mathf.RoundToInt(minChunkDistance + UnityEngine.Random.value * (maxChunkDistance - minChunkDistance));
        // A coin-collecting level gets every coin, matching the maximum counted in totalCoins.
        // Other objectives keep 20% to 100% of the small coins and 0% to 100% of the big coins;
        // for example, 10 coins with a draw of 0.5 give round(10 × 0.6) = 6.
        if (objectiveType == ObjectiveEnum.COLLECT_COINS)
        {
            _info.coinsNumber = pItemInfo.maxCoins;
            _info.bigCoinsNumber = pItemInfo.maxBigCoins;
        }
        else
        {
            _info.coinsNumber = Mathf.RoundToInt(pItemInfo.maxCoins * (0.2f + UnityEngine.Random.value * 0.8f));
            _info.bigCoinsNumber = Mathf.RoundToInt(pItemInfo.maxBigCoins * (UnityEngine.Random.value));
        }
        _info.pointsNoCoin = pItemInfo.pointsNoCoin;

        return _info;
    }
}
