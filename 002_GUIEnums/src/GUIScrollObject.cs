/*
 * A touch-driven scrolling container that can optionally be masked. It moves its own x/y while
 * child objects follow as part of the container. The children's extents give the content size, and
 * that size decides which axes may move. TouchBegan, TouchMoved and TouchEnded track one finger
 * and drag the content directly, damping movement past the edges. On release, recent movement
 * gives a fling speed that a HOTween tween with id "scroll" decays to zero, and UpdateSwipe moves
 * the content on each step. Any overshoot starts another "scroll" tween that eases back to the
 * nearest edge, and the OnBegan/OnMoved/OnAutoMoving/OnEnded callbacks report each phase.
 */
using UnityEngine;
using Holoville.HOTween;

public class GUIScrollObject : GUIContainer
{
    public GUIEnums.GUIControlGroups controlGroup;

    /// <summary>
    /// Holds the tracked touch's finger id, or -100 when no finger is being tracked; every touch
    /// method tests against this sentinel.
    /// </summary>
    private float fingerId;

    private GUIValues scrollPosition;
    private GUIValues scrollSize;
    private Vector2 contentSize;
    private bool canScrollX;
    private bool canScrollY;

    private Vector2 lastTouch;
    private Vector2 beganTouch;
    private Vector2 lastPosition;

    private bool outOfBoundaries;

    public float swipeSpeedX;
    public float swipeSpeedY;

    private Vector2 _delta;
    private Vector2 _positionToGo;

    public InsaneCallbacks.ScrollTouchCallback OnBegan;
    public InsaneCallbacks.ScrollTouchCallback OnMoved;
    public InsaneCallbacks.ScrollTouchCallback OnAutoMoving;
    public InsaneCallbacks.ScrollTouchCallback OnEnded;

    public ScrollType type;
    public bool smoothPositionOnEnded;
    private bool masked;

    public GUIScrollObject(string name, GUIValues pPosition, GUIValues pSize, bool pMasked)
        : base(pPosition)
    {
        this.name = name;

        this.masked = pMasked;

        if (masked)
            AddMask(pSize, null);

        this.locked = false;

        this.x = pPosition.xTotal;
        this.xPercent = 0f;

        this.y = pPosition.yTotal;
        this.yPercent = 0f;

        this.fingerId = -100f;

        this.scrollPosition = pPosition;
        this.scrollSize = pSize;

        this.smoothPositionOnEnded = true;

        // Used by the boundary check in CalculaPositionToGo: 20% of the view size, so a 400x300
        // view gives (80, 60).
        this.maxOutOfBoundaries = new Vector2(this.scrollSize.xTotal, this.scrollSize.yTotal) * 0.2f;

        // Sizes the swipe history arrays that TouchBegan allocates and TouchEnded sums.
        this.maxHistoryIndex = 2;
    }

    public void Locked(bool p_locked)
    {
        this.locked = p_locked;
    }

    public void AddChild(GUIObject pChild)
    {
        AddChild(pChild, false);
    }
    public override void AddChild(GUIObject pChild, bool pKeepScreenPosition)
    {
        base.AddChild(pChild, pKeepScreenPosition);

        pChild.isInsideScroll = true;
        this.updateData = true;
    }

    public override void RemoveChild(GUIObject obj)
    {
        base.RemoveChild(obj);

        obj.isInsideScroll = false;

        if (masked)
            this.ResetShader(obj);

        this.updateData = true;
    }

    /// <summary>
    /// Content size is recomputed whenever updateData is set (children added or removed, or a
    /// bounce tween running); otherwise it is recomputed only when childrenChanged is set.
    /// </summary>
    public override void UpdateLoop()
    {
        if (this.updateData)
        {
            if (this.children != null)
                this.DefineContentSize();

            base.UpdateLoop();
        }
        else
        {
            if (this.childrenChanged)
            {
                this.DefineContentSize();
                this.childrenChanged = false;
            }
        }
    }

    /// <summary>
    /// Content size is the farthest right and bottom edge of any child, measured from this
    /// container's xTotal/yTotal. Example: child at xTotal 300 with width 200 inside a container at
    /// xTotal 100 gives contentSize.x 400; a 320-wide view then sets canScrollX.
    /// </summary>
    private void DefineContentSize()
    {
        contentSize.x = 0f;
        contentSize.y = 0f;

        // The scroll flags are assigned inside the loop, so with no children they keep their
        // previous values.
        for (int i = 0; i < childrenLength; i++)
        {
            // Text objects are measured by their field size, because their widthTotal/heightTotal
            // only log a warning and return 0.
            if (children[i].GetType() == typeof(GUITextObject))
            {
                _guiTextObject = (GUITextObject)children[i];

                if (_guiTextObject.xTotal + _guiTextObject.fieldWidth - xTotal > contentSize.x)
                    contentSize.x = _guiTextObject.xTotal + _guiTextObject.fieldWidth - xTotal;

                if (_guiTextObject.yTotal + _guiTextObject.fieldHeight - yTotal > contentSize.y)
                    contentSize.y = _guiTextObject.yTotal + _guiTextObject.fieldHeight - yTotal;
            }
            else
            {
                _guiObject = children[i];

                if (_guiObject.xTotal + _guiObject.widthTotal - xTotal > contentSize.x)
                    contentSize.x = _guiObject.xTotal + _guiObject.widthTotal - xTotal;

                if (_guiObject.yTotal + _guiObject.heightTotal - yTotal > contentSize.y)
                    contentSize.y = _guiObject.yTotal + _guiObject.heightTotal - yTotal;
            }

            canScrollX = contentSize.x > scrollSize.xTotal;
            canScrollY = contentSize.y > scrollSize.yTotal;

            // ScrollType.X or ScrollType.Y locks the other axis even when its content overflows.
            if (type == ScrollType.X)
                canScrollY = false;
            if (type == ScrollType.Y)
                canScrollX = false;
        }
    }

    public void TouchBegan(InsaneTouchObject pTouch)
    {
        if (locked)
            return;

        // A touch starts a gesture only when some axis can scroll and no other finger is already
        // being tracked.
        if (canScrollX || canScrollY)
        {
            if (fingerId == -100f)
            {
                // History is reset for every new gesture so the release speed reflects only this
                // drag.
                totalSwipeSpeed = new Vector2(0f, 0f);
                totalSwipeDeltaTime = 0f;

                swipeSpeedHistory = new Vector2[maxHistoryIndex];
                swipeDeltaTimeHistory = new float[maxHistoryIndex];
                historyIndex = 0;

                fingerId = pTouch.touch.fingerId;

                lastTouch = pTouch.point;
                beganTouch = pTouch.point;

                if (OnBegan != null)
                    OnBegan(new Vector2(x, y));

                // Stops any running fling or bounce-back tween so the finger takes over the
                // content immediately.
                HOTween.Kill("scroll");
            }
        }
    }

    /// <summary>
    /// Caps each per-event movement in pixels; TouchEnded also uses 50 times this (4500) as the cap
    /// on release speed.
    /// </summary>
    public float maxMovementSpeed = 90f;
    public void TouchMoved(InsaneTouchObject pTouch)
    {
        if (locked) return;

        if (pTouch.touch.fingerId == fingerId)
        {
            _delta = pTouch.point - lastTouch;

            if (canScrollX)
            {
                // Past either edge (above the origin or below origin + view − content), movement
                // is divided by 4.5 to resist. Example: a 45 px drag beyond the edge moves the
                // content 10 px.
                if (x + _delta.x > scrollPosition.xTotal ||
                    x + _delta.x < scrollPosition.xTotal + scrollSize.xTotal - contentSize.x)
                    _delta.x /= 4.5f;

                if (Mathf.Abs(_delta.x) > maxMovementSpeed)
                {
                    _delta.x = Mathf.Sign(_delta.x) * maxMovementSpeed;
                }

                x += _delta.x;
            }

            if (canScrollY)
            {
                if (y - _delta.y > scrollPosition.yTotal ||
                    y - _delta.y < scrollPosition.yTotal + scrollSize.yTotal - contentSize.y)
                    _delta.y /= 4.5f;

                if (Mathf.Abs(_delta.y) > maxMovementSpeed)
                {
                    _delta.y = Mathf.Sign(_delta.y) * maxMovementSpeed;
                }

                // Y is subtracted, so a positive touch delta.y moves the content toward smaller y.
                y -= _delta.y;
            }

            // Stores the raw, undamped touch delta and this frame's time, and does so only when
            // the touch actually moved.
            if ((pTouch.point - lastTouch).magnitude > 0f)
            {
                swipeSpeedHistory[historyIndex] = pTouch.point - lastTouch;
                swipeDeltaTimeHistory[historyIndex] = Time.deltaTime;
                historyIndex++;
                if (historyIndex == maxHistoryIndex - 1)
                    historyIndex = 0;
            }

            // OnMoved receives the delta after damping and clamping, not the raw touch movement.
            if (OnMoved != null)
                OnMoved(_delta);

            lastTouch = pTouch.point;
        }
    }

    private Vector2 maxOutOfBoundaries;

    private Vector2 swipeTime;

    private Vector2[] swipeSpeedHistory;
    private float[] swipeDeltaTimeHistory;
    private int historyIndex;
    private int maxHistoryIndex;
    private Vector2 totalSwipeSpeed;
    private float totalSwipeDeltaTime;

    private bool locked;

    public bool TouchEnded(InsaneTouchObject pTouch)
    {
        if (locked)
            return false;

        // While a finger is tracked, any ending touch finishes the gesture; its finger id is not
        // compared.
        if (fingerId != -100f )
        {
            totalSwipeSpeed = new Vector2(0f, 0f);
            totalSwipeDeltaTime = 0f;

            // Release speed is the summed non-zero deltas divided by their summed frame times.
            // Example: deltas totalling (30, 0) over 0.02 s give swipeSpeedX 1500 px/s.
            for (int i = 0; i < maxHistoryIndex; i++)
            {
                if (swipeSpeedHistory[i].magnitude > 0f)
                {
                    totalSwipeSpeed += swipeSpeedHistory[i];
                    totalSwipeDeltaTime += swipeDeltaTimeHistory[i];
                }
            }
            swipeSpeedX = totalSwipeDeltaTime > 0f ? totalSwipeSpeed.x / totalSwipeDeltaTime : 0f;
            swipeSpeedY = totalSwipeDeltaTime > 0f ? totalSwipeSpeed.y / totalSwipeDeltaTime : 0f;

            var maxSpeed = maxMovementSpeed*50f;
            swipeSpeedX = Mathf.Abs(swipeSpeedX) > maxSpeed ? Mathf.Sign(swipeSpeedX) * maxSpeed : swipeSpeedX;
            swipeSpeedY = Mathf.Abs(swipeSpeedY) > maxSpeed ? Mathf.Sign(swipeSpeedY) * maxSpeed : swipeSpeedY;

            if (type == ScrollType.Y)
                swipeSpeedX = 0f;
            if (type == ScrollType.X)
                swipeSpeedY = 0f;
            if (canScrollX == false)
                swipeSpeedX = 0f;
            if (canScrollY == false)
                swipeSpeedY = 0f;

            // The fling lasts half of speed divided by view size, taking the longer axis. Example:
            // 1600 px/s on a scrollSize.x of 400 gives 2 s.
            this.swipeTime = new Vector2(Mathf.Abs(swipeSpeedX) / scrollSize.x, Mathf.Abs(swipeSpeedY) / scrollSize.y)*0.5f;

            // Tweens both speeds linearly to zero; UpdateSwipe applies the current speed on each
            // step, and SwipeComplete runs at the end.
            HOTween.To(this, Mathf.Max(swipeTime.x, swipeTime.y), new TweenParms()
                .Prop("swipeSpeedX", 0).Prop("swipeSpeedY", 0)
                .Ease(EaseType.Linear)
                .OnUpdate(UpdateSwipe)
                .OnComplete(SwipeComplete)
                .Id("scroll"));

            fingerId = -100f;
            
            // Returns true when the finger ended at least 20 px from where it began.
            return (Vector2.Distance(this.beganTouch, pTouch.point) >= 20f);
        }
        return false;
    }

    /// <summary>
    /// Called on every fling step. It projects the position by the current speed and frame time,
    /// then CalculaPositionToGo clamps the projection to the scroll range and sets outOfBoundaries
    /// when clamping was needed.
    /// </summary>
    private void UpdateSwipe()
    {
        if (locked)
            return;

        _positionToGo.x = x;
        _positionToGo.y = y;

        _positionToGo.x += swipeSpeedX * Time.deltaTime;
        _positionToGo.y -= swipeSpeedY * Time.deltaTime;

        CalculaPositionToGo(_positionToGo, true);

        // The bounce duration is the distance divided by half the screen size. Example: 240 px on
        // a 960-wide screen takes 0.5 s.
        swipeTime.x = Mathf.Abs(x - _positionToGo.x) / (Screen.width * 0.5f);
        swipeTime.y = Mathf.Abs(y - _positionToGo.y) / (Screen.height * 0.5f);

        // On overshoot the fling is replaced by a tween to the clamped edge, which reports through
        // UpdateChanges and ends in ScrollEnded. In that case x/y are not set directly on this
        // step.
        if (outOfBoundaries)
        {
            HOTween.Kill("scroll");

            HOTween.To(
                this,
                Mathf.Max(swipeTime.x, swipeTime.y),
                new TweenParms()
                    .Prop("x", _positionToGo.x).Prop("y", _positionToGo.y)
                    .OnUpdate(UpdateChanges)
                    .OnComplete(ScrollEnded)
                    .Id("scroll"));
        }
        else if (smoothPositionOnEnded)
        {
            x = _positionToGo.x;
            y = _positionToGo.y;
        }

        // OnAutoMoving receives the movement since the last automatic step, relative to
        // lastPosition.
        if (OnAutoMoving != null)
            OnAutoMoving(new Vector2(x, y) - lastPosition);

        lastPosition = new Vector2(x, y);
    }

    /// <summary>
    /// Runs when the fling tween finishes. If the content was left past an edge, it starts a bounce
    /// back; otherwise OnEnded fires, but only once both speeds are zero.
    /// </summary>
    private void SwipeComplete()
    {
        // CalculaPositionToGo writes only the axes it clamps, so the target is first preset to the
        // current position.
        _positionToGo.x = x;
        _positionToGo.y = y;

        CalculaPositionToGo(new Vector2(x, y), false);

        swipeTime.x = Mathf.Abs(x - _positionToGo.x) / (Screen.width * 0.5f);
        swipeTime.y = Mathf.Abs(y - _positionToGo.y) / (Screen.height * 0.5f);

        if (outOfBoundaries)
        {
            HOTween.Kill("scroll");

            HOTween.To(
                this,
                Mathf.Max(swipeTime.x, swipeTime.y),
                new TweenParms()
                    .Prop("x", _positionToGo.x).Prop("y", _positionToGo.y)
                    .OnUpdate(UpdateChanges)
                    .OnComplete(ScrollEnded)
                    .Id("scroll"));
        }
        else
        {
            if (this.swipeSpeedX == 0 && this.swipeSpeedY == 0)
            {
                if (this.OnEnded != null)
                    OnEnded(new Vector2(x, y));
            }
        }
    }

    private void CalculaPositionToGo(Vector2 pPosition, bool pUseBoundaries)
    {
        pUseBoundaries = false;

        // Callers read this flag right after the call to decide whether to start a bounce tween.
        outOfBoundaries = false;

        if (pUseBoundaries)
        {
            if (canScrollX)
            {
                if (pPosition.x > scrollPosition.xTotal + maxOutOfBoundaries.x)
                {
                    _positionToGo.x = scrollPosition.xTotal;
                    outOfBoundaries = true;
                }
                else if (pPosition.x < scrollPosition.xTotal + scrollSize.xTotal - contentSize.x - maxOutOfBoundaries.x)
                {
                    _positionToGo.x = scrollPosition.xTotal + scrollSize.xTotal - contentSize.x;
                    outOfBoundaries = true;
                }
            }

            if (canScrollY)
            {
                if (pPosition.y > scrollPosition.yTotal + maxOutOfBoundaries.y)
                {
                    _positionToGo.y = scrollPosition.yTotal;
                    outOfBoundaries = true;
                }
                else if (pPosition.y < scrollPosition.yTotal + scrollSize.yTotal - contentSize.y - maxOutOfBoundaries.y)
                {
                    _positionToGo.y = scrollPosition.yTotal + scrollSize.yTotal - contentSize.y;
                    outOfBoundaries = true;
                }
            }
        }
        else
        {
            // The valid range runs from origin + view − content up to the origin. Example: origin
            // 100, view 320, content 400 allows x from 20 to 100.
            if (canScrollX)
            {
                if (pPosition.x > scrollPosition.xTotal)
                {
                    _positionToGo.x = scrollPosition.xTotal;
                    outOfBoundaries = true;
                }
                else if (pPosition.x < scrollPosition.xTotal + scrollSize.xTotal - contentSize.x)
                {
                    _positionToGo.x = scrollPosition.xTotal + scrollSize.xTotal - contentSize.x;
                    outOfBoundaries = true;
                }
            }

            if (canScrollY)
            {
                if (pPosition.y > scrollPosition.yTotal)
                {
                    _positionToGo.y = scrollPosition.yTotal;
                    outOfBoundaries = true;
                }
                else if (pPosition.y < scrollPosition.yTotal + scrollSize.yTotal - contentSize.y)
                {
                    _positionToGo.y = scrollPosition.yTotal + scrollSize.yTotal - contentSize.y;
                    outOfBoundaries = true;
                }
            }
        }
    }

    private void ScrollEnded()
    {
        if (OnEnded != null)
            OnEnded(new Vector2(x, y));
    }

    private void UpdateChanges()
    {
        // Marks the container dirty so that UpdateLoop runs the base update while the bounce tween
        // moves x/y.
        updateData = true;

        if (OnAutoMoving != null)
            OnAutoMoving(new Vector2(x, y) - lastPosition);

        lastPosition = new Vector2(x, y);
    }

    /// <summary>
    /// Offsets are relative to scrollPosition.x/y, and the result is clamped. Example: origin 0,
    /// view 320, content 400 clamps pX −200 to −80.
    /// </summary>
    public void SetPosition(float pX, float pY)
    {
        // Recomputes the content size first so the clamp uses the current children.
        DefineContentSize();

        // Content smaller than the view cannot move, so the lower bound is never above the origin.
        x = Mathf.Clamp(scrollPosition.x + pX, Mathf.Min(scrollPosition.x + scrollSize.xTotal - contentSize.x, scrollPosition.x), scrollPosition.x);
        y = Mathf.Clamp(scrollPosition.y + pY, Mathf.Min(scrollPosition.y + scrollSize.yTotal - contentSize.y, scrollPosition.y), scrollPosition.y);

        // Zeroing the percent parts leaves the position purely in pixels.
        xPercent = 0f;
        yPercent = 0f;
    }

    public void ResetPosition()
    {
        x = scrollPosition.x;
        y = scrollPosition.y;

        xPercent = 0f;
        yPercent = 0f;
    }

    /// <summary>
    /// Returns the visible viewport in total screen coordinates, regardless of the current scroll
    /// offset.
    /// </summary>
    public Rect GetTouchArea()
    {
        return new Rect(scrollPosition.xTotal, scrollPosition.yTotal, scrollSize.xTotal, scrollSize.yTotal);
    }
}
