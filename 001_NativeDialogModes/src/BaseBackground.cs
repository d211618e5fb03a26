/*
 * Shared machinery for the scrolling backdrops. Each parallax layer is a sprite array with its own
 * spacing, built by AddLayer and scrolled through MoveArray. MoveScenario moves background,
 * scenario, floor and overlay at 0.5, 0.75, 1 and 2 times the input, and skips any layer that is
 * null. Subclasses must fill staticFloor before GetGroundLevel is used, since the ground level is
 * the top y of its last entry.
 */
using UnityEngine;

public class BaseBackground
{
	protected GUISprite[] staticFloor;
	
	protected GUISprite[] backgroundLayer;
	protected GUISprite[] scenarioLayer;
	protected GUISprite[] floorLayer;
	protected GUISprite[] overlayLayer;
	
	protected float backgroundSpacing;
	protected float scenarioSpacing;
	protected float floorSpacing;
	protected float overlaySpacing;

	#region custom
	
	public void MoveScenario(float modifier)
	{
		MoveArray(backgroundLayer, modifier/2f, 0f, backgroundSpacing);
		MoveArray(scenarioLayer, modifier*.75f, 0f, scenarioSpacing);	
		MoveArray(floorLayer, modifier, 0f, floorSpacing);
		MoveArray(overlayLayer, modifier*2f, 0f, overlaySpacing);
	}
	
	/// <summary>
	/// Shifts every sprite left. A sprite fully past the left edge is moved to just after its
	/// predecessor in the array, with index 0 wrapping to the last one. The gap is random between
	/// minSpacing and maxSpacing, scaled by innerScale. Only the last such sprite found is moved on
	/// each call.
	/// </summary>
	protected void MoveArray(GUIObject[] sprites, float modifier, float minSpacing, float maxSpacing) 
	{    
		if(sprites == null)
		{
			return;
		}
		
		int spriteToAdd = -1;
	    for(int i = 0; i < sprites.Length; i++)
		{
	        sprites[i].x -= modifier;
	        if (sprites[i].x < -sprites[i].width)
			{
				spriteToAdd = i;
			}
		}
		
		if(spriteToAdd >= 0)
		{
			int lastSprite;
			if(spriteToAdd > 0)
			{
				lastSprite = spriteToAdd - 1;
			}
			else
			{
				lastSprite = sprites.Length-1;
			}
			
			// Example: a predecessor at xTotal 900 with widthTotal 100, spacing 0 to 80 and
			// innerScale 1 puts the sprite between x 1000 and 1080.
			sprites[spriteToAdd].x = sprites[lastSprite].xTotal + sprites[lastSprite].widthTotal + Random.Range(minSpacing, maxSpacing)*GUIHelpers.instance.innerScale;
		}
	}//end of MoveArray
	
	/// <summary>
	/// Scratch holder for AddLayer. Each call replaces it with a new array, so callers must keep
	/// the returned array themselves.
	/// </summary>
	private GUISprite[] _layer;
	public float GetGroundLevel()
	{
		return staticFloor[staticFloor.Length-1].y;
	}
	
	/// <summary>
	/// Creates two sprites per name, cycling through names twice. Each sprite is placed past the
	/// previous one's right edge plus a random gap and is bottom-aligned to spritesY.
	/// </summary>
	public GUISprite[] AddLayer(GUISheetsEnum layerName, string[] names, float spritesY, float minSpacing, float maxSpacing, float startingX, int drawLayer)
	{
		_layer = new GUISprite[names.Length*2];
		
		for(int i = 0;i < _layer.Length;i ++)
		{
			// The gap is added before each sprite, so even the first one sits a random gap past
			// startingX.
			startingX += Random.Range(minSpacing, maxSpacing)*GUIHelpers.instance.innerScale;
			_layer[i] = GUIManager.instance.AddSprite(layerName, names[i%names.Length]);
			
			if(layerName == GUISheetsEnum.CENARIO_LAYER1)
			{
				_layer[i].width *= GUIHelpers.instance.innerScale/0.69f;
				_layer[i].height *= GUIHelpers.instance.innerScale/0.69f;
			}
			else
			{
				_layer[i].width *= GUIHelpers.instance.innerScale;
				_layer[i].height *= GUIHelpers.instance.innerScale;
			}
			
			_layer[i].y = spritesY - _layer[i].height;
			_layer[i].x = startingX;
			_layer[i].drawLayer = drawLayer;
			_layer[i].ShrinkUV(1);
			startingX += _layer[i].width;
		}
		
		return _layer;
	}//end of AddLayer
	
	public virtual void RemoveScenario()
	{		
		if(backgroundLayer != null)
		{
			for(int i = 0;i < backgroundLayer.Length;i++)
			{
				GUIManager.instance.RemoveSprite(backgroundLayer[i]);
			}
		}
		
		if(scenarioLayer != null)
		{
			for(int i = 0;i < scenarioLayer.Length;i++)
			{
				GUIManager.instance.RemoveSprite(scenarioLayer[i]);
			}
		}
		
		if(floorLayer != null)
		{
			for(int i = 0;i < floorLayer.Length;i++)
			{
				GUIManager.instance.RemoveSprite(floorLayer[i]);
			}
		}
		
		if(overlayLayer != null)
		{
			for(int i = 0;i < overlayLayer.Length;i++)
			{
				GUIManager.instance.RemoveSprite(overlayLayer[i]);
			}
		}
		
		if(staticFloor != null)
		{
			for(int i = 0;i < staticFloor.Length;i++)
			{
				GUIManager.instance.RemoveSprite(staticFloor[i]);
			}
		}
	}//end of RemoveScenario
	
	/// <summary>
	/// Lowers every sprite's y by newY world units converted to pixels; a negative newY raises y
	/// instead.
	/// </summary>
	public virtual void SetYDiff(float newY)
	{	
		if(backgroundLayer != null)
		{
			for(int i = 0;i < backgroundLayer.Length;i++)
			{
				backgroundLayer[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
			}
		}
		
		if(scenarioLayer != null)
		{
			for(int i = 0;i < scenarioLayer.Length;i++)
			{
				scenarioLayer[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
			}
		}
		
		if(floorLayer != null)
		{
			for(int i = 0;i < floorLayer.Length;i++)
			{
				floorLayer[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
			}
		}
		
		if(overlayLayer != null)
		{
			for(int i = 0;i < overlayLayer.Length;i++)
			{
				overlayLayer[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
			}
		}
		
		if(staticFloor != null)
		{
			for(int i = 0;i < staticFloor.Length;i++)
			{
				staticFloor[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
			}
		}
	}//end of SetYDiff
	#endregion
}//end of class
