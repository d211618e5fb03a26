/*
 * Prepares and clears one obstacle inside a pooled chunk and handles it being knocked away by the
 * skate. Initialize restores the start position and builds screen sprites: a Platform for
 * platforms, a Zipline or Fan when present, otherwise a GUIObjectProjection sprite named by
 * obstacleName. UpdateScreenPosition forwards to whichever of these exists, and RemoveMe
 * deactivates the object and can drop them. HitObstacleBySkate throws the obstacle up and left in
 * Update and passes the hit to obstacles resting above it.
 */
using UnityEngine;

[RequireComponent (typeof(GUIObjectProjection))]
public class Obstacle : InsaneMonoBehaviour
{
	[HideInInspector]
	public bool isPlatform = false;
	[HideInInspector]
	public bool goingUp = false;
	public bool canWalkOver = false;
	public bool isSpecialCase = false;
	private GUIObjectProjection projection;
	private Platform platform;
	private Zipline zipline;
	private Fan fan;
	[HideInInspector]
	public float speed;
	[HideInInspector]
	public string obstacleName;
	/// <summary>
	/// Local position captured on the first Initialize and restored on later ones, undoing the
	/// throw from a skate hit.
	/// </summary>
	private Vector3 startPosition;
	private bool hitSkate;
	private bool initialized;
	private bool hasProjection;
	/// <summary>
	/// Upward pull of the throw, picked between 18 and 22 on each Initialize and lowered every
	/// frame while hitSkate is set.
	/// </summary>
	private float yVelocity;

	public void Initialize ()
	{
		if (!initialized)
		{
			gameObject.SetActive (true);
			collider.enabled = true;
			myRenderer.enabled = true;
			if (startPosition == Vector3.zero)
			{
				startPosition = transform.localPosition;
			}
			transform.localPosition = startPosition;
			InitSprites ();
			hitSkate = false;
			yVelocity = Random.Range (18f, 22f);
		}
		else
		{
			Debug.Log ("Obstacle already Initialized");
		}
	}

	private void InitSprites ()
	{
		if (isPlatform)
		{
			StartPlatformProjection ();
		}
		else
		{
			zipline = GetComponent<Zipline> ();
			if (zipline != null)
			{
				// Marking a special case stops StartProjection from adding the plain obstacle
				// sprite.
				isSpecialCase = true;
				zipline.Init ();
			}

			fan = GetComponent<Fan> ();
			if (fan != null)
			{
				isSpecialCase = true;
				// The coroutine runs on this component, so deactivating the obstacle can stop
				// Fan.Init part-way.
				StartCoroutine (fan.Init ());
			}

			myRenderer.enabled = true;
			StartProjection ();
		}
	}

	private void StartProjection ()
	{
		// hasProjection prevents a second sprite until RemoveProjection clears it.
		if (!hasProjection && !isSpecialCase)
		{
			projection = GetComponent<GUIObjectProjection> ();
			projection.ProjectSprite (GUISheetsEnum.GAME_OBSTACULOS, obstacleName);
			hasProjection = true;
		}
	}

	private void StartPlatformProjection ()
	{
		if (!hasProjection)
		{
			hasProjection = true;
			platform = new Platform ();
			// A background type matching none of the three cases leaves the Platform created but
			// never given InitPlatform.
			switch (BackgroundController.backgroundType)
			{
				case "Campo":
					if (goingUp)
					{
						platform.InitPlatform (PlatformUpField.info, transform);
					}
					else
					{
						platform.InitPlatform (PlatformDownField.info, transform);
					}
					break;

				case "Parque":
					if (goingUp)
					{
						platform.InitPlatform (PlatformUpPark.info, transform);
					}
					else
					{
						platform.InitPlatform (PlatformDownPark.info, transform);
					}
					break;

				case "Cidade":
					if (goingUp)
					{
						platform.InitPlatform (PlatformUpCity.info, transform);
					}
					else
					{
						platform.InitPlatform (PlatformDownCity.info, transform);
					}
					break;
			}
		}
	}

	public override void Update()
	{
		base.Update ();
		if (hitSkate)
		{
			// Each frame closes 3 times the frame time of the gap to a point 10 units left and
			// yVelocity units up, so the obstacle arcs away.
			transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x - 10, transform.position.y + yVelocity, transform.position.z), myDeltaTime * 3);
			if (projection != null)
			{
				projection.guiSprite.rotation += 1500 * myDeltaTime;
			}
			// Lowered per frame rather than per second: starting at 20 it reaches 0 after 40
			// frames and the obstacle then falls.
			yVelocity -= 0.5f;
		}
	}

	public void UpdateScreenPosition ()
	{
		if (projection != null)
		{
			projection.UpdateScreenPosition ();
		}

		if (platform != null)
		{
			platform.UpdateProjection ();
		}

		if (fan != null)
		{
			fan.UpdateScreenPosition ();
		}

		if (zipline != null)
		{
			zipline.UpdateScreenPosition ();
		}
	}

	/// <summary>
	/// Needs projection, which only non-platform obstacles without a Zipline or Fan have; swaps in
	/// the debris sprite with the breaking animation drawn one layer above it.
	/// </summary>
	public void BreakObject ()
	{
		SoundObject _vaseBreak = SoundManager.instance.CreateSound (EnumSounds.CRASHVASE, true);
		_vaseBreak.Play (0f, Holoville.HOTween.EaseType.Linear, 0);

		projection.RemoveProjection ();
		projection.ProjectSprite (GUISheetsEnum.GAME_OBSTACULOS, "vaso_restos");
		projection.spriteOffset.y = 50 * GUIHelpers.defaultScale;
		projection.guiSprite.width = 156 * GUIHelpers.defaultScale;
		projection.guiSprite.height = 44 * GUIHelpers.defaultScale;

		projection.ProjectAnimatedSprite (GUISheetsEnum.GAME_OBSTACULOS, "vase", "destroying", 24);
		projection.animationOffset.x += 50 * GUIHelpers.defaultScale;
		projection.animationOffset.y += 80 * GUIHelpers.defaultScale;
		projection.guiAnimation.drawLayer = projection.guiSprite.drawLayer + 1;
		projection.guiAnimation.loopCount = 0;
	}

	/// <summary>
	/// Clears every kind of sprite this obstacle may own and resets hasProjection so the next
	/// InitSprites builds them again.
	/// </summary>
	private void RemoveProjection ()
	{
		if (hasProjection)
		{
			if (platform != null)
			{
				platform.RemoveProjection ();
			}

			if (zipline != null)
			{
				zipline.RemoveSprites ();
			}

			if (fan != null)
			{
				fan.RemoveSprites ();
			}

			if (projection != null)
			{
				projection.RemoveProjection ();
			}

			hasProjection = false;
		}
	}

	public void RemoveMe (bool removeProjection = false)
	{
		// Deactivating also runs Fan.OnDisable, which removes the fan sprites even when
		// removeProjection is false.
		myGameObject.SetActive (false);
		
		if (removeProjection && hasProjection)
		{
			RemoveProjection ();
		}

		initialized = false;
	}

	public void HitObstacleBySkate ()
	{
		if (!isPlatform)
		{
			// With the collider off, rays from obstacles below cannot hit this one again, so each
			// obstacle in a stack is knocked only once.
			collider.enabled = false;
			hitSkate = true;
			CascatedHit();
		}
	}

	public void CascatedHit ()
	{
		// Complement of the 1<<layer mask, used as the raycast mask.
		int _layer = ~(1 << LayerMask.NameToLayer("Objetos"));
		
		// Casts floor(scale x) upward rays one unit apart starting half the width left of centre;
		// a scale of 3.7 gives rays at -1.5, -0.5 and 0.5, and a scale below 1 gives none.
		int _scaleX = (int) Mathf.Floor (transform.localScale.x);
		int _length = _scaleX;
		RaycastHit _hit;

		// Reaches 0.1 past the top face, so only obstacles resting on this one are hit.
		float _dist = transform.localScale.y * 0.5f + 0.1f;
		for (int i = 0; i < _length; i++)
		{
			Ray _ray = new Ray(transform.position + new Vector3 (-(_scaleX * 0.5f) + i, 0, 0), Vector3.up);
			if (Physics.Raycast(_ray, out _hit, _dist, _layer))
			{		
				Obstacle _obstacle = _hit.collider.gameObject.GetComponent<Obstacle> ();
				if (_obstacle != null)
				{
					_obstacle.HitObstacleBySkate ();
				}
			}
		}
	}
}
