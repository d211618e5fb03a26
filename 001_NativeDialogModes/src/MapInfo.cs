/*
 * Holds hand-placed layout data for seven map chunks and the GUI objects that draw them. The
 * constructor fills two parallel lists once, so index i of the info list and index i of the GUI
 * list always describe the same chunk. BuildChunk hands that pair, plus the shared scroll
 * container, to the GUI object and returns the float it reports. DestroyChunk tears down the same
 * GUI object so that it can be built again later. Each chunk's level numbers continue where the
 * previous chunk stopped, giving one unbroken numbering from 0 to 99 across the whole map.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapInfo
{
	/// <summary>
	/// Layout data per chunk, added in a fixed order by the constructor; an entry's position in
	/// this list is the chunk index that BuildChunk and DestroyChunk take.
	/// </summary>
	List<MapChunkInfo> mapChunkInfoList;
	/// <summary>
	/// One GUI object per chunk, created once and reused. DestroyChunk does not remove the entry,
	/// so a later BuildChunk with the same index calls CreateGUI on the same instance again.
	/// </summary>
	List<MapChunkGUI> mapChunks;
	
	/// <summary>
	/// Shared by every chunk; it is stored only so that BuildChunk can pass it on to CreateGUI.
	/// </summary>
	GUIScrollObject scrollContainer;
	
	//MapInfo constructor create information for each map chunk
	public MapInfo(GUIScrollObject pScrollContainer)
	{
		scrollContainer = pScrollContainer;
		
		// The order of these Add calls fixes the chunk index: CreateChunk1 becomes index 0 and
		// CreateChunk7 becomes index 6, so the valid indices for BuildChunk and DestroyChunk are 0
		// to 6.
		mapChunkInfoList = new List<MapChunkInfo>();
		mapChunkInfoList.Add(CreateChunk1());
		mapChunkInfoList.Add(CreateChunk2());
		mapChunkInfoList.Add(CreateChunk3());
		mapChunkInfoList.Add(CreateChunk4());
		mapChunkInfoList.Add(CreateChunk5());
		mapChunkInfoList.Add(CreateChunk6());
		mapChunkInfoList.Add(CreateChunk7());
		
		// Exactly seven GUI objects, one for each info entry added above. A new chunk must be
		// added to both lists, or BuildChunk would index past the end of one of them.
		mapChunks = new List<MapChunkGUI>();
		mapChunks.Add(new MapChunkGUI());
		mapChunks.Add(new MapChunkGUI());
		mapChunks.Add(new MapChunkGUI());
		mapChunks.Add(new MapChunkGUI());
		mapChunks.Add(new MapChunkGUI());
		mapChunks.Add(new MapChunkGUI());
		mapChunks.Add(new MapChunkGUI());
	}
	
	//build gui from information, return a height of current chunk to adjust a height of scrollcontainer
	public float BuildChunk(int pChunkIndex)
	{
		// An index outside 0..6 makes the List indexer throw ArgumentOutOfRangeException before
		// CreateGUI runs. Example: BuildChunk(2) builds the chunk made by CreateChunk3, whose
		// buttons carry levels 30 to 46.
		return mapChunks[pChunkIndex].CreateGUI(scrollContainer, pChunkIndex, mapChunkInfoList[pChunkIndex]);
	}
	
	//destroy gui when swipe to other chunk
	public void DestroyChunk(int pChunkIndex)
	{
		// Only the GUI side is torn down; the info entry stays in mapChunkInfoList, so calling
		// BuildChunk again with this index rebuilds the chunk from the same data.
		mapChunks[pChunkIndex].DestroyGUI();
	}
	
	//create chunk 1
	MapChunkInfo CreateChunk1()
	{
		// Every CreateChunk method fills the same five arrays. Within a chunk, levelNumber has the
		// same length as buttonPosition, so button i shows levelNumber[i]. gatePosition and
		// gateIndex also have equal lengths, so gate j's position pairs with gateIndex[j].
		MapChunkInfo _chunkInfo = new MapChunkInfo();
	
		// button position
		_chunkInfo.buttonPosition = new Vector2[16];
		// Positions are plain Vector2 values carried in MapChunkInfo to MapChunkGUI.CreateGUI;
		// nothing in this class reads, scales or checks them.
		_chunkInfo.buttonPosition[0] = new Vector2(166f, 223f);
		_chunkInfo.buttonPosition[1] = new Vector2(135f, 414f);
		_chunkInfo.buttonPosition[2] = new Vector2(133f, 633f);
		_chunkInfo.buttonPosition[3] = new Vector2(351f, 636f);
		_chunkInfo.buttonPosition[4] = new Vector2(443f, 440f);
		_chunkInfo.buttonPosition[5] = new Vector2(342f, 275f);
		_chunkInfo.buttonPosition[6] = new Vector2(452f, 124f);
		_chunkInfo.buttonPosition[7] = new Vector2(619f, 223f);
		_chunkInfo.buttonPosition[8] = new Vector2(594f, 435f);
		_chunkInfo.buttonPosition[9] = new Vector2(577f, 622f);
		_chunkInfo.buttonPosition[10] = new Vector2(773f, 633f);
		_chunkInfo.buttonPosition[11] = new Vector2(904f, 513f);
		_chunkInfo.buttonPosition[12] = new Vector2(907f, 319f);
		_chunkInfo.buttonPosition[13] = new Vector2(752f, 224f);
		_chunkInfo.buttonPosition[14] = new Vector2(684f, 43f);
		_chunkInfo.buttonPosition[15] = new Vector2(890f, 37f);
		
		// gift position
		_chunkInfo.giftPosition = new Vector2[15];
		// Fifteen gifts against sixteen buttons. The gift count is one lower than the button count
		// in every chunk except chunk 4, where both are fifteen.
		_chunkInfo.giftPosition[0] = new Vector2(168f, 316f);
		_chunkInfo.giftPosition[1] = new Vector2(95f, 521f);
		_chunkInfo.giftPosition[2] = new Vector2(245f, 663f);
		_chunkInfo.giftPosition[3] = new Vector2(432f, 535f);
		_chunkInfo.giftPosition[4] = new Vector2(443f, 342f);
		_chunkInfo.giftPosition[5] = new Vector2(351f, 166f);
		_chunkInfo.giftPosition[6] = new Vector2(560f, 130f);
		_chunkInfo.giftPosition[7] = new Vector2(621f, 328f);
		_chunkInfo.giftPosition[8] = new Vector2(577f, 521f);
		_chunkInfo.giftPosition[9] = new Vector2(673f, 668f);
		_chunkInfo.giftPosition[10] = new Vector2(890f, 619f);
		_chunkInfo.giftPosition[11] = new Vector2(918f, 415f);
		_chunkInfo.giftPosition[12] = new Vector2(860f, 236f);
		_chunkInfo.giftPosition[13] = new Vector2(697f, 138f);
		_chunkInfo.giftPosition[14] = new Vector2(788f, 32f);
		
		// gate position
		_chunkInfo.gatePosition = new Vector2[1];
		_chunkInfo.gatePosition[0] = new Vector2(762f, 611f);
		
		// gate index
		_chunkInfo.gateIndex = new int[1];
		// Gate indices run on consecutively across chunks: 1 here, 2 in chunk 2, 3 and 4 in chunk
		// 3, 5 and 6 in chunk 4, 7 in chunk 5, 8 and 9 in chunk 6, and none in chunk 7.
		_chunkInfo.gateIndex[0] = 1;
		
		// level number
		_chunkInfo.levelNumber = new int[16];
		// Levels start at 0 in the first chunk, so button 0 is level 0 and button 15 is level 15.
		for (int i=0; i<_chunkInfo.levelNumber.Length; i++)
			_chunkInfo.levelNumber[i] = i;
		
		return _chunkInfo;
	}
	
	MapChunkInfo CreateChunk2()
	{
		// Same five-array scheme as chunk 1, here with fourteen buttons, thirteen gifts and one
		// gate.
		MapChunkInfo _chunkInfo = new MapChunkInfo();
	
		// button position
		_chunkInfo.buttonPosition = new Vector2[14];
		_chunkInfo.buttonPosition[0] = new Vector2(31f, 208f);
		_chunkInfo.buttonPosition[1] = new Vector2(158f, 325f);
		_chunkInfo.buttonPosition[2] = new Vector2(214f, 182f);
		_chunkInfo.buttonPosition[3] = new Vector2(199f, 31f);
		_chunkInfo.buttonPosition[4] = new Vector2(436f, 25f);
		_chunkInfo.buttonPosition[5] = new Vector2(479f, 184f);
		_chunkInfo.buttonPosition[6] = new Vector2(353f, 345f);
		_chunkInfo.buttonPosition[7] = new Vector2(285f, 507f);
		_chunkInfo.buttonPosition[8] = new Vector2(428f, 633f);
		_chunkInfo.buttonPosition[9] = new Vector2(572f, 518f);
		_chunkInfo.buttonPosition[10] = new Vector2(690f, 407f);
		_chunkInfo.buttonPosition[11] = new Vector2(758f, 229f);
		_chunkInfo.buttonPosition[12] = new Vector2(752f, 50f);
		_chunkInfo.buttonPosition[13] = new Vector2(913f, 71f);
		
		// gift position
		_chunkInfo.giftPosition = new Vector2[13];
		_chunkInfo.giftPosition[0] = new Vector2(41f, 324f);
		_chunkInfo.giftPosition[1] = new Vector2(247f, 291f);
		_chunkInfo.giftPosition[2] = new Vector2(160f, 104f);
		_chunkInfo.giftPosition[3] = new Vector2(322f, 0f);
		_chunkInfo.giftPosition[4] = new Vector2(525f, 84f);
		_chunkInfo.giftPosition[5] = new Vector2(466f, 291f);
		_chunkInfo.giftPosition[6] = new Vector2(257f, 409f);
		_chunkInfo.giftPosition[7] = new Vector2(307f, 613f);
		_chunkInfo.giftPosition[8] = new Vector2(544f, 630f);
		_chunkInfo.giftPosition[9] = new Vector2(587f, 426f);
		_chunkInfo.giftPosition[10] = new Vector2(788f, 328f);
		_chunkInfo.giftPosition[11] = new Vector2(730f, 143f);
		_chunkInfo.giftPosition[12] = new Vector2(842f, 6f);
		
		// gate position
		_chunkInfo.gatePosition = new Vector2[1];
		_chunkInfo.gatePosition[0] = new Vector2(425f, 7f);
		
		// gate index
		_chunkInfo.gateIndex = new int[1];
		_chunkInfo.gateIndex[0] = 2;
		
		// level number
		_chunkInfo.levelNumber = new int[14];
		// The offset 16 equals the first chunk's button count, so numbering continues after chunk
		// 1's last level, 15: button 0 here is level 16 and button 13 is level 29.
		for (int i=0; i<_chunkInfo.levelNumber.Length; i++)
			_chunkInfo.levelNumber[i] = i + 16;		
		
		return _chunkInfo;
	}
	
	MapChunkInfo CreateChunk3()
	{
		MapChunkInfo _chunkInfo = new MapChunkInfo();
	
		// button position
		_chunkInfo.buttonPosition = new Vector2[17];
		// Seventeen buttons make this the largest chunk, and the size of its levelNumber array
		// below must match.
		_chunkInfo.buttonPosition[0] = new Vector2(94f, 107f);
		_chunkInfo.buttonPosition[1] = new Vector2(226f, 248f);
		_chunkInfo.buttonPosition[2] = new Vector2(147f, 406f);
		_chunkInfo.buttonPosition[3] = new Vector2(94f, 566f);
		_chunkInfo.buttonPosition[4] = new Vector2(222f, 632f);
		_chunkInfo.buttonPosition[5] = new Vector2(362f, 518f);
		_chunkInfo.buttonPosition[6] = new Vector2(372f, 380f);
		_chunkInfo.buttonPosition[7] = new Vector2(372f, 149f);
		_chunkInfo.buttonPosition[8] = new Vector2(505f, 24f);
		_chunkInfo.buttonPosition[9] = new Vector2(647f, 141f);
		_chunkInfo.buttonPosition[10] = new Vector2(516f, 290f);
		_chunkInfo.buttonPosition[11] = new Vector2(547f, 471f);
		_chunkInfo.buttonPosition[12] = new Vector2(695f, 587f);
		_chunkInfo.buttonPosition[13] = new Vector2(880f, 518f);
		_chunkInfo.buttonPosition[14] = new Vector2(884f, 340f);
		_chunkInfo.buttonPosition[15] = new Vector2(812f, 182f);
		_chunkInfo.buttonPosition[16] = new Vector2(916f, 18f);
		
		// gift position
		_chunkInfo.giftPosition = new Vector2[16];
		_chunkInfo.giftPosition[0] = new Vector2(213f, 143f);
		_chunkInfo.giftPosition[1] = new Vector2(208f, 347f);
		_chunkInfo.giftPosition[2] = new Vector2(96f, 475f);
		_chunkInfo.giftPosition[3] = new Vector2(120f, 661f);
		_chunkInfo.giftPosition[4] = new Vector2(334f, 613f);
		_chunkInfo.giftPosition[5] = new Vector2(373f, 426f);
		_chunkInfo.giftPosition[6] = new Vector2(345f, 249f);
		_chunkInfo.giftPosition[7] = new Vector2(457f, 104f);
		_chunkInfo.giftPosition[8] = new Vector2(624f, 32f);
		_chunkInfo.giftPosition[9] = new Vector2(630f, 242f);
		_chunkInfo.giftPosition[10] = new Vector2(516f, 377f);
		_chunkInfo.giftPosition[11] = new Vector2(578f, 566f);
		_chunkInfo.giftPosition[12] = new Vector2(803f, 599f);
		_chunkInfo.giftPosition[13] = new Vector2(920f, 426f);
		_chunkInfo.giftPosition[14] = new Vector2(803f, 265f);
		_chunkInfo.giftPosition[15] = new Vector2(803f, 61f);
		
		// gate position
		_chunkInfo.gatePosition = new Vector2[2];
		// Two gates in this chunk: gatePosition[0] belongs to gateIndex[0] (3) and gatePosition[1]
		// to gateIndex[1] (4).
		_chunkInfo.gatePosition[0] = new Vector2(87f, 86f);
		_chunkInfo.gatePosition[1] = new Vector2(494f, 269f);
		
		// gate index
		_chunkInfo.gateIndex = new int[2];
		_chunkInfo.gateIndex[0] = 3;
		_chunkInfo.gateIndex[1] = 4;
		
		// level number
		_chunkInfo.levelNumber = new int[17];
		// Offset 30 = 16 + 14, the button counts of the first two chunks; seventeen buttons cover
		// levels 30 to 46.
		for (int i=0; i<_chunkInfo.levelNumber.Length; i++)
			_chunkInfo.levelNumber[i] = i + 30;
		
		return _chunkInfo;
	}
	
	MapChunkInfo CreateChunk4()
	{
		MapChunkInfo _chunkInfo = new MapChunkInfo();
	
		// button position
		_chunkInfo.buttonPosition = new Vector2[15];
		_chunkInfo.buttonPosition[0] = new Vector2(118f, 46f);
		_chunkInfo.buttonPosition[1] = new Vector2(164f, 227f);
		_chunkInfo.buttonPosition[2] = new Vector2(47f, 360f);
		_chunkInfo.buttonPosition[3] = new Vector2(29f, 546f);
		_chunkInfo.buttonPosition[4] = new Vector2(209f, 595f);
		_chunkInfo.buttonPosition[5] = new Vector2(296f, 451f);
		_chunkInfo.buttonPosition[6] = new Vector2(307f, 245f);
		_chunkInfo.buttonPosition[7] = new Vector2(463f, 141f);
		_chunkInfo.buttonPosition[8] = new Vector2(646f, 182f);
		_chunkInfo.buttonPosition[9] = new Vector2(597f, 356f);
		_chunkInfo.buttonPosition[10] = new Vector2(400f, 364f);
		_chunkInfo.buttonPosition[11] = new Vector2(455f, 539f);
		_chunkInfo.buttonPosition[12] = new Vector2(630f, 475f);
		_chunkInfo.buttonPosition[13] = new Vector2(820f, 356f);
		_chunkInfo.buttonPosition[14] = new Vector2(912f, 217f);
		
		// gift position
		_chunkInfo.giftPosition = new Vector2[15];
		// Chunk 4 is the only chunk with as many gifts as buttons, fifteen of each.
		_chunkInfo.giftPosition[0] = new Vector2(213f, 129f);
		_chunkInfo.giftPosition[1] = new Vector2(166f, 328f);
		_chunkInfo.giftPosition[2] = new Vector2(47f, 451f);
		_chunkInfo.giftPosition[3] = new Vector2(103f, 620f);
		_chunkInfo.giftPosition[4] = new Vector2(319f, 561f);
		_chunkInfo.giftPosition[5] = new Vector2(281f, 347f);
		_chunkInfo.giftPosition[6] = new Vector2(357f, 154f);
		_chunkInfo.giftPosition[7] = new Vector2(563f, 119f);
		_chunkInfo.giftPosition[8] = new Vector2(684f, 279f);
		_chunkInfo.giftPosition[9] = new Vector2(508f, 398f);
		_chunkInfo.giftPosition[10] = new Vector2(410f, 455f);
		_chunkInfo.giftPosition[11] = new Vector2(563f, 553f);
		_chunkInfo.giftPosition[12] = new Vector2(727f, 435f);
		_chunkInfo.giftPosition[13] = new Vector2(920f, 325f);
		_chunkInfo.giftPosition[14] = new Vector2(914f, 103f);
		
		// gate position
		_chunkInfo.gatePosition = new Vector2[2];
		// gatePosition[0] pairs with gate 5 and gatePosition[1] with gate 6 through the gateIndex
		// array below.
		_chunkInfo.gatePosition[0] = new Vector2(20f, 531f);
		_chunkInfo.gatePosition[1] = new Vector2(809f, 335f);
		
		// gate index
		_chunkInfo.gateIndex = new int[2];
		_chunkInfo.gateIndex[0] = 5;
		_chunkInfo.gateIndex[1] = 6;
		
		// level number
		_chunkInfo.levelNumber = new int[15];
		// Offset 47 = 30 + 17, giving levels 47 to 61. If the button count of any earlier chunk
		// changes, this offset and every later one must shift by the same amount, or level numbers
		// would repeat or be skipped.
		for (int i=0; i<_chunkInfo.levelNumber.Length; i++)
			_chunkInfo.levelNumber[i] = i + 47;
		
		return _chunkInfo;
	}
	
	MapChunkInfo CreateChunk5()
	{
		MapChunkInfo _chunkInfo = new MapChunkInfo();
	
		// button position
		_chunkInfo.buttonPosition = new Vector2[15];
		_chunkInfo.buttonPosition[0] = new Vector2(37f, 58f);
		_chunkInfo.buttonPosition[1] = new Vector2(151f, 176f);
		_chunkInfo.buttonPosition[2] = new Vector2(55f, 370f);
		_chunkInfo.buttonPosition[3] = new Vector2(3f, 510f);
		_chunkInfo.buttonPosition[4] = new Vector2(135f, 643f);
		_chunkInfo.buttonPosition[5] = new Vector2(286f, 555f);
		_chunkInfo.buttonPosition[6] = new Vector2(249f, 382f);
		_chunkInfo.buttonPosition[7] = new Vector2(273f, 203f);
		_chunkInfo.buttonPosition[8] = new Vector2(446f, 93f);
		_chunkInfo.buttonPosition[9] = new Vector2(653f, 153f);
		_chunkInfo.buttonPosition[10] = new Vector2(669f, 378f);
		_chunkInfo.buttonPosition[11] = new Vector2(495f, 499f);
		_chunkInfo.buttonPosition[12] = new Vector2(620f, 633f);
		_chunkInfo.buttonPosition[13] = new Vector2(765f, 551f);
		_chunkInfo.buttonPosition[14] = new Vector2(910f, 398f);
		
		// gift position
		_chunkInfo.giftPosition = new Vector2[14];
		_chunkInfo.giftPosition[0] = new Vector2(163f, 78f);
		_chunkInfo.giftPosition[1] = new Vector2(145f, 280f);
		_chunkInfo.giftPosition[2] = new Vector2(47f, 445f);
		_chunkInfo.giftPosition[3] = new Vector2(31f, 604f);
		_chunkInfo.giftPosition[4] = new Vector2(259f, 640f);
		_chunkInfo.giftPosition[5] = new Vector2(281f, 465f);
		_chunkInfo.giftPosition[6] = new Vector2(259f, 290f);
		_chunkInfo.giftPosition[7] = new Vector2(355f, 119f);
		_chunkInfo.giftPosition[8] = new Vector2(563f, 90f);
		_chunkInfo.giftPosition[9] = new Vector2(710f, 262f);
		_chunkInfo.giftPosition[10] = new Vector2(563f, 395f);
		_chunkInfo.giftPosition[11] = new Vector2(497f, 605f);
		_chunkInfo.giftPosition[12] = new Vector2(727f, 631f);
		_chunkInfo.giftPosition[13] = new Vector2(816f, 445f);
		
		// gate position
		_chunkInfo.gatePosition = new Vector2[1];
		// The single gate here pairs with gateIndex[0], which is 7.
		_chunkInfo.gatePosition[0] = new Vector2(435f, 71f);
		
		// gate index
		_chunkInfo.gateIndex = new int[1];
		_chunkInfo.gateIndex[0] = 7;
		
		// level number
		_chunkInfo.levelNumber = new int[15];
		// Offset 62 = 47 + 15, giving levels 62 to 76.
		for (int i=0; i<_chunkInfo.levelNumber.Length; i++)
			_chunkInfo.levelNumber[i] = i + 62;
		
		return _chunkInfo;
	}
	
	MapChunkInfo CreateChunk6()
	{
		MapChunkInfo _chunkInfo = new MapChunkInfo();
	
		// button position
		_chunkInfo.buttonPosition = new Vector2[15];
		_chunkInfo.buttonPosition[0] = new Vector2(63f, 303f);
		_chunkInfo.buttonPosition[1] = new Vector2(225f, 203f);
		_chunkInfo.buttonPosition[2] = new Vector2(281f, 37f);
		_chunkInfo.buttonPosition[3] = new Vector2(455f, 68f);
		_chunkInfo.buttonPosition[4] = new Vector2(503f, 246f);
		_chunkInfo.buttonPosition[5] = new Vector2(416f, 382f);
		_chunkInfo.buttonPosition[6] = new Vector2(193f, 426f);
		_chunkInfo.buttonPosition[7] = new Vector2(63f, 559f);
		_chunkInfo.buttonPosition[8] = new Vector2(208f, 654f);
		_chunkInfo.buttonPosition[9] = new Vector2(377f, 551f);
		_chunkInfo.buttonPosition[10] = new Vector2(565f, 507f);
		_chunkInfo.buttonPosition[11] = new Vector2(709f, 400f);
		_chunkInfo.buttonPosition[12] = new Vector2(760f, 193f);
		_chunkInfo.buttonPosition[13] = new Vector2(679f, 37f);
		_chunkInfo.buttonPosition[14] = new Vector2(854f, 32f);
		
		// gift position
		_chunkInfo.giftPosition = new Vector2[14];
		_chunkInfo.giftPosition[0] = new Vector2(175f, 302f);
		_chunkInfo.giftPosition[1] = new Vector2(283f, 119f);
		_chunkInfo.giftPosition[2] = new Vector2(379f, 11f);
		_chunkInfo.giftPosition[3] = new Vector2(524f, 163f);
		_chunkInfo.giftPosition[4] = new Vector2(493f, 341f);
		_chunkInfo.giftPosition[5] = new Vector2(310f, 423f);
		_chunkInfo.giftPosition[6] = new Vector2(69f, 445f);
		_chunkInfo.giftPosition[7] = new Vector2(87f, 654f);
		_chunkInfo.giftPosition[8] = new Vector2(333f, 654f);
		_chunkInfo.giftPosition[9] = new Vector2(459f, 477f);
		_chunkInfo.giftPosition[10] = new Vector2(681f, 495f);
		_chunkInfo.giftPosition[11] = new Vector2(779f, 303f);
		_chunkInfo.giftPosition[12] = new Vector2(663f, 132f);
		_chunkInfo.giftPosition[13] = new Vector2(760f, 11f);
		
		// gate position
		_chunkInfo.gatePosition = new Vector2[2];
		// The two gates pair with indices 8 and 9 in the same order as the gateIndex array below.
		_chunkInfo.gatePosition[0] = new Vector2(444f, 47f);
		_chunkInfo.gatePosition[1] = new Vector2(668f, 16f);
		
		// gate index
		_chunkInfo.gateIndex = new int[2];
		_chunkInfo.gateIndex[0] = 8;
		_chunkInfo.gateIndex[1] = 9;
		
		// level number
		_chunkInfo.levelNumber = new int[15];
		// Offset 77 = 62 + 15, giving levels 77 to 91.
		for (int i=0; i<_chunkInfo.levelNumber.Length; i++)
			_chunkInfo.levelNumber[i] = i + 77;
		
		return _chunkInfo;
	}
	
	MapChunkInfo CreateChunk7()
	{
		// The last chunk is shorter: eight buttons, seven gifts and empty gate arrays. The gate
		// arrays are still allocated at length zero, so loops over them simply do nothing.
		MapChunkInfo _chunkInfo = new MapChunkInfo();
	
		// button position
		_chunkInfo.buttonPosition = new Vector2[8];
		_chunkInfo.buttonPosition[0] = new Vector2(11f, 172f);
		_chunkInfo.buttonPosition[1] = new Vector2(83f, 325f);
		_chunkInfo.buttonPosition[2] = new Vector2(257f, 261f);
		_chunkInfo.buttonPosition[3] = new Vector2(321f, 109f);
		_chunkInfo.buttonPosition[4] = new Vector2(455f, 6f);
		_chunkInfo.buttonPosition[5] = new Vector2(571f, 138f);
		_chunkInfo.buttonPosition[6] = new Vector2(469f, 304f);
		_chunkInfo.buttonPosition[7] = new Vector2(305f, 407f);
		
		// gift position
		_chunkInfo.giftPosition = new Vector2[7];
		_chunkInfo.giftPosition[0] = new Vector2(31f, 258f);
		_chunkInfo.giftPosition[1] = new Vector2(191f, 341f);
		_chunkInfo.giftPosition[2] = new Vector2(323f, 190f);
		_chunkInfo.giftPosition[3] = new Vector2(349f, 11f);
		_chunkInfo.giftPosition[4] = new Vector2(571f, 29f);
		_chunkInfo.giftPosition[5] = new Vector2(571f, 243f);
		_chunkInfo.giftPosition[6] = new Vector2(429f, 399f);
		
		// gate position
		_chunkInfo.gatePosition = new Vector2[0];
		
		// gate index
		_chunkInfo.gateIndex = new int[0];
		
		// level number
		_chunkInfo.levelNumber = new int[8];
		// Offset 92 = 77 + 15; levels 92 to 99 close the map's numbering.
		for (int i=0; i<_chunkInfo.levelNumber.Length; i++)
			_chunkInfo.levelNumber[i] = i + 92;
		
		return _chunkInfo;
	}
	
	MapChunkInfo CreateEmptyChunk()
	{
		// Only buttonPosition is assigned here, as an empty array; the other four arrays are left
		// at whatever MapChunkInfo gives them on construction.
		MapChunkInfo _chunkInfo = new MapChunkInfo();
		_chunkInfo.buttonPosition = new Vector2[0];
		
		return _chunkInfo;
	}
}
