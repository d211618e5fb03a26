using UnityEngine;

/// <summary>
/// Text element drawn as several sprites that share colour, alpha and draw layer; its field is the
/// area used for layout and scroll size.
/// </summary>
public class GUITextObject : GUIObject
{
    public GUIValues _textDimensions;
    public GUIEnums.TextAlign alignment;

    #region WRAPPER

    public GUIValues _fieldDimensions;
    public bool _autoSize;

    public Sprite[] sprites;
    public int spritesLength;

    private string __text;
    private float __fontScale;

    #endregion

    public GUITextObject(string pText, GameObject pClient, Sprite[] pSprite, GUIValues pPosition, GUIValues pFieldDimensions, GUIValues pTextDimensions, float pFontScale, int pSheet, GUIEnums.TextAlign pAlignment, bool pAutoSize)
    {
        // Text objects use a base size of 1 in both axes.
        baseSize = new GUIValues(1, 0, 1, 0);

        client = pClient;
        clientTransform = pClient.transform;

        this.sprites = pSprite;
        this.__fontScale = pFontScale;

        this.sheet = pSheet;
        this.alignment = pAlignment;

        this.spritesLength = pSprite.Length;

        this.fieldDimensions = pFieldDimensions;
        this._textDimensions = pTextDimensions;

        this.screenPosition = pPosition;
        // Screen dimensions are a copy, so autoSize changes to the field never change them.
        this.screenDimensions = this.fieldDimensions.Clone();

        this.xPercent = pPosition.xPercent;
        this.x = pPosition.x;
        this.yPercent = pPosition.yPercent;
        this.y = pPosition.y;

        this.__text = pText;

        // Rotation is about the centre of the text, not of the field.
        this.rotationOffset = new Vector2(textWidth * 0.5f, textHeight * 0.5f);

        this.autoSize = pAutoSize;
        if (this.autoSize)
            this.DoAutoSize();
    }

    #region PROPRIEDADES INTERNAS

    /// <summary>
    /// Gets sprite's dimensions
    /// </summary>
    public GUIValues textDimensions
    {
        get { return _textDimensions; }
        // Text size is read only; setting it only logs a warning.
        set { Debug.LogWarning("NAO TENTE MUDAR \"textDimensions\" DE UM GUITextObject"); }
    }

    /// <summary>
    /// Defines GUITextObject's field dimensions
    /// </summary>
    public GUIValues fieldDimensions
    {
        get { return _fieldDimensions; }
        // Setting the field flags data as dirty, so the next update loop (and any scroll holding
        // this text) re-measures.
        set { _fieldDimensions = value; updateData = true; }
    }

    /// <summary>
    /// Toggles whether GUITextObject's draw area (field) will be auto resized to it's %-size
    /// </summary>
    public bool autoSize
    {
        get { return this._autoSize; }
        set { this._autoSize = value; if (this._autoSize) this.DoAutoSize(); }
    }

    #endregion

    #region PROPRIEDADES EXTERNAS

    /// <summary>
    /// Defines sprite's text
    /// </summary>
    public string text
    {
        get { return this.__text; }
        // Every change of text or font scale rebuilds the glyph sprites through GUIManager, using
        // this object's sheet.
        set { this.__text = value; GUIManager.instance.ChangeText(this, this.__text, this.sheet); }
    }

    /// <summary>
    /// Defines sprite's text font scale
    /// </summary>
    public float fontScale
    {
        get { return this.__fontScale; }
        set { this.__fontScale = value; GUIManager.instance.ChangeText(this, this.__text, this.sheet); }
    }

    /// <summary>
    /// Defines GUITextObject's color in RGBA (0-1)
    /// </summary>
    public Color color
    {
        // Getters read the first sprite only, so an empty sprite array throws here.
        get { return sprites[0].color; }
        set { for (int i = 0; i < this.spritesLength; i++) { sprites[i].SetColor(value); } }
    }

    /// <summary>
    /// Defines GUITextObject's tint in RGBA (0-1)
    /// </summary>
    public Color tint
    {
        get { return sprites[0].color; }

        set
        {
            for (int i = 0; i < this.spritesLength; i++)
            { 
                // Same alpha-weighted blend as GUISprite.tint, done per glyph.
                sprites[i].SetColor(new Color(sprites[i].color.r * (1f - value.a) + value.r * value.a, sprites[i].color.g * (1f - value.a) + value.g * value.a, sprites[i].color.b * (1f - value.a) + value.b * value.a, sprites[i].color.a)); 
            }
        }
    }

    public float alpha
    {
        get { return sprites[0].color.a; }
        set { for (int i = 0; i < this.spritesLength; i++) { sprites[i].SetColor(new Color(sprites[i].color.r, sprites[i].color.g, sprites[i].color.b, value)); } }
    }

    /// <summary>
    /// Defines GUITextObject's visibility
    /// </summary>
    public bool visible
    {
        get { return this.__visible; }
        set { GUIManager.instance.SetVisible(value, this); this.__visible = value; }
    }

    /// <summary>
    /// Defines sprite's draw layer level (0-100)
    /// </summary>
    public int drawLayer
    {
        get { return this.baseDrawLayer; }
        set { this.baseDrawLayer = value; UpdateDrawLayer(this.baseDrawLayer); }
    }

    /// <summary>
    /// Update sprite's draw layer (for internal use only, don't call this manually)
    /// </summary>
    /// <param name="pNewLayer">New draw layer</param>
    protected void UpdateDrawLayer(int pNewLayer)
    {
        this.baseDrawLayer = pNewLayer;
        for (int i = 0; i < this.spritesLength; i++)
            sprites[i].SetDrawLayer(this.baseDrawLayer);
    }

    /// <summary>
    /// Gets the real text's width
    /// </summary>
    public float textWidth
    {
        // Real size is fixed units plus a share of the screen: 100 + 0.1 of 800 px = 180.
        get { return this.textDimensions.x + this.textDimensions.xPercent * Screen.width; }
    }

    /// <summary>
    /// Gets the real text's height
    /// </summary>
    public float textHeight
    {
        get { return this.textDimensions.y + this.textDimensions.yPercent * Screen.height; }
    }

    /// <summary>
    /// Gets field's width
    /// </summary>
    public float fieldWidth
    {
        get { return this.fieldDimensions.xPercent * Screen.width + this.fieldDimensions.x; }
    }

    /// <summary>
    /// Gets field's height
    /// </summary>
    public float fieldHeight
    {
        get { return this.fieldDimensions.yPercent * Screen.height + this.fieldDimensions.y; }
    }

    /// <summary>
    /// DON'T USE this property, use "textHeight" or "fieldHeight" instead
    /// </summary>
    public float heightTotal
    {
        get { Debug.LogWarning("USE \"textHeight\" OU \"fieldHeight\""); return 0f; }
    }

    /// <summary>
    /// DON'T USE this property, use "textWidth" or "fieldWidth" instead
    /// </summary>
    public float widthTotal
    {
        get { Debug.LogWarning("USE \"textWidth\" OU \"fieldWidth\""); return 0f; }
    }

    /// <summary>
    /// DON'T USE this property, use "fieldDimensions.x" or "fieldDimensions.xPercent" instead
    /// </summary>
    public float width
    {
        set { Debug.LogWarning("NAO TENTE MUDAR \"width\" DE UM GUITextObject, MUDE \"fieldDimensions.x(Percent)\""); }
    }

    /// <summary>
    /// DON'T USE this property, use "fieldDimensions.y" or "fieldDimensions.yPercent" instead
    /// </summary>
    public float height
    {
        set { Debug.LogWarning("NAO TENTE MUDAR \"height\" DE UM GUITextObject, MUDE \"fieldDimensions.y(Percent)\""); }
    }

    /// <summary>
    /// Defines field's dimensions the same as it's text's dimensions, auto-resizing the GUITextObject
    /// </summary>
    public void DoAutoSize()
    {
        // Fields are set in place on the field GUIValues, so updateData is not flagged as it is by
        // the fieldDimensions setter.
        this.fieldDimensions.x = textDimensions.x;
        this.fieldDimensions.xPercent = textDimensions.xPercent;

        this.fieldDimensions.y = textDimensions.y;
        this.fieldDimensions.yPercent = textDimensions.yPercent;
    }

    /// <summary>
    /// DON'T USE this method (for 100% internal use only)
    /// </summary>
    public override void AdjustSize()
    {
        // Text size comes from the glyph sprites, so sizing by percentage does not apply.
        return;
    }

    /// <summary>
    /// Releases this GUITextObject's sprite references
    /// </summary>
    public override void Dispose()
    {
        if (this.sprites != null)
        {
            for (int i = 0; i < this.sprites.Length; i++)
            {
                this.sprites[i] = null;
            }
            this.sprites = null;
        }
    }
    #endregion
}
