/*
 * Holds one catalogue entry; the constructor copies its four arguments into the public fields in
 * order.
 */
using UnityEngine;

public class ChunkListItemInfo{

	public string id;
	public int maxCoins;
	public int maxBigCoins;
	public int pointsNoCoin;

	public ChunkListItemInfo(string pId, int pMaxCoins, int pMaxBigCoins, int pPointsNoCoin)
	{
		id = pId;
		maxCoins = pMaxCoins;
		maxBigCoins = pMaxBigCoins;
		pointsNoCoin = pPointsNoCoin;
	}
}
