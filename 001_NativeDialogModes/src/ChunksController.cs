/*
 * Scrolls a level built from pooled chunks. SetLevelInfo places the first chunks end to end.
 * MoveObjects, called from outside because Update only runs the base, shifts every chunk left each
 * frame and reports progress. When ChunksInstantiator.DestroyChunk is called with createNext,
 * RemoveChunk drops the front chunk and appends the next one from levelInfo; a non-looped level
 * instead shrinks the array, and once it is empty the finish line appears and scrolls until
 * crossing it starts the win. SetLevelInfo must run after the pool's StartBuffer, since it reads
 * that buffer and its levelLength.
 */
using UnityEngine;

public class ChunksController : InsaneMonoBehaviour
{
	/// <summary>
	/// World x of the screen's bottom-left corner minus 5 units, computed once in Awake.
	/// </summary>
	public static float SCREEN_WORLD_ZERO;
	public static ChunksController instance;
	/// <summary>
	/// Fraction of levelLength scrolled so far, rewritten by every MoveObjects; for example 25
	/// passed of 100 gives 0.25.
	/// </summary>
	public static float levelCompletePercent;
	[HideInInspector]
	public Chunk[] chunks;
	private ChunkInfo[] levelInfo;
	[HideInInspector]
	public float speed;
	private Chunk _chunk;
	/// <summary>
	/// Index into levelInfo of the newest placed chunk; it wraps to 0 only on looped levels.
	/// </summary>
	private int chunkIndex;
	private float worldToPixelsRatio;
	public bool isLooped;
	public float chunkCount;
	public float levelLength;
	private float levelPassed;
	/// <summary>
	/// Cleared by DestroyAndDisableCreation; chunks appended afterwards get their obstacles
	/// destroyed instead of being shown.
	/// </summary>
	private bool creationEnabled;
	private Vector3 rightVector;
	private float finishLineOffset;
	private float floorHeight;
	private Transform floor;
	public bool finishLineCreated {get;private set;}

	private GUISprite[] finishLine;
	/// <summary>
	/// Keeps StartWinGame to a single call even though the finish line stays past x 0 on later
	/// frames.
	/// </summary>
	private bool finishLineCrossed;
	private Chunk firstChunk;

	public override void Awake ()
	{
		base.Awake ();
		instance = this;

		worldToPixelsRatio = GUIHelpers.instance.worldToPixelsRatio;
		SCREEN_WORLD_ZERO = (Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0)).x) - 5f;
	}

	public void Start ()
	{
		if (floor == null)
		{
			floor = GameObject.FindGameObjectWithTag ("Floor").transform;
		}
	}

	public void SetLevelInfo (ChunkInfo[] info, bool looped)
	{
		creationEnabled = true;
		levelInfo = info;
		chunkCount = levelInfo.Length;
		isLooped = (looped);
		rightVector = Vector3.right;
		// Extra drop for the finish line sprites: MoveObjects adds it to 37 before scaling by
		// innerScale, so a time objective places them 79 scaled units lower instead of 37.
		finishLineOffset = (ObjectivesController.instance.objectiveType == ObjectiveEnum.TIME) ? 42 : 0;

		// InitChunks needs levelInfo and worldToPixelsRatio already set; CalculateLevelLength
		// starts from the levelLength that StartBuffer summed.
		InitChunks ();
		CalculateLevelLength ();
	}

	/// <summary>
	/// Adds every gap in pixels, converted to world units, to the pool's total of group lengths;
	/// for example a ratio of 100 and gaps of 200 and 300 add 5.
	/// </summary>
	private void CalculateLevelLength ()
	{
		levelLength = ChunksInstantiator.instance.levelLength;
		for (int i = 0; i < levelInfo.Length; i++)
		{
			levelLength += (levelInfo[i].chunkDistance / worldToPixelsRatio);
		}
	}

	/*
	CORRER CHUNKS AO INICIAR
	*/
	public void InitChunks ()
	{
		chunks = new Chunk[0];
		// Play mode places only entries 0 to 2, so levelInfo needs at least three entries; outside
		// play mode every entry is placed at once.
		chunkIndex = (Application.isPlaying) ? 2 : levelInfo.Length - 1;
		for (int i = 0; i <= chunkIndex; i++)
		{
			_chunk = ChunksInstantiator.instance.Instantiate (levelInfo[i].chunkName);
			if (!_chunk.initialized)
			{
				_chunk.InitChunk(levelInfo[i].coinsNumber, levelInfo[i].bigCoinsNumber);
			}

			// The array grows before SetChunkPosition so the previous slot it reads is already
			// filled.
			System.Array.Resize< Chunk >(ref chunks, i + 1);
			chunks [i] = _chunk;
			SetChunkPosition (_chunk, i);

			_chunk.ShowChunk ();
		}
	}

	/// <summary>
	/// Appends the chunk after chunkIndex into the last slot, which RemoveChunk has just vacated by
	/// shifting.
	/// </summary>
	private void CreateNextChunk ()
	{
		chunkIndex++;
		bool _create = true;

		if (chunkIndex >= levelInfo.Length)
		{
			if (isLooped)
			{
				chunkIndex = 0;
			}
			else
			{
				// A non-looped level has run out of entries, so the vacated last slot is dropped
				// rather than refilled.
				ResizeChunkArray();
				_create = false;
			}
		}

		if (_create)
		{
			_chunk = ChunksInstantiator.instance.Instantiate (levelInfo [chunkIndex].chunkName);
			// After the shift this slot still holds a copy of its neighbour, which is overwritten
			// here.
			chunks [chunks.Length-1] = _chunk;
			SetChunkPosition (_chunk, chunks.Length-1);
	                
			if (!_chunk.initialized)
			{
				_chunk.InitChunk(levelInfo[chunkIndex].coinsNumber, levelInfo[chunkIndex].bigCoinsNumber);
			}

			if (creationEnabled)
			{
				_chunk.ShowChunk ();
			}
			else
			{
				_chunk.DestroyObstacles();
			}
		}
	}

	/// <summary>
	/// Puts a chunk right after its predecessor: previous x, plus its group length, plus its gap
	/// over worldToPixelsRatio; previous x 10, length 20, gap 300, ratio 100 gives 33. Index 0
	/// keeps its position, and y and z become 0.
	/// </summary>
	private void SetChunkPosition (Chunk chunk, int index)
	{
		int _lastIndex = (index - 1);

		if (index > 0)
		{
			float _positionX = chunks[_lastIndex].myTransform.position.x;
			_positionX += (chunks[_lastIndex].GetGroupLength());
			_positionX += (chunks[_lastIndex].info.chunkDistance / worldToPixelsRatio);
			chunk.myTransform.position = rightVector * _positionX;
		}
	}

	//########### UPDATES
	public override void Update ()
	{
		base.Update ();
	}

	public void MoveObjects ()
	{
		if (chunks == null)
		{
			return;
		}

		// Chunks move by this controller's speed, while the finish line below moves by
		// GameController's speed.
		float _moveValue = speed * myDeltaTime;
		// Screen y of the floor measured from the top, matching the GUI sprites' coordinates.
		floorHeight = Screen.height - Camera.main.WorldToScreenPoint(floor.position).y;
		
		for (int i = 0; i < chunks.Length; i++)
		{
			chunks[i].transform.position -= (rightVector * _moveValue);
			chunks[i].UpdateScreenPosition ();
			chunks[i].CheckEndOfScreen();
		}

		levelPassed += _moveValue;
		if (ObjectivesController.instance.inGameGUI != null)
		{
			ObjectivesController.instance.inGameGUI.UpdateEndLevelMission (levelPassed / levelLength);
		}
		levelCompletePercent = levelPassed / levelLength;

		if (finishLineCreated)
		{
			// Finish line sprites are GUI sprites, so the world-space distance is converted to
			// pixels.
			finishLine[0].x -= GameController.instance.speed * Time.deltaTime * GUIHelpers.instance.worldToPixelsRatio;
			finishLine[1].x -= GameController.instance.speed * Time.deltaTime * GUIHelpers.instance.worldToPixelsRatio;
			finishLine[0].y = floorHeight - finishLine[0].heightTotal + (37f + finishLineOffset) * GUIHelpers.instance.innerScale;
			finishLine[1].y = floorHeight - finishLine[1].heightTotal + (37f + finishLineOffset) * GUIHelpers.instance.innerScale;

			if (CheckFinishLineCrossed() && !finishLineCrossed)
			{
				finishLineCrossed = true;
				GameController.instance.StartWinGame();
			}
		}
	}

	private bool CheckFinishLineCrossed ()
	{
		return (finishLine[0].x <= 0f);
	}

	/// <summary>
	/// The argument is not read: the front entry is always the one dropped, and every later chunk
	/// moves down one slot.
	/// </summary>
	public void RemoveChunk (Chunk chunk)
	{
		for (int i = 1; i < chunks.Length; i++)
		{
			chunks[i-1] = chunks[i];
		}

		CreateNextChunk ();

		if (GameController.instance.usingAnjinho)
		{
			CascaoAnjinhoAnimation.instance.EndAnimation();
		}
	}

	private void ResizeChunkArray ()
	{
		// Once the last chunk is gone the fences are hidden and the finish line starts moving in
		// MoveObjects.
		System.Array.Resize< Chunk >(ref chunks, chunks.Length - 1);
		if (chunks.Length == 0)
		{
			BackgroundController.instance.HideFences();
			ShowFinishLine();
		}
	}

	public void DestroyAndDisableCreation ()
	{
		creationEnabled = false;
		if (chunks != null)
		{
			for (int i = 0; i < chunks.Length; i++)
			{
				if (chunks[i] != null)
				{
					chunks[i].DestroyObstacles();
				}
			}
		}
	}

	public void ActivateAnjinho ()
	{
		Debug.Log("BUG DO ANJINHO COM VENTILADOR NO CANTO DA TELA. EH AQUI?");
		if (chunks.Length > 1)
		{
			// Only the second chunk is cleared; the front one keeps its obstacles.
			chunks[1].DestroyObstacles();
		}
	}

	public void DestroyAllChunks ()
	{
		for (int i = 0; i < chunks.Length; i++)
		{
			// createNext false keeps DestroyChunk from calling RemoveChunk while this loop empties
			// the array.
			ChunksInstantiator.instance.DestroyChunk (chunks[i], false);
			chunks[i] = null;
		}
		// A null array makes MoveObjects return at once.
		chunks = null;
		ChunksInstantiator.instance.DestroyBuffer ();
		
		if (finishLine != null)
		{
			for (int i = 0; i < finishLine.Length; i++)
			{
				GUIManager.instance.RemoveSprite(finishLine[i]);
				finishLine[i] = null;
			}

			finishLine = null;
		}
	}

	/// <summary>
	/// Builds the ground marking and the flag, stops power-ups and switches off the in-game input
	/// group.
	/// </summary>
	public void CreateFinishLine ()
	{
		finishLine = new GUISprite[2];
		floorHeight = Screen.height - Camera.main.WorldToScreenPoint(floor.position).y;
		finishLine[0] = GUIManager.instance.AddSprite (GUISheetsEnum.CENARIO_LAYER4, "chegada_campo", new GUIValues(0f, Screen.width + (30 * GUIHelpers.instance.innerScale), 0, 0));
		finishLine[0].scale = GUIHelpers.instance.innerScale;
		finishLine[0].drawLayer = 5;
		finishLine[0].y = floorHeight - finishLine[0].heightTotal;
		finishLine[1] = GUIManager.instance.AddSprite (GUISheetsEnum.INGAMEINTERFACE_LAYER1, "bandeira_chegada", new GUIValues(0f, Screen.width, 0, 0));
		finishLine[1].scale = GUIHelpers.instance.innerScale;
		finishLine[1].y = floorHeight - finishLine[1].heightTotal;

		PowerUpsController.instance.StopAllPowerUps();
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.INGAMEINPUT, false);
	}

	/// <summary>
	/// The flag makes MoveObjects start moving the finish line; an existing line from an earlier
	/// CreateFinishLine call is reused.
	/// </summary>
	private void ShowFinishLine ()
	{
		finishLineCreated = true;
		if (finishLine == null)
		{
			CreateFinishLine();
		}
	}
}
