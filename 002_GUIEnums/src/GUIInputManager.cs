/*
 * Turns each frame's touches, or the mouse when no finger is down, into GUI callbacks. A press is
 * hit-tested against scroll areas and buttons through GUIManager, and later phases of the same
 * finger or mouse press are routed to the object found at that point. Touch records are kept per
 * finger id in touchObjects, the mouse press in clickToTouchObject, and the one active scroll drag
 * in touchScrollObject. CustomUpdate must run each frame; hasInput then tells the caller whether a
 * press landed on the GUI, so world input can be skipped. It also drives a 0.3 second blink tick
 * and a text-input hook.
 */
using UnityEngine;

public class GUIInputManager : InsaneMonoBehaviour
{
	/// <summary>
	/// Signature shared by the two static hooks below; handlers are attached from outside and
	/// CustomUpdate invokes them.
	/// </summary>
	public delegate void InputDelegate();
	
	/// <summary>
	/// Fired from CustomUpdate only on frames where Input.inputString has text and no touch, mouse
	/// press or mouse release happened.
	/// </summary>
	public static InputDelegate InputUpdate;
	/// <summary>
	/// Invoked about every 0.3 seconds of accumulated frame time while any handler is attached;
	/// with none attached the counter does not advance.
	/// </summary>
	public static InputDelegate InputFieldUpdateBlinking;
	
	/// <summary>
	/// True only for the current frame, and only when a press began on a scroll area or button;
	/// reset at the start of CustomUpdate and read by InsaneInputManager to decide whether world
	/// input runs.
	/// </summary>
	[HideInInspector]
	public bool hasInput;
	/// <summary>
	/// Indexed by fingerId. A slot holds the last record for that finger and is set back to null on
	/// end or cancel.
	/// </summary>
	InsaneTouchObject[] touchObjects;
	/// <summary>
	/// Mouse counterpart of a touchObjects slot, set only when a left press begins on a button.
	/// </summary>
	InsaneTouchObject clickToTouchObject;
	/// <summary>
	/// Only one scroll drag is followed at a time; a new press on a scroll area replaces it, and
	/// only events from its own finger reach the scroll.
	/// </summary>
	InsaneTouchObject touchScrollObject;
	float inputBlinkingCounter;
	/// <summary>
	/// Set when this frame has touches or a mouse press or release; while set it blocks InputUpdate
	/// for the frame.
	/// </summary>
	bool hasTouchMouseInput;
	
	
	/// <summary>
	/// Last GUIInputManager to run Awake.
	/// </summary>
	public static GUIInputManager instance;

	public override void Awake()
	{
		instance = this;
		// Eleven slots cap the handled finger ids at 0 to 10.
		touchObjects = new InsaneTouchObject[11];
		Input.multiTouchEnabled = true;
	}

	/// <summary>
	/// Touches take priority: the mouse branch runs only when Input.touchCount is zero, so each
	/// frame uses just one of the two paths.
	/// </summary>
	public void CustomUpdate()
	{
		hasInput = false;
		hasTouchMouseInput = false;
		if (Input.touchCount > 0)
		{
			hasTouchMouseInput = true;
			for (int i = 0; i < Input.touchCount; i++)
			{
				__touch = Input.GetTouch(i);
				
				// Finger ids past the array are dropped silently and get no callbacks.
				if (__touch.fingerId >= touchObjects.Length) continue;
				
				switch (__touch.phase)
				{          
					case TouchPhase.Began: UpdateBegan(__touch); break;
					case TouchPhase.Moved: UpdateMoved(__touch); break;
					case TouchPhase.Ended: UpdateEnded(__touch); break;
					case TouchPhase.Canceled: UpdateCanceled(__touch); break;
					case TouchPhase.Stationary: UpdateStationary(__touch); break;
				}
			}
		}
		else
		{
			// Order within a frame is press, release, then move, so a click that goes down and up
			// in one frame still gets both events, and the move after a release finds
			// clickToTouchObject already null.
			Vector2 point = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			if (Input.GetMouseButtonDown(0))
			{
				hasTouchMouseInput = true;
				DoClickToTouchBegan(point);
			}
			if (Input.GetMouseButtonUp(0))
			{
				hasTouchMouseInput = true;
				DoClickToTouchEnded(point);
			}
			
			// Runs every mouse frame, with or without a button held, which keeps rollover current.
			DoClickToTouchMoved(point);
		}
		
		if (InputFieldUpdateBlinking != null)
		{
			inputBlinkingCounter += Time.deltaTime;
			// Example: at 60 frames per second each frame adds about 0.0167, so the hook fires
			// roughly every 18 frames, and the counter restarts at 0 instead of carrying the
			// excess.
			if (inputBlinkingCounter >= 0.3f)
			{
				inputBlinkingCounter = 0;
				InputFieldUpdateBlinking();
			}
		}
		
		if (InputUpdate != null && !hasTouchMouseInput && Input.inputString != null && Input.inputString.Length > 0) InputUpdate();
	}
	
	/// <summary>
	/// Scratch fields shared by the handlers below and overwritten by each call. __touch also keeps
	/// the last real touch, which the mouse handlers copy into their records.
	/// </summary>
	Touch __touch;
	GUIButton __guiButton;
	GUIScrollObject __guiScrollObject;
	InsaneTouchObject __touchObject;
	/// <summary>
	/// A press can hit both a scroll area and a button; both are checked, the scroll first, and
	/// each gets its began event. Only the button record goes into touchObjects; if no button is
	/// hit, the finger's slot is left as it was.
	/// </summary>
	public void UpdateBegan(Touch pTouch)
	{    
		//Ver se esta tocando no scroll
		__guiScrollObject = GUIManager.instance.GetScrollOnTouch(pTouch.position);
		if (__guiScrollObject != null)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiScroll = __guiScrollObject;
			__touchObject.touch = pTouch;
			__touchObject.point = pTouch.position;
			
			__guiScrollObject.TouchBegan(__touchObject);
			
			touchScrollObject = __touchObject;
		}
		
		//Ver se esta tocando em algum botao
		__guiButton = GUIManager.instance.GetObjectOnTouch(pTouch.position, GUIEnums.CallbackType.BEGAN);
		if (__guiButton != null)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = __guiButton;
			__touchObject.touch = pTouch;
			__touchObject.point = pTouch.position;
			
			__guiButton.InvokeCallback(GUIEnums.CallbackType.BEGAN, __touchObject);
			
			touchObjects[pTouch.fingerId] = __touchObject;
		}
		
		// Uses the fields set in this call, so hasInput turns true when either hit succeeded; the
		// OR keeps a hit made by an earlier finger this frame.
		hasInput = hasInput || __guiButton != null || __guiScrollObject != null;
	}

	Vector2 __vector2;
	/// <summary>
	/// The scroll gets the move only if this finger started the current scroll drag. For buttons, a
	/// finger with an existing record keeps its target even after sliding off it; a finger with no
	/// record is hit-tested with the MOVED filter, so dragging onto a button can pick it up
	/// mid-gesture.
	/// </summary>
	public void UpdateMoved(Touch pTouch)
	{
		//Ver se o Scroll esta sendo Scrolado ou se esta se iniciando
		if (touchScrollObject != null && touchScrollObject.touch.fingerId == pTouch.fingerId)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = touchScrollObject.guiTarget;
			__touchObject.guiScroll = touchScrollObject.guiScroll;
			__touchObject.touch = pTouch;
			__touchObject.point = pTouch.position;
			
			__touchObject.guiScroll.TouchMoved(__touchObject);
		}
		
		//Ver se esta arrastando
		__touchObject = new InsaneTouchObject();       
		if (touchObjects[pTouch.fingerId] != null)
		{
			__touchObject.guiTarget = touchObjects[pTouch.fingerId].guiTarget;
			__touchObject.guiScroll = touchObjects[pTouch.fingerId].guiScroll;
		}
		else
		{
			__guiButton = GUIManager.instance.GetObjectOnTouch(pTouch.position, GUIEnums.CallbackType.MOVED);
			if (__guiButton != null) __touchObject.guiTarget = __guiButton;
		}

		__touchObject.touch = pTouch;
		__touchObject.point = pTouch.position;
		
		if (__touchObject.guiTarget != null && __touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.MOVED))
		{
			__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.MOVED, __touchObject);
		}
		
		// Stored even when no target was found, so from here on this finger reuses its recorded
		// target, possibly null, and later phases do no fresh hit-test.
		touchObjects[pTouch.fingerId] = __touchObject;
	}

	/// <summary>
	/// Same routing as UpdateMoved without the scroll step: stored target first, otherwise a
	/// STATIONARY hit-test, and the record is always saved back.
	/// </summary>
	public void UpdateStationary(Touch pTouch)
	{
		//Ver se esta Parado
		__touchObject = new InsaneTouchObject();
		if (touchObjects[pTouch.fingerId] != null)
		{
			__touchObject.guiTarget = touchObjects[pTouch.fingerId].guiTarget;
			__touchObject.guiScroll = touchObjects[pTouch.fingerId].guiScroll;
		}
		else
		{
			__guiButton = GUIManager.instance.GetObjectOnTouch(pTouch.position, GUIEnums.CallbackType.STATIONARY);
			if (__guiButton != null) __touchObject.guiTarget = __guiButton;
		}
		
		__touchObject.touch = pTouch;
		__touchObject.point = pTouch.position;
		
		if (__touchObject.guiTarget != null && __touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.STATIONARY))
		{
			__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.STATIONARY, __touchObject);
		}
		
		touchObjects[pTouch.fingerId] = __touchObject;
	}
	
	int __touchCounter;
	/// <summary>
	/// The scroll answers TouchEnded with a bool. True turns the release into a CANCELED callback
	/// instead of ENDED, both for the stored target and for the hit-test filter. isTouchInside is
	/// filled from CheckTouch just before the callback, so a button can tell a release over itself
	/// from one dragged away.
	/// </summary>
	public void UpdateEnded(Touch pTouch)
	{
		//Ver se esta soltando o Scroll
		bool wasCanceled = false;
		// Only the finger that owns the scroll drag ends it; releases of other fingers leave the
		// drag untouched.
		if (touchScrollObject != null && touchScrollObject.touch.fingerId == pTouch.fingerId)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = touchScrollObject.guiTarget;
			__touchObject.guiScroll = touchScrollObject.guiScroll;
			__touchObject.touch = pTouch;
			__touchObject.point = pTouch.position;
			
			wasCanceled = __touchObject.guiScroll.TouchEnded(__touchObject);
		}
		
		//---
		if (touchScrollObject != null && touchScrollObject.touch.fingerId == pTouch.fingerId) touchScrollObject = null;
		
		//Ver se esta soltando sobre é um botao
		__touchObject = new InsaneTouchObject();       
		// Example: a finger that went down off all buttons and then moved while over no button
		// already has a record with a null target, so this branch is taken and no callback fires
		// even if it is released over a button.
		if (touchObjects[pTouch.fingerId] != null)
		{
			__touchObject.guiTarget = touchObjects[pTouch.fingerId].guiTarget;
			__touchObject.guiScroll = touchObjects[pTouch.fingerId].guiScroll;
		}
		else if (wasCanceled)
		{
			__guiButton = GUIManager.instance.GetObjectOnTouch(pTouch.position, GUIEnums.CallbackType.CANCELED);
			if (__guiButton != null) __touchObject.guiTarget = __guiButton;
		}
		else
		{
			__guiButton = GUIManager.instance.GetObjectOnTouch(pTouch.position, GUIEnums.CallbackType.ENDED);
			if (__guiButton != null) __touchObject.guiTarget = __guiButton;
		}
		
		__touchObject.touch = pTouch;
		__touchObject.point = pTouch.position;
		
		if (__touchObject.guiTarget != null) 
		{
			if (wasCanceled)
			{
				if (__touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.CANCELED))
				{
					__touchObject.isTouchInside = __touchObject.guiTarget.CheckTouch(__touchObject.point);
					__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.CANCELED, __touchObject);
				}
			}
			else
			{
				if (__touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.ENDED))
				{					
					__touchObject.isTouchInside = __touchObject.guiTarget.CheckTouch(__touchObject.point);
					__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.ENDED, __touchObject);
				}
			}
		}
		
		// Slot freed so a new press with the same finger id starts clean.
		touchObjects[pTouch.fingerId] = null;
	}

	/// <summary>
	/// Like UpdateEnded, but the scroll's TouchEnded result is ignored, the event always goes out
	/// as CANCELED, only guiTarget is copied from the stored record, and isTouchInside is not
	/// computed.
	/// </summary>
	public void UpdateCanceled(Touch pTouch)
	{
		//Ver se esta soltando o Scroll
		if (touchScrollObject != null && touchScrollObject.touch.fingerId == pTouch.fingerId)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = touchScrollObject.guiTarget;
			__touchObject.guiScroll = touchScrollObject.guiScroll;
			__touchObject.touch = pTouch;
			__touchObject.point = pTouch.position;
			
			__touchObject.guiScroll.TouchEnded(__touchObject);
		}
		
		//---
		if (touchScrollObject != null && touchScrollObject.touch.fingerId == pTouch.fingerId) touchScrollObject = null;
		
		//Ver se esta soltando sobre é um botao
		__touchObject = new InsaneTouchObject();       
		if (touchObjects[pTouch.fingerId] != null)
		{
			__touchObject.guiTarget = touchObjects[pTouch.fingerId].guiTarget;
		}
		else
		{
			__guiButton = GUIManager.instance.GetObjectOnTouch(pTouch.position, GUIEnums.CallbackType.CANCELED);
			if (__guiButton != null) __touchObject.guiTarget = __guiButton;
		}
		
		__touchObject.touch = pTouch;
		__touchObject.point = pTouch.position;
		
		if (__touchObject.guiTarget != null && __touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.CANCELED))
		{
			__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.CANCELED, __touchObject);
		}
		
		touchObjects[pTouch.fingerId] = null;
	}


	/// <summary>
	/// Mouse version of UpdateBegan. The record's touch field gets whatever __touch last held,
	/// since the mouse has no Touch, so only point describes the mouse. The button record goes to
	/// clickToTouchObject instead of a finger slot.
	/// </summary>
	public void DoClickToTouchBegan(Vector2 pPoint)
	{
		//Ver se esta tocando no scroll
		__guiScrollObject = GUIManager.instance.GetScrollOnTouch(pPoint);
		if (__guiScrollObject != null)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiScroll = __guiScrollObject;
			__touchObject.touch = __touch;
			__touchObject.point = pPoint;
			
			__guiScrollObject.TouchBegan(__touchObject);
			
			touchScrollObject = __touchObject;
		}
		
		//Ver se esta tocando em algum botao
		__guiButton = GUIManager.instance.GetObjectOnTouch(pPoint, GUIEnums.CallbackType.BEGAN);
		if (__guiButton != null)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = __guiButton;
			__touchObject.touch = __touch;
			__touchObject.point = pPoint;
			
			__guiButton.InvokeCallback(GUIEnums.CallbackType.BEGAN, __touchObject);
			
			clickToTouchObject = __touchObject;
		}
		
		hasInput = hasInput || __guiButton != null || __guiScrollObject != null;
	}
	/// <summary>
	/// Unlike the touch path, moves make no new hit-test: only the button chosen on press gets
	/// MOVED. The scroll, if any, is fed the latest point and its stored record is replaced by the
	/// new one.
	/// </summary>
	public void DoClickToTouchMoved(Vector2 pPoint)
	{
		//Ver se o Scroll esta sendo Scrolado ou se esta se iniciando
		if (touchScrollObject != null)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = touchScrollObject.guiTarget;
			__touchObject.guiScroll = touchScrollObject.guiScroll;
			__touchObject.touch = __touch;
			__touchObject.point = pPoint;
			
			__touchObject.guiScroll.TouchMoved(__touchObject);
			
			touchScrollObject = __touchObject;
		}
		
		//Ver se esta arrastando
		if (clickToTouchObject != null)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = clickToTouchObject.guiTarget;
			__touchObject.guiScroll = clickToTouchObject.guiScroll;
			__touchObject.touch = __touch;
			__touchObject.point = pPoint;
			
			if (__touchObject.guiTarget != null && __touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.MOVED))
			{
				__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.MOVED, __touchObject);
			}
		}

		// Rollover follows the pointer every mouse frame, pressed or not, and is skipped while
		// GUIManager.instance is null.
		if (GUIManager.instance != null) GUIManager.instance.DoRollOverAt(pPoint);
	}
	/// <summary>
	/// Any active scroll drag ends here, since the mouse owns at most one. If the pressed button's
	/// control group is off, isTouchInside stays false and a warning is logged, but the callback
	/// still fires. With no press record, the release is hit-tested with the CANCELED or ENDED
	/// filter, as in the touch path.
	/// </summary>
	public void DoClickToTouchEnded(Vector2 pPoint)
	{
		//Ver se esta soltando o Scroll
		bool wasCanceled = false;
		if (touchScrollObject != null)
		{
			__touchObject = new InsaneTouchObject();
			__touchObject.guiTarget = touchScrollObject.guiTarget;
			__touchObject.guiScroll = touchScrollObject.guiScroll;
			__touchObject.touch = __touch;
			__touchObject.point = pPoint;
			
			wasCanceled = __touchObject.guiScroll.TouchEnded(__touchObject);
		}
		
		//---
		touchScrollObject = null;
		
		//Ver se esta soltando sobre é um botao
		__touchObject = new InsaneTouchObject();       
		if (clickToTouchObject != null)
		{
			__touchObject.guiTarget = clickToTouchObject.guiTarget;
			__touchObject.guiScroll = clickToTouchObject.guiScroll;
			if (GUIManager.instance.GetControlGroupState(__touchObject.guiTarget.controlGroup))
			{
				__touchObject.isTouchInside = __touchObject.guiTarget.CheckTouch(pPoint);
			}
			else
			{
				Debug.LogWarning("Tentando dar um Touch end / Mouse UP num botao que foi desativado");
			}
		}
		else
		{
			if (wasCanceled)
				__guiButton = GUIManager.instance.GetObjectOnTouch(pPoint, GUIEnums.CallbackType.CANCELED);
			else
				__guiButton = GUIManager.instance.GetObjectOnTouch(pPoint, GUIEnums.CallbackType.ENDED);
			
			if (__guiButton != null) __touchObject.guiTarget = __guiButton;
		}
		
		__touchObject.touch = __touch;
		__touchObject.point = pPoint;
		
		if (__touchObject.guiTarget != null) 
		{
			if (wasCanceled)
			{
				if (__touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.CANCELED))
				{
					__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.CANCELED, __touchObject);
				}
			}
			else
			{
				if (__touchObject.guiTarget.HasCallback(GUIEnums.CallbackType.ENDED))
				{					
					__touchObject.guiTarget.InvokeCallback(GUIEnums.CallbackType.ENDED, __touchObject);
				}
			}
		}
		
		// Clears the press and ends any rollover so the next press starts fresh.
		clickToTouchObject = null;
		if (GUIManager.instance != null) GUIManager.instance.DoRollOutAt();
	}
}

/// <summary>
/// Per-event record handed to GUI callbacks. The handlers build a new one for each event instead of
/// editing the stored one, so within this class a record a callback received is not changed by
/// later events. Dispose only drops the two GUI references.
/// </summary>
public class InsaneTouchObject
{
	public Vector2 point;
	public Touch touch;
	/// <summary>
	/// Set only on release paths, from the target's CheckTouch at the release point; false
	/// otherwise.
	/// </summary>
	public bool isTouchInside;
	public GUIButton guiTarget;
	public GUIScrollObject guiScroll;
	
	public InsaneTouchObject()
	{}
	
	public void Dispose()
	{
		guiTarget = null;
		guiScroll = null;
	}
}
