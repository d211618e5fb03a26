/*
 * Owns the character's action sounds. The constructor creates nine SoundObjects through
 * SoundManager, two of which are separate instances of CASCAO_SKATE_MAIN, and each Play method
 * starts one of them. Most Play methods call StopAll first, so only the new sound is heard. The
 * skate jump, land and main methods do not call StopAll; land and main are scheduled through
 * MainThread.Call. RemoveSounds stops and destroys all nine, so it has to be the last call made on
 * an instance.
 */
using UnityEngine;

public class CascaoSounds{
	
	SoundObject dashSound;
	SoundObject jumpSound;
	SoundObject rollSound;
	SoundObject floatSound;
	SoundObject[] skateMainSound;
	SoundObject startSkateSound;
	SoundObject jumpSkateSound;
	SoundObject landSkateSound;
	
	/// <summary>
	/// Index into skateMainSound for the next DelayedSkateMainSound call. It cycles 0, 1, 0 and
	/// never leaves that range.
	/// </summary>
	int actualSkateIndex =0;
	
	public CascaoSounds()
	{
		dashSound = SoundManager.instance.CreateSound(EnumSounds.CASCAO_DASH_1, false);
		jumpSound = SoundManager.instance.CreateSound(EnumSounds.CASCAO_JUMP_1, false);
		rollSound = SoundManager.instance.CreateSound(EnumSounds.SMUDGE_ROLL, false);
		floatSound = SoundManager.instance.CreateSound(EnumSounds.CASCAO_UMBRELLA_1, false);
		startSkateSound = SoundManager.instance.CreateSound(EnumSounds.CASCAO_SKATE_START, false);
		jumpSkateSound = SoundManager.instance.CreateSound(EnumSounds.CASCAO_SKATE_JUMP_1, false);
		landSkateSound = SoundManager.instance.CreateSound(EnumSounds.CASCAO_SKATE_JUMP_2, false);
		
		skateMainSound = new SoundObject[2];
		skateMainSound[0] = SoundManager.instance.CreateSound(EnumSounds.CASCAO_SKATE_MAIN, false);
		skateMainSound[1] = SoundManager.instance.CreateSound(EnumSounds.CASCAO_SKATE_MAIN, false);
		
	}
	
	/// <summary>
	/// Passes 0 and Linear ease to every Stop call, covering all nine sounds including both
	/// skateMainSound instances.
	/// </summary>
	public void StopAll()
	{
		dashSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		jumpSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		floatSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		skateMainSound[0].Stop (0,Holoville.HOTween.EaseType.Linear);
		skateMainSound[1].Stop (0,Holoville.HOTween.EaseType.Linear);
		jumpSkateSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		landSkateSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		startSkateSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		rollSound.Stop (0,Holoville.HOTween.EaseType.Linear);
	}
	
	public void PlayDash()
	{	
		StopAll ();
		dashSound.Play();
	}
	
	public void PlayJump()
	{
		StopAll ();
		jumpSound.Play();
	}
	
	public void PlayRoll()
	{
		StopAll ();
		rollSound.Play();
	}
	
	public void PlayFloat()
	{
		StopAll ();
		floatSound.Play();
	}
	
	public void PlaySkateStart()
	{
		StopAll ();
		startSkateSound.Play();
	}
	
	public void PlaySkateJump()
	{
		// Plays both jump sounds together and skips StopAll, so a skate main sound that is already
		// running keeps playing under them.
		jumpSkateSound.Play();
		jumpSound.Play();
	}
	
	public void PlaySkateLand()
	{
		// Defers landSkateSound by passing 0.2f to MainThread.Call. Nothing is stopped first.
		MainThread.Call(PlayDelayedSkateLand,0.2f);
	}
	
	public void PlayDelayedSkateLand()
	{
		landSkateSound.Play();
	}
	
	public void PlaySkateMain()
	{
		MainThread.Call(DelayedSkateMainSound,0.1f);
	}
	
	void DelayedSkateMainSound()
	{
		// Stops only the four non-skate sounds. Skate start, jump, land and the other
		// skateMainSound instance can still be playing.
		dashSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		jumpSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		floatSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		rollSound.Stop (0,Holoville.HOTween.EaseType.Linear);
		
		// Alternates between the two instances. The first call plays [0] and moves the index to 1.
		// The second plays [1], and the index wraps from 2 back to 0.
		skateMainSound[actualSkateIndex].Play();
		actualSkateIndex ++;
		if(actualSkateIndex == 2)
			actualSkateIndex = 0;
	}
	
	
	public void RemoveSounds()
	{
		StopAll();
		SoundManager.instance.DestroySound(dashSound);
		SoundManager.instance.DestroySound(jumpSound);
		SoundManager.instance.DestroySound(floatSound);
		SoundManager.instance.DestroySound(skateMainSound[0]);
		SoundManager.instance.DestroySound(skateMainSound[1]);
		SoundManager.instance.DestroySound(startSkateSound);
		SoundManager.instance.DestroySound(jumpSkateSound);
		SoundManager.instance.DestroySound(landSkateSound);
		SoundManager.instance.DestroySound(rollSound);
		
		// Nothing is re-created after this. StopAll and the Play methods use these nulled fields
		// without checking for null.
		dashSound = null;
		jumpSound = null;
		floatSound = null;
		skateMainSound[0] = null;
		skateMainSound[1] = null;
		startSkateSound = null;
		rollSound = null;
	}
}
