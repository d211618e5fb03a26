// Stand-in for the SpriteManager sprite-batching script (SpriteManager, Sprite): it keeps each sprite's
// size, UV, colour and visibility and converts atlas pixels to UV; it renders nothing.
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
	public Material material;

	// The client's quad is centred on the client: v1 top-left, v2 bottom-left, v3 bottom-right,
	// v4 top-right (the GUI library measures width as v2-v3 and height as v1-v2).
	public Sprite AddSprite(GameObject client, float width, float height, Vector2 lowerLeftUV, Vector2 uvDimensions, bool billboarded)
	{
		Sprite sprite = new Sprite(this, client);
		sprite.lowerLeftUV = lowerLeftUV;
		sprite.uvDimensions = uvDimensions;
		sprite.SetSizeXY(width, height);
		return sprite;
	}

	public void RemoveSprite(Sprite sprite)
	{
		sprite.hidden = true;
	}

	public void HideSprite(Sprite sprite)
	{
		sprite.hidden = true;
	}

	public void ShowSprite(Sprite sprite)
	{
		sprite.hidden = false;
	}

	// Atlas pixels count from the top-left of the texture; UV counts from the bottom-left.
	// Example: on a 64x64 texture, pixel (16, 48) is UV (0.25, 0.25).
	public Vector2 PixelCoordToUVCoord(Vector2 xy)
	{
		Texture texture = material.mainTexture;
		return new Vector2(xy.x / texture.width, 1f - xy.y / texture.height);
	}

	public Vector2 PixelSpaceToUVSpace(Vector2 xy)
	{
		Texture texture = material.mainTexture;
		return new Vector2(xy.x / texture.width, xy.y / texture.height);
	}

	// The conversions above read material.mainTexture on every call, so a texture set just before
	// is already in use and there is nothing to refresh.
	public void RefreshTexture()
	{
	}
}

public class Sprite
{
	public SpriteManager manager;
	public GameObject client;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector2 lowerLeftUV;
	public Vector2 uvDimensions;
	public Vector3 v1;
	public Vector3 v2;
	public Vector3 v3;
	public Vector3 v4;

	// Set by the manager's HideSprite/RemoveSprite, cleared by ShowSprite.
	public bool hidden { get; internal set; }

	internal Sprite(SpriteManager manager, GameObject client)
	{
		this.manager = manager;
		this.client = client;
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetDrawLayer(int layer)
	{
	}

	public void SetSizeXY(float width, float height)
	{
		v1 = new Vector3(-width * 0.5f, height * 0.5f, 0f);
		v2 = new Vector3(-width * 0.5f, -height * 0.5f, 0f);
		v3 = new Vector3(width * 0.5f, -height * 0.5f, 0f);
		v4 = new Vector3(width * 0.5f, height * 0.5f, 0f);
	}
}
