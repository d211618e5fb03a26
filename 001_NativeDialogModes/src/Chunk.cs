/*
 * Manages one level segment. InitChunk gathers the segment's obstacles and enables the requested
 * numbers of coins and big coins, plus its clocks when the objective is TIME. It also records
 * groupLength, the furthest right edge among those children. ShowChunk then initialises the
 * children one per frame, and UpdateScreenPosition forwards a refresh to them. CheckEndOfScreen
 * hands the chunk to ChunksInstantiator once that edge falls left of the screen. DestroyObstacles
 * removes every child and clears initialized, the flag that gates both InitChunk and the show
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Chunk : InsaneMonoBehaviour
{
	public bool initialized { get; private set; }
	public ChunkInfo info { get; set; }
	float groupLength;
	Obstacle[] obstacles;
	Coin[] coins;
	Clock[] clocks;
	
	public int diff;
	public DifficultyEnum groupDifficulty;
	
	public Coin[] baseCoins;
	public Coin[] baseBigCoins;
	public Clock[] baseClocks;
	
	/// <summary>
	/// Sets up the chunk once; a second call before DestroyObstacles only logs a message.
	/// coinsNumber must not exceed baseCoins.Length, and bigCoinsNumber must not exceed
	/// baseBigCoins.Length. Otherwise coins keeps null slots, which ShowChunkCoroutine and
	/// DestroyObstacles use without a null check.
	/// </summary>
	public void InitChunk(int coinsNumber, int bigCoinsNumber)
	{
		if(!initialized)
		{
			obstacles = GetComponentsInChildren<Obstacle>(true);
			// Regular coins fill indices 0 to coinsNumber-1, and big coins follow from index
			// coinsNumber. For example, 5 and 1 give six slots with the big coin at index 5.
			coins = new Coin[coinsNumber+bigCoinsNumber];
			clocks = new Clock[baseClocks.Length];
			
			TutorialTrigger[] _triggers = GetComponentsInChildren<TutorialTrigger>(true);
		
	        groupLength = 0;

	        for (int i = 0; i < baseCoins.Length; i++)
	        {
	            if (i < coinsNumber)
	            {
	                baseCoins[i].gameObject.SetActive(true);
	                baseCoins[i].collider.enabled = true;
	                coins[i] = baseCoins[i];
	                // The right edge is local x plus half the local x scale; a coin at x 10 with
	                // scale 2 gives 11. groupLength keeps the largest edge seen and starts from 0,
	                // so it is never negative.
	                float _temp = (coins[i].transform.localPosition.x + coins[i].transform.localScale.x / 2);
	                if (_temp > groupLength)
	                {
	                    groupLength = _temp;
	                }
	            }
	            else
	            {
	                baseCoins[i].gameObject.SetActive(false);
	            }
	        }

	        for (int i = 0; i < baseBigCoins.Length; i++)
	        {
	            if (i < bigCoinsNumber)
	            {
	                baseBigCoins[i].gameObject.SetActive(true);
	                baseBigCoins[i].collider.enabled = true;
	                coins[coinsNumber+i] = baseBigCoins[i];
	                float _temp = (baseBigCoins[i].transform.localPosition.x + baseBigCoins[i].transform.localScale.x / 2);
	                if (_temp > groupLength)
	                {
	                    groupLength = _temp;
	                }
	            }
	            else
	            {
	                baseBigCoins[i].gameObject.SetActive(false);
	            }
	        }

	        for (int i = 0; i < baseClocks.Length; i++)
	        {
				
				// When the objective is not TIME, every clock is disabled and its slot in clocks
				// stays null. That is why the later loops null-check clocks.
				if(ObjectivesController.instance.objectiveType == ObjectiveEnum.TIME){
	                baseClocks[i].gameObject.SetActive(true);
	                baseClocks[i].collider.enabled = true;
	                clocks[i] = baseClocks[i];
	                float _temp = (clocks[i].transform.localPosition.x + clocks[i].transform.localScale.x / 2);
	                if (_temp > groupLength)
	                {
	                    groupLength = _temp;
	                }
	            }
	            else
	            {
	                baseClocks[i].gameObject.SetActive(false);
	            }
	        }
			
			// Obstacles and tutorial triggers are measured whether they are active or not, because
			// both were collected with includeInactive set to true.
			for(int o = 0; o < obstacles.Length; o++)
			{
				float _temp = (obstacles[o].transform.localPosition.x + obstacles[o].transform.localScale.x / 2);
	            if (_temp > groupLength)
	            {
	                groupLength = _temp;
	            }
			}
			
			
			
			for(int t = 0; t < _triggers.Length; t++)
			{
				float _temp = (_triggers[t].transform.localPosition.x + _triggers[t].transform.localScale.x*.5f);
	            if (_temp > groupLength)
	            {
	                groupLength = _temp;
	            }
			}
			
			
			initialized = true;
		}
		else
		{
			Debug.Log("Chunk already initialized.");
		}
	}
	
	public void ShowChunk()
	{
		StartCoroutine(ShowChunkCoroutine());
	}
	
	/// <summary>
	/// Initialises one child per WaitForEndOfFrame, so 3 obstacles and 6 coins take 9 frames.
	/// Nothing runs when the game is not playing or the chunk is not initialised.
	/// </summary>
	IEnumerator ShowChunkCoroutine()
	{
		if (Application.isPlaying && initialized)
		{
			for (int p = 0; p < obstacles.Length; p++)
            {
				obstacles[p].Initialize();
				yield return new WaitForEndOfFrame();
            }
			
			for (int c = 0; c < coins.Length; c++)
            {
				coins[c].Init();
				yield return new WaitForEndOfFrame();
            }
			
			if(ObjectivesController.instance.objectiveType == ObjectiveEnum.TIME){
				for (int c = 0; c < clocks.Length; c++)
	            {
					clocks[c].Init();
					yield return new WaitForEndOfFrame();
	            }
			}
		}
	}
	
	public void UpdateScreenPosition()
	{
		if (obstacles != null)
		{
			for (int p = 0; p < obstacles.Length; p++)
	        {
				if (obstacles[p] != null)
	            {
	                obstacles[p].UpdateScreenPosition();
	            }
	        }
		}
		
		if (coins != null)
		{
			for (int c = 0; c < coins.Length; c++)
	        {
				if (coins[c] != null)
	            {
	                coins[c].UpdateScreenPosition();
	            }
	        }
		}
		
		if (clocks != null)
		{
			for (int c = 0; c < clocks.Length; c++)
	        {
				if (clocks[c] != null)
	            {
	                clocks[c].UpdateScreenPosition();
	            }
	        }
		}
	}
	
	public void CheckEndOfScreen()
	{
		// Adds groupLength to the chunk's world x, so the chunk is removed only once its furthest
		// child edge has passed SCREEN_WORLD_ZERO.
		if(transform.position.x + groupLength < ChunksController.SCREEN_WORLD_ZERO)
		{
			groupLength = 0;
			ChunksInstantiator.instance.DestroyChunk(this, true);
		}
	}
	
	public float GetGroupLength()
	{
		return groupLength;
	}
	
	public void DestroyObstacles()
	{
		if (initialized)
		{
			if (obstacles != null)
			{
				// Each collider is disabled before its removal call. Each array is then set to
				// null, so a repeated call skips it.
				for (int i = 0; i < obstacles.Length; i++)
				 {
					obstacles[i].collider.enabled = false;
					obstacles[i].RemoveMe();
				 }
				obstacles = null;
			}
			
			if (coins != null)
			{
				for (int c = 0; c < coins.Length; c++)
				{
					coins[c].collider.enabled = false;
					coins[c].RemoveCoin(false);
				}
				coins = null;
			}
			
			if (clocks != null)
			{
				for (int c = 0; c < clocks.Length; c++)
				{
					if(clocks[c] != null){
						clocks[c].collider.enabled = false;
						clocks[c].RemoveClock(false);
					}
				}
				clocks = null;
			}
			
			// Clearing initialized lets InitChunk run again and keeps ShowChunkCoroutine away from
			// the nulled arrays.
			initialized = false;
		}
	}
}
