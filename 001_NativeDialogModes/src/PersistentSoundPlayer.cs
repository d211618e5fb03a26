/*
 * Keeps one music player alive across scene loads through a static instance. Start collects the
 * child AudioSources: slot 0 plays the menu or game track, and slot 1 loops the map track. The
 * play methods do nothing while SoundManager reports sounds disabled. The stop methods fade volume
 * to 0 over one second with HOTween, then stop and rewind the source.
 */
using UnityEngine;
using Holoville.HOTween;

public class PersistentSoundPlayer : InsaneMonoBehaviour 
{
	public static PersistentSoundPlayer instance;

	private AudioSource[] sources;

	public AudioClip menuSound;
	public AudioClip mapSound;
	public AudioClip gameSound;

	public override void Awake()
	{
		base.Awake();
		instance = this;
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () 
	{
		sources = GetComponentsInChildren<AudioSource>();
	}

	public void PlayMenuSound()
	{
		if(!SoundManager.instance.soundsEnabled)
			return;
		sources[0].clip = menuSound;
		sources[0].volume = 1;
		sources[0].Play();
	}

	public void PlayMapSound()
	{
		if(!SoundManager.instance.soundsEnabled)
			return;
		if(sources != null && sources.Length > 1){
			
			sources[1].clip = mapSound;
			sources[1].loop = true;
			sources[1].volume = 1;
			sources[1].Play();
			
		}
	}

	public void StopMapSound()
	{
		// Needs Start to have found at least two child sources.
		HOTween.To(sources[1], 1, new TweenParms().Prop("volume", 0).Ease(EaseType.Linear).OnComplete(StopMap));
	}
	
	private void StopMap()
	{
		sources[1].Stop();
		sources[1].time = 0;
	}

	public void PlayGameSound()
	{
		if(!SoundManager.instance.soundsEnabled)
			return;
		sources[0].clip = gameSound;
		sources[0].loop = true;
		sources[0].volume = 1;
		sources[0].Play();
	}
	
	public void StopGameSound()
	{
		HOTween.To(sources[0], 1, new TweenParms().Prop("volume", 0).Ease(EaseType.Linear).OnComplete(StopGame));
	}
	
	private void StopGame()
	{
		sources[0].Stop();
		sources[0].loop = false;
		sources[0].time = 0;
	}

}
