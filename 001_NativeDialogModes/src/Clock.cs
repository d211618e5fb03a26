/*
 * Runs a pickup that shows a sprite through GUIObjectProjection and, when grabbed, adds time to
 * the timer objective. Init readies it, GrabClock awards time and plays a sound shared by every
 * clock, and RemoveClock drops the projection and clears initialized so a later Init can run
 * again.
 */
using UnityEngine;

public class Clock : InsaneMonoBehaviour
{
	GUIObjectProjection projection;
	Vector3 startPosition;
	bool grabbed;
	
	/// <summary>
	/// Shared by all clocks and created by the first StartProjection, so GrabClock depends on at
	/// least one clock having been initialized.
	/// </summary>
	static SoundObject sound;

	bool initialized;
	bool projected;
	
	public void Init() {
		if(!initialized) {
			if(grabbed) {
				this.gameObject.SetActive(false);
			} else {
				this.gameObject.SetActive(true);
				collider.enabled = true;
				renderer.enabled = true;
					
				projection = GetComponent<GUIObjectProjection>();
				
				// Zero marks an unrecorded start: the first Init stores the placed position and
				// later Inits restore it.
				if(startPosition == Vector3.zero) {
					startPosition = transform.localPosition;
				} else {
					transform.localPosition = startPosition;
				}
				
				StartProjection();
				initialized = true;
			}
		}
	}
	
	void StartProjection() {
		if(!projected) {
			projection.ProjectSprite(GUISheetsEnum.GAME_MOEDA, "mais_tempo");
					
			if(sound == null) {
				sound = SoundManager.instance.CreateSound(EnumSounds.CLOCK, false);
			}
			
			projected = true;
		}
	}
	
	public void UpdateScreenPosition() {
		if(projection == null) {
			return;
		}
		projection.UpdateScreenPosition();
	}
	
	public void GrabClock() {		
		if(grabbed) {
			return;
		}
		
		// Awards the level length over the start speed, split across chunks and rounded. For
		// example, 600 / 10 / 6 gives 10.
		TimeObjective.instance.AddTime(Mathf.Round((ChunksController.instance.levelLength / GameController.instance.startSpeed) / ChunksController.instance.chunkCount));
		CoinsController.instance.AddClockAnimation();
		sound.Play();
		
		grabbed = true;
		RemoveClock();
	}
	
	public void RemoveClock(bool animated = false) {
		if(initialized) {
			if(!animated && grabbed) {
				collider.enabled = false;			
			}
			
			if(animated) {
				RemoveProjection();
			} else {
				RemoveProjection();
			}
			
			initialized = false;
		}
	}
	
	void RemoveProjection(GUIAnimatedSprite sender = null) {
		if(projected) {		
			if(projection != null) {
				projection.RemoveProjection();
			}
			
			projected = false;
		}
	}
}
