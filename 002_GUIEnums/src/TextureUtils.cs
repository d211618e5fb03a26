/*
 * Copies a rectangle of a texture into a new texture of that size, with the rectangle's y measured
 * from the top edge.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TextureUtils {
	
	public TextureUtils() {
		
	}
	
	public static Texture2D GetCroppedTexture(Texture2D tex, Rect uv) {
		
		var croppedTex = new Texture2D((int)uv.width, (int)uv.height);
		// Example: texture height 256, y 0, height 64 reads from row 192.
		croppedTex.SetPixels(tex.GetPixels((int)uv.x, (int)(tex.height - uv.y - uv.height), (int)uv.width, (int)uv.height));
		croppedTex.Apply();
		return croppedTex;
    }
	
}
