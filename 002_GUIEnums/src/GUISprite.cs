/*
 * Wraps a sprite from a sprite manager as a GUI object, placed and sized by a screen-percentage
 * part plus a pixel part. Colour, visibility, draw layer and UV changes are forwarded to the
 * sprite or to GUIManager. Orientation flips are derived from the UV captured at construction, and
 * AdjustSize converts the pixel size to world units through GUIManager.instance.pxSize.
 */
using UnityEngine;

public class GUISprite : GUIObject
{
    public Sprite sprite;

    private int _x;
    private int _y;
    private int _width;
    private int _height;

    /// <summary>
    /// Captured once in the constructor. Every orientation, NORMAL included, is built from this
    /// rect, so setting an orientation discards any later ShrinkUV or SetUV changes.
    /// </summary>
    protected Rect originalUV;

    protected GUIEnums.GUISpriteOrientation __orientation;

    /// <summary>
    /// The sprite must be assigned before UpdateDrawLayer, color and GetUV, which all use it.
    /// Setting visible goes through GUIManager.instance, so the manager must already exist.
    /// </summary>
    public GUISprite(GameObject pClient, Sprite pSprite, int pSheet, GUIValues pPosition, GUIValues pDimensions, int pDrawLayer, GUIValues baseSize)
    {
        this.baseSize = baseSize;
        
        client = pClient;
        clientTransform =  pClient.transform;

        sprite = pSprite;

        this.sheet = pSheet;

        UpdateDrawLayer(pDrawLayer);
        lastFramePos = clientTransform.localPosition;

        screenPosition = pPosition;
        screenDimensions = pDimensions;

        xPercent = screenPosition.xPercent;
        x = screenPosition.x;
        yPercent = screenPosition.yPercent;
        y = screenPosition.y;

        widthPercent = pDimensions.xPercent;
        width = pDimensions.x;
        heightPercent = pDimensions.yPercent;
        height = pDimensions.y;

        this.color = new Color(1f, 1f, 1f, 1f);

        visible = true;

        originalUV = this.GetUV();

        // Pivot at the centre of the pixel part of the dimensions; the percent part is ignored.
        // Example: 64x32 gives (32, 16).
        this.rotationOffset = new Vector2(pDimensions.x * 0.5f, pDimensions.y * 0.5f);
    }

    #region PROPRIEDADES INTERNAS

    /// <summary>
    /// Defines sprite's draw layer level (0-100)
    /// </summary>
    public int drawLayer
    {
        get { return this.baseDrawLayer; }
        set { UpdateDrawLayer(value); }
    }

    #endregion

    #region PROPRIEDADES EXTERNAS

    /// <summary>
    /// Gets sprite's right-to-left distance
    /// </summary>
    public float worldWidth
    {
        // Measured between transformed vertices, so it includes the transform's scale.
        get { return Vector3.Distance(this.clientTransform.TransformPoint(sprite.v2), this.clientTransform.TransformPoint(sprite.v3)); }
    }

    /// <summary>
    /// Gets sprite's top-to-bottom distance
    /// </summary>
    public float worldHeight
    {
        get { return Vector3.Distance(this.clientTransform.TransformPoint(sprite.v1), this.clientTransform.TransformPoint(sprite.v2)); }
    }

    /// <summary>
    /// Defines sprite's color in RGBA (0-1)
    /// </summary>
    public Color color
    {
        get { return sprite.color; }
        set { sprite.SetColor(value); }
    }

    /// <summary>
    /// Defines sprite's tint in RGBA (0-1)
    /// </summary>
    public Color tint
    {
        get { return sprite.color; }
        // Blends each RGB channel toward the tint, weighted by the tint's alpha, and keeps the
        // sprite's own alpha. Example: r 1 tinted with r 0 at a 0.25 gives 0.75. Repeated calls
        // compound because each blend starts from the current colour.
        set { sprite.SetColor(new Color( sprite.color.r * (1f - value.a) + value.r * value.a, sprite.color.g * (1f - value.a) + value.g * value.a, sprite.color.b * (1f - value.a) + value.b * value.a, sprite.color.a)); }
    }

    public float alpha
    {
        get { return sprite.color.a; }
        set { sprite.SetColor(new Color(sprite.color.r, sprite.color.g, sprite.color.b, value)); }
    }

    /// <summary>
    /// Defines sprite's visibility
    /// </summary>
    public bool visible
    {
        get { return this.__visible; }
        // The manager is notified before the flag is stored.
        set { GUIManager.instance.SetVisible(value, this); this.__visible = value; }
    }

    /// <summary>
    /// Defines sprite's orientation (0-3), by flipping it's UV
    /// </summary>
    public virtual GUIEnums.GUISpriteOrientation orientation
    {
        get { return this.__orientation; }
        set
        {
            this.__orientation = value;
            switch (this.__orientation)
            {
                case GUIEnums.GUISpriteOrientation.NORMAL:
                    this.SetUV(this.originalUV);
                    break;
                case GUIEnums.GUISpriteOrientation.VERTICAL_FLIP:
                    // A flip moves the origin to the opposite edge and negates that size. Example:
                    // (10,20,32,16) flipped vertically becomes (10,36,32,−16).
                    this.SetUV(new Rect(this.originalUV.x, this.originalUV.y + this.originalUV.height, this.originalUV.width, -this.originalUV.height));
                    break;
                case GUIEnums.GUISpriteOrientation.HORIZONTAL_FLIP:
                    this.SetUV(new Rect(this.originalUV.x + this.originalUV.width, this.originalUV.y, -this.originalUV.width, this.originalUV.height));
                    break;
                case GUIEnums.GUISpriteOrientation.BOTH_FLIP:
                    this.SetUV(new Rect(this.originalUV.x + this.originalUV.width, this.originalUV.y + this.originalUV.height, -this.originalUV.width, -this.originalUV.height));
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps the Sprite up-to-date at the frame it's being called
    /// </summary>
    public override void UpdateLoop()
    {
        base.UpdateLoop();

        // Keeps lastFramePos equal to the transform's local position each frame.
        if (this.lastFramePos != this.clientTransform.localPosition)
            this.lastFramePos = this.clientTransform.localPosition;
    }

    /// <summary>
    /// Adjust SpriteManager size for Sprite (for internal use only, don't call this manually)
    /// </summary>
    public override void AdjustSize()
    {
        // The screen-percentage part plus the pixel part, converted by pxSize. Example:
        // widthPercent 0.5 on an 800 px screen plus width 10 gives 410 px before scaling.
        float _width = (this.widthPercent * Screen.width + this.width) * GUIManager.instance.pxSize.x;
        float _height = (this.heightPercent * Screen.height + this.height) * GUIManager.instance.pxSize.y;

        this.sprite.SetSizeXY(_width, _height);
    }

    /// <summary>
    /// Defines sprite's UV
    /// </summary>
    /// <param name="pRect">Sprite UV in pixels</param>
    public void SetUV(Rect pRect)
    {
        GUIManager.instance.ChangeUvSprite(this, pRect);
    }

    /// <summary>
    /// Gets sprite's UV
    /// </summary>
    /// <returns>Sprite UV in pixels</returns>
    public Rect GetUV()
    {
        if (sprite.manager.material.mainTexture == null)
        {
            Debug.LogWarning("\n###\nTEXTURE IS NULL\n###\n");
        }

        Texture _mainTexture = this.sprite.manager.material.mainTexture;

        // Converts normalized, bottom-origin UVs into pixel rects with a top origin. Example: a
        // 256 px tall texture with lowerLeftUV.y 0.5 and uvDimensions.y 0.25 gives y 64 and height
        // 64.
        return new Rect(
            sprite.lowerLeftUV.x * _mainTexture.width,
            _mainTexture.height - (sprite.lowerLeftUV.y + sprite.uvDimensions.y) * _mainTexture.height,
            sprite.uvDimensions.x * _mainTexture.width,
            sprite.uvDimensions.y * _mainTexture.height
            );
    }

    public void ShrinkUV(int pAmount)
    {
        // Insets the current UV by pAmount on every side. Example: (0,0,64,64) with 2 becomes
        // (2,2,60,60); a negative amount grows it.
        Rect _uv = this.GetUV();

        _uv.x += pAmount;
        _uv.y += pAmount;
        _uv.width -= pAmount * 2;
        _uv.height -= pAmount * 2;
        
        this.SetUV(_uv);
    }

    /// <summary>
    /// Update sprite's draw layer (for internal use only, don't call this manually)
    /// </summary>
    /// <param name="pNewLayer">New draw layer</param>
    protected void UpdateDrawLayer(int pNewLayer)
    {
        this.baseDrawLayer = pNewLayer;
        sprite.SetDrawLayer(this.baseDrawLayer);
    }

    public override void Dispose()
    {
        // Disposing only sets visible to true, which routes through GUIManager.SetVisible.
        this.visible = true;
    }
    #endregion
}
