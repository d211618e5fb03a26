/*
 * Builds and runs the horizontally scrolling stage map. Start creates the social tab, the fixed
 * background pieces, a scroll object and seven chunk sprites whose textures are picked from the
 * saved world progress, then asks MapInfo to build the content of each chunk. The scroll's move
 * and auto-move callbacks both go to UpdateScrollPosition. It recycles chunk sprites from one end
 * of the strip to the other, building and destroying MapInfo chunks and swapping textures, so only
 * a window of spriteListCount chunks is live. RemoveScreen is hooked to the scene-change event and
 * tears all of this down, releasing the textures. The static instance lets other code lock the
 * scroll or open the unlock popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class MapScreen : MonoBehaviour
{	
	/// <summary>
	/// Set in Awake and cleared in RemoveScreen. Code that reaches it between Awake and Start finds
	/// mapScroll and the other fields still null, because Start assigns them.
	/// </summary>
	public static MapScreen instance = null;
	public void Awake()
	{
		instance = this;
	}
	//FacebookTabView vars
	FacebookTabView facebookView;
	
	//Vars
	//After building do not keep remembering levels textures
	List<Texture2D> loadedMapChunks;
	//Index of the last map chunk
	int maxIndex = 6;
	
	//Scroll elements
	List<GUISprite> spriteList;
	/// <summary>
	/// Cached size of spriteList, which is 7 after Start. The recycling code shifts a sprite by its
	/// width times this count to move it to the opposite end of the strip.
	/// </summary>
	int spriteListCount;
	
	//Materials used when updating map
	public Material material1;
	public Material material2;
	public Material material3;
	public Material material4;
	public Material material5;
	public Material material6;
	public Material material7;
	
	GUIScrollObject mapScroll;
	
	/// <summary>
	/// Map index of the rightmost live chunk. The live window spans actualIndex - (spriteListCount
	/// - 1) to actualIndex, so Start sets it to 6, covering chunks 0 to 6.
	/// </summary>
	int actualIndex;
	
	
	
	MapInfo mapInfo;
	
	// World Unlock
	UnlockWorldScreen unlockWorldScreen;
	/// <summary>
	/// Created when the window reaches maxIndex and removed when it steps back to maxIndex - 1; it
	/// is null otherwise.
	/// </summary>
	GUISprite borderRight;

	//Material of the chunk being updated
	Material _mat;

	//Start the Map Scene
	void Start() 
	{
		//Create FacebookTabView
		facebookView = new FacebookTabView();
		facebookView.Initialize(new FacebookTabView.InitializeParams
			{    facebookFaces = GUISheetsEnum.FACEBOOK_MAPSCENE_FACES_MASKED, 
				font = GUISheetsEnum.FACEBOOK_MAPSCENE_NAME_FONT_LAYER2, 
				layout = GUISheetsEnum.FACEBOOK_MAPSCENE_LAYOUT,
				font_layer2 = GUISheetsEnum.FACEBOOK_MAPSCENE_TITLE_FONT,
				layout_layer2 = GUISheetsEnum.FACEBOOK_MAPSCENE_LAYOUT_LAYER2,
				scoreFont = GUISheetsEnum.FACEBOOK_MAPSCENE_SCORE_FONT_MASKED,
				layout_layer3 = GUISheetsEnum.FACEBOOK_MAPSCENE_LAYOUT_LAYER3,
			});
		facebookView.Create();
		
		//Create the two first chunks
		var leftChunk = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_BACKGROUND, "Stage_Selection_mesa_001");
		leftChunk.scale = GUIHelpers.instance.outerScale*1.20f;
		
		
		var rightChunk = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_BACKGROUND, "Stage_Selection_mesa_002", new GUIValues(0, Screen.width, 0, 0));
		rightChunk.scale = GUIHelpers.instance.outerScale*1.20f;
		// Lines up the right background piece's right edge with the right edge of the screen.
		rightChunk.x = Screen.width - rightChunk.width;
		
		var egg = GUIManager.instance.AddSprite (GUISheetsEnum.MAP_BACKGROUND, "egg");
		egg.scale = GUIHelpers.instance.outerScale*1.20f;
		// Places the egg directly after the full width of the left piece.
		egg.x = leftChunk.x + leftChunk.widthTotal;
		egg.y = 200f*GUIHelpers.defaultScale;
		
		
		//Add the frames at right and left to give a correct juction with the bg
		var borderLeft = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_BACKGROUND, "Stage_Selection_borda", new GUIValues(0, Screen.width, 0, 0));
		borderLeft.scale = GUIHelpers.instance.innerScale;
		// Centres the border on the scroll origin, so half of it hangs over the left end of the
		// strip.
		borderLeft.x = -borderLeft.width/2f;
		//y difference from the mapscroll - screen
		borderLeft.y = Screen.height - borderLeft.height*0.99f;
		
		//Set the initial node textures
		var progress = PlayerPrefsManager.instance.GetWorldProgress();
		
		
		// Each material shows the newest variant the progress has reached. For progress 4,
		// material1 gets Mundo2, material2 gets Mundo3, material3 gets Mundo4, and materials 4 to
		// 7 keep their Mundo1 variant.
		if(progress >= 2){
			material1.mainTexture = Resources.Load("Map/Mapa1-Mundo2") as Texture2D;
		} else {
			material1.mainTexture = Resources.Load("Map/Mapa1-Mundo1") as Texture2D;
		}
		
		if(progress >= 3){
			material2.mainTexture = Resources.Load("Map/Mapa2-Mundo3") as Texture2D;
		} else if( progress >= 2){
			material2.mainTexture = Resources.Load("Map/Mapa2-Mundo2") as Texture2D;
		} else {
			material2.mainTexture = Resources.Load("Map/Mapa2-Mundo1") as Texture2D;
		}
		
		if(progress >= 5){
			material3.mainTexture = Resources.Load("Map/Mapa3-Mundo5") as Texture2D;
		} else if( progress >= 4){
			material3.mainTexture = Resources.Load("Map/Mapa3-Mundo4") as Texture2D;
		} else if( progress >= 3){
			material3.mainTexture = Resources.Load("Map/Mapa3-Mundo3") as Texture2D;
		} else {
			material3.mainTexture = Resources.Load("Map/Mapa3-Mundo1") as Texture2D;
		}
		
		if(progress >= 7){
			material4.mainTexture = Resources.Load("Map/Mapa4-Mundo7") as Texture2D;
		} else if( progress >= 6){
			material4.mainTexture = Resources.Load("Map/Mapa4-Mundo6") as Texture2D;
		} else if( progress >= 5){
			material4.mainTexture = Resources.Load("Map/Mapa4-Mundo5") as Texture2D;
		} else {
			material4.mainTexture = Resources.Load("Map/Mapa4-Mundo1") as Texture2D;
		}
		
		if(progress >= 8){
			material5.mainTexture = Resources.Load("Map/Mapa5-Mundo8") as Texture2D;
		} else if( progress >= 7){
			material5.mainTexture = Resources.Load("Map/Mapa5-Mundo7") as Texture2D;
		} else {
			material5.mainTexture = Resources.Load("Map/Mapa5-Mundo1") as Texture2D;
		}
		
		if(progress >= 10){
			material6.mainTexture = Resources.Load("Map/Mapa6-Mundo10") as Texture2D;
		} else if( progress >= 9){
			material6.mainTexture = Resources.Load("Map/Mapa6-Mundo9") as Texture2D;
		} else if( progress >= 8){
			material6.mainTexture = Resources.Load("Map/Mapa6-Mundo8") as Texture2D;
		} else {
			material6.mainTexture = Resources.Load("Map/Mapa6-Mundo1") as Texture2D;
		}
		
		if(progress >= 10){
			material7.mainTexture = Resources.Load("Map/Mapa7-Mundo10") as Texture2D;
		} else {
			material7.mainTexture = Resources.Load("Map/Mapa7-Mundo1") as Texture2D;
		}
		
		//Create the map list
		spriteList = new List<GUISprite>();
		spriteList.Add(GUIManager.instance.AddSprite(GUISheetsEnum.MAP_MATERIAL_1, "chunk"));
		spriteList.Add(GUIManager.instance.AddSprite(GUISheetsEnum.MAP_MATERIAL_2, "chunk"));
		spriteList.Add(GUIManager.instance.AddSprite(GUISheetsEnum.MAP_MATERIAL_3, "chunk"));
		spriteList.Add(GUIManager.instance.AddSprite(GUISheetsEnum.MAP_MATERIAL_4, "chunk"));
		spriteList.Add(GUIManager.instance.AddSprite(GUISheetsEnum.MAP_MATERIAL_5, "chunk"));
		spriteList.Add(GUIManager.instance.AddSprite(GUISheetsEnum.MAP_MATERIAL_6, "chunk"));
		spriteList.Add(GUIManager.instance.AddSprite(GUISheetsEnum.MAP_MATERIAL_7, "chunk"));
		spriteListCount = spriteList.Count;
		
		//Scroll Object
		mapScroll = GUIManager.instance.AddScrollObject("MapScroll",
		                                                new GUIValues(0, 0, 0, 0),	//position
		                                                new GUIValues(0, Screen.width, 0, Screen.height),	//size
		                                                false	//Use margin
		                                                );
		
		mapScroll.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
		
		// Manual drags and automatic movement both report a delta here, so chunk recycling keeps
		// pace with either one.
		mapScroll.OnMoved = UpdateScrollPosition;
		mapScroll.OnAutoMoving = UpdateScrollPosition;
		mapScroll.type = ScrollType.X;
		mapScroll.containerLayer = 1;
		
		//Add borders to the scroll
		mapScroll.AddChild(borderLeft);
		
		//Create the mapInfo Class
		mapInfo = new MapInfo(mapScroll);
		
		//Create the map itself
		float width  = 0;
		float maxWidth = 0;
		for(var i = 0; i < spriteListCount; i++){
			// Scales each chunk by the inner scale and chains it after the full width of the
			// previous one, so chunk i starts where chunk i-1 ends.
			spriteList[i].width *= GUIHelpers.instance.innerScale;
			spriteList[i].height *= GUIHelpers.instance.innerScale;
			if( i > 0){
				spriteList[i].x = spriteList[i-1].x + spriteList[i-1].widthTotal;
			} else {
				spriteList[i].x = 0;
			}
			//Add each chunk
			mapScroll.AddChild(spriteList[i], true);
			//Create each chunk
			width = mapInfo.BuildChunk(i);
			// Keeps the largest width that BuildChunk returned across all chunks.
			maxWidth = Mathf.Max(maxWidth, width);
			
		}
		
		// The scroll's starting position is offset left by that largest width.
		mapScroll.SetPosition(-maxWidth, 0);
		
		actualIndex = spriteListCount -1;
		
		// RemoveScreen unsubscribes itself the first time it runs.
		SceneChanger.OnSceneChange += RemoveScreen;

		// The flag is cleared after the popup opens, so one request shows the popup once.
		if(PlayerPrefsManager.instance.requireUnlock)
		{
			// Show unlock Popup
			ShowUnlockWorldScreen();
			PlayerPrefsManager.instance.requireUnlock = false;
		}
	}
	
	/// <summary>
	/// Both lock methods need Start to have run, because mapScroll is only assigned there.
	/// </summary>
	public void LockScroll()
	{
		mapScroll.Locked(true);
	}
	
	public void UnlockScroll()
	{
		mapScroll.Locked(false);
	}
	
	/// <summary>
	/// Checks every sprite on each move, and the sign of delta.x picks the direction. A negative
	/// delta can only move sprites from the left end to the right end; any other delta only does
	/// the reverse. One call can recycle several sprites, and each one shifts the window by one
	/// index.
	/// </summary>
	void UpdateScrollPosition(Vector2 delta)
	{
		for(var i = 0; i < spriteListCount; i++)
		{
			if(delta.x < 0)
			{
				// The scroll has passed more than 2.5 chunk widths beyond this sprite's x, and the
				// window has not yet reached maxIndex.
				if(mapScroll.x < -spriteList[i].x - spriteList[i].width*2.5f && actualIndex < maxIndex)
				{
					// Jumps the sprite past all the others; with 7 sprites it moves 7 widths
					// right. The new rightmost chunk is then built, and the chunk that left the
					// window's left end is destroyed.
					spriteList[i].x += spriteList[i].width* spriteListCount;
					actualIndex++;
					mapInfo.BuildChunk(actualIndex);
					mapInfo.DestroyChunk(actualIndex - spriteListCount);
					
					//Remove texture
					_mat = spriteList[i].sprite.manager.material;
					// Unloads the outgoing texture before the new one is loaded, so each sprite
					// keeps only one texture loaded.
					Resources.UnloadAsset(_mat.mainTexture);
					
					// The index is zero-padded to three digits; index 6 gives
					// Map/Stage_Selection_mundo_006.
					_mat.mainTexture = Resources.Load(string.Format("Map/Stage_Selection_mundo_{0}",actualIndex.ToString("000")))  as Texture2D;

					//Added here because map visually doesn't scroll beyond 7, so check has to be done exactly here
					if(actualIndex == maxIndex)
					{
						borderRight = GUIManager.instance.AddSprite(GUISheetsEnum.MAP_BACKGROUND, "Stage_Selection_borda");
						borderRight.scale = GUIHelpers.instance.innerScale;

						//Positions the border on top of the rightmost node
						borderRight.x = spriteList[i].width*(maxIndex+1) - borderRight.width/2f;
						//y difference from the mapscroll - screen
						borderRight.y = Screen.height - borderRight.height*0.99f;
						mapScroll.AddChild(borderRight);
					}
				}
			}
			else
			{
				//Second comparizon for the left
				if(spriteList[i].xTotal > spriteList[i].width*2.5f && actualIndex - (spriteListCount - 1) > 0)
				{
					// Mirror of the right branch. The sprite lies more than 2.5 widths to the
					// right and the window's left end is above 0. It jumps spriteListCount widths
					// left, the new leftmost chunk is built, and the old rightmost chunk
					// (actualIndex + 1 after the decrement) is destroyed.
					spriteList[i].x -= spriteList[i].width* spriteListCount;
					actualIndex--;
					mapInfo.BuildChunk(actualIndex - (spriteListCount - 1));
					mapInfo.DestroyChunk(actualIndex + 1);
					
					//Remove texture
					_mat = spriteList[i].sprite.manager.material;
					Resources.UnloadAsset(_mat.mainTexture);
					
					_mat.mainTexture = Resources.Load(string.Format("Map/Stage_Selection_mundo_{0}",(actualIndex - (spriteListCount - 1)).ToString("000")))  as Texture2D;
					
					//Added here because map visually wont scroll beyond 7, so check has to be done exactly here
					if(actualIndex == maxIndex-1)
					{
						// Removes the border that was added when the window reached maxIndex, from
						// both the scroll and the manager, and clears the reference.
						mapScroll.RemoveChild(borderRight);
						GUIManager.instance.RemoveSprite(borderRight);
						borderRight = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Reuses a single popup object and does nothing while it is already showing. It opens through
	/// WindowInfo with id 1, and the popup releases that id with RegisterWindowClose(1) when its
	/// overlay is destroyed.
	/// </summary>
	public void ShowUnlockWorldScreen()
	{
		if(unlockWorldScreen == null)
		{
			unlockWorldScreen = new UnlockWorldScreen();
		}
		if(!unlockWorldScreen.onScreen) WindowInfo.OpenIfPossible(() => unlockWorldScreen.Create(), 1);
	}

	void DestroyUnlockWorldScreen()
	{
		// Removes only the popup's container; the popup's own DestroyBlackScreen handles its
		// overlay.
		if(unlockWorldScreen != null)
		{
			unlockWorldScreen.Destroy();
		}
	}

	public void RemoveScreen()
	{
		// Unsubscribes first so that a later scene change does not call this again. It then
		// unloads the current texture of every chunk material, drops the sprite list and clears
		// instance.
		SceneChanger.OnSceneChange -= RemoveScreen;
		//Destroy FacebookTabView
		facebookView.Destroy();
		
		for(var i = 0; i < spriteList.Count; i++)
		{
			Resources.UnloadAsset(spriteList[i].sprite.manager.material.mainTexture);
		}
		spriteList.Clear();
		spriteList = null;
		
		DestroyUnlockWorldScreen();
		
		instance = null;
		
		//Unload Profile images
		MapSceneMapProfileImageLoader.instance.Destroy();
		MapSceneGiftProfilImageLoader.instance.Destroy();
	}
} // Class End
