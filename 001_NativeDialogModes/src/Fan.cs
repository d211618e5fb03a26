/*
 * Draws a fan obstacle's rising wind as GUI sprites and runs its looping sound. Obstacle starts
 * Init as a coroutine, which adds the wind sprites one per frame, then an aura and the fan body,
 * and sets initialized only at the end. Update then recycles wind sprites that rise past the top
 * of the column and starts or stops the sound by screen position. UpdateScreenPosition, called
 * from Update and from Obstacle, moves the sprites sideways with the chunk. Disabling the object
 * removes everything through RemoveSprites.
 */
using UnityEngine;
using System.Collections;

public class Fan : MonoBehaviour
{
	public float fanForce;
	private GUISprite fanAlpha;
	private GUIAnimatedSprite[] fanAnimation;
	private float[] fanSpeeds;
	private GUIAnimatedSprite fanSource;
	private Vector3 worldPoint;
	private Vector3 actualPosition;
	private SoundObject fanSound;
	private float floorHeight;
	private Transform floor;
	/// <summary>
	/// Gates Update and UpdateScreenPosition until every sprite from Init exists.
	/// </summary>
	private bool initialized;

	public void OnDisable ()
	{
		RemoveSprites ();
	}

	/// <summary>
	/// Called from OnDisable, so a pooled chunk going inactive stops the fan loop and drops the wind
	/// sprites that Init added (Init adds new ones); initialized false keeps Update idle until Init
	/// runs again. A GUIManager already destroyed with its scene took the sprites with it.
	/// </summary>
	public void RemoveSprites () {
		if (fanSound != null)
		{
			fanSound.Dispose ();
		}

		if (GUIManager.instance != null)
		{
			// Init may have been stopped part-way, so some sprites may not exist yet.
			for (int i = 0; fanAnimation != null && i < fanAnimation.Length; i++)
			{
				if (fanAnimation [i] != null)
				{
					GUIManager.instance.RemoveAnimatedSprite (fanAnimation [i]);
				}
			}
			if (fanAlpha != null)
			{
				GUIManager.instance.RemoveSprite (fanAlpha);
			}
			if (fanSource != null)
			{
				GUIManager.instance.RemoveAnimatedSprite (fanSource);
			}
		}
		fanAnimation = null;
		fanAlpha = null;
		fanSource = null;

		fanSpeeds = null;
		initialized = false;
	}

	public IEnumerator Init ()
	{
		initialized = false;

		if (floor == null)
		{
			floor = GameObject.FindGameObjectWithTag ("Floor").transform;
		}
		floorHeight = Screen.height - Camera.main.WorldToScreenPoint (floor.position).y;
		

		fanSound = SoundManager.instance.CreateSound (EnumSounds.FAN_LOOP, false);

		worldPoint = transform.position;
		// Bottom edge of the fan's transform, converted to screen space and then flipped so y
		// counts from the top like the GUI sprites.
		worldPoint.y -= transform.localScale.y / 2;
		worldPoint = Camera.main.WorldToScreenPoint (worldPoint);
		worldPoint.y = Screen.height - worldPoint.y;

		float _ventoHeight = GUIManager.instance.sheets[(int) GUISheetsEnum.GAME_VENTO].GetTextureRect ("vento_anima_0001").uvRect.height;
		// One wind sprite per half sprite height of the column, plus one; for example 200 column
		// pixels and a sprite height of 50 give 200 / 25 = 8, so 9 sprites.
		int _length = Mathf.FloorToInt (transform.localScale.y * GUIHelpers.instance.worldToPixelsRatio / (_ventoHeight / 2)) + 1;

		fanAnimation = new GUIAnimatedSprite [_length];
		fanSpeeds = new float [_length];
		for (int i = 0; i < fanAnimation.Length; i++)
		{
			fanAnimation [i] = GUIManager.instance.AddAnimatedSprite (GUISheetsEnum.GAME_VENTO, "vento", new GUIValues (0f, 0f, 0f, 0f));
			fanAnimation [i].drawLayer = 900 + i;
			fanAnimation [i].alpha = 0.8f;
			fanAnimation[i].Play ("anima", -1, Random.Range (1, 7));
			fanAnimation [i].scale = new Vector2 (GUIHelpers.instance.innerScale, GUIHelpers.instance.innerScale) * 2;
			fanAnimation [i].x = worldPoint.x - fanAnimation [i].width * 0.65f;
			// Each sprite sits half a sprite height above the previous one, so the column starts
			// out overlapped.
			fanAnimation [i].y = worldPoint.y - fanAnimation [i].height - fanAnimation [i].height * 0.5f * i;
			fanSpeeds [i] = Random.Range (0.8f, 1.2f);

			// Adds one sprite per frame; if the coroutine stops here, initialized stays false and
			// Update does nothing.
			yield return new WaitForEndOfFrame ();
		}

		fanAlpha = GUIManager.instance.AddSprite (GUISheetsEnum.GAME_VENTO, "aura_vento");
		fanAlpha.ShrinkUV(2);
		fanAlpha.scale = GUIHelpers.instance.innerScale * 2;
		// The aura is stretched to the full column height in pixels.
		fanAlpha.height = transform.localScale.y * GUIHelpers.instance.worldToPixelsRatio;
		fanAlpha.x = worldPoint.x - fanAlpha.width / 2;
		fanAlpha.y = worldPoint.y - fanAlpha.height;

		fanSource = GUIManager.instance.AddAnimatedSprite (GUISheetsEnum.GAME_VENTO, "ventilador", new GUIValues (0f, fanAlpha.xTotal, 0f, fanAlpha.yTotal));
		fanSource.scale = new Vector2 (GUIHelpers.defaultScale, GUIHelpers.defaultScale) * 2;
		fanSource.Play ("anima", -1, 0);
		fanSource.x = worldPoint.x - fanSource.widthTotal;
		// The fan body stands on the floor line rather than at the column's bottom.
		fanSource.y = floorHeight - fanSource.heightTotal;

		initialized = true;
	}

	private void Update ()
	{
		if (initialized)
		{
			int _next;
			for (int i = 0; i < fanAnimation.Length; i++)
			{
				_next = i + 1;
				if (_next == fanAnimation.Length)
				{
					_next = 0;
				}

				// Fades by 0.75 alpha per second and rises 300 pixels per second times its own
				// speed, so a factor of 1.2 rises 360.
				fanAnimation [i].alpha -= 0.75f * Time.deltaTime;
				fanAnimation [i].y -= 300 * Time.deltaTime * fanSpeeds [i];

				// The column top is worked out from worldPoint.y fixed in Init;
				// UpdateScreenPosition changes only x.
				if (fanAnimation [i].y + fanAnimation [i].height < (worldPoint.y - transform.localScale.y * GUIHelpers.instance.worldToPixelsRatio))
				{
					// Re-enters half a sprite height below the next sprite, with the last one
					// following the first, so the sprites keep cycling.
					fanAnimation [i].y = fanAnimation [_next].y + fanAnimation [_next].height * 0.5f;
					fanAnimation [i].alpha = 1;
					fanAnimation [i].ForceUpdateLoop ();
				}
			}

			UpdateScreenPosition();

			if (fanAlpha.x < Screen.width + fanAlpha.width)
			{
				// Sound plays while the aura is on screen and fades out over 0.5 once it has moved
				// fully past the left edge.
				if (fanSound.channel == null && fanAlpha.x > -fanAlpha.width)
				{
					fanSound.Play (1f, Holoville.HOTween.EaseType.Linear, 0);
				}
				else if (fanSound.channel != null && fanAlpha.x < -fanAlpha.width)
				{
					fanSound.Stop (0.5f, Holoville.HOTween.EaseType.Linear);
				}
			}
		}

	}

	public void UpdateScreenPosition ()
	{
		// Skips all work when the transform has not moved since the last call.
		if (initialized && actualPosition != transform.position)
		{
			actualPosition = transform.position;

			Vector3 _updatedPosition = Camera.main.WorldToScreenPoint(transform.position);

			if (fanAnimation != null)
			{
				for (int i = 0; i < fanAnimation.Length; i++)
				{
					fanAnimation [i].x = _updatedPosition.x - fanAnimation [i].width * 0.65f;
				}
			}

			if (fanAlpha != null)
			{
				fanAlpha.x = _updatedPosition.x - fanAlpha.width / 2;
			}

			if (floor != null)
			{
				floorHeight = Screen.height - Camera.main.WorldToScreenPoint (floor.position).y;
				fanSource.x = _updatedPosition.x - fanSource.widthTotal * 0.5f;
				fanSource.y = floorHeight - fanSource.frameHeight;
			}
		}
	}
}
