/*
 * Gathers delegate types for sprite animation, events, buttons, scroll touches and sound into one
 * static class with no state or methods.
 */
using UnityEngine;

public static class InsaneCallbacks 
{
	public delegate void
	AnimationCallback(GUIAnimatedSprite sender);
	
	public delegate void
	EventCallback(InsaneEvent e);
	
	/// <summary>
	/// Because parameters defaults to null, callers of this delegate may pass only the sender.
	/// </summary>
	public delegate void
	GUIButtonCallback(GUIButton sender, object parameters=null);
	
	public delegate void
	ScrollTouchCallback(Vector2 point);
	
	public delegate void
	SoundDisposeCallback(AudioSource source);
	
	public delegate void
	SoundEventCallback();
}
