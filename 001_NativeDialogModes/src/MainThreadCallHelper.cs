/*
 * Unity component that runs MainThread's queued actions each frame, survives scene loads, and
 * stops processing the queue while the app is paused.
 */
using UnityEngine;

public class MainThreadCallHelper : MonoBehaviour
{
	#region Delegates and Events

	public delegate void PauseChange( bool pause );
	public event PauseChange OnPauseChanged = delegate {};

	public delegate void EmptyDelegate();
	public event EmptyDelegate OnUpdate = delegate {};

	#endregion

	private bool runUpdate = true;
	
	#region MonoBehaviour
	
	private void OnApplicationPause( bool paused )
	{
		runUpdate = !paused;
		OnPauseChanged( paused );
	}
	
	private void Awake()
	{
		DontDestroyOnLoad( this );
		DontDestroyOnLoad( gameObject );
	}
	
	private void Update()
	{
		if (runUpdate)
		{
			// Count is read once, so actions queued while this loop runs wait for the next frame.
			int count = MainThread.immediateActions.Count;
			if ( count > 0 )
			{
				for (int i = 0; i < count; i++)
				{
					MainThread.Invoke( MainThread.immediateActions[i] );
				}
				
				MainThread.ClearInvokedMethods();
			}
		}
		
		OnUpdate();
	}
	
	#endregion
}
