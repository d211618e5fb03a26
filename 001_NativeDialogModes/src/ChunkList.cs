/*
 * Builds four static catalogues of chunk entries: three grouped by difficulty and one tutorial
 * set. Each entry is a ChunkListItemInfo holding a name, a coin limit, a big coin limit and a
 * pointsNoCoin value. Init must run before the lists are read, because the fields stay null until
 * then. Each call replaces all four lists with freshly filled ones rather than appending. The
 * count fields are plain static integers set at type load and are not derived from the lists.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Holds only static state, so every caller shares the same four lists. Nothing here creates or
/// needs an instance.
/// </summary>
public class ChunkList
{
	/// <summary>
	/// Each list keeps its entries in the order Init adds them, so a given index selects the same
	/// entry after every Init call.
	/// </summary>
	public static List<ChunkListItemInfo> Easy;
	public static List<ChunkListItemInfo> Medium;
	public static List<ChunkListItemInfo> Hard;
	/// <summary>
	/// Filled by the same Init call as the difficulty lists, with the same entry type.
	/// </summary>
	public static List<ChunkListItemInfo> Tutorial;
	/// <summary>
	/// These counts equal the number of Add calls Init makes for each list (58, 55, 55 and 28), but
	/// they are separate literals. Adding or removing an entry below changes List.Count and leaves
	/// these values as they were, and Init never resets them.
	/// </summary>
	public static  int easyCount = 58;
	public static  int mediumCount = 55;
	public static  int hardCount = 55;
	public static  int tutorialCount = 28;
	
	/// <summary>
	/// Creating new lists first means a repeated call drops the old contents. Any reference a
	/// caller kept to a previous list still points at that old, detached object.
	/// </summary>
	public static void Init()

	{
		Easy = new List<ChunkListItemInfo>();
		Medium = new List<ChunkListItemInfo>();
		Hard = new List<ChunkListItemInfo>();
		Tutorial = new List<ChunkListItemInfo>();

		// Arguments follow the ChunkListItemInfo constructor order: name, maxCoins, maxBigCoins,
		// pointsNoCoin. Here BreakShortGround13 gets maxCoins 5, maxBigCoins 1 and pointsNoCoin
		// 1220.
		Easy.Add(new ChunkListItemInfo("BreakShortGround13", 5, 1, 1220));
		Easy.Add(new ChunkListItemInfo("BreakShortGround22", 7, 1, 620));
		// The two coin limits vary independently. This entry allows only 1 regular coin but 2 big
		// coins, the reverse of most entries.
		Easy.Add(new ChunkListItemInfo("BreakShortGround26", 1, 2, 620));
		// A maxBigCoins of 0 is allowed; this entry has 10 regular coins and no big coins.
		Easy.Add(new ChunkListItemInfo("BreakShortGround27", 10, 0, 620));
		Easy.Add(new ChunkListItemInfo("BreakShortGround28", 5, 2, 620));
		// The four CoinChunk entries appear only in Easy. All of them use pointsNoCoin 20, the
		// smallest value in any list.
		Easy.Add(new ChunkListItemInfo("CoinChunk01", 6, 1, 20));
		Easy.Add(new ChunkListItemInfo("CoinChunk02", 5, 1, 20));
		Easy.Add(new ChunkListItemInfo("CoinChunk03", 3, 1, 20));
		Easy.Add(new ChunkListItemInfo("CoinChunk04", 8, 0, 20));
		Easy.Add(new ChunkListItemInfo("FanShortGround01", 6, 1, 270));
		Easy.Add(new ChunkListItemInfo("FanShortGround02", 7, 1, 520));
		Easy.Add(new ChunkListItemInfo("FanShortGround10", 5, 1, 270));
		Easy.Add(new ChunkListItemInfo("MixedShortGround01", 12, 0, 1320));
		Easy.Add(new ChunkListItemInfo("MixedShortGround02", 3, 1, 1570));
		Easy.Add(new ChunkListItemInfo("MixedShortGround32", 7, 1, 970));
		// Every PlatformShortGround entry in the three difficulty lists uses pointsNoCoin 20.
		// Their numbers are split between Easy, Medium and Hard, and no number repeats across
		// lists.
		Easy.Add(new ChunkListItemInfo("PlatformShortGround01", 9, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround02", 5, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround03", 10, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround06", 6, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround07", 6, 0, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround08", 9, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround09", 4, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround10", 5, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround11", 8, 0, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround12", 6, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround13", 6, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround15", 5, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround17", 7, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround18", 4, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround20", 8, 0, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround22", 8, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround24", 7, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround25", 7, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround45", 11, 0, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround47", 7, 1, 20));
		Easy.Add(new ChunkListItemInfo("PlatformShortGround50", 13, 1, 20));
		// SpringShortGround entries in Easy start at pointsNoCoin 720 and reach 2120 for entry 11
		// below.
		Easy.Add(new ChunkListItemInfo("SpringShortGround02", 10, 1, 720));
		Easy.Add(new ChunkListItemInfo("SpringShortGround03", 12, 1, 720));
		Easy.Add(new ChunkListItemInfo("SpringShortGround04", 10, 1, 720));
		Easy.Add(new ChunkListItemInfo("SpringShortGround05", 6, 1, 720));
		Easy.Add(new ChunkListItemInfo("SpringShortGround06", 5, 1, 720));
		Easy.Add(new ChunkListItemInfo("SpringShortGround07", 7, 1, 720));
		Easy.Add(new ChunkListItemInfo("SpringShortGround09", 10, 0, 720));
		Easy.Add(new ChunkListItemInfo("SpringShortGround11", 8, 0, 2120));
		Easy.Add(new ChunkListItemInfo("SpringShortGround12", 8, 2, 1420));
		Easy.Add(new ChunkListItemInfo("SpringShortGround18", 7, 1, 1420));
		Easy.Add(new ChunkListItemInfo("SpringShortGround26", 3, 2, 720));
		// The VeryEasyChunk entries exist only in Easy, and all use pointsNoCoin 20.
		Easy.Add(new ChunkListItemInfo("VeryEasyChunk01", 5, 1, 20));
		Easy.Add(new ChunkListItemInfo("VeryEasyChunk02", 6, 1, 20));
		Easy.Add(new ChunkListItemInfo("VeryEasyChunk03", 9, 0, 20));
		Easy.Add(new ChunkListItemInfo("VeryEasyChunk04", 7, 1, 20));
		Easy.Add(new ChunkListItemInfo("VeryEasyChunk05", 4, 1, 20));
		Easy.Add(new ChunkListItemInfo("VeryEasyChunk06", 10, 1, 20));
		// All six ZipShortGround entries across the three difficulty lists use pointsNoCoin 520.
		Easy.Add(new ChunkListItemInfo("ZipShortGround01", 15, 0, 520));
		Easy.Add(new ChunkListItemInfo("ZipShortGround04", 18, 1, 520));
		Easy.Add(new ChunkListItemInfo("ZzUCoinPathShortGround01", 12, 2, 1570));
		// Holds Easy's largest maxCoins, 27, which it shares with entry 03. It also holds Easy's
		// largest pointsNoCoin, 2870.
		Easy.Add(new ChunkListItemInfo("ZzUCoinPathShortGround02", 27, 2, 2870));
		Easy.Add(new ChunkListItemInfo("ZzUCoinPathShortGround03", 27, 2, 2670));

		// Medium begins here. Like the other lists it is in ascending name order, and none of its
		// names appears in Easy, Hard or Tutorial.
		Medium.Add(new ChunkListItemInfo("BreakShortGround02", 8, 0, 620));
		Medium.Add(new ChunkListItemInfo("BreakShortGround03", 4, 1, 620));
		Medium.Add(new ChunkListItemInfo("BreakShortGround05", 7, 1, 620));
		// Entries with 2 regular and 2 big coins, like this one, occur in Medium and Hard but not
		// in Easy.
		Medium.Add(new ChunkListItemInfo("BreakShortGround08", 2, 2, 1220));
		Medium.Add(new ChunkListItemInfo("BreakShortGround09", 2, 2, 620));
		Medium.Add(new ChunkListItemInfo("BreakShortGround11", 7, 1, 620));
		Medium.Add(new ChunkListItemInfo("BreakShortGround12", 6, 1, 620));
		Medium.Add(new ChunkListItemInfo("BreakShortGround14", 7, 1, 1220));
		Medium.Add(new ChunkListItemInfo("BreakShortGround15", 7, 1, 620));
		Medium.Add(new ChunkListItemInfo("BreakShortGround16", 7, 1, 620));
		Medium.Add(new ChunkListItemInfo("BreakShortGround18", 7, 1, 1220));
		Medium.Add(new ChunkListItemInfo("BreakShortGround19", 7, 1, 1820));
		Medium.Add(new ChunkListItemInfo("BreakShortGround20", 9, 0, 1220));
		Medium.Add(new ChunkListItemInfo("BreakShortGround21", 7, 1, 1220));
		Medium.Add(new ChunkListItemInfo("BreakShortGround24", 6, 1, 1820));
		// Most FanShortGround entries use pointsNoCoin 270. This one uses 770, and Easy's
		// FanShortGround02 uses 520.
		Medium.Add(new ChunkListItemInfo("FanShortGround06", 12, 0, 770));
		Medium.Add(new ChunkListItemInfo("FanShortGround08", 7, 1, 270));
		Medium.Add(new ChunkListItemInfo("FanShortGround09", 12, 0, 270));
		Medium.Add(new ChunkListItemInfo("MixedShortGround03", 3, 1, 1570));
		Medium.Add(new ChunkListItemInfo("MixedShortGround05", 7, 1, 1320));
		Medium.Add(new ChunkListItemInfo("MixedShortGround07", 7, 1, 1670));
		// 2170 here is the highest pointsNoCoin in Medium.
		Medium.Add(new ChunkListItemInfo("MixedShortGround08", 7, 1, 2170));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround04", 5, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround05", 9, 0, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround14", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround16", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround19", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround21", 9, 0, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround26", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround27", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround28", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround31", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround32", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround34", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround36", 6, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround37", 6, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround38", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround39", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround40", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround41", 6, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround43", 12, 0, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround44", 2, 2, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround46", 12, 0, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround48", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround49", 2, 2, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround51", 10, 1, 20));
		Medium.Add(new ChunkListItemInfo("PlatformShortGround52", 7, 1, 20));
		Medium.Add(new ChunkListItemInfo("SpringShortGround08", 7, 1, 720));
		Medium.Add(new ChunkListItemInfo("SpringShortGround15", 7, 1, 1420));
		Medium.Add(new ChunkListItemInfo("SpringShortGround16", 7, 1, 1420));
		Medium.Add(new ChunkListItemInfo("SpringShortGround19", 7, 1, 2120));
		Medium.Add(new ChunkListItemInfo("SpringShortGround21", 10, 0, 1420));
		Medium.Add(new ChunkListItemInfo("SpringShortGround27", 6, 1, 720));
		Medium.Add(new ChunkListItemInfo("ZipShortGround02", 7, 1, 520));
		Medium.Add(new ChunkListItemInfo("ZipShortGround05", 12, 0, 520));

		// Hard starts here. Its pointsNoCoin values go higher than in any other list, up to 5220.
		Hard.Add(new ChunkListItemInfo("BreakShortGround01", 5, 1, 620));
		Hard.Add(new ChunkListItemInfo("BreakShortGround04", 3, 1, 1220));
		Hard.Add(new ChunkListItemInfo("BreakShortGround06", 5, 1, 1820));
		Hard.Add(new ChunkListItemInfo("BreakShortGround07", 7, 1, 620));
		Hard.Add(new ChunkListItemInfo("BreakShortGround10", 4, 1, 620));
		Hard.Add(new ChunkListItemInfo("BreakShortGround17", 7, 1, 2420));
		Hard.Add(new ChunkListItemInfo("BreakShortGround23", 7, 1, 2420));
		Hard.Add(new ChunkListItemInfo("BreakShortGround25", 5, 1, 1220));
		Hard.Add(new ChunkListItemInfo("FanShortGround03", 7, 1, 270));
		Hard.Add(new ChunkListItemInfo("FanShortGround04", 6, 1, 270));
		Hard.Add(new ChunkListItemInfo("FanShortGround05", 2, 2, 270));
		Hard.Add(new ChunkListItemInfo("FanShortGround07", 10, 0, 270));
		Hard.Add(new ChunkListItemInfo("MixedShortGround04", 11, 0, 2570));
		Hard.Add(new ChunkListItemInfo("MixedShortGround06", 7, 1, 1920));
		Hard.Add(new ChunkListItemInfo("MixedShortGround09", 7, 1, 2870));
		Hard.Add(new ChunkListItemInfo("MixedShortGround10", 7, 1, 2420));
		Hard.Add(new ChunkListItemInfo("MixedShortGround11", 7, 1, 1920));
		Hard.Add(new ChunkListItemInfo("MixedShortGround12", 7, 1, 1670));
		Hard.Add(new ChunkListItemInfo("MixedShortGround13", 6, 1, 2870));
		Hard.Add(new ChunkListItemInfo("MixedShortGround14", 2, 2, 2870));
		Hard.Add(new ChunkListItemInfo("MixedShortGround15", 7, 1, 2770));
		Hard.Add(new ChunkListItemInfo("MixedShortGround16", 7, 1, 1320));
		Hard.Add(new ChunkListItemInfo("MixedShortGround17", 7, 1, 1720));
		Hard.Add(new ChunkListItemInfo("MixedShortGround18", 7, 1, 2170));
		Hard.Add(new ChunkListItemInfo("MixedShortGround19", 7, 1, 1570));
		Hard.Add(new ChunkListItemInfo("MixedShortGround20", 7, 1, 1820));
		Hard.Add(new ChunkListItemInfo("MixedShortGround21", 11, 0, 2170));
		Hard.Add(new ChunkListItemInfo("MixedShortGround22", 12, 0, 1670));
		Hard.Add(new ChunkListItemInfo("MixedShortGround23", 7, 1, 1470));
		Hard.Add(new ChunkListItemInfo("MixedShortGround24", 7, 1, 2770));
		Hard.Add(new ChunkListItemInfo("MixedShortGround25", 6, 1, 2320));
		Hard.Add(new ChunkListItemInfo("MixedShortGround26", 7, 1, 1470));
		Hard.Add(new ChunkListItemInfo("MixedShortGround27", 7, 1, 2770));
		Hard.Add(new ChunkListItemInfo("MixedShortGround28", 7, 1, 2070));
		Hard.Add(new ChunkListItemInfo("MixedShortGround29", 10, 0, 4420));
		// MixedShortGround30 has the largest pointsNoCoin in the four lists, 5220.
		// MixedShortGround29 above is next at 4420.
		Hard.Add(new ChunkListItemInfo("MixedShortGround30", 7, 1, 5220));
		Hard.Add(new ChunkListItemInfo("MixedShortGround31", 7, 1, 2070));
		// Hard's PlatformShortGround entries keep the pointsNoCoin of 20 used in the easier lists.
		// Within Hard, only their names and coin limits set them apart.
		Hard.Add(new ChunkListItemInfo("PlatformShortGround23", 4, 1, 20));
		Hard.Add(new ChunkListItemInfo("PlatformShortGround29", 7, 1, 20));
		Hard.Add(new ChunkListItemInfo("PlatformShortGround30", 5, 1, 20));
		Hard.Add(new ChunkListItemInfo("PlatformShortGround33", 7, 1, 20));
		Hard.Add(new ChunkListItemInfo("PlatformShortGround35", 7, 1, 20));
		Hard.Add(new ChunkListItemInfo("PlatformShortGround42", 2, 2, 20));
		Hard.Add(new ChunkListItemInfo("SpringShortGround01", 4, 1, 720));
		Hard.Add(new ChunkListItemInfo("SpringShortGround10", 6, 1, 720));
		Hard.Add(new ChunkListItemInfo("SpringShortGround13", 7, 1, 720));
		Hard.Add(new ChunkListItemInfo("SpringShortGround14", 12, 0, 2120));
		Hard.Add(new ChunkListItemInfo("SpringShortGround17", 7, 1, 720));
		Hard.Add(new ChunkListItemInfo("SpringShortGround20", 2, 2, 2120));
		Hard.Add(new ChunkListItemInfo("SpringShortGround22", 7, 1, 1420));
		Hard.Add(new ChunkListItemInfo("SpringShortGround23", 11, 0, 1420));
		Hard.Add(new ChunkListItemInfo("SpringShortGround24", 7, 1, 1420));
		Hard.Add(new ChunkListItemInfo("SpringShortGround25", 7, 1, 1420));
		Hard.Add(new ChunkListItemInfo("ZipShortGround03", 7, 1, 520));
		Hard.Add(new ChunkListItemInfo("ZipShortGround06", 5, 1, 520));

		// Tutorial entries use the same four-argument layout. The list holds NewTutorialChunk,
		// TutorialChunk and TutorialChunkTrigger names in ascending order.
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk01", 12, 1, 20));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk02", 5, 1, 20));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk03", 13, 1, 1220));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk04", 10, 1, 20));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk05", 7, 0, 1220));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk06", 12, 1, 2120));
		// NewTutorialChunk07 and NewTutorialChunk09 have maxBigCoins 4, the most any entry in the
		// four lists allows.
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk07", 15, 4, 1220));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk08", 9, 1, 970));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk09", 5, 4, 770));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk10", 13, 2, 620));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk11", 16, 1, 1920));
		Tutorial.Add(new ChunkListItemInfo("NewTutorialChunk12", 10, 3, 1270));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk01", 1, 0, 20));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk02", 5, 0, 20));
		// A maxCoins of 0 with maxBigCoins 1 is valid data here; TutorialChunk11 below has the
		// same limits.
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk03", 0, 1, 20));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk04", 2, 1, 20));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk05", 5, 0, 620));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk06", 10, 0, 1220));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk07", 2, 0, 620));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk08", 2, 1, 20));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk09", 3, 1, 720));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk10", 12, 1, 2120));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk11", 0, 1, 270));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunk12", 7, 1, 770));
		// The four TutorialChunkTrigger entries allow no coins of either kind, and all use
		// pointsNoCoin 20.
		Tutorial.Add(new ChunkListItemInfo("TutorialChunkTriggerJump", 0, 0, 20));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunkTriggerJumpHold", 0, 0, 20));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunkTriggerPause", 0, 0, 20));
		Tutorial.Add(new ChunkListItemInfo("TutorialChunkTriggerSlide", 0, 0, 20));
	}
}
