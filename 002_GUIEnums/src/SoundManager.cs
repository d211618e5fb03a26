/*
 * Runs a pool of AudioSource channels that SoundObject instances borrow while they play. Awake
 * fills the pool, and availableAudioSources and unavailableAudioSources are parallel arrays: a
 * source moves between them but keeps its index. A SoundObject made by CreateSound gets a channel
 * from GetAudioSource inside Play and is updated each frame by the manager. It returns the channel
 * through ReleaseChannel and RefreshSource, which may hand it straight to a queued looping sound
 * with the same clip. SoundObject reaches the manager only through the static instance, so a
 * manager must have run Awake before any sound plays, stops or is released.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SoundManager : InsaneMonoBehaviour {
	
	public static SoundManager instance;
	
	[HideInInspector]
	public SoundItem[] soundItems;
	public int maxChannels;
	
	/// <summary>
	/// A free source sits here at index i; while busy it sits at the same index in
	/// unavailableAudioSources and this slot is null.
	/// </summary>
	public AudioSource[] availableAudioSources {get; private set;}
	public AudioSource[] unavailableAudioSources {get; private set;}
	/// <summary>
	/// Looping sounds waiting for a channel that holds their clip.
	/// </summary>
	private SoundObject[] queue;
	/// <summary>
	/// Replaced by a new array, not resized, on every add or remove.
	/// </summary>
	private SoundObject[] soundObjects;
	
	private bool _soundsEnabled;
	private int up;
	
	public bool soundsEnabled{
		
		get{
			return _soundsEnabled;
		}
		
		// Turning sounds off stops all of them with a 0.2 second fade; turning them on restarts
		// nothing.
		set{
			_soundsEnabled = value;
			
			if(!_soundsEnabled) {
				StopAll(0.2f, EaseType.Linear);	
			}
		}
	}
	
	public override void Awake()
	{
		base.Awake();
		
		// Runs before soundObjects is assigned, which is why StopAll returns early on a null
		// array.
		soundsEnabled = false;
		
		instance = this;
		
		//Create the pool of channels
		for (int i=0; i<maxChannels; i++) {
			
			var go = new GameObject();
			var source = go.AddComponent ( typeof ( AudioSource ) ) as AudioSource;
            
			source.playOnAwake = false;
			go.name="Free Channel";
			
			go.transform.parent = myGameObject.transform;
		}
		
		// Also collects any AudioSource already under this object, so the pool can hold more than
		// maxChannels.
		var sources = GetComponentsInChildren<AudioSource>();
		
		availableAudioSources = sources;
		unavailableAudioSources = new AudioSource[availableAudioSources.Length];
		soundObjects = new SoundObject[0];
		queue = new SoundObject[0];
	}

	public override void Update () {
		
		for(up = 0; up < soundObjects.Length; up++) {
			soundObjects[up].Update();	
		}
	}

	/// <summary>
	/// Only registers the sound; it gets a channel when Play runs. With pAutoKill it is destroyed
	/// rather than just released when it ends or stops.
	/// </summary>
	public SoundObject CreateSound(EnumSounds soundName, bool pAutoKill = false) {
		
		SoundObject newSoundObject = new SoundObject(GetSoundItem(soundName), pAutoKill);
		
		List<SoundObject> _soundObjects = new List<SoundObject>(soundObjects);
		
		
		_soundObjects.Add(newSoundObject);
		
		soundObjects = _soundObjects.ToArray();
		
		return newSoundObject;
	}

	public void DestroySound(SoundObject sound) {
	
		if(soundObjects.Contains(sound)) {
			
			List<SoundObject> _soundObjects = new List<SoundObject>(soundObjects);
		
			_soundObjects.Remove(sound);
		
			soundObjects= _soundObjects.ToArray();
			
			sound.Dispose();
			
		}
		
	}

	public SoundItem GetSoundItem(EnumSounds soundName) {
		
		// An enum's GetHashCode returns its underlying value, so value 1 maps to soundItems[0];
		// with two items, value 3 gives index 2, logs the error, and the indexing below throws.
		if(soundItems.Length <= soundName.GetHashCode() - 1) {
			Debug.LogError("O som \"" + soundName + "\" parece nao estar nesta lista!");	
		}
		
		return soundItems[soundName.GetHashCode() - 1];
	}
	
	/// <summary>
	/// Returns null when sounds are disabled, no channel is free or the sound was queued; callers
	/// must handle null.
	/// </summary>
	public AudioSource GetAudioSource (SoundObject obj ) {
		
		if(!soundsEnabled) {
			return null;
		}
		
		// Zero or less means no per-clip limit.
		if(obj.maxChannels > 0) {
			
			var clipIndeces = new List<AudioSource>();
			int clipCount = 0;
			
			for(int i = 0; i < unavailableAudioSources.Length; i++) {
				
				if(unavailableAudioSources[i] != null && unavailableAudioSources[i].clip == obj.clip) {
					clipIndeces.Add(unavailableAudioSources[i]);
					clipCount++;
				}
			}
			
			// Example: maxChannels 2 and two busy channels on this clip; a loop waits in the
			// queue, while a one-shot takes over whichever of the two is furthest into the clip.
			if(clipCount >= obj.maxChannels) {
				
				if(obj.isLoop) {
					// Waits in the queue until a channel playing this clip is released.
					AddToQueue(obj);
					return null;
				} else {
					
					var oldestAudioSource = RefreshOldestSource(clipIndeces); 	
					
					if(oldestAudioSource != null) {
						return oldestAudioSource;
					}
				}
			}
		}
		
		return GetNextAvailableSource();
	}
	
	/// <summary>
	/// Takes the lowest free slot, moving its source to the same index among the busy ones; null
	/// when every slot is busy.
	/// </summary>
	private AudioSource GetNextAvailableSource() {
		
		for(int i = 0; i < availableAudioSources.Length; i++)
		{
			if(availableAudioSources[i] != null)
			{
				//Save the available Audio Source
				var source = availableAudioSources[i];
                
				//Remove the source from the availables
				availableAudioSources[i] = null;
                
				//Place it in the unavailables
				unavailableAudioSources[i] = source;
				
                return source;  
			}
		}
	    
		//There are no channels available
		return null;
	}
	
	/// <summary>
	/// Picks the candidate with the highest timeSamples, makes the SoundObject holding it drop it,
	/// and returns it; the source stays in unavailableAudioSources. Without pList every busy
	/// channel is a candidate. Ties keep the earlier index, so if none has passed sample 0 the
	/// first candidate wins.
	/// </summary>
	private AudioSource RefreshOldestSource(List<AudioSource> pList = null) {
	    
		var target = 0f;
		var somIndex = 0;
		
		if(pList == null) {
			
			for(int i = 0; i < unavailableAudioSources.Length; i++) {
		    
				if(unavailableAudioSources[i] != null) {
					if(unavailableAudioSources[i].timeSamples > target){
						target = unavailableAudioSources[i].timeSamples;
						somIndex = i;
					}
				}
			}
			
			
			for(int i = 0; i < soundObjects.Length; i++) {
				if(soundObjects[i].channel == unavailableAudioSources[somIndex]) {
					
					soundObjects[i].RefreshChannel();
				}
			}
		    
			return unavailableAudioSources[somIndex];
		} else {
			
			for(int i = 0; i < pList.Count; i++) {
				if(pList[i].timeSamples > target){
					target = pList[i].timeSamples;
					somIndex = i;
				}
			}
			
			for(int i = 0; i < soundObjects.Length; i++) {
				if(soundObjects[i].channel == pList[somIndex]) {
					
					soundObjects[i].RefreshChannel();
				}
			}
		    
			return pList[somIndex];
		}
	}
	
	/// <summary>
	/// When a looping sound releases, queued sounds with the same clip start on the source at once;
	/// it stays busy, and true tells ReleaseChannel not to reset it. Otherwise the source returns
	/// to availableAudioSources at its own index. An unknown source changes nothing.
	/// </summary>
	public bool RefreshSource(AudioSource source, bool loop) {
		var queued = false;
		
		for(int i = 0; i < unavailableAudioSources.Length; i++) {
			
			
			if(unavailableAudioSources[i] != null && unavailableAudioSources[i] == source) {
				
				
					if(loop) {
						for(int j = 0; j < queue.Length; j++){
							if(queue[j].clip == source.clip) {
								queue[j].RemovedFromQueue(source);
								RemoveFromQueue(queue[j]);
								queued = true;
							}
						}
						
					}
					
					if(!queued) {
						
						var oldSource = unavailableAudioSources[i];
	                
						//Remove it from the unavailables
						unavailableAudioSources[i] = null;
						
						//Place it back in the availables
						availableAudioSources[i] = oldSource ;
					}
				break;
			}
		}
		return queued;
	}
	
	public void StopAll(float fade = 0, EaseType ease = EaseType.Linear) {
		// Emptied first so channels released by these stops are not handed to waiting loops.
		queue = new SoundObject[0];
		
		if(soundObjects == null) {
			return;
		}
		
		for(int i = 0; i < soundObjects.Length; i++) {
			soundObjects[i].Stop(fade, ease);
			
		}
	}
	
	public void PauseAll(float fade = 0, EaseType ease = EaseType.Linear) {		
		for(int i = 0; i < soundObjects.Length; i++) {
			soundObjects[i].Pause(fade, ease);
		}
	}
	public void ResumeAll(float fade = 0, EaseType ease = EaseType.Linear) {		
		for(int i = 0; i < soundObjects.Length; i++) {
			soundObjects[i].Resume(fade, ease);
		}
	}

	/// <summary>
	/// AddedToQueue runs before the duplicate check, so requeueing a queued sound restarts its wait
	/// time.
	/// </summary>
	private void AddToQueue(SoundObject obj) {
		
		obj.AddedToQueue();
		
		List<SoundObject> _list = new List<SoundObject>(queue);
	
		if(!_list.Contains(obj)) {
			Debug.Log("SoundManager::AddToQueue(" + obj.clip.name + ")");
			_list.Add(obj);
			queue = _list.ToArray();
		}
	}

	public void RemoveFromQueue(SoundObject obj) {
	
		List<SoundObject> _list = new List<SoundObject>(queue);
		
		if(_list.Contains(obj)) {
			Debug.Log("SoundManager::RemoveFromQueue(" + obj.clip.name + ")");
			_list.Remove(obj);
			queue = _list.ToArray();
		}
	}
	
	public void DestroyMe() {
		
		// SoundObjects still alive must not play, stop or release after this, as they reach the
		// manager through instance.
		instance = null;
		
		UnityEngine.Object.Destroy(gameObject);
		UnityEngine.Object.Destroy(this);
	}
}

/// <summary>
/// Holds one sound's settings and, while playing, a borrowed channel; property changes reach the
/// channel only while one is held.
/// </summary>
[System.Serializable]
public class SoundObject {
	
	//events
	public InsaneCallbacks.SoundEventCallback OnSoundComplete;
	public InsaneCallbacks.SoundEventCallback OnStopComplete;
	public InsaneCallbacks.SoundDisposeCallback OnSoundDispose;
	
	//my properties
	public AudioSource channel;
	/// <summary>
	/// The channel gets this times baseVolume, so 0.4 with a base of 0.5 plays at 0.2.
	/// </summary>
	private float _volume = 1f;
	private float baseVolume;
	private int _maxChannels;
	
	private AudioClip _clip;
	private float _pitch;
	private float _pan;
	
	private bool _isLoop;
	
	private Transform object3D;
	private GUIObject objectGUI;
	
	private float pausedTime;
	// Set by Pause on a playing sound; only such a sound is started again by Resume.
	private bool paused;
	
	internal bool isQueued;
	/// <summary>
	/// Seconds of Time.time when queued; offsets the start once a channel frees up.
	/// </summary>
	private float timeQueued;
	
	private int soundLength;
	
	public bool autoKill;
	
	//constructors
	public SoundObject(SoundItem soundInfo, bool pAutoKill = false){
		_maxChannels = soundInfo.maxChannels;
		
		_clip = soundInfo.clip;
		baseVolume = soundInfo.volume;
		volume = 1f;
		_pitch = 1f;
		_pan = 0f;
		
		autoKill = pAutoKill;
		
		_isLoop = soundInfo.isLoop;
	}

	public float GetCurrentTime () {
		return channel.timeSamples;
	}

	public int maxChannels{
		get{
			return _maxChannels;
		}
	}

	public bool isLoop {
		
		get{
			return _isLoop;
		}
		
		set {
			if(channel != null){
				_isLoop = value;
			
				channel.loop = _isLoop;
			}
		}
	}
	
	public AudioClip clip{
		get{
			return _clip;
		}
		
		set{
			_clip = value;
			
			if(channel != null) {
				channel.clip = _clip;
				channel.Play();
			}
			
			
		}
	}
	
	public float volume{
		get{
			return _volume;
		}
		
		set{
			_volume = value;
			
			if(channel != null) {
				channel.volume = _volume * baseVolume;
			}
			
			
		}
	}
	
	public float pitch{
		get{
			return _pitch;
		}
		
		set{
			_pitch = value;
			
			if(channel != null) {
				channel.pitch = _pitch;
			}
			
			
		}
	}
	
	public float pan{
		get{
			return _pan;
		}
		
		set{
			_pan = value;
			
			if(channel != null) {
				channel.pan = _pan;
			}
			
			
		}
	}
	
	//runtime methods
   	public void Update () {
		// Run each frame from SoundManager.Update.
		if(channel != null) {
			
			//update GUI panning
			if(channel.isPlaying) {
				if(objectGUI != null) {
					pan = (objectGUI.xTotal/Screen.width * 2) - 1;
				}
			}
			
			// Zero is excluded so a channel that has not advanced yet does not count as finished.
			if(channel.timeSamples > 0 && channel.timeSamples == soundLength) {
				//Sound complete!!
				if(OnStopComplete != null){
					OnStopComplete();
				}
				
				if(OnSoundComplete != null){
					OnSoundComplete();
				}
				
				if(autoKill) {
					SoundManager.instance.DestroySound(this);	
				} else {
					ReleaseChannel();
				}
				
			}
			
		}
	}

	public void FixedUpdate() {
		
		if(channel != null) {
			if(channel.isPlaying) {
				if(object3D != null) {
					channel.transform.position = object3D.position;
				}
			}
		}
	}
	
	
	public void Play (float fade = 0f, EaseType ease = EaseType.Linear, float startTime = 0) {
		
		if(channel != null) {
			channel.Stop();
			channel.Play();
			// Earlier tweens are killed so an old fade or its completion callback cannot act after
			// this fade starts.
			HOTween.Kill(this);
			if(fade > 0f) {
				volume = 0f;
				HOTween.To(this, fade, new TweenParms().Prop("volume", 1).Ease(ease));
			}else{
				volume = 1f;
			}
		} else {
			channel = SoundManager.instance.GetAudioSource(this);
			
			if(channel != null) {
				
				channel.timeSamples = (int)startTime;
				channel.clip = clip;
				channel.pitch = pitch;
				channel.pan = pan;
				channel.loop = _isLoop;
				channel.name = clip.name;
			
				channel.volume = baseVolume;
				
				soundLength = channel.clip.samples;
				
				channel.Play();
				HOTween.Kill(this);
				if(fade > 0f) {
					volume = 0f;
					HOTween.To(this, fade, new TweenParms().Prop("volume", 1).Ease(ease));
				}else{
					volume = 1f;
				}
			}else{
				// Silent without a log while sounds are disabled.
				if(SoundManager.instance.soundsEnabled) {
					Debug.LogWarning("\"" + _clip.name + "\" returned a null channel.");
				}

			}
		}
	}

	public void Play (Vector3 position3D, float fade = 0f, EaseType ease = EaseType.Linear, float startTime = 0) {
		
		Play(fade, ease, startTime);
		
		if(channel != null) {
			channel.transform.position = position3D;
		}
	}

	public void Play (Transform followTransform, float fade = 0f, EaseType ease = EaseType.Linear, float startTime = 0) {
		
		Play(fade, ease, startTime);
		
		if(channel != null) {
			channel.transform.position = followTransform.position;
		}
		
		// FixedUpdate moves the channel with this Transform from now on.
		object3D = followTransform;
	}
	
	public void Play (GUIObject followGUI, float fade = 0f, EaseType ease = EaseType.Linear, float startTime = 0) {
		
		Play(fade, ease, startTime);
		
		objectGUI = followGUI;
		pan = (objectGUI.xPercent * 2) - 1;
	}
	
	public void Pause (float fade = 0, EaseType ease = EaseType.Linear) {
		if(channel != null) {					
			
			if(channel.isPlaying) {
				paused = true;
				pausedTime = channel.timeSamples;
				Insane.Log("STORING TIMESAMPLES: " + channel.timeSamples);
				
				if(fade > 0f) {
					HOTween.Kill(this);
					// PauseCompleted then stops the channel but keeps holding it.
					HOTween.To(this, fade, new TweenParms().Prop("volume", 0).Ease(ease).
						OnComplete(new TweenDelegate.TweenCallback(PauseCompleted)));
				}else{
					PauseCompleted();
				}
			} else {
				Insane.Log("Music wasnt playing");
			}
		} else {
			Insane.Log("channel was null");	
		}
	}
	
	private void PauseCompleted() {
		// Re-read because playback advanced during the fade.
		pausedTime = channel.timeSamples;
		channel.Stop();
	}

	public void Resume (float fade = 0, EaseType ease = EaseType.Linear) {
		
		// A sound that finished, was stopped or was not playing when paused stays silent.
		if(!paused) {
			return;
		}
		paused = false;
		
		if(channel != null) {
			
			channel.timeSamples = (int)pausedTime;
			
			channel.Play();
			
			Insane.Log("RESTORING TIMESAMPLES: " + pausedTime);
			
			if(fade > 0f) {
				HOTween.Kill(this);
				HOTween.To(this, fade, new TweenParms().Prop("volume", 1).Ease(ease));
			} else {
				volume = 1f;
			}
		}else{
			// The channel was lost, so Play requests a new one starting at pausedTime; the ease is
			// unused because the fade is 0.
			Play(0,0, pausedTime);
		}
	}
	
	public void Stop (float fade = 0f, EaseType ease = EaseType.Linear) {
		if(channel != null) {
			if(fade > 0f) {
				HOTween.Kill(this);
				HOTween.To(this, fade, new TweenParms().Prop("volume", 0).Ease(ease).OnComplete(new TweenDelegate.TweenCallback(StopDispose)));
			}else{
				StopDispose();
			}

		} else {
			// Keeps a queued sound from starting later.
			SoundManager.instance.RemoveFromQueue(this);
		}
	}
	
	private void StopDispose() {
		// Stops a later Resume from restarting a stopped sound.
		paused = false;
		
		if(OnStopComplete != null){
			OnStopComplete();
		}
		
		if(autoKill) {
			SoundManager.instance.DestroySound(this);	
		} else {
			ReleaseChannel();
		}
	}

	public void Dispose() {
		if(OnSoundDispose != null) {
			OnSoundDispose(channel);
		}
		
		OnSoundComplete = null;
		OnStopComplete = null;
		OnSoundDispose = null;
		
		object3D = null;
		
		objectGUI = null;
		
		ReleaseChannel();
	}
	
	private void ReleaseChannel(){
		
		if(channel != null) {
			// True means a queued loop just started on this channel, and resetting it would stop
			// that sound.
			if(!SoundManager.instance.RefreshSource(channel, _isLoop)){
				ResetChannel();
			}	
		}
		
		channel = null;
	}
	
	private void ResetChannel() {
		channel.Stop();
		channel.clip = null;
		channel.pitch = 1f;
		channel.pan = 0f;
		channel.loop = false;
		channel.transform.position = Vector3.zero;
		channel.name = "Released Source";
		
		if(OnSoundDispose != null) {
			OnSoundDispose(channel);
		}
		
		object3D = null;
		objectGUI = null;
	}
	
	public void RefreshChannel() {
		
		// Kills pending fades so a completion callback does not run on this object after the
		// channel is gone; the source stays busy for its new user.
		HOTween.Kill(this);
		ResetChannel();
		
		channel.name = "Refreshed Source";
		
		channel = null;
	}
	
	public void AddedToQueue() {
		isQueued = true;
		timeQueued = Time.time;
	}
	
	public void RemovedFromQueue(AudioSource source){
		
		Debug.Log("RemovedFromQueue :: " + source.name + " :: clip :: " + clip.name);
		channel = source;
		
		channel.clip = clip;
		channel.pitch = pitch;
		channel.pan = pan;
		channel.loop = _isLoop;
		channel.name = clip.name;
		
		channel.volume = _volume;

		// Starts the loop as if it had played since being queued: queued at 10.0 and started at
		// 13.5 gives 3.5 seconds in.
		channel.time = Time.time - timeQueued;

		channel.Play();
			
		isQueued = false;
		timeQueued = 0f;
	}

	/// <summary>
	/// Tweens any property of this object by name, only while a channel is held.
	/// </summary>
	public void FadeProperty(string prop, float endValue, float time, EaseType ease) {

		if(channel != null) {
			HOTween.Kill(this);
			HOTween.To(this, time, new TweenParms().Prop(prop, endValue).Ease(ease));
		}
		
	}
	
}
