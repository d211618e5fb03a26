/*
 * Holds the sprite names Platform reads to build a platform, where an empty topLeftSprite or
 * bottomLeftSpriteTop turns that part off. verticalOffset is a property, so Unity does not
 * serialize it.
 */
using UnityEngine;

[System.Serializable]
public class PlatformSpritesInfo : IPlatform {
	public string middlePlatform = string.Empty;
	public string leftPlatform = string.Empty;
	public string rightPlatform = string.Empty;	

	public string topLeftSprite = string.Empty;
	public string topRightSprite = string.Empty;
	
	public string bottomLeftSpriteTop = string.Empty;
	public string bottomLeftSpriteMiddle;
	public string bottomLeftSpriteBottom = string.Empty;
	
	public string bottomRightSpriteTop = string.Empty;
	public string bottomRightSpriteMiddle = string.Empty;
	public string bottomRightSpriteBottom = string.Empty;
	
	public int verticalOffset {get; set;}
}
