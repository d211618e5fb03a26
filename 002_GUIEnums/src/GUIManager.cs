/*
 * Builds and runs a screen-space GUI of sprites, text, animated sprites, buttons, containers and
 * scroll objects, all parented under one "GUI" object that sits on the GUI camera. Awake must run
 * first: it creates the per-sheet lists, sets the control and visibility group flags, and measures
 * how large one screen pixel is in world units at the GUI depth. Every Add method registers its
 * object in a list paired with a separate length counter, and the update, redraw and removal loops
 * walk those counters. Update watches screen size and camera projection and re-lays out everything
 * when they change. Touch and roll-over queries filter buttons through the control-group flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in DestroyMe; if several managers wake, the last Awake wins.
    /// </summary>
    public static GUIManager instance;
    /// <summary>
    /// Indexed by casting GUISheetsEnum to int, so the array order must match the enum order.
    /// </summary>
    public GUISheet[] sheets;
    /// <summary>
    /// Cached once in Awake; AddSpaceOnSheetAt and RemoveFromSheetAt resize sheets without touching
    /// it.
    /// </summary>
    int sheetsLength;
    /// <summary>
    /// Mirrors guiButtons.Count; the touch, roll-over and visibility loops are bounded by this
    /// counter, so every Add and Remove on guiButtons must adjust it too.
    /// </summary>
    int guiButtonsLength;
    /// <summary>
    /// GUI depth is nearClipPlane + (zOrder + minZOrder) / zOrderConstant; with 40 and 10000 the
    /// base GUI plane sits 0.004 world units past the near plane.
    /// </summary>
    float minZOrder = 40;
    float zOrderConstant = 10000;
    /// <summary>
    /// Each sheet's material queue becomes this plus the sheet's drawOrder, e.g. 3500 + 2 = 3502,
    /// so sheets with a higher drawOrder render later.
    /// </summary>
    [SerializeField] int minRenderQueue = 3500;
    /// <summary>
    /// Scroll objects and containers are kept here with their own counters and driven by
    /// UpdateContainers.
    /// </summary>
    List<GUIScrollObject> guiScrollObjects;
    int guiScrollObjectsLength;
    List<GUIContainer> guiContainers;
    int guiContainersLength;

    [HideInInspector]
    public Vector2 pxSize;

    [HideInInspector]
    public int controlGroupSize;

    /// <summary>
    /// One flag per control group; buttons and scroll objects in a group whose flag is false are
    /// ignored by touch and roll-over queries. All start true.
    /// </summary>
    bool[] controlGroups;

    [HideInInspector]
    public int visibilityGroupSize;

    /// <summary>
    /// One flag per visibility group, all true after Awake; read by UpdateGroupVisibility and
    /// SetVisible.
    /// </summary>
    bool[] visibilityGroups;

    /// <summary>
    /// Snapshot of screen size and camera projection from the last layout; CheckStageChanges
    /// compares against it each frame.
    /// </summary>
    Vector2 screenSize;
    float cameraFOV;
    bool ortographicCamera;

    /// <summary>
    /// Static, so every GUIManager shares one GUI camera; ChangeGUICamera swaps it.
    /// </summary>
    public static Camera GUICamera;

    /// <summary>
    /// Parent of every GUI GameObject, kept as a child of GUICamera with identity local transform
    /// so the whole GUI moves with the camera.
    /// </summary>
    internal Transform guiParentObject;
    public List<GUIButton> guiButtons { get; private set; }

    #region GUI rendering
    /// <summary>
    /// Order matters here: sheet lists exist before each sheet's Init, the camera is chosen before
    /// SetPixelValues measures pixels, and the screen snapshot is taken after so the first Update
    /// does not redraw.
    /// </summary>
    public void Awake()
    {
        instance = this;
        // Group counts come from the number of enum names, so adding an enum member grows the flag
        // arrays automatically.
        controlGroupSize = System.Enum.GetNames(typeof(GUIEnums.GUIControlGroups)).Length;
        visibilityGroupSize = System.Enum.GetNames(typeof(GUIEnums.GUIVisibilityGroups)).Length;
        sheetsLength = sheets.Length;
        for (int i = 0; i < sheetsLength; i++)
        {
            sheets[i].guiSprites = new List<GUISprite>();
            sheets[i].textObjects = new List<GUITextObject>();
            sheets[i].guiAnimatedSprites = new List<GUIAnimatedSprite>();
            // Sets the render queue on the sheet's shared material before Init runs.
            sheets[i].manager.material.renderQueue = minRenderQueue + sheets[i].drawOrder;
            sheets[i].Init();
        }
        guiButtons = new List<GUIButton>();
        guiScrollObjects = new List<GUIScrollObject>();
        guiContainers = new List<GUIContainer>();

        // Uses the camera tagged main; Awake fails at the FOV read below if there is none.
        GUICamera = Camera.main;

        SetPixelValues();

        // Taken after SetPixelValues so the first CheckStageChanges sees no change.
        screenSize = new Vector2(Screen.width, Screen.height);
        cameraFOV = GUICamera.fieldOfView;
        ortographicCamera = GUICamera.orthographic;

        // Zero local position, identity rotation and unit scale make the parent's space equal the
        // camera's space, so children placed via ScreenToWorldPoint stay put relative to the view.
        GameObject guiParentGameObject = new GameObject("GUI");
        guiParentObject = guiParentGameObject.transform;
        guiParentObject.parent = GUICamera.transform;
        guiParentObject.localPosition = Vector3.zero;
        guiParentObject.localRotation = Quaternion.identity;
        guiParentObject.localScale = Vector3.one;

        // Clamping to at least one slot keeps the arrays indexable even for an empty enum.
        controlGroupSize = (int)Mathf.Clamp(controlGroupSize, 1, Mathf.Infinity);
        controlGroups = new bool[controlGroupSize];
        for (int i = 0; i < controlGroupSize; i++)
        {
            controlGroups[i] = true;
        }

        visibilityGroupSize = (int)Mathf.Clamp(visibilityGroupSize, 1, Mathf.Infinity);
        visibilityGroups = new bool[visibilityGroupSize];
        for (int i = 0; i < visibilityGroupSize; i++)
        {
            visibilityGroups[i] = true;
        }

        // Re-enables the component in case it was disabled, so Update runs.
        enabled = true;
    }

    public void Update()
    {
        // Layout is refreshed first so the per-object update loops below work with current pixel
        // sizes.
        CheckStageChanges();
		UpdateAllSheets();
		UpdateContainers();
    }

	/// <summary>
	/// Loop counters held as fields; UpdateAllSheets uses uas and UpdateSheet uses us, so the
	/// nested calls never share a counter.
	/// </summary>
	int uas, us;
	void UpdateAllSheets()
	{
        for ( uas = 0; uas < sheetsLength; uas++ )
        {
            UpdateSheet(sheets[uas]);
        }
	}


	void UpdateSheet(GUISheet pSheet)
	{
        // Bounded by the sheet's length counters rather than Count, so objects added to a list
        // without a counter bump are not updated.
        for (us = 0; us < pSheet.guiSpritesLength; us++)
        {
            pSheet.guiSprites[us].UpdateLoop();
        }

        for (us = 0; us < pSheet.textObjectsLength; us++)
        {
            pSheet.textObjects[us].UpdateLoop();
        }

        for (us = 0; us < pSheet.guiAnimatedSpritesLength; us++)
        {
            // Only animated sprites get the frame time; plain sprites and text just run their
            // per-frame loop.
            pSheet.guiAnimatedSprites[us].UpdateLoop(Time.deltaTime);
        }
	}

	/// <summary>
	/// Scratch references reused across calls to avoid locals; they hold the last object touched
	/// and are not state.
	/// </summary>
	GUIContainer __guiContainer;
	GUIScrollObject __guiScrollObject;

	/// <summary>
	/// Entries may be null; those are skipped rather than removed.
	/// </summary>
	void UpdateContainers()
	{
        for (int i = 0; i < guiContainersLength; i++)
        {
            __guiContainer = guiContainers[i];
            if (__guiContainer != null)
                __guiContainer.UpdateLoop();
        }

        for (int i = 0; i < guiScrollObjectsLength; i++)
        {
            __guiScrollObject = guiScrollObjects[i];
            if (__guiScrollObject != null)
                __guiScrollObject.UpdateLoop();
        }
	}

    void CheckStageChanges()
    {
        // A change in any of the three triggers a full redraw; the FOV test also fires for
        // orthographic cameras even though FOV does not affect them.
        if (screenSize != new Vector2( Screen.width, Screen.height) || cameraFOV != GUICamera.fieldOfView || ortographicCamera != GUICamera.orthographic)
        {
            // RedrawGUI runs before the snapshot is refreshed, but it reads the live screen and
            // camera, so the order of these four lines is not significant.
            RedrawGUI();
            cameraFOV = GUICamera.fieldOfView;
            screenSize = new Vector2(Screen.width, Screen.height);
            ortographicCamera = GUICamera.orthographic;
        }
    }

    /// <summary>
    /// Re-parents the GUI root under the new camera with an identity local transform, then redraws
    /// only if the new camera's FOV, projection or the screen differ from the stored snapshot.
    /// </summary>
    public void ChangeGUICamera(Camera pCamera)
    {
        GUICamera = pCamera;
        guiParentObject.parent = GUICamera.transform;
        guiParentObject.localPosition = Vector3.zero;
        guiParentObject.localRotation = Quaternion.identity;
        guiParentObject.localScale = Vector3.one;
        CheckStageChanges();
    }
    /// <summary>
    /// Projects screen pixels (0,0), (1,0) and (0,1) to the GUI plane and takes the distances as
    /// world units per pixel. For an orthographic camera of size 5 on a 1080-pixel-tall screen,
    /// pxSize.y = 10 / 1080 ≈ 0.00926.
    /// </summary>
    void SetPixelValues()
    {
        Vector3 p1 = GUICamera.ScreenToWorldPoint(new Vector3(0, 0, GUICamera.nearClipPlane + minZOrder / zOrderConstant));
        Vector3 p2 = GUICamera.ScreenToWorldPoint(new Vector3(1, 0, GUICamera.nearClipPlane + minZOrder / zOrderConstant));
        Vector3 p3 = GUICamera.ScreenToWorldPoint(new Vector3(0, 1, GUICamera.nearClipPlane + minZOrder / zOrderConstant));
        pxSize.x = Vector3.Distance(p1, p2);
        pxSize.y = Vector3.Distance(p1, p3);
    }

    /// <summary>
    /// Pixel size must be measured before positions are renewed, since the renew step scales by it.
    /// </summary>
    void RedrawGUI()
    {
        SetPixelValues();
        RecalculateSpritePositions();
    }

    /// <summary>
    /// Only sheet-owned objects are repositioned here; containers and scroll objects are not
    /// visited.
    /// </summary>
    void RecalculateSpritePositions()
    {
        int j;

        GUISheet __sheet;
        GUISprite __guiSprite;
        GUITextObject __textObject;
        GUIAnimatedSprite __guiAnimatedSprite;
        for (int i = 0; i < sheetsLength; i++)
        {
            __sheet = sheets[i];
            for (j = 0; j < __sheet.guiSpritesLength; j++)
            {
                __guiSprite = __sheet.guiSprites[j];
                __guiSprite.RenewPosition();
            }
            for (j = 0; j < __sheet.textObjectsLength; j++)
            {
                __textObject = __sheet.textObjects[j];
                __textObject.RenewPosition();
            }
            for (j = 0; j < __sheet.guiAnimatedSpritesLength; j++)
            {
                __guiAnimatedSprite = __sheet.guiAnimatedSprites[j];
                __guiAnimatedSprite.RenewPosition();
            }
        }
    }
    #endregion

	#region GUI objects

    /// <summary>
    /// Shorthand overloads that pass zero-filled GUIValues for position and dimensions and draw
    /// layer 0.
    /// </summary>
    public GUISprite AddSprite(GUISheetsEnum pSheetEnum, string pName)
    {
        return AddSprite(pSheetEnum, pName, new GUIValues(0, 0, 0, 0), new GUIValues(0, 0, 0, 0));
    }

    public GUISprite AddSprite(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos)
    {
        return AddSprite(pSheetEnum, pName, pScreenPos, new GUIValues(0, 0, 0, 0));
    }

    public GUISprite AddSprite(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, GUIValues pDimensions)
    {
        return AddSprite(pSheetEnum, pName, pScreenPos, pDimensions, 0);
    }

    /// <summary>
    /// Looks up the sprite's pixel rect on the sheet, creates a GameObject under the GUI root,
    /// converts the rect to UV space, asks the sheet's manager for a quad, then wraps it in a
    /// GUISprite registered on the sheet.
    /// </summary>
    public GUISprite AddSprite(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, GUIValues pDimensions, int pDrawLayer)
    {
        var sheet = (int)pSheetEnum;
        // A name the sheet does not know yields a zero-size rect, so the sprite is created but
        // covers no texture area.
        GUISpriteInfo spriteInfo = sheets[sheet].GetTextureRect(pName);
        if (spriteInfo == null)
        {
            spriteInfo = new GUISpriteInfo();
            spriteInfo.uvRect = new Rect(0, 0, 0, 0);
        }
        GameObject sLocal = new GameObject(pName);

        sLocal.transform.parent = guiParentObject;
        sLocal.transform.localRotation = Quaternion.identity;
        // Starts far from the visible area at base GUI depth; the real screen placement is handled
        // by the GUISprite built below.
        sLocal.transform.localPosition = new Vector3(-1000, 9999999, GUICamera.nearClipPlane + minZOrder / zOrderConstant);

        Vector2 dimensions;
        // Native pixel size of the texture region, kept separately from frameDimensions so the
        // sprite still knows its source size when given explicit dimensions.
        GUIValues pixelDimensions = new GUIValues(0, spriteInfo.uvRect.width, 0, spriteInfo.uvRect.height);
        GUIValues frameDimensions;

        // When pDimensions counts as empty, the frame takes the texture region's own pixel size.
        if (pDimensions.Empty())
            frameDimensions = new GUIValues(0, spriteInfo.uvRect.width, 0, spriteInfo.uvRect.height);
        else
            frameDimensions = pDimensions;


        // World size = pxSize × (fixed pixels + screen size × percent). Example: x = 100, xPercent
        // = 0.5 on an 800-pixel screen gives 500 pixels, then times pxSize.x.
        dimensions.x = pxSize.x * (frameDimensions.x + screenSize.x * frameDimensions.xPercent);
        dimensions.y = pxSize.y * (frameDimensions.y + screenSize.y * frameDimensions.yPercent);

        // The corner passed to the UV conversion is (x, y + height); a rect at (32, 64) sized
        // 16×16 gives (32, 80).
        Vector2 ll;
        ll.x = spriteInfo.uvRect.x;
        ll.y = spriteInfo.uvRect.y + spriteInfo.uvRect.height;

        Vector2 scale;
        scale.x = spriteInfo.uvRect.width;
        scale.y = spriteInfo.uvRect.height;

        // Puts a 64×64 blank texture on the material when none is assigned, so the UV conversions
        // and sprite creation below run against an existing texture.
        if (sheets[sheet].manager.material.GetTexture("_MainTex") == null)
        {
            sheets[sheet].manager.material.SetTexture("_MainTex", new Texture2D(64, 64, TextureFormat.ARGB32, false));
        }
        ll = sheets[sheet].manager.PixelCoordToUVCoord(ll);
        scale = sheets[sheet].manager.PixelSpaceToUVSpace(scale);

        Sprite s = sheets[sheet].manager.AddSprite(sLocal, dimensions.x, dimensions.y, ll, scale, false);
        // Layer 0 is the default, so SetDrawLayer is only called for a non-zero layer.
        if (pDrawLayer != 0)
            s.SetDrawLayer(pDrawLayer);


        GUISprite guisSprite = new GUISprite(sLocal, s, sheet, pScreenPos, frameDimensions, pDrawLayer, pixelDimensions);
        // The frame rect's x and y become an offset stored on the GUISprite.
        guisSprite.frameOffset = new Vector2(spriteInfo.frameRect.x, spriteInfo.frameRect.y);
        guisSprite.name = pName;
        guisSprite.sheetName = pSheetEnum;
        // List entry and counter must change together; UpdateSheet and RecalculateSpritePositions
        // loop by the counter.
        sheets[sheet].guiSprites.Add(guisSprite);
        sheets[sheet].guiSpritesLength++;

        return guisSprite;
    }

    public GUIButton AddButton(GUISheetsEnum pSheetEnum, string pName)
    {
        return AddButton(pSheetEnum, pName, new GUIValues(0, 0, 0, 0), new GUIValues(0, 0, 0, 0));
    }

    public GUIButton AddButton(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos)
    {
        return AddButton(pSheetEnum, pName, pScreenPos, new GUIValues(0, 0, 0, 0));
    }

    public GUIButton AddButton(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, GUIValues pDimensions)
    {
        return AddButton(pSheetEnum, pName, pScreenPos, pDimensions, 0);
    }

    GUIButton __guiButton;
	GUISprite __guiSprite;
    GUISheet __sheet;

    /// <summary>
    /// Creates and registers a sprite on its sheet, then wraps it in a button; the sprite stays in
    /// the sheet list, so it is updated and redrawn there as well.
    /// </summary>
    public GUIButton AddButton(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, GUIValues pDimensions, int pDrawLayer)
    {
        __guiSprite = AddSprite(pSheetEnum, pName, pScreenPos, pDimensions, pDrawLayer);
        __guiSprite.sheetName = pSheetEnum;
        return AddButton( __guiSprite);
    }

    /// <summary>
    /// The button copies the sprite's draw layer, which GetObjectOnTouch sorts by to pick the
    /// topmost hit.
    /// </summary>
    public GUIButton AddButton(GUISprite sprite)
    {
        __guiSprite = sprite;
        __guiButton = new GUIButton(__guiSprite);
        __guiButton.drawLayer = __guiSprite.drawLayer;
        guiButtons.Add(__guiButton);
        guiButtonsLength++;
        return __guiButton;
    }

    /// <summary>
    /// Shorthand overloads defaulting the scale to (1, 1) and the draw layer to 0.
    /// </summary>
    public GUIAnimatedSprite AddAnimatedSprite(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos)
    {
        return AddAnimatedSprite(pSheetEnum, pName, pScreenPos, new Vector2(1, 1), 0);
    }

    public GUIAnimatedSprite AddAnimatedSprite(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, int pDrawLayer)
    {
        return AddAnimatedSprite(pSheetEnum, pName, pScreenPos, new Vector2(1, 1), pDrawLayer);
    }

    public GUIAnimatedSprite AddAnimatedSprite(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, Vector2 pScale)
    {
        return AddAnimatedSprite(pSheetEnum, pName, pScreenPos, pScale, 0);
    }

    /// <summary>
    /// The sprite info is a zero rect, so the pixel, scaled and world dimensions computed below are
    /// all zero and the quad starts with no size; pScale is handed on to GUIAnimatedSprite.
    /// </summary>
    public GUIAnimatedSprite AddAnimatedSprite(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, Vector2 pScale, int pDrawLayer)
    {
        var sheet = (int)pSheetEnum;
        GUISpriteInfo spriteInfo = new GUISpriteInfo();
        spriteInfo.uvRect = new Rect(0, 0, 0, 0);
        
        
        GameObject sLocal = new GameObject(pName);
        sLocal.transform.parent = guiParentObject;
        sLocal.transform.localRotation = Quaternion.identity;
        sLocal.transform.localPosition = new Vector3(-1000, 0, GUICamera.nearClipPlane + minZOrder / zOrderConstant);
        

        Vector2 dimensions;
        GUIValues pixelDimensions = new GUIValues(0, spriteInfo.uvRect.width, 0, spriteInfo.uvRect.height);
        // Scaled size multiplies the native pixel size by pScale, e.g. 32 × 2 = 64; with the zero
        // rect here both stay 0.
        GUIValues scaledPixelDimensions = new GUIValues(0, spriteInfo.uvRect.width * pScale.x, 0, spriteInfo.uvRect.height * pScale.y);

        dimensions.x = pxSize.x * (scaledPixelDimensions.x + screenSize.x * scaledPixelDimensions.xPercent);
        dimensions.y = pxSize.y * (scaledPixelDimensions.y + screenSize.y * scaledPixelDimensions.yPercent);

        Vector2 ll;
        ll.x = spriteInfo.uvRect.x;
        ll.y = spriteInfo.uvRect.y + spriteInfo.uvRect.height;
        ll = sheets[sheet].manager.PixelCoordToUVCoord(ll);


        Vector2 scale;
        scale.x = spriteInfo.uvRect.width;
        scale.y = spriteInfo.uvRect.height;
        scale = sheets[sheet].manager.PixelSpaceToUVSpace(scale);

        Sprite s = sheets[sheet].manager.AddSprite(sLocal, dimensions.x, dimensions.y, ll, scale, false);
        if( pDrawLayer != 0 )
            s.SetDrawLayer(pDrawLayer);
        GUIAnimatedSprite guisSprite = new GUIAnimatedSprite(sLocal, s, sheet, pScreenPos, scaledPixelDimensions, pScale, pDrawLayer, pixelDimensions);
        guisSprite.name = pName;
        guisSprite.sheetName = pSheetEnum;
        // Called after name and sheet are assigned, and before the sprite joins the sheet list
        // that UpdateSheet walks each frame.
        guisSprite.SetupAnimations();
        sheets[sheet].guiAnimatedSprites.Add(guisSprite);
        sheets[sheet].guiAnimatedSpritesLength++;
        return guisSprite;
    }

    /// <summary>
    /// Scroll objects are masked unless pMasked is passed as false.
    /// </summary>
    public GUIScrollObject AddScrollObject(string pName, GUIValues pPosition, GUIValues pSize)
    {
        return AddScrollObject(pName, pPosition, pSize, true);
    }

    /// <summary>
    /// The scroll object gets an empty GameObject under the GUI root as its client at base GUI
    /// depth, and joins the list that UpdateContainers drives.
    /// </summary>
    public GUIScrollObject AddScrollObject(string pName, GUIValues pPosition, GUIValues pSize, bool pMasked)
    {
        __guiScrollObject = new GUIScrollObject(pName, pPosition, pSize, pMasked);
        GameObject bLocal = new GameObject(pName);
        bLocal.transform.parent = guiParentObject;
        bLocal.transform.localRotation = Quaternion.identity;
        bLocal.transform.localPosition = new Vector3(-1000, 0, GUICamera.nearClipPlane + minZOrder / zOrderConstant);
        __guiScrollObject.client = bLocal;
        __guiScrollObject.clientTransform = bLocal.transform;
        guiScrollObjects.Add(__guiScrollObject);
        guiScrollObjectsLength++;
        return __guiScrollObject;
    }

    /// <summary>
    /// Default name "newGUIContainer" and zero-filled screen position.
    /// </summary>
    public GUIContainer AddContainer()
    {
        return AddContainer("newGUIContainer");
    }

    public GUIContainer AddContainer(string pName)
    {
        return AddContainer(pName, new GUIValues(0, 0, 0, 0));
    }

    /// <summary>
    /// Same pattern as AddScrollObject: an empty client GameObject under the GUI root, registered
    /// for per-frame UpdateLoop.
    /// </summary>
    public GUIContainer AddContainer(string pName, GUIValues pScreenPos)
    {
        __guiContainer = new GUIContainer(pScreenPos);
        GameObject bLocal = new GameObject(pName);
        bLocal.transform.parent = guiParentObject;
        bLocal.transform.localRotation = Quaternion.identity;
        bLocal.transform.localPosition = new Vector3(-1000, 0, GUICamera.nearClipPlane + minZOrder / zOrderConstant);
        __guiContainer.client = bLocal;
        __guiContainer.clientTransform = bLocal.transform;
        guiContainers.Add(__guiContainer);
        guiContainersLength++;
        return __guiContainer;
    }

    /// <summary>
    /// Removes the first list entry equal to the sprite and decrements the counter only when one is
    /// found; disposal, quad removal and GameObject destruction happen whether or not it was in the
    /// list.
    /// </summary>
    public void RemoveSprite(GUISprite pGUISprite)
    {
        __sheet = sheets[pGUISprite.sheet];
        for (int i = 0; i < __sheet.guiSprites.Count; i++)
        {
            if (__sheet.guiSprites[i] == pGUISprite)
            {
                __sheet.guiSprites.RemoveAt(i);
                __sheet.guiSpritesLength--;
                break;
            }
        }
        pGUISprite.Dispose();
        __sheet.manager.RemoveSprite(pGUISprite.sprite);
        GameObject.Destroy(pGUISprite.client);
    }

    /// <summary>
    /// The button is unlinked first, then each state sprite goes through RemoveSprite, which also
    /// takes it off its sheet. Nulling each state lets repeated cleanup skip sprites already
    /// removed.
    /// </summary>
    public void RemoveButton(GUIButton pGUIButton)
    {
        for (int i = 0; i < guiButtonsLength; i++)
        {
            if (guiButtons[i] == pGUIButton)
            {
                guiButtons.RemoveAt(i);
                guiButtonsLength--;
                break;
            }
        }
        if (pGUIButton.normalState != null)
        {
            RemoveSprite(pGUIButton.normalState);
            pGUIButton.normalState = null;
        }
        if (pGUIButton.overState != null)
        {
            RemoveSprite(pGUIButton.overState);
            pGUIButton.overState = null;
        }
        if (pGUIButton.movedState != null)
        {
            RemoveSprite(pGUIButton.movedState);
            pGUIButton.movedState = null;
        }
        if (pGUIButton.clickedState != null)
        {
            RemoveSprite(pGUIButton.clickedState);
            pGUIButton.clickedState = null;
        }
        
        pGUIButton.Dispose();
		GameObject.Destroy(pGUIButton.client);
	}

	/// <summary>
	/// Takes the text off its sheet's list, returns each glyph quad to that sheet's manager, then
	/// disposes it and destroys its client object, which also holds the glyph GameObjects.
	/// </summary>
	public void RemoveText(GUITextObject pTextObject)
	{
        GUISheet __sheet = sheets[pTextObject.sheet];
        for (int i = 0; i < __sheet.textObjectsLength; i++)
        {
            if (__sheet.textObjects[i] == pTextObject)
            {
                __sheet.textObjects.RemoveAt(i);
                __sheet.textObjectsLength--;
                break;
            }
        }
        if (pTextObject.sprites != null)
        {
            for (int i = 0; i < pTextObject.spritesLength; i++)
            {
                __sheet.manager.RemoveSprite(pTextObject.sprites[i]);
            }
        }
        pTextObject.Dispose();
        GameObject.Destroy(pTextObject.client);
    }

    /// <summary>
    /// Children are destroyed before the container leaves the list and its client is destroyed.
    /// </summary>
    public void RemoveContainer(GUIContainer pContainer)
    {
        pContainer.DestroyAllChildren();
        for (int i = 0; i < guiContainersLength; i++)
        {
            if (guiContainers[i] == pContainer)
            {
                guiContainers.RemoveAt(i);
                guiContainersLength--;
                break;
            }
        }
        pContainer.Dispose();
        GameObject.Destroy(pContainer.client);
    }

    public void RemoveScrollObject(GUIScrollObject pScroll)
    {
        pScroll.DestroyAllChildren();

        for (int i = 0; i < guiScrollObjectsLength; i++)
        {
            if (guiScrollObjects[i] == pScroll)
            {
                guiScrollObjects.RemoveAt(i);
                guiScrollObjectsLength--;
                break;
            }
        }
        pScroll.Dispose();
        GameObject.Destroy(pScroll.client);
    }

    /// <summary>
    /// Removes from the sheet list and counter, returns the quad to the manager and destroys the
    /// client; no Dispose is called here.
    /// </summary>
    public void RemoveAnimatedSprite(GUIAnimatedSprite pAnimSprite)
    {
        __sheet = sheets[pAnimSprite.sheet];
        for (int i = 0; i < __sheet.guiAnimatedSprites.Count; i++)
        {
            if (__sheet.guiAnimatedSprites[i] == pAnimSprite)
            {
                __sheet.guiAnimatedSprites.RemoveAt(i);
                __sheet.guiAnimatedSpritesLength--;
                break;
            }
        }
        __sheet.manager.RemoveSprite(pAnimSprite.sprite);

        GameObject.Destroy(pAnimSprite.client);
    }

    /// <summary>
    /// Points an existing sprite at another texture region using the same (x, y + height) corner
    /// and size conversion as AddSprite; its world size is left unchanged.
    /// </summary>
    public void ChangeUvSprite(GUISprite pSprite, Rect pTexturePos)
    {
        Vector2 ll;
        ll.x = pTexturePos.x;
        ll.y = pTexturePos.y + pTexturePos.height;
        ll = sheets[pSprite.sheet].manager.PixelCoordToUVCoord(ll);

        Vector2 scale;
        scale.x = pTexturePos.width;
        scale.y = pTexturePos.height;
        scale = sheets[pSprite.sheet].manager.PixelSpaceToUVSpace(scale);

        pSprite.sprite.lowerLeftUV = ll;
        pSprite.sprite.uvDimensions = scale;
    }

    /// <summary>
    /// Shorthand overloads defaulting font scale to 1, field dimensions to GUIValues(1, 0, 1, 0),
    /// left alignment, layer 0 and no auto-size.
    /// </summary>
    public GUITextObject AddText(GUISheetsEnum pSheetEnum, string pText, GUIValues pScreenPos)
    {
        return AddText(pSheetEnum, pText, pScreenPos, 1, new GUIValues(1, 0, 1, 0), GUIEnums.TextAlign.LEFT);
    }

    public GUITextObject AddText(GUISheetsEnum pSheetEnum, string pText, GUIValues pScreenPos, int pDrawLayer)
    {
        return AddText(pSheetEnum, pText, pScreenPos, 1, new GUIValues(1, 0, 1, 0), GUIEnums.TextAlign.LEFT, pDrawLayer);
    }

    public GUITextObject AddText(GUISheetsEnum pSheetEnum, string pText, GUIValues pScreenPos, float pFontScale)
    {
        return AddText(pSheetEnum, pText, pScreenPos, pFontScale, new GUIValues(1, 0, 1, 0), GUIEnums.TextAlign.LEFT);
    }

    public GUITextObject AddText(GUISheetsEnum pSheetEnum, string pText, GUIValues pScreenPos, float pFontScale, GUIValues pDimensions)
    {
        return AddText(pSheetEnum, pText, pScreenPos, pFontScale, pDimensions, GUIEnums.TextAlign.LEFT);
    }
	
	public GUITextObject AddText(GUISheetsEnum pSheetEnum, string pText, GUIValues pScreenPos, float pFontScale, GUIValues pDimensions, GUIEnums.TextAlign pAlignment)
    {
        return AddText(pSheetEnum, pText, pScreenPos, pFontScale, pDimensions, pAlignment, 0);
    }
	
    public GUITextObject AddText(GUISheetsEnum pSheetEnum, string pText, GUIValues pScreenPos, float pFontScale, GUIValues pDimensions, GUIEnums.TextAlign pAlignment, int pDrawLayer)
    {
        return AddText(pSheetEnum, pText, pScreenPos, pFontScale, pDimensions, pAlignment, pDrawLayer, false);
    }

    /// <summary>
    /// Lays the text out in screen pixels with CreateTextLine, builds one quad per character under
    /// a new GameObject, and registers a GUITextObject whose text dimensions are the widest line
    /// and total height.
    /// </summary>
    public GUITextObject AddText(GUISheetsEnum pSheetEnum, string pText, GUIValues pScreenPos, float pFontScale, GUIValues pDimensions, GUIEnums.TextAlign pAlignment, int pDrawLayer, bool pAutoSize)
    {
        var sheet = (int)pSheetEnum;

        GameObject tLocal = new GameObject(pText);
        tLocal.transform.parent = guiParentObject;
        tLocal.transform.localRotation = Quaternion.identity;
        // The client is put at the world point of screen (0,0) so glyph positions, computed from
        // the same origin, line up when it is moved later.
        tLocal.transform.position = GUICamera.ScreenToWorldPoint(new Vector3(0, 0, GUICamera.nearClipPlane + minZOrder / zOrderConstant));

        // One slot per character; newlines and skipped characters keep zero rects and so become
        // zero-size quads.
        Sprite[] s = new Sprite[pText.Length];

        Rect[] texturePos = new Rect[pText.Length];
        Rect[] worldPos = new Rect[pText.Length];
        Vector2 localPxSize = pxSize;

        // Returns (widest line width in pixels, index of the last laid-out line).
        Vector2 tempResult = CreateTextLine(sheet, pText, 0, 0, pDimensions, texturePos, worldPos, 0, pFontScale, pAlignment);
        float xMax = tempResult.x;
        float lines = tempResult.y;

        for (int i = 0; i < pText.Length; i++)
        {
            s[i] = CreateTextSprite(worldPos[i], texturePos[i], tLocal, localPxSize, sheet, pText[i], pDrawLayer);
        }

        // lines is a zero-based index, so there are lines + 1 rows and lines gaps. With lineHeight
        // 20, lineSpacing 4, lines = 2 and scale 1: 20 × 3 + 4 × 2 = 68.
        int height = (int)Mathf.Ceil(((sheets[sheet].lineHeight * (lines + 1) + sheets[sheet].lineSpacing * lines)) * pFontScale);
        GUITextObject gStr = new GUITextObject(pText, tLocal, s, pScreenPos, pDimensions, new GUIValues(0, xMax, 0, height), pFontScale, sheet, pAlignment, pAutoSize);
        gStr.drawLayer = pDrawLayer;
        gStr.sheetName = pSheetEnum;
        sheets[sheet].textObjects.Add(gStr);
        sheets[sheet].textObjectsLength++;

        return gStr;
    }

    public void ChangeText(GUITextObject pTextObject, string pText)
    {
        ChangeText(pTextObject, pText, pTextObject.sheet, pTextObject.drawLayer);
    }

    public void ChangeText(GUITextObject pTextObject, string pText, int pSheet)
    {
        ChangeText(pTextObject, pText, pSheet, pTextObject.drawLayer);
    }

    /// <summary>
    /// Rebuilds every glyph quad. The client is moved to screen origin with no rotation while new
    /// glyphs are placed, then its saved position, rotation and color are put back.
    /// </summary>
    public void ChangeText(GUITextObject pTextObject, string pText, int pSheet, int pDrawLayer)
    {
        int i;
        int charCount = pText.Length;

        Sprite[] s = new Sprite[charCount];

        Rect[] texturePos = new Rect[charCount];
        Rect[] worldPos = new Rect[charCount];

        float pScale = pTextObject.fontScale;
        Vector2 localPxSize = new Vector2(pxSize.x, pxSize.y);

        // Layout uses the object's stored field size, font scale and alignment, and the target
        // sheet's font.
        Vector2 tempResult = CreateTextLine(pSheet, pText, 0, 0, pTextObject.fieldDimensions, texturePos, worldPos, 0, pScale, pTextObject.alignment);
        float xMax = tempResult.x;
        float lines = tempResult.y;

        int height = (int)Mathf.Ceil(((sheets[pSheet].lineHeight * (lines + 1) + sheets[pSheet].lineSpacing * lines)) * pScale);

        Vector3 pos = pTextObject.clientTransform.position;
        Quaternion rot = pTextObject.clientTransform.localRotation;
        Color colors = pTextObject.color;

        // Glyphs are positioned in world space from screen coordinates, so the parent must sit at
        // screen origin unrotated for them to land at the right local offsets.
        pTextObject.clientTransform.position = GUICamera.ScreenToWorldPoint(new Vector3(0, 0, GUICamera.nearClipPlane + minZOrder/zOrderConstant));
        pTextObject.clientTransform.localRotation = Quaternion.Euler(0, 0, 0);

        for (i = 0; i < pTextObject.spritesLength; i++)
        {
            // Old glyph GameObjects and quads are destroyed on the current sheet before any sheet
            // change.
            GameObject.Destroy(pTextObject.sprites[i].client);
            sheets[pTextObject.sheet].manager.RemoveSprite(pTextObject.sprites[i]);
        }
        pTextObject.sprites = null;
        // The old sprites came from the text's own sheet; the text then moves to pSheet, so that
        // its updates and its removal go through the sheet its new sprites are on.
        if (pSheet != pTextObject.sheet)
        {
            sheets[pTextObject.sheet].textObjects.Remove(pTextObject);
            sheets[pTextObject.sheet].textObjectsLength--;
            sheets[pSheet].textObjects.Add(pTextObject);
            sheets[pSheet].textObjectsLength++;
            pTextObject.sheet = pSheet;
        }


        // Each new quad is shown or hidden to match the object's current visibility.
        for (i = 0; i < pText.Length; i++)
        {
            s[i] = CreateTextSprite(worldPos[i], texturePos[i], pTextObject.client, localPxSize, pSheet, pText[i], pDrawLayer);
            if( pTextObject.visible )
                sheets[pSheet].manager.ShowSprite(s[i]);
            else
                sheets[pSheet].manager.HideSprite(s[i]);
        }
        pTextObject.client.name = pText;
        pTextObject.sprites = s;
        pTextObject.spritesLength = pText.Length;
        pTextObject.clientTransform.localRotation = rot;
        pTextObject.clientTransform.position = pos;
        pTextObject._textDimensions = new GUIValues(0, xMax, 0, height);
        // Reassigned after the new glyphs exist, so the saved color is applied to the rebuilt
        // quads.
        pTextObject.color = colors;
        if (pTextObject.autoSize)
            pTextObject.DoAutoSize();
    }

    /// <summary>
    /// Lays out one line starting at pStartingIndex and recurses for the next line, writing each
    /// character's texture rect and pixel rect into the shared arrays. Returns (widest line so far
    /// capped at Screen.width, last line index); pMaxWidth carries the widest width down the
    /// recursion.
    /// </summary>
    Vector2 CreateTextLine(int pSheet, string pText, int pStartingIndex, int pLine, GUIValues pDimensions, Rect[] pTextureRect, Rect[] pCharRect, int pMaxWidth, float pScale, GUIEnums.TextAlign pAlignment)
    {
        int i = 0;
        int yOffset = (int)Mathf.Ceil((pLine * -(sheets[pSheet].lineHeight + sheets[pSheet].lineSpacing) * pScale));
        
        int xPeek = 0;
        int xMax = 0;

        int f;

        // Bottom limit (negative) and line width limit come from percent of screen plus fixed
        // pixels.
        int yMax = (int)(-pDimensions.yPercent * screenSize.y - pDimensions.y);
        int widthMax = (int)(pDimensions.xPercent * screenSize.x + pDimensions.x);

        // End of text, or a line starting below the field, ends the recursion; pLine - 1 is then
        // the last line that was actually laid out.
        if (pStartingIndex == pText.Length || yOffset < yMax)
        {
            return new Vector2(pMaxWidth, pLine - 1);
        }
        // A single leading space on a wrapped line is skipped so lines do not start indented.
        if (pText[pStartingIndex] == ' ') pStartingIndex++;
        for (int l = pStartingIndex; l < pText.Length; l++)
        {
            if (pText[l] == '\n')
            {
                // An empty line has no previous character on it, so its width is zero.
                xMax = l != pStartingIndex ? (int)pCharRect[l - 1].xMax : 0;
                // xPeek is the larger of this line's width and the previous maximum, capped at the
                // screen width.
                xPeek = Mathf.Clamp(xMax, pMaxWidth, Screen.width);

                // Right alignment shifts the line's characters by the spare width, center by half
                // of it; left alignment leaves them untouched.
                for (f = l - 1; f >= pStartingIndex; f--)
                {
                    if (pAlignment == GUIEnums.TextAlign.RIGHT)
                    {
                        pCharRect[f].x += widthMax - xMax;
                    }
                    else if (pAlignment == GUIEnums.TextAlign.CENTER)
                    {
                        pCharRect[f].x += (widthMax - xMax) / 2f;
                    }
                }
                pCharRect[l] = new Rect(0, 0, 0, 0);
                pTextureRect[l] = new Rect(0, 0, 0, 0);
                return CreateTextLine(pSheet, pText, l + 1, pLine + 1, pDimensions, pTextureRect, pCharRect, xPeek, pScale, pAlignment);
            }

            // The character code indexes fontInfos directly; codes past the table or without an
            // entry are logged and keep zero rects.
            if (pText[l] < sheets[pSheet].fontInfos.Length && sheets[pSheet].fontInfos[pText[l]] != null)
            {

                pTextureRect[l] = sheets[pSheet].fontInfos[pText[l]].texCoords;

                // Kerning is looked up by the previous character's code and added to the pen
                // position; the first character on a line gets none.
                if (l != pStartingIndex)
                    pCharRect[l] = new Rect(i + sheets[pSheet].fontInfos[pText[l]].kerning[pText[l - 1]] * pScale, yOffset, pTextureRect[l].width * pScale, pTextureRect[l].height * pScale);
                else
                    pCharRect[l] = new Rect(i, yOffset, pTextureRect[l].width * pScale, pTextureRect[l].height * pScale);

                pCharRect[l].x += sheets[pSheet].fontInfos[pText[l]].offset.x * pScale;
                pCharRect[l].y -= sheets[pSheet].fontInfos[pText[l]].offset.y * pScale;

                // The pen advance is truncated to whole pixels, so fractional advances at small
                // scales are dropped per character.
                i += (int)(sheets[pSheet].fontInfos[pText[l]].advance * pScale);
                xMax = (int)pCharRect[l].xMax;

            }
            else
            {
                Debug.LogWarning("Skipping char :: " + pText[l]);
            }

            // On overflow, the line is broken at the nearest space after its start; the characters
            // up to that space are aligned and layout resumes after it.
            if (xMax > widthMax)
            {
                // Tracks the narrowest glyph width seen on the line while scanning back for a
                // space.
                float minXDimension = float.MaxValue;
                for (int j = l; j > pStartingIndex; j--)
                {
                    minXDimension = Mathf.Min(minXDimension, pCharRect[j].width);
                    if (pText[j] == ' ')
                    {
                        xMax = (int)pCharRect[j - 1].xMax;
                        xPeek = Mathf.Clamp(xMax, pMaxWidth, Screen.width);

                        for (f = j; f >= pStartingIndex; f--)
                        {
                            if (pAlignment == GUIEnums.TextAlign.RIGHT)
                            {
                                pCharRect[f].x += widthMax - xMax;
                            }
                            else if (pAlignment == GUIEnums.TextAlign.CENTER)
                            {
                                pCharRect[f].x += (widthMax - xMax) / 2;
                            }
                            minXDimension = Mathf.Min(minXDimension, pCharRect[f].width);
                        }
                        pCharRect[l] = new Rect(0, 0, 0, 0);
                        pTextureRect[l] = new Rect(0, 0, 0, 0);

                        return CreateTextLine(pSheet, pText, j + 1, pLine + 1, pDimensions, pTextureRect, pCharRect, xPeek, pScale, pAlignment);
                    }
                }
                // Reached when no space was found. If the overflowing glyph is the first on the
                // line, the scan never ran, minXDimension stays float.MaxValue, and layout stops
                // returning (0, 0).
                if (xMax < minXDimension)
                {
                    return Vector2.zero;
                }
                // Otherwise the line breaks just before the overflowing character and the next
                // line restarts at it, so long words are split by character.
                if (l != pStartingIndex)
                    xMax = (int)pCharRect[l - 1].xMax;

                for (f = l - 1; f >= pStartingIndex; f--)
                {
                    if (pAlignment == GUIEnums.TextAlign.RIGHT)
                    {
                        pCharRect[f].x += widthMax - xMax;
                    }
                    else if (pAlignment == GUIEnums.TextAlign.CENTER)
                    {
                        pCharRect[f].x += (widthMax - xMax) / 2;
                    }
                }
                pCharRect[l] = new Rect(0, 0, 0, 0);
                pTextureRect[l] = new Rect(0, 0, 0, 0);
                xPeek = Mathf.Clamp(xMax, pMaxWidth, Screen.width);
                return CreateTextLine(pSheet, pText, l, pLine + 1, pDimensions, pTextureRect, pCharRect, xPeek, pScale, pAlignment);
            }

        }
        // The last line is aligned with the width of its final laid-out character.
        for (f = pText.Length - 1; f >= pStartingIndex; f--)
        {
            if (pAlignment == GUIEnums.TextAlign.RIGHT)
            {
                pCharRect[f].x += widthMax - xMax;
            }
            else if (pAlignment == GUIEnums.TextAlign.CENTER)
            {
                pCharRect[f].x += (widthMax - xMax) / 2;
            }
        }
        xPeek = Mathf.Clamp(xMax, pMaxWidth, Screen.width);
        return new Vector2(xPeek, pLine);
    }

    /// <summary>
    /// Turns one glyph's pixel rect into a quad: texture rect to UV corner and size, quad centered
    /// at (x + width / 2, y - height / 2) on screen at base GUI depth, sized by pGlobalScale.
    /// </summary>
    Sprite CreateTextSprite(Rect pWorldRect, Rect pTexturePos, GameObject pClient, Vector2 pGlobalScale, int pSheet, char pLetra, int pDrawLayer)
    {
        Vector2 ll;
        ll.x = pTexturePos.x;
        ll.y = pTexturePos.y + pTexturePos.height;
        ll = sheets[pSheet].manager.PixelCoordToUVCoord(ll);


        Vector2 scale;
        scale.x = pTexturePos.width;
        scale.y = pTexturePos.height;
        scale = sheets[pSheet].manager.PixelSpaceToUVSpace(scale);


        GameObject sLocal = new GameObject(pLetra.ToString());
        sLocal.transform.parent = pClient.transform;

        // Pixel rects grow downward from y, so the center is found by subtracting half the height.
        Vector3 pos = GUICamera.ScreenToWorldPoint(new Vector3(pWorldRect.x + pWorldRect.width / 2f, pWorldRect.y - pWorldRect.height / 2f, GUICamera.nearClipPlane + minZOrder / zOrderConstant));
        sLocal.transform.position = pos;
        sLocal.transform.localRotation = Quaternion.identity;

        Sprite s = sheets[pSheet].manager.AddSprite(sLocal, pWorldRect.width * pGlobalScale.x, pWorldRect.height * pGlobalScale.y, ll, scale, false);
        if( pDrawLayer != 0 )
           s.SetDrawLayer(pDrawLayer);
        return s;

    }

    /// <summary>
    /// Clears each sheet in turn.
    /// </summary>
    public void ClearGUI()
    {
        for (int i = 0; i < sheetsLength; i++)
        {
            ClearSheet(i);
        }
    }

    /// <summary>
    /// Destroys plain sprites and text objects on one sheet and zeroes their counters; animated
    /// sprites and the button list are left as they are, and no Dispose is called.
    /// </summary>
    public void ClearSheet(int pSheet)
    {
        while (sheets[pSheet].guiSprites.Count > 0)
        {
            __guiSprite = sheets[pSheet].guiSprites[0];
            sheets[pSheet].guiSprites.RemoveAt(0);

            GameObject.Destroy(__guiSprite.client);
            sheets[pSheet].manager.RemoveSprite(__guiSprite.sprite);
        }
        while (sheets[pSheet].textObjects.Count > 0)
        {
            GUITextObject g = sheets[pSheet].textObjects[0];
            sheets[pSheet].textObjects.RemoveAt(0);

            GameObject.Destroy(g.client);
            for (int j = 0; j < g.sprites.Length; j++)
            {
                sheets[pSheet].manager.RemoveSprite(g.sprites[j]);
            }
        }
        sheets[pSheet].guiSpritesLength = 0;
        sheets[pSheet].textObjectsLength = 0;
    }

    /// <summary>
    /// Converts a screen position to world space at a depth offset by pZOrder: with pZOrder 60 the
    /// point sits (60 + 40) / 10000 = 0.01 past the near plane. The sprite variant uses the same
    /// formula.
    /// </summary>
    public Vector3 ConvertScreenPosToWorldPosForText(Vector2 pPos, float pZOrder)
    {
        return GUICamera.ScreenToWorldPoint(new Vector3(pPos.x, pPos.y, GUICamera.nearClipPlane + (pZOrder + minZOrder) / zOrderConstant));
    }

    public Vector3 ConvertScreenPosToWorldPosForSprite(Vector2 pPos, float pZOrder)
    {
        return GUICamera.ScreenToWorldPoint(new Vector3(pPos.x, pPos.y, GUICamera.nearClipPlane + (pZOrder + minZOrder) / zOrderConstant));
    }

    /// <summary>
    /// Collects buttons in an enabled control group that have the callback and contain the point,
    /// sorts them by sheet index then draw layer, and returns the last one. Example: a hit on sheet
    /// 1 layer 5 and one on sheet 2 layer 0 returns the sheet 2 button.
    /// </summary>
    public GUIButton GetObjectOnTouch(Vector2 pPos, GUIEnums.CallbackType pCallbackType)
    {
        List<GUIButton> onTouch = new List<GUIButton>();

        for (int i = 0; i < guiButtonsLength; i++)
        {
            __guiButton = guiButtons[i];
            if (__guiButton != null && controlGroups[(int)__guiButton.controlGroup] && __guiButton.HasCallback(pCallbackType) && __guiButton.CheckTouch(pPos))
            {
                onTouch.Add(__guiButton);
            }
        }

        if (onTouch.Count > 0)
        {
            onTouch.Sort((GUIButton btn1, GUIButton btn2) =>
            {
                if (btn1.normalState.sheet == btn2.normalState.sheet)
                {
                    return btn1.drawLayer.CompareTo(btn2.drawLayer);
                }
                else
                {
                    return btn1.normalState.sheet.CompareTo(btn2.normalState.sheet);
                }
            });
            return onTouch[onTouch.Count - 1];
        }
        else
        {
            return null;
        }
    }

	/// <summary>
	/// Fires ROLL_OVER when the point enters a button not yet marked as hovered, and ROLL_OUT when
	/// it leaves one that is; only buttons in enabled groups with a ROLL_OVER callback are checked.
	/// </summary>
	public void DoRollOverAt(Vector2 pPos)
	{
		for (int i = 0; i < guiButtonsLength; i++)
		{
			__guiButton = guiButtons[i];
			if (__guiButton != null && controlGroups[(int)__guiButton.controlGroup] && __guiButton.HasCallback(GUIEnums.CallbackType.ROLL_OVER))
			{
				if (__guiButton.CheckTouch(pPos) && !__guiButton.hasMouseOver)
				{
					__guiButton.InvokeCallback(GUIEnums.CallbackType.ROLL_OVER, null);
				}
				else if (!__guiButton.CheckTouch(pPos) && __guiButton.hasMouseOver)
				{
					__guiButton.InvokeCallback(GUIEnums.CallbackType.ROLL_OUT, null);
				}
			}
		}
	}

	/// <summary>
	/// Sends ROLL_OUT to every hovered button regardless of control group or registered callbacks.
	/// </summary>
	public void DoRollOutAt()
	{
		for (int i = 0; i < guiButtonsLength; i++)
		{
			__guiButton = guiButtons[i];
			if (__guiButton != null && __guiButton.hasMouseOver)
			{
				__guiButton.InvokeCallback(GUIEnums.CallbackType.ROLL_OUT, null);
			}
		}
	}

	/// <summary>
	/// Returns the first hit in list order, ignoring control groups, callbacks and draw layers.
	/// </summary>
	public GUIButton GetObjectOnPosition(Vector2 pPos)
	{
		for (int i = 0; i < guiButtonsLength; i++)
		{
			__guiButton = guiButtons[i];
			if (__guiButton != null && __guiButton.CheckTouch(pPos))
			{
				return __guiButton;
			}
		}
		return null;
	}

    /// <summary>
    /// Flips y so it is measured from the top of the screen before testing each touch area. Among
    /// hits in enabled groups the highest containerLayer wins; on ties the earliest in the list is
    /// kept.
    /// </summary>
    public GUIScrollObject GetScrollOnTouch(Vector2 pPos)
    {
        pPos.y = Screen.height - pPos.y;
        GUIScrollObject scroll = null;
        for (int i = 0; i < guiScrollObjectsLength; i++)
        {
            if (guiScrollObjects[i].GetTouchArea().Contains(pPos) && controlGroups[(int)guiScrollObjects[i].controlGroup])
            {
                if (scroll == null)
                    scroll = guiScrollObjects[i];
                else if (guiScrollObjects[i].containerLayer > scroll.containerLayer)
                    scroll = guiScrollObjects[i];
            }
        }
        return scroll;
    }

    /// <summary>
    /// Takes effect on the next touch or roll-over query.
    /// </summary>
    public void SetControlGroupState(GUIEnums.GUIControlGroups pControlGroup, bool pEnabled)
    {
        controlGroups[(int)pControlGroup] = pEnabled;
    }

    /// <summary>
    /// Snapshot of the control flags taken by SetControlGroupsDisabled or SetControlGroupExclusive
    /// and restored then cleared by RestoreControlGroupExclusive; a second disable or exclusive
    /// call before restoring replaces it with the already-changed flags.
    /// </summary>
    bool[] _groupExclusiveStore;

    public void RestoreControlGroupExclusive()
    {
        int groupSize = _groupExclusiveStore.Length;

        for (int i = 0; i < groupSize; i++)
        {
            controlGroups[i] = _groupExclusiveStore[i];
        }

        _groupExclusiveStore = null;
    }

    public void SetControlGroupsDisabled()
    {
        int groupSize = controlGroups.Length;
        _groupExclusiveStore = new bool[groupSize];

        for (int i = 0; i < groupSize; i++)
        {
            _groupExclusiveStore[i] = controlGroups[i];

            controlGroups[i] = false;
        }
    }

    /// <summary>
    /// Saves the current flags, then enables only the given group and disables all others.
    /// </summary>
    public void SetControlGroupExclusive(GUIEnums.GUIControlGroups pControlGroup)
    {
        int groupSize = controlGroups.Length;
        _groupExclusiveStore = new bool[groupSize];

        for (int i = 0; i < groupSize; i++)
        {
            _groupExclusiveStore[i] = controlGroups[i];

            if (i == (int)pControlGroup)
            {
                controlGroups[i] = true;
            }

            else
            {
                controlGroups[i] = false;
            }
        }
    }

    public bool GetControlGroupState(GUIEnums.GUIControlGroups pControlGroup)
    {
        return controlGroups[(int)pControlGroup];
    }

    /// <summary>
    /// Only stores the flag; objects change visibility when UpdateGroupVisibility or SetVisible is
    /// called.
    /// </summary>
    public void SetVisibilityGroupState(GUIEnums.GUIVisibilityGroups pVisibilityGroup, bool pEnabled)
    {
        visibilityGroups[(int)pVisibilityGroup] = pEnabled;
    }

    public bool GetVisibilityGroupState(GUIEnums.GUIVisibilityGroups pVisibilityGroup)
    {
        return visibilityGroups[(int)pVisibilityGroup];

    }

    /// <summary>
    /// Sets the visible property of each registered object from its group's flag. The button loop
    /// sits inside the sheet loop, so buttons are assigned once per sheet with the same result.
    /// </summary>
    public void UpdateGroupVisibility()
    {
        int i;
        GUISheet __sheet; 
        for (int a = 0; a < sheetsLength; a++)
        {
            __sheet = sheets[a];
            for (i = 0; i < __sheet.guiSpritesLength; i++)
            {
                GUISprite __guiSprite = __sheet.guiSprites[i];
                if (__guiSprite != null)
                    __guiSprite.visible = visibilityGroups[(int)__guiSprite.visibilityGroup];
            }
            for (i = 0; i < __sheet.guiAnimatedSpritesLength; i++)
            {
                GUIAnimatedSprite __guiAnimatedSprite = __sheet.guiAnimatedSprites[i];
                if (__guiAnimatedSprite != null)
                    __guiAnimatedSprite.visible = visibilityGroups[(int)__guiAnimatedSprite.visibilityGroup];

            }
            for (i = 0; i < __sheet.textObjectsLength; i++)
            {
                GUITextObject __textObject = __sheet.textObjects[i];
                if (__textObject != null)
                    __textObject.visible = visibilityGroups[(int)__textObject.visibilityGroup];

            }
            for (i = 0; i < guiButtonsLength; i++)
            {
                __guiButton = guiButtons[i];
                __guiButton.visible = visibilityGroups[(int)__guiButton.visibilityGroup];
            }
        }
    }

    /// <summary>
    /// A sprite is shown only when both the request and its visibility group are true; otherwise it
    /// is hidden.
    /// </summary>
    public void SetVisible(bool pVisible, GUISprite pGUISprite)
    {
        if (pVisible && visibilityGroups[(int)pGUISprite.visibilityGroup])
            sheets[pGUISprite.sheet].manager.ShowSprite(pGUISprite.sprite);
        else
            sheets[pGUISprite.sheet].manager.HideSprite(pGUISprite.sprite);
    }

    /// <summary>
    /// Same rule as for sprites, applied to every glyph quad of the text.
    /// </summary>
    public void SetVisible(bool pVisible, GUITextObject pTextObject)
    {
        Sprite s;
        for (int i = 0; i < pTextObject.spritesLength; i++)
        {
            s = pTextObject.sprites[i];
            if (pVisible && visibilityGroups[(int)pTextObject.visibilityGroup])
                sheets[pTextObject.sheet].manager.ShowSprite(s);
            else
                sheets[pTextObject.sheet].manager.HideSprite(s);
        }
    }

    /// <summary>
    /// Grows sheets by one and leaves a null slot at pIndex; an index past the end appends.
    /// Example: [A, B] with pIndex 1 becomes [A, null, B]; pIndex 7 becomes [A, B, null].
    /// sheetsLength is not changed.
    /// </summary>
    public void AddSpaceOnSheetAt(int pIndex)
    {
        if (sheets == null)
            sheets = new GUISheet[0];

        if (pIndex < 0)
        {
            Debug.LogWarning(" -- Wrong index value!! " + pIndex);
            return;
        }
        else if (pIndex >= sheets.Length)
        {
            pIndex = sheets.Length;
        }
        GUISheet[] temp = sheets;

        sheets = new GUISheet[sheets.Length + 1];

        for (int i = sheets.Length, j = 0; j < i; j++)
        {
            if (j < pIndex)
                sheets[j] = temp[j];
            else if (j > pIndex)
                sheets[j] = temp[j - 1];
        }
    }

    /// <summary>
    /// Shrinks sheets by one, shifting later entries down: [A, B, C] with pIndex 1 becomes [A, C].
    /// sheetsLength is not changed.
    /// </summary>
    public void RemoveFromSheetAt(int pIndex)
    {
        if (sheets == null || sheets.Length == 0)
        {
            Debug.LogWarning("No items to remove");
            return;
        }
        else if (pIndex >= sheets.Length || pIndex < 0)
        {
            Debug.LogWarning(" -- Wrong index value!! Max value = " + (sheets.Length - 1));
            return;
        }
        GUISheet[] temp = sheets;

        sheets = new GUISheet[sheets.Length - 1];

        for (int i = sheets.Length, j = 0; j < i; j++)
        {
            if (j < pIndex)
                sheets[j] = temp[j];
            else if (j >= pIndex)
                sheets[j] = temp[j + 1];
        }
    }

    /// <summary>
    /// Only containers have their masks removed on disable; scroll objects are not visited.
    /// </summary>
    public void OnDisable()
    {
        for (int i = 0; i < guiContainersLength; i++)
        {
            __guiContainer = guiContainers[i];
            if (__guiContainer != null)
                __guiContainer.RemoveMask();
        }
    }

    public void OnDestroy()
    {
        DestroyMe();
    }

    /// <summary>
    /// Tears down in order: scroll objects, containers, buttons, then each sheet's remaining
    /// sprites, animated sprites and text. Button state sprites go through RemoveSprite first,
    /// which takes them off their sheet lists before the sheet loops run. All lists are nulled, so
    /// Add and Remove calls fail afterwards.
    /// </summary>
    public void DestroyMe()
    {
        lock (instance)
        {
            int i, j;
            for (i = 0; i < guiScrollObjects.Count; i++)
            {
                guiScrollObjects[i].DestroyAllChildren();
                GameObject.Destroy(guiScrollObjects[i].client);
            }
            guiScrollObjects.Clear();
            guiScrollObjects = null;
            guiScrollObjectsLength = 0;
            for (i = 0; i < guiContainers.Count; i++)
            {
                guiContainers[i].DestroyAllChildren();
                GameObject.Destroy(guiContainers[i].client);
            }
            guiContainers.Clear();
            guiContainers = null;
            guiContainersLength = 0;

            GUISheet __sheet;
            for (i = 0; i < guiButtons.Count; i++)
            {
                __guiButton = guiButtons[i];
                if (__guiButton.normalState != null)
                {
                    RemoveSprite(__guiButton.normalState);
                    __guiButton.normalState = null;
                }
                if (__guiButton.overState != null)
                {
                    RemoveSprite(__guiButton.overState);
                    __guiButton.overState = null;
                }
                if (__guiButton.movedState != null)
                {
                    RemoveSprite(__guiButton.movedState);
                    __guiButton.movedState = null;
                }
                if (__guiButton.clickedState != null)
                {
                    RemoveSprite(__guiButton.clickedState);
                    __guiButton.clickedState= null;
                }
                // Dropping every callback releases the references the buttons hold to their
                // handlers.
                __guiButton.onBegan = null;
                __guiButton.onMoved = null;
                __guiButton.onStationary= null;
                __guiButton.onEnded = null;
                __guiButton.onCanceled = null;
                __guiButton.onClick = null;
                __guiButton.onRollOut= null;
                __guiButton.onRollOver = null;
                
            }
            guiButtons.Clear();
            guiButtons = null;
            guiButtonsLength = 0;

            for (i = 0; i < sheetsLength; i++)
            {
                __sheet = sheets[i];

                for (j = 0; j < __sheet.guiSpritesLength; j++)
                {
                    __sheet.manager.RemoveSprite(__sheet.guiSprites[j].sprite);
                    GameObject.Destroy(__sheet.guiSprites[j].client);
                }
                __sheet.guiSprites.Clear();
                __sheet.guiSprites = null;
                __sheet.guiSpritesLength = 0;

                for (j = 0; j < __sheet.guiAnimatedSpritesLength; j++)
                {
                    __sheet.manager.RemoveSprite(__sheet.guiAnimatedSprites[j].sprite);
                    GameObject.Destroy(__sheet.guiAnimatedSprites[j].client);
                }
                __sheet.guiAnimatedSprites.Clear();
                __sheet.guiAnimatedSprites = null;
                __sheet.guiAnimatedSpritesLength = 0;

                GUITextObject __textObject;
                // Each text's glyph quads are returned to the manager before its client GameObject
                // is destroyed.
                for (j = 0; j < __sheet.textObjectsLength; j++)
                {
                    __textObject = __sheet.textObjects[j];
                    for (int k = 0; k < __textObject.spritesLength; k++)
                    {
                        __sheet.manager.RemoveSprite(__textObject.sprites[k]);
                    }
                    GameObject.Destroy(__textObject.client);
                    __textObject.sprites = null;
                    __textObject.spritesLength = 0;
                }
                __sheet.textObjects.Clear();
                __sheet.textObjects = null;
                __sheet.textObjectsLength = 0;
            }
            // Clears the statics so other code no longer reaches this manager or its camera
            // through them.
            instance = null;
            GUICamera = null;

            Destroy(base.gameObject);
            Destroy(this);
        }
    }

    #endregion
}
