/*
 * Plain data record for a chunk: its name, distance, two coin counts and pointsNoCoin.
 */
using UnityEngine;


public class ChunkInfo
{
	public string chunkName;
	public int chunkDistance;
	public int coinsNumber;
	public int bigCoinsNumber;
	public int pointsNoCoin;
}
