/*
 * Keeps a pool with one inactive Chunk per chunk name, loaded from Resources under Chunks/ and
 * parented to a shared Chunks object. ChunksController takes chunks with Instantiate and returns
 * them with DestroyChunk. StartBuffer also sums the chunks' group lengths into levelLength, which
 * ChunksController adds its gaps to. Each name maps to a single object, so a name listed twice in
 * a level refers to the same Chunk.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunksInstantiator : InsaneMonoBehaviour 
{
	public static ChunksInstantiator instance;
	/// <summary>
	/// Static, so Awake creates it only when none exists; after DestroyBuffer, Unity's null
	/// comparison on the destroyed object lets the next Awake create a new one.
	/// </summary>
	public static GameObject chunksGameObject;
	public static Dictionary<string, Chunk> buffer;

	private Chunk _chunk;
	public float levelLength;

	#region methods
	public override void Awake ()
	{
		base.Awake ();

		if (chunksGameObject == null)
		{
			chunksGameObject = new GameObject ("Chunks");
			levelLength = 0;
		}
		if (instance != this)
		{
			instance = this;
		}
	}

	public void StartBuffer (ChunkInfo[] chunksInfo)
	{
		// The total starts at 65 before any group lengths are added.
		levelLength = 65;

		buffer = new Dictionary<string, Chunk> ();
		for (int i = 0; i < chunksInfo.Length; i++)
		{
			Object newBullet = Resources.Load ("Chunks/" + chunksInfo[i].chunkName);
			_chunk = (Instantiate (newBullet, Vector3.right * 30, Quaternion.identity) as GameObject).GetComponent<Chunk> ();
			_chunk.diff = chunksInfo[i].chunkDistance;
			
			if (!_chunk.initialized)
			{
				_chunk.InitChunk (chunksInfo[i].coinsNumber, chunksInfo[i].bigCoinsNumber);
			}
			_chunk.myGameObject.SetActive (false);
			_chunk.info = chunksInfo[i];
			_chunk.transform.parent = chunksGameObject.transform;
			levelLength += _chunk.GetGroupLength ();
			// Dictionary.Add throws on a repeated key, so each chunk name may appear only once in
			// chunksInfo.
			buffer.Add (chunksInfo[i].chunkName, _chunk);
		}
	}

	/// <summary>
	/// Hands out the pooled object itself after activating it; no copy is made.
	/// </summary>
	public Chunk Instantiate (string chunkName)
	{
		buffer.TryGetValue (chunkName, out _chunk);
		_chunk.myGameObject.SetActive (true);

		return _chunk;
	}
	
	public void DestroyChunk (Chunk chunk, bool createNext)
	{
		// Parks the chunk far to the right and deactivates it so it can be handed out again;
		// createNext then lets ChunksController append the next chunk.
		chunk.transform.position = new Vector3 (1000, 0, 0);
		chunk.DestroyObstacles ();
		chunk.myGameObject.SetActive (false);
		
		if (createNext)
		{
			ChunksController.instance.RemoveChunk (chunk);
		}
	}

	public void DestroyBuffer ()
	{
		// Destroying the parent last also destroys any children this search skips, such as
		// inactive pooled chunks.
		Transform[] children = chunksGameObject.GetComponentsInChildren<Transform> ();
		for (int i = 0; i < children.Length; i++)
		{
			Destroy (children[i].gameObject);
		}

		Destroy (chunksGameObject);
	}

	/// <summary>
	/// Same as StartBuffer, except the chunks keep the prefab position and levelLength keeps adding
	/// onto its current value.
	/// </summary>
	public void StartEditorBuffer (ChunkInfo[] chunksInfo)
	{
		buffer = new Dictionary<string, Chunk> ();
		for (int i = 0; i < chunksInfo.Length; i++)
		{
			Object newBullet = Resources.Load ("Chunks/" + chunksInfo[i].chunkName);
			_chunk = (Instantiate (newBullet) as GameObject).GetComponent<Chunk> ();
			_chunk.diff = chunksInfo[i].chunkDistance;
			
			if (!_chunk.initialized)
			{
				_chunk.InitChunk (chunksInfo[i].coinsNumber, chunksInfo[i].bigCoinsNumber);
			}
			_chunk.myGameObject.SetActive (false);
			_chunk.info = chunksInfo[i];
			_chunk.transform.parent = chunksGameObject.transform;
			levelLength += _chunk.GetGroupLength ();
			buffer.Add (chunksInfo[i].chunkName, _chunk);
		}
	}

	#endregion
}
