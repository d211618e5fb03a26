/*
 * Serializable settings for one sound: clip, looping, volume and channel limit.
 */
using UnityEngine;

[System.Serializable]
public class SoundItem
{
	public AudioClip	clip;
	public bool			isLoop;
	public float		volume = 1;
	public int			maxChannels = 1;
}
