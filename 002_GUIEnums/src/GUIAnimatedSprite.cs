/*
 * Plays frame animations taken from a sprite sheet, advancing frames by elapsed time and
 * re-placing the sprite for each frame. Play or Show pick an animation and frame,
 * DefineFrameDimensions reads that frame's size, and UpdateFrame swaps the UVs and calls
 * UpdateTransform, which offsets the base sprite by the frame rect times scale. The caller's
 * requested position is kept in spritePosition, while the base class holds the offset position
 * that is drawn. SetupAnimations must run before Play, Show, Contains or an enabled UpdateLoop,
 * since they all read the animations dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIAnimatedSprite : GUISprite
{
    public InsaneCallbacks.AnimationCallback OnAnimationComplete;
    public InsaneCallbacks.AnimationCallback OnAnimationLoop;

    private Dictionary<string, GUISpriteAnimation> animations;
    private string currentAnimation;
    private GUISpriteAnimationFrame currentframeInfo;

    /// <summary>
    /// Backing value for frameRate; frameTime holds its reciprocal in seconds per frame, e.g. 30
    /// gives about 0.0333.
    /// </summary>
    private float __frameRate;
    private float frameTime;
    /// <summary>
    /// Time gathered since the last frame change; the part beyond frameTime is carried over, not
    /// dropped.
    /// </summary>
    private float elapsedTime;
    /// <summary>
    /// -1 loops forever, 0 stops at the end of the current pass, and a positive value counts the
    /// extra passes still to play.
    /// </summary>
    public int loopCount;

    public bool enabled;
    /// <summary>
    /// Requested position before the frame offset; base x and y hold this value minus the scaled
    /// frame rect offset.
    /// </summary>
    private GUIValues spritePosition;

    /// <summary>
    /// Shared by every instance: while set, UpdateLoop returns at once, skipping both frame advance
    /// and base.UpdateLoop.
    /// </summary>
    public static bool pauseAll;

    public GUIAnimatedSprite(GameObject pClient, Sprite pSprite, int pSheet, GUIValues pPosition, GUIValues pDimensions, Vector2 pScale, int pDrawLayer, GUIValues baseSize) : base(pClient, pSprite, pSheet, pPosition, pDimensions, pDrawLayer, baseSize)
    {
        spritePosition = new GUIValues(pPosition.xPercent, pPosition.x, pPosition.yPercent, pPosition.y);
        // Goes through the setter so frameTime is filled in too.
        frameRate = 30.0f;
        loopCount = -1;
        scale = pScale;
    }

    public int currentFrame { get; private set; }

    public float frameRate
    {
        get
        {
            return __frameRate;
        }
        set
        {
            __frameRate = value;
            // A rate of zero gives an infinite frameTime in float math, so UpdateLoop never
            // reaches the next frame.
            frameTime = 1.0f / __frameRate;
        }
    }

    private Vector2 _scale;

    public Vector2 scale
    {
        get
        {
            return _scale;
        }
        set
        {
            _scale = value;
            
            // Before an animation is chosen there is no frame to size against;
            // DefineFrameDimensions applies the scale later.
            if (currentAnimation != null)
            {
                UpdateTransform();
            }
        }
    }

    public float frameWidth;
    public float frameHeight;


    public new float x
    {
        get
        {
            return spritePosition.x;
        }
        set
        {
            spritePosition.x = value;

            if (currentframeInfo != null)
            {
                // Example: spritePosition.x 100, frame rect x 4, scale.x 2 gives base.x 92.
                base.x = this.spritePosition.x - this.currentframeInfo.GetFrameRect(this.__orientation).x * this.scale.x;
            }
        }
    }
    public new float xPercent
    {
        get
        {
            return spritePosition.xPercent;
        }
        set
        {
            spritePosition.xPercent = value;
            // The percent part passes straight through; the frame offset only shifts the pixel
            // part.
            base.xPercent = value;
        }
    }

    public new float y
    {
        get
        {
            return spritePosition.y;
        }
        set
        {
            spritePosition.y = value;

            if (currentframeInfo != null)
            {
                base.y = this.spritePosition.y - this.currentframeInfo.GetFrameRect(this.__orientation).y * this.scale.y;
            }
        }
    }

    public new float yPercent
    {
        get
        {
            return spritePosition.yPercent;
        }
        set
        {
            spritePosition.yPercent = value;
            base.yPercent = value;
        }
    }

    public new float width
    {
        get
        {
            return base.width;
        }
        set
        {
            // Size is always frame size times scale, set in UpdateTransform, so this setter only
            // logs a warning.
            Debug.LogWarning("NAO TENTE MUDAR \"width\" DE UM GUIAnimatedSprite, MUDE \"scale.x\"");
        }
    }
    public new float height
    {
        get
        {
            return base.height;
        }
        set
        {
            Debug.LogWarning("NAO TENTE MUDAR \"height\" DE UM GUIAnimatedSprite, MUDE \"scale.y\"");
        }
    }

    public override GUIEnums.GUISpriteOrientation orientation
    {
        get
        {
            return __orientation;
        }
        set
        {
            __orientation = value;
        }
    }

    /// <summary>
    /// Transfere os frames da spritesheet para esta sprite
    /// </summary>
    public void SetupAnimations()
    {
        // Picks the sheet by index and reads the animations stored under this sprite's name.
        animations = GUIManager.instance.sheets[sheet].GetAnimations(name);
    }

    public string GetCurrentAnimation()
    {
        return currentAnimation;
    }

    /// <summary>
    /// Resets the loop count and timer and shows firstFrame at once instead of waiting one
    /// frameTime.
    /// </summary>
    public void Play(string pAnimationName, int pLoopCount = -1, int firstFrame = 0)
    {
        this.enabled = true;
        this.loopCount = pLoopCount;
        this.currentAnimation = pAnimationName;
        this.currentFrame = firstFrame;
        this.elapsedTime = 0.0f;
        this.DefineFrameDimensions();

        UpdateFrame();
    }

    public void Pause()
    {
        this.enabled = false;
    }

    public void Resume()
    {
        this.enabled = true;
    }

    /// <summary>
    /// Define a animacao que sera mostrada caso nao comece com o "Play"
    /// </summary>
    /// <param name="pAnimation">Nome da animacao</param>
    /// <param name="pFrame">Frame que ser? renderizado quando este antes de come?ar</param>
    public void Show(string pAnimation, int pFrame = 0)
    {
        // Ends disabled, so the chosen frame stays on screen until Resume or Play lets UpdateLoop
        // advance it.
        this.enabled = true;
        this.currentAnimation = pAnimation;
        this.currentFrame = pFrame;
        this.DefineFrameDimensions();

        UpdateFrame();

        this.enabled = false;
    }

    private Vector2 firstFrameRect;

    private void DefineFrameDimensions()
    {
        // Uses the frame at currentFrame, not always index 0; an unknown name or index throws from
        // the dictionary or list lookup.
        GUISpriteAnimationFrame firstFrame = this.animations[this.currentAnimation].frames[this.currentFrame];

        frameWidth = firstFrame.GetFrameRect(GUIEnums.GUISpriteOrientation.NORMAL).width * scale.x;
        frameHeight = firstFrame.GetFrameRect(GUIEnums.GUISpriteOrientation.NORMAL).height * scale.y;

        currentframeInfo = firstFrame;
        UpdateTransform();

        // firstFrameRect and rotationOffset are fixed here and read by GetRotationPivot, so the
        // pivot does not shift as later frames change size.
        firstFrameRect = new Vector2(firstFrame.GetFrameRect(GUIEnums.GUISpriteOrientation.NORMAL).x, firstFrame.GetFrameRect(GUIEnums.GUISpriteOrientation.NORMAL).y);
        rotationOffset = new Vector2(width * 0.5f, height * 0.5f);
    }

    public void UpdateLoop(float pDeltaTime)
    {
        if (pauseAll)
        {
            return;
        }

        if (this.enabled)
        {
            this.elapsedTime += pDeltaTime;

            // At most one frame per call, even if pDeltaTime spans several frameTimes; the rest
            // stays in elapsedTime.
            if (this.elapsedTime >= this.frameTime)
            {
                this.elapsedTime -= this.frameTime;
                this.NextFrame();
            }
        }

        base.UpdateLoop();
    }

    private void NextFrame()
    {
        if (!this.animations.ContainsKey(this.currentAnimation))
        {
            Debug.LogWarning(this.name + " does not contains the animation \"" + this.currentAnimation + "\"");
        }
        // Pre-increment: the end is reached when the new index equals the frame count.
        if (++this.currentFrame >= this.animations[this.currentAnimation].frames.Count)
        {
            if (this.loopCount == -1)
            {
                this.currentFrame = 0;

                if (OnAnimationLoop != null)
                    OnAnimationLoop(this);
                this.UpdateFrame();
            }
            else if (this.loopCount == 0)
            {
                // UpdateFrame is not called, so the last frame stays shown while currentFrame is
                // left equal to the frame count.
                this.enabled = false;

                if (OnAnimationComplete != null)
                {
                    // The callback is cleared before it runs, so it fires once, and a handler that
                    // sets a new OnAnimationComplete, for example before calling Play again, keeps
                    // it.
                    var onAnimationEndClone = OnAnimationComplete.Clone() as InsaneCallbacks.AnimationCallback;
                    OnAnimationComplete = null;
                    onAnimationEndClone(this);
                }
            }
            else
            {
                // Example: loopCount 2 plays three passes, raising OnAnimationLoop twice and then
                // OnAnimationComplete.
                this.loopCount--;
                
                this.currentFrame = 0;

                if (OnAnimationLoop != null)
                    OnAnimationLoop(this);

                this.UpdateFrame();
            }
        }
        else
        {
            this.UpdateFrame();
        }
    }

    public bool Contains(string pAnimation)
    {
        return this.animations.ContainsKey(pAnimation);
    }

    private void UpdateFrame()
    {
        currentframeInfo = this.animations[this.currentAnimation].frames[this.currentFrame];

        // UVs follow the current orientation so flipped sprites sample the sheet mirrored.
        SetUV(currentframeInfo.GetUvRect(__orientation));
        UpdateTransform();
    }

    private void UpdateTransform()
    {
        if (currentframeInfo != null)
        {
            base.x = this.spritePosition.x - this.currentframeInfo.GetFrameRect(this.__orientation).x * this.scale.x;
            base.y = this.spritePosition.y - this.currentframeInfo.GetFrameRect(this.__orientation).y * this.scale.y;

            // Size comes from the unflipped uvRect, so width and height stay positive whatever the
            // orientation.
            base.width = this.currentframeInfo.GetUvRect(GUIEnums.GUISpriteOrientation.NORMAL).width * this.scale.x;
            base.height = this.currentframeInfo.GetUvRect(GUIEnums.GUISpriteOrientation.NORMAL).height * this.scale.y;
        }
    }

    protected override Vector3 GetRotationPivot()
    {
        // Builds a screen point from the requested position minus the first frame offset plus half
        // the size, flipping y with Screen.height - y before converting to world space.
        Vector2 pPos = new Vector2(spritePosition.x + spritePosition.xPercent * Screen.width - firstFrameRect.x * scale.x + rotationOffset.x,(Screen.height - (spritePosition.y + spritePosition.yPercent * Screen.height - firstFrameRect.y * scale.y)) - rotationOffset.y);

        rotationPivot = GUIManager.GUICamera.ScreenToWorldPoint(new Vector3(pPos.x, pPos.y, clientTransform.localPosition.z));

        return rotationPivot;
    }
}

/// <summary>
/// A named, ordered list of frames; NextFrame plays them by index.
/// </summary>
public class GUISpriteAnimation
{
    public string name;
    public List<GUISpriteAnimationFrame> frames;

    public GUISpriteAnimation(string pName)
    {
        this.name = pName;
        this.frames = new List<GUISpriteAnimationFrame>();
    }
}

/// <summary>
/// One frame: uvRect is where it sits on the sheet, frameRect is its offset and size used to place
/// it.
/// </summary>
public class GUISpriteAnimationFrame
{
    public Rect uvRect;
    public Rect frameRect;

    public GUISpriteAnimationFrame(Rect pUvRect, Rect pFrameRect)
    {
        this.uvRect = pUvRect;
        this.frameRect = pFrameRect;
    }

    public Rect GetUvRect(GUIEnums.GUISpriteOrientation pOrientation)
    {
        // Rect is a struct, so this copy leaves the stored uvRect untouched.
        Rect uvRect = new Rect(this.uvRect.x, this.uvRect.y, this.uvRect.width, this.uvRect.height);

        switch (pOrientation)
        {
            case GUIEnums.GUISpriteOrientation.VERTICAL_FLIP:
                // A flip moves the origin to the far edge and negates the size, e.g. y 0.5, height
                // 0.25 becomes y 0.75, height -0.25.
                uvRect.y += this.uvRect.height;
                uvRect.height *= -1;
                break;
            case GUIEnums.GUISpriteOrientation.HORIZONTAL_FLIP:
                uvRect.x += this.uvRect.width;
                uvRect.width *= -1;
                break;
            case GUIEnums.GUISpriteOrientation.BOTH_FLIP:
                uvRect.y += this.uvRect.height;
                uvRect.x += this.uvRect.width;
                uvRect.width *= -1;
                uvRect.height *= -1;
                break;
        }

        return uvRect;
    }

    public Rect GetFrameRect(GUIEnums.GUISpriteOrientation pOrientation)
    {
        Rect frameRect = new Rect(this.frameRect.x, this.frameRect.y, this.frameRect.width, this.frameRect.height);

        switch (pOrientation)
        {
            case GUIEnums.GUISpriteOrientation.VERTICAL_FLIP:
                // Mirrors the offset inside uvRect's height, e.g. height 64, y 4, frame height 50
                // gives y 10.
                frameRect.y = this.uvRect.height - this.frameRect.y - this.frameRect.height;
                break;
            case GUIEnums.GUISpriteOrientation.HORIZONTAL_FLIP:
                // Same mirror on x, using uvRect's width as the full frame width.
                frameRect.x = this.uvRect.width - this.frameRect.x - this.frameRect.width;
                break;
            case GUIEnums.GUISpriteOrientation.BOTH_FLIP:
                frameRect.x = this.uvRect.width - this.frameRect.x - this.frameRect.width;
                frameRect.y = this.uvRect.height - this.frameRect.y - this.frameRect.height;
                break;
        }

        return frameRect;
    }
}
