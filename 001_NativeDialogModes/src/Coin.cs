/*
 * Runs a coin pickup that shows a spinning animated sprite and, when grabbed, adds score and
 * coins. Init projects it and builds its sounds, Update pulls it toward the Player while the
 * magnet is on, and GrabCoin awards value and starts a removal. Static fields shared by all coins
 * step small-coin pickups through a rising series of sounds. A timed removal ends the projection
 * only when the pegando animation completes.
 */
using UnityEngine;

public class Coin : InsaneMonoBehaviour
{
	GUIObjectProjection projection;
	
	public bool bigCoin;
	
	GameObject cascao;
	
	Vector3 startPosition;
	bool grabbed;
	
	SoundObject bigCoinSound;
	SoundObject[] coinSounds;
	SoundObject coinSound;
	/// <summary>
	/// Shared across coins. Small coins picked up within 0.6 s of the previous one advance through
	/// sounds in order, and a longer gap restarts at the first entry.
	/// </summary>
	static int coinSoundIndex;
	static float lastCoinTime;
	
	/// <summary>
	/// -1 lets a small-coin sound start. GrabCoin sets it to 0, and any coin's Update resets it to
	/// -1, so at most one small-coin sound starts between updates.
	/// </summary>
	static int updatesSinceCollision = -1;
	
	static EnumSounds[] sounds = new EnumSounds[] {
		EnumSounds.COIN_MAIN_01,
		EnumSounds.COIN_MAIN_02,
		EnumSounds.COIN_MAIN_03,
		EnumSounds.COIN_MAIN_04,
		EnumSounds.COIN_MAIN_05,
		EnumSounds.COIN_MAIN_06,
		EnumSounds.COIN_MAIN_07,
		EnumSounds.COIN_MAIN_08,
		EnumSounds.COIN_MAIN_09,
		EnumSounds.COIN_MAIN_10,
		EnumSounds.COIN_MAIN_11,
		EnumSounds.COIN_MAIN_12
	};
	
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
			projection.ProjectAnimatedSprite(GUISheetsEnum.GAME_MOEDA, "moeda", "gira", 24);
			
			if(bigCoin) {
				// Big coins draw at 0.7 and small ones at 0.38, each multiplied by twice
				// innerScale.
				projection.guiAnimation.scale = Vector2.one * 0.7f * GUIHelpers.instance.innerScale * 2f;
				bigCoinSound = SoundManager.instance.CreateSound(EnumSounds.COIN_SUPER, false);
			} else {
				projection.guiAnimation.scale = Vector2.one * 0.38f * GUIHelpers.instance.innerScale * 2f;
				// Each small coin builds its own SoundObject for every entry in sounds, while a
				// big coin builds only its single sound.
				coinSounds = new SoundObject[sounds.Length];
				for(int i = 0; i < sounds.Length; i++) {
					coinSounds[i] = SoundManager.instance.CreateSound(sounds[i], false);
				}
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
	
	public override void Update ()
	{
		base.Update ();
		
		updatesSinceCollision = -1;
		
		if(!CoinsController.instance.magnetEnabled || GameController.instance.usingAnjinho) {
			return;
		}
			
		// The Player is looked up by tag once per coin and then cached.
		if(cascao == null) {
			cascao = GameObject.FindGameObjectWithTag("Player");
		}
		
		// Within powerUpModifier units of the Player, the coin closes a fraction of the gap each
		// frame. For example, a myDeltaTime of 0.02 moves it 10% closer.
		if(Vector3.Distance(transform.position, cascao.transform.position) < CoinsController.instance.powerUpModifier) {
			transform.position = Vector3.Lerp(transform.position, cascao.transform.position, myDeltaTime * 5f);
		}
	}
	
	public void GrabCoin(CascaoController cascao) {	
		if(grabbed) {
			return;
		}
		
		ScoreController.instance.AddCoinScore(bigCoin);
	
		if(bigCoin) {
			// A big coin is worth 5 and a small one 1.
			CoinsController.instance.AddCoin(5);
			if(bigCoinSound != null) {
				bigCoinSound.Play();
			}
		} else {
			CoinsController.instance.AddCoin(1);
			if(updatesSinceCollision == -1) {
				if(Time.time - lastCoinTime > 0.6f) {
					coinSoundIndex = 0;
				}
				coinSound = SoundManager.instance.CreateSound(sounds[coinSoundIndex], true);
				coinSound.Play();
				coinSounds[coinSoundIndex].Play();
				
				coinSoundIndex++;
				// Clamps rather than wraps, so after twelve quick pickups every further one
				// repeats COIN_MAIN_12.
				if(coinSoundIndex == sounds.Length) {
					coinSoundIndex = sounds.Length - 1;
				}
				
				updatesSinceCollision = 0;
				lastCoinTime = Time.time;
			}
			
		}
		
		grabbed = true;
		RemoveCoin(true);
	}
	
	public void RemoveCoin(bool animated = false) {
		if(initialized) {
			if(!animated && grabbed) {
				collider.enabled = false;			
			}
			
			if(animated) {
				// Timed removal plays pegando at 12 and removes the projection only in
				// OnAnimationComplete. In both branches initialized clears at once.
				projection.PlayAnimation("pegando", 12, OnAnimationComplete);
			} else {
				RemoveProjection();
			}
			
			initialized = false;
		} else {
			return;
		}
	}
	
	void OnAnimationComplete() {
		RemoveProjection();
	}
	
	void RemoveProjection(GUIAnimatedSprite sender = null) {
		if(projected) {		
			if(projection != null) {
				projection.RemoveProjection();
			} else {
				Debug.LogWarning ("Projection was null");
			}
			
			projected = false;
		} else {
			Debug.LogWarning ("Has no projection");
		}
	}
}
