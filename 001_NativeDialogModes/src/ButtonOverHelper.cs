/*
 * Adds press and release feedback to GUIButtons while keeping each button's own ENDED action,
 * which now runs only when a release lands inside the button. AddCallback stores one HelpedButton
 * per button in a static list, holding the button's rect, its onEnded delegate, the callback
 * params and the sounds, and then swaps in this class's BEGAN and ENDED handlers. A press puts the
 * button in downButtons, and the release handlers act only on buttons found there. Press and
 * release share two SoundObjects across all buttons. AddCallback creates the lists, so
 * UpdateButton and RemoveCallback need at least one AddCallback call first.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class ButtonOverHelper
{
    /// <summary>
    /// One entry per registered button; AddCallback replaces any existing entry for the same
    /// button.
    /// </summary>
    private static List<HelpedButton> buttonList;
    /// <summary>
    /// Buttons pressed and not yet released; a release counts only for a button in this list.
    /// </summary>
    private static List<GUIButton> downButtons;

    /// <summary>
    /// Shared by every button's release sound and reused until a different clip is asked for.
    /// </summary>
    private static SoundObject _soundObjectRelease;
    private static SoundObject _soundObjectBegan;

    public static void AddCallback(GUIButton pGuiButton, Object pEndedCallbackParams = null, ButtonOverType pOverType = ButtonOverType.EXPAND, EnumSounds pPressSound = EnumSounds.NONE, EnumSounds pReleaseSound = EnumSounds.NONE)
    {
        if (buttonList == null)
        {
            buttonList = new List<HelpedButton>();
        }
        if (downButtons == null)
        {
            downButtons = new List<GUIButton>();
        }

        // On re-registration the saved action goes back on the button first, because the new
        // HelpedButton's constructor reads onEnded.
        HelpedButton storedButton = buttonList.Where(item => item.button == pGuiButton).FirstOrDefault();

        if (storedButton != null)
        {
            pGuiButton.RemoveCallback(GUIEnums.CallbackType.ENDED);
            pGuiButton.AddCallback(storedButton.storedDelegate, GUIEnums.CallbackType.ENDED, storedButton.callbackParams);
            // Dispose clears the old entry's references before it leaves the list.
            storedButton.Dispose();
            buttonList.Remove(storedButton);
        }

        // The constructor takes a snapshot of the button's current position and size, and the
        // EXPAND tweens use that snapshot.
        HelpedButton newData = new HelpedButton(pGuiButton, pEndedCallbackParams, pPressSound, pReleaseSound);

        pGuiButton.RemoveCallback(GUIEnums.CallbackType.ENDED);
        // EXPAND grows and shrinks the button, while NONE gives only sounds and the stored action.
        switch (pOverType)
        {
            case ButtonOverType.EXPAND:
                pGuiButton.AddCallback(Expand,GUIEnums.CallbackType.BEGAN);
                pGuiButton.AddCallback(OnExpandRelease, GUIEnums.CallbackType.ENDED);
                break;
			case ButtonOverType.NONE:
                pGuiButton.AddCallback(OnSimplePress, GUIEnums.CallbackType.BEGAN);
                pGuiButton.AddCallback(OnSimpleRelease, GUIEnums.CallbackType.ENDED);
                break;
        }

        buttonList.Add(newData);
    }

    /// <summary>
    /// Refreshes the stored rect after the button has been moved or resized; an unregistered button
    /// is ignored.
    /// </summary>
    public static void UpdateButton(GUIButton pGuiButton)
    {
        HelpedButton button = buttonList.Where(item => item.button == pGuiButton).FirstOrDefault();

        if (button != null)
        {
            button.UpdateDefinitions();
        }
    }

    /// <summary>
    /// Takes off both handlers and puts the saved action back with its params, so the button acts
    /// as it did before AddCallback.
    /// </summary>
    public static void RemoveCallback(GUIButton pGuiButton)
    {
        HelpedButton storedButton = buttonList.Where(item => item.button == pGuiButton).FirstOrDefault();

        if (storedButton != null)
        {
            pGuiButton.RemoveCallback(GUIEnums.CallbackType.BEGAN);
            pGuiButton.RemoveCallback(GUIEnums.CallbackType.ENDED);

            // Restores the saved action with its callback params, like the restore in AddCallback.
            pGuiButton.AddCallback(storedButton.storedDelegate, GUIEnums.CallbackType.ENDED, storedButton.callbackParams);

            buttonList.Remove(storedButton);
        }
    }

    /// <summary>
    /// Grows the button by 10% around its stored centre in 0.25 s. For example, a 80x40 button at
    /// (100,200) tweens to x 96, y 198, width 88, height 44.
    /// </summary>
    private static void Expand(GUIButton sender, object _params)
    {
        HelpedButton data = buttonList.Where(item => item.button == sender).FirstOrDefault();

        // The Contains check keeps a button from being listed twice if BEGAN fires again.
        if (!downButtons.Contains(sender))
        {
            downButtons.Add(sender);
        }

        TweenParms scaleTween = new TweenParms();
        scaleTween.Ease(EaseType.EaseOutExpo);
        scaleTween.Prop("x", data.position.x - (data.size.x * 0.05f));
        scaleTween.Prop("y", data.position.y - (data.size.y * 0.05f));
        scaleTween.Prop("width", data.size.x + (data.size.x * 0.1f));
        scaleTween.Prop("height", data.size.y + (data.size.y * 0.1f));

        HOTween.To(sender.normalState, 0.25f, scaleTween);
        if (data.pressSound != EnumSounds.NONE)
        {
            // The press sound object is created on first use and made again only when the clip
            // asked for differs from the one it holds.
            if (_soundObjectBegan == null)
            {
                _soundObjectBegan = SoundManager.instance.CreateSound(data.pressSound);
            }
            else if (_soundObjectBegan.clip != SoundManager.instance.GetSoundItem(data.pressSound).clip)
            {
                _soundObjectBegan.clip = null;
                _soundObjectBegan = SoundManager.instance.CreateSound(data.pressSound);
            }

            _soundObjectBegan.Play();
        }
    }

    private static void OnSimplePress(GUIButton sender, object _params)
    {
        HelpedButton data = buttonList.Where(item => item.button == sender).FirstOrDefault();

        if (!downButtons.Contains(sender))
        {
            downButtons.Add(sender);
        }

        DefaultPressMethod(data);
    }

    /// <summary>
    /// A release outside the button removes it from downButtons without running the action, which
    /// cancels the press.
    /// </summary>
    private static void OnSimpleRelease(GUIButton sender, object _params)
    {
        HelpedButton data = buttonList.Where(item => item.button == sender).FirstOrDefault();

        if (downButtons.Contains(sender))
        {
            if (sender.CheckTouch(Input.mousePosition))
            {
                DefaultReleaseMethod(data);
            }
            downButtons.Remove(sender);
        }
    }

    /// <summary>
    /// When the release is inside the button, it tweens the button back to the stored rect and then
    /// runs the stored action.
    /// </summary>
    private static void OnExpandRelease(GUIButton sender, object _params)
    {
    	Debug.Log("expand release");
        HelpedButton data = buttonList.Where(item => item.button == sender).FirstOrDefault();

        if (downButtons.Contains(sender))
        {
            if (sender.CheckTouch(Input.mousePosition))
            {
            	Debug.Log("RENLAENFLEANF");
            	
                TweenParms scaleTween = new TweenParms();
                scaleTween.Ease(EaseType.EaseOutExpo);
                scaleTween.Prop("x", data.position.x);
                scaleTween.Prop("y", data.position.y);
                scaleTween.Prop("width", data.size.x);
                scaleTween.Prop("height", data.size.y);

                HOTween.To(sender.normalState, 0.25f, scaleTween);
                DefaultReleaseMethod(data);
            }

            downButtons.Remove(sender);
        }
    }

    private static void DefaultPressMethod(HelpedButton data)
    {
        // The stored action runs only on a release inside the button (DefaultReleaseMethod), as
        // for EXPAND buttons; a press only sounds.
        if (data.pressSound != EnumSounds.NONE)
        {
            if (_soundObjectBegan == null)
            {
                _soundObjectBegan = SoundManager.instance.CreateSound(data.pressSound);
            }
            else if (_soundObjectBegan.clip != SoundManager.instance.GetSoundItem(data.pressSound).clip)
            {
                _soundObjectBegan.clip = null;
                _soundObjectBegan = SoundManager.instance.CreateSound(data.pressSound);
            }

            _soundObjectBegan.Play();
        }
    }

    /// <summary>
    /// Calls the saved action with the button and the params given to AddCallback; storedDelegate
    /// is null when the button had no ENDED action.
    /// </summary>
    private static void DefaultReleaseMethod(HelpedButton data)
    {
        if (data.storedDelegate != null)
        {            
            data.storedDelegate(data.button, data.callbackParams);
        }

        if (data.releaseSound != EnumSounds.NONE)
        {
            if (_soundObjectRelease == null)
            {
                _soundObjectRelease = SoundManager.instance.CreateSound(data.releaseSound);
            }
            else if (_soundObjectRelease.clip != SoundManager.instance.GetSoundItem(data.releaseSound).clip)
            {
                _soundObjectRelease.clip = null;
                _soundObjectRelease = SoundManager.instance.CreateSound(data.releaseSound);
            }

            _soundObjectRelease.Play();
        }
    }



    /// <summary>
    /// The true flag makes any call a compile error; the body only logs.
    /// </summary>
    [System.Obsolete("Use ButtonOverHelper.AddCallback", true)]
    public static void OnButtonOverState(GUIButton sender, Object _params)
    {
        Debug.LogWarning("ButtonOverHelper.AddCallback(" + sender.name + ")");
    }

    /// <summary>
    /// One registered button, holding the rect, the original ENDED delegate, the callback params
    /// and the sounds captured when it was added.
    /// </summary>
    private class HelpedButton
    {
        public HelpedButton(GUIButton pButton, Object pCallbackParams, EnumSounds pPressSound, EnumSounds pReleaseSound)
        {
            this.button = pButton;
            this.position = new Vector2(pButton.x, pButton.y);
            this.size = new Vector2(pButton.width, pButton.height);
            // Read once at construction, so an action set on the button later is not picked up.
            this.storedDelegate = pButton.onEnded;
            this.callbackParams = pCallbackParams;
            this.pressSound = pPressSound;
            this.releaseSound = pReleaseSound;
        }

        public GUIButton button
        {
            get;
            private set;
        }
        public Vector2 size
        {
            get;
            private set;
        }
        public Vector2 position
        {
            get;
            private set;
        }
        public InsaneCallbacks.GUIButtonCallback storedDelegate
        {
            get;
            private set;
        }
        public Object callbackParams
        {
            get;
            private set;
        }
        public EnumSounds pressSound
        {
            get;
            private set;
        }
        public EnumSounds releaseSound
        {
            get;
            private set;
        }

        /// <summary>
        /// Without this call after a move, Expand and OnExpandRelease would tween toward the old
        /// rect.
        /// </summary>
        public void UpdateDefinitions()
        {
            this.position = new Vector2(button.x, button.y);
            this.size = new Vector2(button.width, button.height);
        }

        /// <summary>
        /// Drops the button, delegate and params references; the entry is not used afterward.
        /// </summary>
        public void Dispose()
        {
            this.button = null;
            this.storedDelegate = null;
            this.callbackParams = null;
        }
    }
}
