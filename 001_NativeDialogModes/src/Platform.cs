/*
 * Draws a platform as GUI sprites placed each frame from the anchor's screen position. The base is
 * always left, right and middle pieces. Either lower supports (one column under a narrow anchor,
 * two under a wide one) or upper pieces running to the screen top are added, chosen by which info
 * names are non-empty. InitPlatform must run before UpdateProjection, and RemoveProjection frees
 * the sprites and clears initialized so the platform can be built again.
 */
using UnityEngine;

public class Platform {
	/// <summary>
	/// Found by tag once and shared by every platform. It gives the ground line that the supports
	/// reach down to.
	/// </summary>
	static Transform floor;
	
	Transform anchor;
	
	PlatformSpritesInfo info;
	float groundYPosition;
	
	GUISprite[] basePlatform;
	GUISprite[] lowerPartType1;
	GUISprite[] lowerPartType2;
	GUISprite[] upperPart;
	
	Vector2 middlePosition;
	Vector2 platformPixelSize;
	
	bool initialized;
	
	public Platform() {
		
	}
	
	public void InitPlatform(PlatformSpritesInfo info, Transform anchor) {
		if(!initialized) {
			this.info = info;
			
			this.anchor = anchor;
			if(floor == null) {
				floor = GameObject.FindGameObjectWithTag("Floor").transform;
			}
			// Pixel size comes from the anchor's scale. For example, a scale of 8 times a ratio of
			// 40 gives a platform 320 px wide.
			platformPixelSize = new Vector2(anchor.localScale.x * GUIHelpers.instance.worldToPixelsRatio, anchor.localScale.y * GUIHelpers.instance.worldToPixelsRatio);
			basePlatform = new GUISprite[] {
				Create(info.leftPlatform),
				Create(info.rightPlatform),
				Create(info.middlePlatform)	
			};
			
			basePlatform[0].scale = basePlatform[1].scale = basePlatform[2].scale = GUIHelpers.defaultScale;
			// Draw layers put the supports (1) behind the base (2) and the upper pieces (3) in
			// front.
			basePlatform[0].drawLayer = basePlatform[1].drawLayer = basePlatform[2].drawLayer = 2;
			
			// Supports take precedence: the upper pieces are only built when bottomLeftSpriteTop
			// is empty.
			if(info.bottomLeftSpriteTop != string.Empty) {
				// Anchors narrower than 10 units get one centred column. Wider ones get two
				// columns, entries 0-2 on the left and 3-5 on the right, both built from the
				// bottom-left names.
				if(anchor.localScale.x < 10f) {
					lowerPartType1 = new GUISprite[] {
						Create(info.bottomLeftSpriteTop),
						Create(info.bottomLeftSpriteMiddle),
						Create(info.bottomLeftSpriteBottom)						
					};
					
					lowerPartType1[0].scale = lowerPartType1[1].scale = lowerPartType1[2].scale = GUIHelpers.defaultScale;
					lowerPartType1[0].drawLayer = lowerPartType1[1].drawLayer = lowerPartType1[2].drawLayer = 1;
				} else {
					lowerPartType2 = new GUISprite[] {
						Create(info.bottomLeftSpriteTop),
						Create(info.bottomLeftSpriteMiddle),
						Create(info.bottomLeftSpriteBottom),
						Create(info.bottomLeftSpriteTop),
						Create(info.bottomLeftSpriteMiddle),
						Create(info.bottomLeftSpriteBottom)						
					};
					
					lowerPartType2[0].scale = lowerPartType2[1].scale = lowerPartType2[2].scale = lowerPartType2[3].scale = lowerPartType2[4].scale = lowerPartType2[5].scale = GUIHelpers.defaultScale;
					lowerPartType2[0].drawLayer = lowerPartType2[1].drawLayer = lowerPartType2[2].drawLayer = lowerPartType2[3].drawLayer = lowerPartType2[4].drawLayer = lowerPartType2[5].drawLayer = 1;				
				}
			} else if(info.topLeftSprite != string.Empty) {
				upperPart = new GUISprite[] {
					Create(info.topLeftSprite),
					Create(info.topRightSprite)					
				};
				
				upperPart[0].scale = upperPart[1].scale = GUIHelpers.defaultScale;
				upperPart[0].drawLayer = upperPart[1].drawLayer = 3;
			}
			
			initialized = true;
		}
	}
	
	GUISprite Create(string info) {
		GUISprite sprite = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_OBSTACULOS, info);
		sprite.ShrinkUV(1);
		return sprite;
	}
	
	public void UpdateProjection() {
		// Recomputed on each call so the sprites follow the anchor as the camera moves. GUI y runs
		// down from the top, hence Screen.height minus the screen y below.
		middlePosition = Camera.main.WorldToScreenPoint(anchor.position);
	
		// The left cap starts at the anchor's left edge and the right cap ends at its right edge.
		// Both are centred vertically on the anchor and shifted by verticalOffset times
		// innerScale.
		basePlatform[0].x = middlePosition.x - platformPixelSize.x * 0.5f;
		basePlatform[0].y = Screen.height - middlePosition.y - (basePlatform[0].heightTotal / 2f) + info.verticalOffset * GUIHelpers.instance.innerScale;
				
		basePlatform[1].x = middlePosition.x + (platformPixelSize.x * 0.5f) - basePlatform[1].widthTotal;
		basePlatform[1].y = Screen.height - middlePosition.y - (basePlatform[1].heightTotal / 2f) + info.verticalOffset * GUIHelpers.instance.innerScale;
		
		basePlatform[2].x = basePlatform[0].xTotal + basePlatform[0].widthTotal;
		basePlatform[2].y = Screen.height - middlePosition.y - (basePlatform[2].heightTotal / 2f) + info.verticalOffset * GUIHelpers.instance.innerScale;
		// The middle piece fills the gap between the caps plus one pixel. For example, a left cap
		// ending at 140 and a right cap starting at 400 give a width of 261.
		basePlatform[2].width = (int)basePlatform[1].xTotal - (basePlatform[0].xTotal + basePlatform[0].widthTotal) + 1;
		
		// The ground line sits 70 scaled units above the floor's screen position, in top-down GUI
		// coordinates.
		groundYPosition = Screen.height - (Camera.main.WorldToScreenPoint(floor.position).y) - (70 * GUIHelpers.defaultScale);
		
		if(lowerPartType1 != null) {
			UpdateLowerPartType1();
		} else if(lowerPartType2 != null) {
			UpdateLowerPartType2();
		} else if(upperPart != null) {
			UpdateUpperPart();
		}
	}
	
	public void RemoveProjection() {
		if(basePlatform != null) {
			for(int i = 0; i < basePlatform.Length; i++) {
				GUIManager.instance.RemoveSprite(basePlatform[i]);
			}	
		}
		if(lowerPartType1 != null) {
			for(int i = 0; i < lowerPartType1.Length; i++) {
				GUIManager.instance.RemoveSprite(lowerPartType1[i]);	
			}
		}
		if(lowerPartType2 != null) {
			for(int i = 0; i < lowerPartType2.Length; i++) {
				GUIManager.instance.RemoveSprite(lowerPartType2[i]);
			}
		}
		if(upperPart != null) {
			for(int i = 0; i < upperPart.Length; i++) {
				GUIManager.instance.RemoveSprite(upperPart[i]);
			}
		}
		
		// The part arrays are nulled so a rebuild with other info creates only the part it needs.
		// basePlatform is replaced on the next InitPlatform.
		lowerPartType1 = null;
		lowerPartType2 = null;
		upperPart = null;
		
		initialized = false;
	}
	
	void UpdateUpperPart() {
		upperPart[0].x = basePlatform[0].x;
		upperPart[1].x = basePlatform[1].x;
		
		// The upper pieces run from the screen top (y 0) down to the base, so their height equals
		// the base's y.
		upperPart[0].y = upperPart[1].y = 0;
		
		upperPart[0].height = upperPart[1].height = basePlatform[0].y;
	}
	
	void UpdateLowerPartType1() {
		lowerPartType1[0].x = lowerPartType1[1].x = lowerPartType1[2].x = middlePosition.x - lowerPartType1[0].widthTotal * 0.5f;
		
		// Each column stacks its top piece from the base's vertical middle and rests its bottom
		// piece on the ground line. The middle piece stretches to fill the space between them.
		lowerPartType1[0].y = basePlatform[0].y + basePlatform[0].height * 0.5f;
		lowerPartType1[2].y = groundYPosition - lowerPartType1[2].height;
		lowerPartType1[1].y = lowerPartType1[0].y + lowerPartType1[0].height;
		lowerPartType1[1].height = lowerPartType1[2].y - lowerPartType1[1].y;
	}
	
	void UpdateLowerPartType2() {		
		// The left column is inset 25 scaled units from the left cap. The right column ends 20
		// scaled units inside the right cap's outer edge.
		lowerPartType2[0].x = lowerPartType2[1].x = lowerPartType2[2].x = basePlatform[0].x + 25f * GUIHelpers.defaultScale;
		lowerPartType2[3].x = lowerPartType2[4].x = lowerPartType2[5].x = basePlatform[1].x + basePlatform[1].widthTotal - lowerPartType2[3].widthTotal - 20f * GUIHelpers.defaultScale;
		
		lowerPartType2[0].y = lowerPartType2[3].y = basePlatform[0].y + basePlatform[0].height * 0.5f;
		lowerPartType2[2].y = lowerPartType2[5].y = groundYPosition - lowerPartType2[2].height;
		lowerPartType2[1].y = lowerPartType2[4].y = lowerPartType2[0].y + lowerPartType2[0].height;
			
		lowerPartType2[1].height = lowerPartType2[4].height = lowerPartType2[2].y - lowerPartType2[1].y;
	}
}
