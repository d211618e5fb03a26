/*
 * Presents one clickable GUI element built from up to four GUISprite states: normal, over, moved
 * and clicked. Appearance and layout setters push the same value to every state sprite that
 * exists, while most getters read it back from the normal sprite. Input code hit-tests a screen
 * point with CheckTouch and reports events through InvokeCallback. That call picks the state,
 * shows only that state's sprite through UpdateSpritesByState, and then calls the matching
 * delegate with its stored params. A click fires only when a press begins and later ends inside
 * the button while onClick is set.
 */
using UnityEngine;


public class GUIButton : GUIObject
{
    /// <summary>
    /// One delegate per event type; AddCallback replaces whatever was stored, so each event has at
    /// most one listener.
    /// </summary>
    public InsaneCallbacks.GUIButtonCallback onBegan;
    public InsaneCallbacks.GUIButtonCallback onMoved;
    public InsaneCallbacks.GUIButtonCallback onStationary;
    public InsaneCallbacks.GUIButtonCallback onEnded;
    public InsaneCallbacks.GUIButtonCallback onCanceled;
    public InsaneCallbacks.GUIButtonCallback onRollOver;
    public InsaneCallbacks.GUIButtonCallback onRollOut;
    public InsaneCallbacks.GUIButtonCallback onClick;

    /// <summary>
    /// Caller-supplied data handed back as the second argument when the matching delegate is
    /// invoked.
    /// </summary>
    public object beganParams;
    public object movedParams;
    public object stationaryParams;
    public object endedParams;
    public object canceledParams;
    public object rollOverParams;
    public object rollOutParams;
    public object clickParams;

    /// <summary>
    /// The touch from the most recent event of each kind, kept so a callback can read it from the
    /// button it receives.
    /// </summary>
    public InsaneTouchObject beganTouch;
    public InsaneTouchObject movedTouch;
    public InsaneTouchObject stationaryTouch;
    public InsaneTouchObject endedTouch;
    public InsaneTouchObject canceledTouch;
    public InsaneTouchObject rollOverTouch;
    public InsaneTouchObject rollOutTouch;

    /// <summary>
    /// Per-state sprites; only normalState is set at construction, and any of the others may stay
    /// null, in which case that state never changes what is shown.
    /// </summary>
    public GUISprite normalState;
    public GUISprite overState;
    public GUISprite movedState;
    public GUISprite clickedState;

    /// <summary>
    /// Set on BEGAN only when onClick exists, and cleared on ENDED and CANCELED, so onClick needs a
    /// press that began on this button.
    /// </summary>
    bool hasPressDown;
    public bool hasMouseOver;

    /// <summary>
    /// Holds the sprite most recently created by AddSpriteState; AddState stores this field, not
    /// its parameter, into the chosen state slot.
    /// </summary>
    GUISprite _guiSprite;

    /// <summary>
    /// The logical state; UpdateSpritesByState turns it into sprite visibility.
    /// </summary>
    GUIEnums.ButtonState currentState;

    /// <summary>
    /// Extra hit area in screen pixels added around the button by CheckTouch; AddCallback with an
    /// explicit border overwrites it for the whole button.
    /// </summary>
    public float border;
    /// <summary>
    /// Only the drawLayer setter writes this, so until then the getter returns 0 whatever layer the
    /// normal sprite uses.
    /// </summary>
    int __drawLayer;

    public GUIEnums.GUIControlGroups controlGroup;

    GUIEnums.GUISpriteOrientation __orientation;

    /// <summary>
    /// pNormalSprite must be non-null, because its name and sheet are read here. The state starts
    /// as NORMAL and the button counts as visible, but the sprite's own visibility is left
    /// unchanged.
    /// </summary>
    public GUIButton(GUISprite pNormalSprite)
    {
        normalState = pNormalSprite;
        currentState = GUIEnums.ButtonState.NORMAL;
        __visible = true;
        name = normalState.name;

        hasPressDown = false;
        hasMouseOver = false;

        sheet = pNormalSprite.sheet;
    }

    public override GUIEnums.GUIVisibilityGroups visibilityGroup
    {
        get { return _visibilityGroup; }
        // Forwards the group to each existing state sprite and keeps a copy, so sprites added
        // later by AddSpriteState do not receive it.
        set
        {
            if (normalState != null) normalState.visibilityGroup = value;
            if (overState != null) overState.visibilityGroup = value;
            if (movedState != null) movedState.visibilityGroup = value;
            if (clickedState != null) clickedState.visibilityGroup = value;
            _visibilityGroup = value;
        }
    }

    public Color color
    {
        // Falls back to opaque white when there is no normal sprite.
        get { return normalState != null ? normalState.color : new Color(1, 1, 1); }
        set
        {
            if (normalState != null) normalState.color = value;
            if (overState != null) overState.color = value;
            if (movedState != null) movedState.color = value;
            if (clickedState != null) clickedState.color = value;
        }
    }

    public Color tint
    {
        get { return normalState != null ? normalState.color : new Color(1, 1, 1); }
        // Blends each sprite's RGB toward the tint by the tint's alpha and keeps the sprite's own
        // alpha. Example: a sprite at (1,0,0,1) tinted with (0,0,1,0.5) becomes (0.5,0,0.5,1). The
        // blend starts from the current colour, so repeated tints compound, and the getter returns
        // that blended colour of the normal sprite.
        set
        {
            if (normalState != null) normalState.color = new Color(normalState.color.r * (1 - value.a) + value.r * value.a, normalState.color.g * (1 - value.a) + value.g * value.a, normalState.color.b * (1 - value.a) + value.b * value.a, normalState.color.a);
            if (overState != null) overState.color = new Color(overState.color.r * (1 - value.a) + value.r * value.a, overState.color.g * (1 - value.a) + value.g * value.a, overState.color.b * (1 - value.a) + value.b * value.a, overState.color.a);
            if (movedState != null) movedState.color = new Color(movedState.color.r * (1 - value.a) + value.r * value.a, movedState.color.g * (1 - value.a) + value.g * value.a, movedState.color.b * (1 - value.a) + value.b * value.a, movedState.color.a);
            if (clickedState != null) clickedState.color = new Color(clickedState.color.r * (1 - value.a) + value.r * value.a, clickedState.color.g * (1 - value.a) + value.g * value.a, clickedState.color.b * (1 - value.a) + value.b * value.a, clickedState.color.a);
        }
    }

    public float alpha
    {
        // Reports 0 rather than fully opaque when there is no normal sprite; the setter changes
        // only alpha and keeps each sprite's RGB.
        get { return normalState != null ? normalState.color.a : 0; }
        set
        {
            if (normalState != null) normalState.color = new Color(normalState.color.r, normalState.color.g, normalState.color.b, value);
            if (overState != null) overState.color = new Color(overState.color.r, overState.color.g, overState.color.b, value);
            if (movedState != null) movedState.color = new Color(movedState.color.r, movedState.color.g, movedState.color.b, value);
            if (clickedState != null) clickedState.color = new Color(clickedState.color.r, clickedState.color.g, clickedState.color.b, value);
        }
    }

    public override Vector2 rotationOffset
    {
        get
        {
            return base.rotationOffset;
        }
        // Pushes the offset to each state sprite and also stores it in the base field, which the
        // getter reads back.
        set
        {
            if (normalState != null) normalState.rotationOffset = value;
            if (overState != null) overState.rotationOffset = value;
            if (movedState != null) movedState.rotationOffset = value;
            if (clickedState != null) clickedState.rotationOffset = value;

            _rotationOffset = value;
        }
    }

    public override float rotation
    {
        get
        {
            return base.rotation;
        }
        set
        {
            if (normalState != null) normalState.rotation = value;
            if (overState != null) overState.rotation = value;
            if (movedState != null) movedState.rotation = value;
            if (clickedState != null) clickedState.rotation = value;

            _rotation = value;
        }
    }

    public override GUIContainer myContainer
    {
        // The getter reads the normal sprite's container, not the base value the setter also
        // writes, so it returns null when there is no normal sprite.
        get { return normalState != null ? normalState.myContainer : null; }
        set
        {
            base.myContainer = value;
            if (normalState != null) normalState.myContainer = value;
            if (overState != null) overState.myContainer = value;
            if (movedState != null) movedState.myContainer = value;
            if (clickedState != null) clickedState.myContainer = value;
        }
    }

    public GUIEnums.GUISpriteOrientation orientation
    {
        // Unlike the layout properties below, orientation is stored locally and the getter returns
        // that copy, not a sprite's value.
        set
        {
            __orientation = value;
            if (normalState != null) normalState.orientation = value;
            if (overState != null) overState.orientation = value;
            if (movedState != null) movedState.orientation = value;
            if (clickedState != null) clickedState.orientation = value;
        }

        get { return __orientation; }
    }

    public override float xPercent
    {
        // The position and size properties from here on share one pattern: read from the normal
        // sprite with 0 as the fallback, and write to every non-null state sprite.
        get { return normalState != null ? normalState.xPercent : 0;  }
        set
        {
            if (normalState != null) normalState.xPercent = value;
            if (overState != null) overState.xPercent = value;
            if (movedState != null) movedState.xPercent = value;
            if (clickedState != null) clickedState.xPercent = value;
        }
    }

    public override float x
    {
        get { return normalState != null ? normalState.x : 0; }
        set
        {
            if (normalState != null) normalState.x = value;
            if (overState != null) overState.x = value;
            if (movedState != null) movedState.x = value;
            if (clickedState != null) clickedState.x = value;
        }
    }

    public override float yPercent
    {
        get { return normalState != null ? normalState.yPercent : 0; }
        set
        {
            if (normalState != null) normalState.yPercent = value;
            if (overState != null) overState.yPercent = value;
            if (movedState != null) movedState.yPercent = value;
            if (clickedState != null) clickedState.yPercent = value;
        }
    }

    public override float y
    {
        get { return normalState != null ? normalState.y : 0; }
        set
        {
            if (normalState != null) normalState.y = value;
            if (overState != null) overState.y = value;
            if (movedState != null) movedState.y = value;
            if (clickedState != null) clickedState.y = value;
        }
    }

    public override float width
    {
        get { return normalState != null ? normalState.width : 0; }
        set
        {
            if (normalState != null) normalState.width = value;
            if (overState != null) overState.width = value;
            if (movedState != null) movedState.width = value;
            if (clickedState != null) clickedState.width = value;
        }
    }

    public override float widthPercent
    {
        get { return normalState != null ? normalState.widthPercent : 0; }
        set
        {
            if (normalState != null) normalState.widthPercent = value;
            if (overState != null) overState.widthPercent = value;
            if (movedState != null) movedState.widthPercent = value;
            if (clickedState != null) clickedState.widthPercent = value;
        }
    }

    public override float height
    {
        get { return normalState != null ? normalState.height : 0; }
        set
        {
            if (normalState != null) normalState.height = value;
            if (overState != null) overState.height = value;
            if (movedState != null) movedState.height = value;
            if (clickedState != null) clickedState.height = value;
        }
    }

    public override float heightPercent
    {
        get { return normalState != null ? normalState.heightPercent : 0; }
        set
        {
            if (normalState != null) normalState.heightPercent = value;
            if (overState != null) overState.heightPercent = value;
            if (movedState != null) movedState.heightPercent = value;
            if (clickedState != null) clickedState.heightPercent = value;
        }
    }

    public override float scaleWidth
    {
        get { return normalState != null ? normalState.scaleWidth : 0; }
        set
        {
            if (normalState != null) normalState.scaleWidth = value;
            if (overState != null) overState.scaleWidth = value;
            if (movedState != null) movedState.scaleWidth = value;
            if (clickedState != null) clickedState.scaleWidth = value;
        }
    }

    public override float scaleHeight
    {
        get { return normalState != null ? normalState.scaleHeight : 0; }
        set
        {
            if (normalState != null) normalState.scaleHeight = value;
            if (overState != null) overState.scaleHeight = value;
            if (movedState != null) movedState.scaleHeight = value;
            if (clickedState != null) clickedState.scaleHeight = value;
        }
    }

    public override float scaleHeightPercent
    {
        get { return normalState != null ? normalState.scaleHeightPercent : 0; }
        set
        {
            if (normalState != null) normalState.scaleHeightPercent = value;
            if (overState != null) overState.scaleHeightPercent = value;
            if (movedState != null) movedState.scaleHeightPercent = value;
            if (clickedState != null) clickedState.scaleHeightPercent = value;
        }
    }

    public override float scaleWidthPercent
    {
        get { return normalState != null ? normalState.scaleWidthPercent : 0; }
        set
        {
            if (normalState != null) normalState.scaleWidthPercent = value;
            if (overState != null) overState.scaleWidthPercent = value;
            if (movedState != null) movedState.scaleWidthPercent = value;
            if (clickedState != null) clickedState.scaleWidthPercent = value;
        }
    }

    //default calls
    public void AddSpriteState(string pName, GUIEnums.ButtonState pState)
    {
        // Reuses the normal sprite's sheet, screen position, dimensions and draw layer, so
        // normalState must be set; only the sprite name and target state differ.
        AddSpriteState(normalState.sheetName, pName, normalState.screenPosition, normalState.screenDimensions, pState, normalState.drawLayer);
    }

    public void AddSpriteState(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, GUIValues pDimensions, GUIEnums.ButtonState pState)
    {
        // Uses draw layer 0 instead of the normal sprite's layer.
        AddSpriteState(pSheetEnum, pName, pScreenPos, pDimensions, pState, 0);
    }

    //primary calls
    public void AddSpriteState(GUISheetsEnum pSheetEnum, string pName, GUIValues pScreenPos, GUIValues pDimensions, GUIEnums.ButtonState pState, int pDrawLayer)
    {
        // Creates the sprite through GUIManager and hides it at once, so it appears only when
        // UpdateSpritesByState selects its state. It gets only the sheet, position, size and layer
        // passed in, not colour, rotation, container or group values pushed earlier to the other
        // states.
        _guiSprite = GUIManager.instance.AddSprite(pSheetEnum, pName, pScreenPos, pDimensions, pDrawLayer);
        _guiSprite.visible = false;
        AddState(_guiSprite, pState);
    }

    /// <summary>
    /// Any sprite already in the target slot is removed from GUIManager before being replaced. That
    /// includes the normal sprite given to the constructor when NORMAL is targeted.
    /// </summary>
    void AddState(GUISprite pStateObject, GUIEnums.ButtonState pState)
    {
        switch (pState)
        {
            case GUIEnums.ButtonState.NORMAL:
                if (normalState != null) GUIManager.instance.RemoveSprite(normalState);
                normalState = _guiSprite;
                break;
            case GUIEnums.ButtonState.OVER:
                if (overState != null) GUIManager.instance.RemoveSprite(overState);
                overState = _guiSprite;
                break;
            case GUIEnums.ButtonState.MOVED:
                if (movedState != null) GUIManager.instance.RemoveSprite(movedState);
                movedState = _guiSprite;
                break;
            case GUIEnums.ButtonState.CLICKED:
                if (clickedState != null) GUIManager.instance.RemoveSprite(clickedState);
                clickedState = _guiSprite;
                break;
        }
    }

    public void AddCallback(InsaneCallbacks.GUIButtonCallback pFunction, GUIEnums.CallbackType pType = GUIEnums.CallbackType.CLICK)
    {
        // Registers without params; CLICK is the default event type.
        AddCallback(pFunction, pType, null);
    }

    public void AddCallback(InsaneCallbacks.GUIButtonCallback pFunction, GUIEnums.CallbackType pType, object pParams)
    {
        // Passes the current border back in, so this overload leaves the hit margin unchanged.
        AddCallback(pFunction, pType, pParams, border);
    }

    public void AddCallback(InsaneCallbacks.GUIButtonCallback pFunction, GUIEnums.CallbackType pType, object pParams, float pBorder)
    {
        // Written before the switch, so even an event type with no case here still changes the
        // button-wide border.
        border = pBorder;

        switch (pType)
        {
            case GUIEnums.CallbackType.BEGAN:
                onBegan = pFunction;
                beganParams = pParams;
                break;
            case GUIEnums.CallbackType.ENDED:
                onEnded = pFunction;
                endedParams = pParams;
                break;
            case GUIEnums.CallbackType.STATIONARY:
                onStationary = pFunction;
                stationaryParams = pParams;
                break;
            case GUIEnums.CallbackType.MOVED:
                onMoved = pFunction;
                movedParams = pParams;
                break;
            case GUIEnums.CallbackType.CANCELED:
                onCanceled = pFunction;
                canceledParams = pParams;
                break;
            case GUIEnums.CallbackType.ROLL_OVER:
                onRollOver = pFunction;
                rollOverParams = pParams;
                break;
            case GUIEnums.CallbackType.ROLL_OUT:
                onRollOut = pFunction;
                rollOutParams = pParams;
            break;
            case GUIEnums.CallbackType.CLICK:
                onClick = pFunction;
                clickParams = pParams;
            break;
        }
    }

    public bool HasCallback(GUIEnums.CallbackType pType)
    {
        // BEGAN and ENDED also report true when only onClick is set, because a click is built from
        // those two events. Types with no case here, CLICK included, report false.
        bool returnValue = false;

        switch (pType)
        {
            case GUIEnums.CallbackType.BEGAN:
                returnValue = onBegan != null || onClick != null;
                break;
            case GUIEnums.CallbackType.ENDED:
                returnValue = onEnded != null || onClick != null;
                break;
            case GUIEnums.CallbackType.STATIONARY:
                returnValue = onStationary != null;
                break;
            case GUIEnums.CallbackType.MOVED:
                returnValue = onMoved != null;
                break;
            case GUIEnums.CallbackType.CANCELED:
                returnValue = onCanceled != null;
                break;
            case GUIEnums.CallbackType.ROLL_OVER:
                returnValue = onRollOver != null;
            break;
            case GUIEnums.CallbackType.ROLL_OUT:
                returnValue = onRollOut != null;
            break;
        }

        return returnValue;
    }

    public void RemoveCallback(GUIEnums.CallbackType pType = GUIEnums.CallbackType.CLICK)
    {
        // Clears both the delegate and its params so stale data is not kept for a later
        // registration.
        switch (pType)
        {
            case GUIEnums.CallbackType.BEGAN:
                onBegan = null;
                beganParams = null;
                break;
            case GUIEnums.CallbackType.MOVED:
                onMoved = null;
                movedParams = null;
                break;
            case GUIEnums.CallbackType.ENDED:
                onEnded = null;
                endedParams = null;
                break;
            case GUIEnums.CallbackType.STATIONARY:
                onStationary = null;
                stationaryParams = null;
                break;
            case GUIEnums.CallbackType.CANCELED:
                onCanceled = null;
                canceledParams = null;
                break;
            case GUIEnums.CallbackType.ROLL_OVER:
                onRollOver = null;
                rollOverParams = null;
            break;
            case GUIEnums.CallbackType.ROLL_OUT:
                onRollOut = null;
                rollOutParams = null;
            break;
            case GUIEnums.CallbackType.CLICK:
                onClick = null;
                clickParams = null;
            break;
        }
    }

    public void InvokeCallback(GUIEnums.CallbackType pType, InsaneTouchObject pTouch)
    {
        // BEGAN, ENDED with the touch inside, and CANCELED toggle the state. If a clicked sprite
        // exists and the state is not already CLICKED, the state becomes CLICKED; otherwise it
        // becomes NORMAL. Example: a press goes from NORMAL to CLICKED, showing the clicked
        // sprite, and a release inside then goes from CLICKED back to NORMAL.
        switch (pType)
        {
            case GUIEnums.CallbackType.BEGAN:
                if (clickedState != null && currentState != GUIEnums.ButtonState.CLICKED) currentState = GUIEnums.ButtonState.CLICKED;
                else currentState = GUIEnums.ButtonState.NORMAL;
                UpdateSpritesByState();
                beganTouch = pTouch;
                if (onBegan != null) onBegan(this, beganParams);
                // Arms the click only when someone listens for it; ENDED checks this flag before
                // calling onClick.
                if (onClick != null) hasPressDown = true;
            break;
            case GUIEnums.CallbackType.MOVED:
                currentState = GUIEnums.ButtonState.MOVED;
                UpdateSpritesByState();
                movedTouch = pTouch;
                // MOVED, STATIONARY, CANCELED, ROLL_OVER and ROLL_OUT call their delegate with no
                // null check, so the caller must dispatch them only when HasCallback reports true
                // for that type.
                onMoved(this, movedParams);
            break;
            case GUIEnums.CallbackType.STATIONARY:
                currentState = GUIEnums.ButtonState.OVER;
                UpdateSpritesByState();
                stationaryTouch = pTouch;
                onStationary(this, stationaryParams);
            break;
            case GUIEnums.CallbackType.ENDED:
                // pTouch must be non-null here, because its inside flag decides between a release
                // on the button and a release elsewhere.
                if (pTouch.isTouchInside)
                {
                    if (clickedState != null && currentState != GUIEnums.ButtonState.CLICKED) currentState = GUIEnums.ButtonState.CLICKED;
                    else currentState = GUIEnums.ButtonState.NORMAL;
                    UpdateSpritesByState();
                    endedTouch = pTouch;
                    if (onEnded != null) onEnded(this, endedParams);
                    // onEnded runs before onClick, and onClick needs the press flag set by a BEGAN
                    // that had onClick registered.
                    if (onClick != null && hasPressDown) onClick(this, clickParams);
                }
                else
                {
                    // A release outside leaves the sprites as BEGAN left them and never fires
                    // onClick.
                    endedTouch = pTouch;
                    if (onEnded != null) onEnded(this, endedParams);
                }
                // Cleared on every ENDED, inside or outside, so the next click needs a fresh
                // BEGAN.
                hasPressDown = false;
            break;
            case GUIEnums.CallbackType.CANCELED:
                if (clickedState != null && currentState != GUIEnums.ButtonState.CLICKED) currentState = GUIEnums.ButtonState.CLICKED;
                else currentState = GUIEnums.ButtonState.NORMAL;
                UpdateSpritesByState();
                canceledTouch = pTouch;
                // Clears the press before the callback runs, so a cancelled press can never become
                // a click.
                hasPressDown = false;
                onCanceled(this, canceledParams);
            break;
            case GUIEnums.CallbackType.ROLL_OVER:
                currentState = GUIEnums.ButtonState.OVER;
                // hasMouseOver is set before the sprite update and callback, so both see the new
                // hover state.
                hasMouseOver = true;
                UpdateSpritesByState();
                rollOverTouch = pTouch;
                onRollOver(this, rollOverParams);
            break;
            case GUIEnums.CallbackType.ROLL_OUT:
                currentState = GUIEnums.ButtonState.NORMAL;
                hasMouseOver = false;
                UpdateSpritesByState();
                rollOutTouch = pTouch;
                onRollOut(this, rollOutParams);
            break;
        }
    }

    void UpdateSpritesByState()
    {
        // Shows the current state's sprite and hides the others. If that state has no sprite,
        // nothing changes and the previous sprite stays shown. The OVER, MOVED and CLICKED
        // branches touch normalState without a check, so it must be non-null. This does not
        // consult visible, so events arriving while the button is hidden show a sprite again.
        switch (currentState)
        {
            case GUIEnums.ButtonState.NORMAL:
                if (normalState != null)
                {
                    normalState.visible = true;
                    if (overState != null) overState.visible = false;
                    if (movedState != null) movedState.visible = false;
                    if (clickedState != null) clickedState.visible = false;
                }
            break;
            case GUIEnums.ButtonState.OVER:
                if (overState != null)
                {
                    overState.visible = true;
                    normalState.visible = false;
                    if (movedState != null) movedState.visible = false;
                    if (clickedState != null) clickedState.visible = false;
                }
            break;
            case GUIEnums.ButtonState.MOVED:
                if (movedState != null)
                {
                    movedState.visible = true;
                    normalState.visible = false;
                    if (overState != null) overState.visible = false;
                    if (clickedState != null) clickedState.visible = false;
                }
            break;
            case GUIEnums.ButtonState.CLICKED:
                if (clickedState != null)
                {
                    clickedState.visible = true;
                    normalState.visible = false;
                    if (overState != null) overState.visible = false;
                    if (movedState != null) movedState.visible = false;
                }
            break;
        }
    }

    /// <summary>
    /// Sets the state directly, skipping callbacks and the toggle logic; nothing checks that the
    /// state has a sprite.
    /// </summary>
    public void ForceState(GUIEnums.ButtonState pState)
    {
        currentState = pState;
        UpdateSpritesByState();
    }

    public bool visible
    {
        get { return __visible; }
        set
        {
            // Showing restores only the current state's sprite rather than all of them; hiding
            // turns every state sprite off.
            if (value)
            {
                UpdateSpritesByState();
            }
            else
            {
                if (normalState != null) normalState.visible = false;
                if (overState != null) overState.visible = false;
                if (movedState != null) movedState.visible = false;
                if (clickedState != null) clickedState.visible = false;
            }
            __visible = value;
        }
    }

    public int drawLayer
    {
        get { return __drawLayer; }
        set
        {
            if (normalState != null) normalState.drawLayer = value;
            if (overState != null) overState.drawLayer = value;
            if (movedState != null) movedState.drawLayer = value;
            if (clickedState != null) clickedState.drawLayer = value;
            __drawLayer = value;
        }
    }

    /// <summary>
    /// Sets updateData on each existing state sprite; the effect of that flag depends on how the
    /// sprites use it.
    /// </summary>
    public void SetUpdateData()
    {
        if (normalState != null) normalState.updateData = true;
        if (overState != null) overState.updateData = true;
        if (movedState != null) movedState.updateData = true;
        if (clickedState != null) clickedState.updateData = true;
    }

    /// <summary>
    /// Reused corner buffers, created on first rotated check, so repeated hit tests do not
    /// allocate.
    /// </summary>
    float[] polyX;
    float[] polyY;
    /// <summary>
    /// pPosition is in screen pixels with the origin at bottom-left. When rotated, the normal
    /// sprite's real corners are tested; otherwise a cheaper axis-aligned rectangle is used. Either
    /// way the area grows by border.
    /// </summary>
    public bool CheckTouch(Vector2 pPosition)
    {
        if (rotation != 0)
        {
            // Takes the sprite's four local corners to world space and then to screen space with
            // the GUI camera, so rotation and parent transforms are included. The test below
            // assumes v1 to v4 run in order around the edge.
            Vector3 v1 = normalState.clientTransform.TransformPoint(normalState.sprite.v1);
            Vector3 v2 = normalState.clientTransform.TransformPoint(normalState.sprite.v2);
            Vector3 v3 = normalState.clientTransform.TransformPoint(normalState.sprite.v3);
            Vector3 v4 = normalState.clientTransform.TransformPoint(normalState.sprite.v4);

            v1 = GUIManager.GUICamera.WorldToScreenPoint(v1);
            v2 = GUIManager.GUICamera.WorldToScreenPoint(v2);
            v3 = GUIManager.GUICamera.WorldToScreenPoint(v3);
            v4 = GUIManager.GUICamera.WorldToScreenPoint(v4);

            if (polyX == null) polyX = new float[4];

            polyX[0] = v1.x;
            polyX[1] = v2.x;
            polyX[2] = v3.x;
            polyX[3] = v4.x;

            if (polyY == null) polyY = new float[4];

            polyY[0] = v1.y;
            polyY[1] = v2.y;
            polyY[2] = v3.y;
            polyY[3] = v4.y;

            int nCoords = 4;

            // The centroid of the four corners is the point each corner is pushed away from.
            float xCenter = (polyX[0] + polyX[1] + polyX[2] + polyX[3]) / 4;
            float yCenter = (polyY[0] + polyY[1] + polyY[2] + polyY[3]) / 4;

            //border implementation
            for (int i = 0; i < nCoords; i++)
            {
                // Moves each corner border pixels along the line from the centroid through that
                // corner, which enlarges the quad evenly in every direction. With border 0 the
                // corners stay put.
                Vector2 tPolyVector = new Vector2(polyX[i] - xCenter, polyY[i] - yCenter);
                tPolyVector.Normalize();
                tPolyVector *= border;
                polyX[i] += tPolyVector.x;
                polyY[i] += tPolyVector.y;
            }

            // Even-odd ray test: j trails i so each pass checks the edge from corner j to corner
            // i. An edge counts if it straddles the touch's height and its crossing point lies
            // left of the touch. An odd number of crossings means inside. Using < on one end and
            // >= on the other keeps a vertex exactly at that height from being counted twice.
            int j = nCoords - 1;
            bool isInside = false;
            float x = pPosition.x;
            float y = pPosition.y;
            for (int i = 0; i < nCoords; i++)
            {
                if ((polyY[i]< y && polyY[j]>=y)
                    ||  (polyY[j]< y && polyY[i]>=y) )
                {
                    if (polyX[i] + (y - polyY[i])/(polyY[j] - polyY[i])*(polyX[j]-polyX[i]) < x)
                    {
                        isInside = !isInside;
                    }
                }
                j = i;
            }
            return isInside;
        }
        else
        {
            // Example: xTotal 100, width 50 and border 5 give an area from 95 to 155. Unity's
            // Rect.Contains includes the min edge and excludes the max edge.
            Rect iconArea = new Rect(xTotal - border, yTotal - border, widthTotal + border * 2, heightTotal + border * 2);
            // Flips y from the bottom-left screen origin to the top-left origin the total
            // coordinates use.
            Vector2 touchPos = new Vector2(pPosition.x, Screen.height - pPosition.y);

            return iconArea.Contains(touchPos);
        }
    }

    /// <summary>
    /// Drops references to delegates, params, touches and state sprites. The sprites are not
    /// removed through GUIManager here, so that must happen elsewhere if they should leave the
    /// screen.
    /// </summary>
    public override void Dispose()
    {
        onBegan = null;
        onMoved = null;
        onStationary = null;
        onEnded = null;
        onCanceled = null;

        onRollOver = null;
        onRollOut = null;

        beganParams = null;
        movedParams = null;
        stationaryParams = null;
        endedParams = null;
        canceledParams = null;
        rollOverParams = null;
        rollOutParams = null;

        beganTouch = null;
        movedTouch = null;
        stationaryTouch = null;
        endedTouch = null;
        canceledTouch = null;
        rollOverTouch = null;
        rollOutTouch = null;

        normalState = null;
        overState = null;
        movedState = null;
        clickedState = null;
        _guiSprite = null;
    }
}
