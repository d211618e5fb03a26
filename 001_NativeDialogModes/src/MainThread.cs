/*
 * Queues actions to run on Unity's main thread. Call adds an action to immediateActions, which the
 * MainThreadCallHelper component drains each frame through Invoke and then ClearInvokedMethods.
 * Delayed calls start a coroutine on the helper and enter the queue only when the delay ends.
 * Cancel marks an entry, and the skip happens when it would run. Initialize must be called first,
 * since it creates the lists and the helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MainThread
{
	#region Variables
	
	public static MainThreadCallHelper helper = null;
	private static bool initialized;

	private static GameObject mainThreadHelper;
	private static List<ThreadCallData> createdActions;
	/// <summary>
	/// Public because the helper reads it each frame. All the lists are changed under the lock on
	/// this one.
	/// </summary>
	public static List<ThreadCallData> immediateActions;
	private static List<ThreadCallData> canceledActions;
	private static List<ThreadCallData> toRemoveActions;
	#endregion
	
	#region Public Interface
	
	public static void Initialize ()
	{
		if (!initialized)
		{
			mainThreadHelper = new GameObject ("_MainThreadCallHelper");
			helper = mainThreadHelper.AddComponent<MainThreadCallHelper> ();
			immediateActions = new List<ThreadCallData> ();
			createdActions = new List<ThreadCallData> ();
			canceledActions = new List<ThreadCallData> ();
			toRemoveActions = new List<ThreadCallData> ();
			initialized = true;
		}
	}

	public static ThreadCallData Call(System.Action pMethod)
	{
		return Call( new ThreadCallData( pMethod ) );
	}

	/// <summary>
	/// createdActions tracks every pending call so that Cancel can recognize it.
	/// </summary>
	public static ThreadCallData Call(ThreadCallData pData)
	{
		lock (immediateActions)
		{
			createdActions.Add( pData );
			immediateActions.Add( pData );
			return pData;
		}
	}

	public static ThreadCallData Call(System.Action pMethod, float pDelay)
	{
		return Call( new ThreadCallData( pMethod ), pDelay );
	}

	public static ThreadCallData Call(ThreadCallData pData, float pDelay)
	{
		lock (immediateActions)
		{
			createdActions.Add( pData );
		}
		// Starting the coroutine is itself queued, so StartCoroutine runs on the main thread even
		// when this is called from another thread.
		Call( () => helper.StartCoroutine( DelayedCall( pDelay , pData) ) );
		return pData;
	}
	
	private static IEnumerator DelayedCall(float pDelay, ThreadCallData data)
	{
		yield return new WaitForSeconds(pDelay);
		lock (immediateActions)
		{
			if (!canceledActions.Contains(data))
			{
				immediateActions.Add(data);
			}
			else
			{
				canceledActions.Remove(data);
				data.OnDisposed += delegate(ThreadCallData sender) {
					toRemoveActions.Add(sender);
				};
				data.Dispose();
			}
		}
	}

	/// <summary>
	/// Only marks the call, and DelayedCall or Invoke drops it later.
	/// </summary>
	public static void Cancel(ThreadCallData data)
	{
		if (createdActions.Contains(data))
		{
			canceledActions.Add(data);
		}
		else
		{
			Debug.LogWarning(string.Format("The specified ThreadCallData is not in the execution list: {0}", data.ToString()));
		}
	}
	
	/// <summary>
	/// Runs the action unless it was canceled, then disposes it. The OnDisposed handler puts it on
	/// toRemoveActions, so ClearInvokedMethods removes it from both lists.
	/// </summary>
	public static void Invoke(ThreadCallData data)
	{
		lock (immediateActions)
		{
			if (data != null)
			{
				if (data.method != null)
				{
					if (!canceledActions.Contains(data))
					{
						data.method();
					}
					else
					{
						canceledActions.Remove(data);
					}
				}
				data.OnDisposed += delegate(ThreadCallData sender) {
					toRemoveActions.Add(sender);
				};
				data.Dispose();
			}
			else
			{
				toRemoveActions.Add(data);
			}
		}
	}
	
	public static void ClearInvokedMethods()
	{		
		lock (immediateActions)
		{
			for (int i = 0; i < toRemoveActions.Count; i++)
			{
				if (immediateActions.Contains(toRemoveActions[i]))
				{
					immediateActions.Remove(toRemoveActions[i]);
				}
				if (createdActions.Contains(toRemoveActions[i]))
				{
					createdActions.Remove(toRemoveActions[i]);
				}
			}
			toRemoveActions.Clear();
		}
	}
	#endregion
}
