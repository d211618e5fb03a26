/*
 * Object pool for prefabs. Awake copies the inspector list into a static array, CreateBuffer
 * prebuilds bufferStartSize disabled copies of each prefab under this object's transform, and the
 * static Instantiate and RecicleObject then move copies between each pool's inactive and active
 * arrays instead of creating and destroying them. Pools are keyed by prefab name, and callers pick
 * one with an EnumPrefabs value whose ToString must equal that name. Call order is Awake, then
 * CreateBuffer, then Instantiate and RecicleObject; the two instance methods edit the serialized
 * list, not the running pools.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InsaneBufferedInstantiator : InsaneMonoBehaviour
{
	//Serializable Object =========================================
	[HideInInspector]
	public InsaneBufferedObject[] _objectList;
	
	//Unity's Object ==============================================
	static InsaneBufferedObject[] objectList;
	
	/// <summary>
	/// Parent for every idle copy; recycled copies are put back under it.
	/// </summary>
	static Transform myStaticTransform;
	/// <summary>
	/// Built by CreateBuffer and null before it, so Instantiate and RecicleObject need CreateBuffer
	/// to have run.
	/// </summary>
	static Dictionary<string, InsaneBufferItem> buffer;

	public override void Awake()
	{
		objectList = _objectList;
		
		// Disabling stops this component's per-frame Unity callbacks, and DontDestroyOnLoad keeps
		// the pooled children across scene loads.
		this.enabled = false;
		myStaticTransform = transform;
		DontDestroyOnLoad(this);
	}

	public static void CreateBuffer()
	{
		buffer = new Dictionary<string, InsaneBufferItem>();
		
		InsaneBufferItem bufferItem;
		GameObject[] tempArray;
		InsaneBufferedObject obj;
		
		for (int i = 0; i < objectList.Length; i++)
		{
			obj = objectList[i];

			// Example: bufferStartSize 5 yields five disabled copies and an empty active array.
			bufferItem = new InsaneBufferItem(obj.bufferStartSize);
			tempArray = bufferItem.inactiveObjects;
			
			for (int i2 = 0; i2 < tempArray.Length; i2++)
			{
				tempArray[i2] = Instantiate(obj.prefab, Vector3.zero, Quaternion.identity) as GameObject;
				tempArray[i2].SetActive(false);
				tempArray[i2].transform.parent = myStaticTransform;
			}
			
			// Dictionary.Add throws if two entries share a prefab name.
			buffer.Add(obj.prefab.name, bufferItem);
		}
	}
	
	public static UnityEngine.Object Instantiate(EnumPrefabs pPrefab, Type pType)
	{
		return Instantiate(pPrefab, Vector3.zero, Quaternion.identity, pType);
	}

	/// <summary>
	/// Takes the first inactive copy, rebuilds the inactive array without it and the active array
	/// with it appended, then detaches, activates and places it. Each call copies both arrays, so
	/// cost grows with pool size. Returns the pType component of the copy, which is null if the
	/// prefab lacks one.
	/// </summary>
	public static UnityEngine.Object Instantiate(EnumPrefabs pPrefab, Vector3 pPosition, Quaternion pRotation, Type pType)
	{
		InsaneBufferItem bufferItem;
		buffer.TryGetValue(pPrefab.ToString(), out bufferItem);
		
		if (bufferItem == null)
		{
			Debug.LogWarning("Instantiate :: No Object Found!!! :: " + pPrefab.ToString());
			return null;			
		}
		
		//Expandindo caso precise
		if (bufferItem.inactiveObjects.Length == 0)
		{
			ExpandBuffer(bufferItem, pPrefab);
		}
		
		// Example: inactive [A, B, C] and active [D] become inactive [B, C] and active [D, A], and
		// A is returned.
		GameObject objectTaken = bufferItem.inactiveObjects[0];
		
		//guardando na variavel temporaria o restante do array inativo com 1 item a menos
		int i;
		GameObject[] newtemporaryArray = new GameObject[bufferItem.inactiveObjects.Length - 1];
		int lengthInactive = newtemporaryArray.Length;
		for (i = 0; i < lengthInactive; i++)
		{
			newtemporaryArray[i] = bufferItem.inactiveObjects[i + 1];
		}
		
        //setando o novo array para o buffer
		bufferItem.inactiveObjects = newtemporaryArray;
		
		//guardando na variavel temporaria o array Ativo com mais 1 item
		newtemporaryArray = new GameObject[bufferItem.activeObjects.Length + 1];
		int lengthActive = bufferItem.activeObjects.Length;
		for (i = 0; i < lengthActive; i++)
		{
			newtemporaryArray[i] = bufferItem.activeObjects[i];
		}
		newtemporaryArray[newtemporaryArray.Length - 1] = objectTaken; //setanto o gameObject que veio do array inativo no 'buffer'
		
		//setando o novo array para o buffer     
		bufferItem.activeObjects = newtemporaryArray;

		// Detached from the pool parent so the copy sits at scene root while in use.
		objectTaken.transform.parent = null;
		objectTaken.SetActive(true);
		objectTaken.transform.position = pPosition;
		objectTaken.transform.rotation = pRotation;
		
		return objectTaken.GetComponent(pType);
	}
	
	/// <summary>
	/// Finds the copy by reference among the active objects. On a match it is reparented under the
	/// pool, disabled, removed from active and put at the front of inactive, so the next
	/// Instantiate hands back this same copy. A copy not found only logs a warning.
	/// </summary>
	public static void RecicleObject(EnumPrefabs pPrefab, GameObject pInstance)
	{
		InsaneBufferItem bufferItem;
		buffer.TryGetValue(pPrefab.ToString(), out bufferItem);
		
		GameObject tGameObject;
		int i;
		int lengthActive = bufferItem.activeObjects.Length;
		int lengthInactive = bufferItem.inactiveObjects.Length;
		for (i = 0; i < lengthActive; i++)
		{ 
			tGameObject = bufferItem.activeObjects[i];
			if (tGameObject == pInstance)
			{
				tGameObject.transform.parent = myStaticTransform;
				tGameObject.SetActive(false);
				
				int j = 0;
				GameObject[] newtemporaryArrayActive = new GameObject[bufferItem.activeObjects.Length - 1];
				for (int l = 0; l < lengthActive; l++)
				{
					if (i != l)
					{
						newtemporaryArrayActive[j] = bufferItem.activeObjects[l];
						j++;
					}
				}
				
				bufferItem.activeObjects = newtemporaryArrayActive;
				
				newtemporaryArrayActive = new GameObject[bufferItem.inactiveObjects.Length + 1];

				newtemporaryArrayActive[0] = pInstance;
				for (int k = 0; k < lengthInactive; k++)
				{
					newtemporaryArrayActive[k + 1] = bufferItem.inactiveObjects[k];
				}
				
				bufferItem.inactiveObjects = newtemporaryArrayActive;
				
				return;
			}
		}
		
		Debug.LogWarning("RecicleObject :: No Object Found!!! :: " + pPrefab.ToString() + " :: " + pInstance);
	}
	
	/// <summary>
	/// Looks the prefab up by name in objectList. Only called when the inactive array is empty, so
	/// replacing that array loses nothing; the active array is untouched.
	/// </summary>
	private static void ExpandBuffer(InsaneBufferItem pBufferItem, EnumPrefabs pPrefab)
	{
		GameObject[] temporaryArray;
		InsaneBufferedObject bufferedObject = null;
		int i;
		bool found = false;
		int lengthObjectList = objectList.Length;
		for (i = 0; i < lengthObjectList; i++)
		{
			bufferedObject = objectList[i];
			if (bufferedObject.prefab.name == pPrefab.ToString())
			{
				found = true;
				break;
			}
		}
		
		if (found)
		{
			// Replaces the empty inactive list with bufferStep new objects, placed under the
			// pool parent.
			temporaryArray = new GameObject[bufferedObject.bufferStep];
			int lengthTemporaryArray = temporaryArray.Length;
			for (i = 0; i < lengthTemporaryArray; i++)
			{
				temporaryArray[i] = Instantiate(bufferedObject.prefab, Vector3.zero, Quaternion.identity) as GameObject;
				temporaryArray[i].SetActive(false);
				temporaryArray[i].transform.parent = myStaticTransform;
			}

			pBufferItem.inactiveObjects = temporaryArray;
		}
		else
		{
			Debug.LogWarning("ExpandBuffer :: Nao achou o item no buffer!!!!");
		}
	}

	/// <summary>
	/// Inserts an empty slot into the serialized list; an index past the end is clamped so it
	/// appends. Example: length 2 with index 0 gives [null, old0, old1]; index 5 becomes 2 and
	/// gives [old0, old1, null]. The static objectList keeps the array taken in Awake, so edits
	/// reach the pools only after a later Awake.
	/// </summary>
	public void AddSpaceOnObjectListAt(int pIndex)
	{
		if (_objectList == null)
			_objectList = new InsaneBufferedObject[0];
		
		if (pIndex < 0) 
		{
			Debug.LogWarning(" -- Wrong index value!! " + pIndex);
			return;
		}
		
		if (pIndex >= _objectList.Length) 
		{
			pIndex = _objectList.Length;
		}
		
		InsaneBufferedObject[] tempArray = _objectList;
		
		InsaneBufferedObject[] newArray = new InsaneBufferedObject[_objectList.Length + 1];
		
		for (int i = 0, j = newArray.Length; i < j; i++)
		{
			if (i < pIndex)
			{
				newArray[i] = tempArray[i];
			}
			else if (i > pIndex)
			{
				newArray[i] = tempArray[i - 1];
			}
		}
		
		_objectList = newArray;
	}
	
	/// <summary>
	/// Example: [a, b, c] with index 1 becomes [a, c]; an out-of-range index only logs a warning.
	/// </summary>
	public void RemoveFromObjectListAt(int pIndex)
	{
		if (_objectList == null || _objectList.Length == 0)
		{
			Debug.LogWarning("No items to remove");
			return;
		}
		
		if (pIndex >= _objectList.Length || pIndex < 0)
		{
			Debug.LogWarning(" -- Wrong index value!! Max value = " + (_objectList.Length-1));
			return;
		}
		
		InsaneBufferedObject[] tempArray = _objectList;
		
		InsaneBufferedObject[] newArray = new InsaneBufferedObject[_objectList.Length - 1];
		
		for (int i = 0, j = newArray.Length; i < j; i++)
		{
			if (i < pIndex)
			{
				newArray[i] = tempArray[i];
			}
			else if (i >= pIndex)
			{
				newArray[i] = tempArray[i + 1];
			}
		}
		
		_objectList = newArray;
	}
}

/// <summary>
/// One inspector entry: bufferStartSize copies are made up front and bufferStep more each time the
/// pool runs dry.
/// </summary>
[System.Serializable]
public class InsaneBufferedObject
{
	public GameObject prefab;
	public int bufferStep;
	public int bufferStartSize;
}

/// <summary>
/// Runtime pool for one prefab. The constructor only sizes inactiveObjects; CreateBuffer fills it.
/// </summary>
class InsaneBufferItem
{
	public GameObject[] activeObjects;
	public GameObject[] inactiveObjects;
	
	public InsaneBufferItem(int pSize)
	{
		activeObjects = new GameObject[0];
		inactiveObjects = new GameObject[pSize];
	}
}
