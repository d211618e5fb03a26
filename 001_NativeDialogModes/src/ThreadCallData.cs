/*
 * Wraps one action for MainThread. Dispose clears the action and raises OnDisposed, which
 * MainThread uses to remove the entry from its lists.
 */
using System;

public class ThreadCallData
{
	#region Delegates and Events
	
	public delegate void ThreadDataCallback( ThreadCallData sender );
	public event ThreadDataCallback OnDisposed = delegate {};
	
	#endregion

	public ThreadCallData( System.Action pMethod )
	{
		this.method = pMethod;
	}
	
	#region Properties
	
	public System.Action method
	{
		get;
		private set;
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Marks the call as canceled in MainThread before clearing its action.
	/// </summary>
	public void Cancel()
	{
		MainThread.Cancel(this);
		Dispose();
	}
	
	public void Dispose()
	{
		this.method = null;
		OnDisposed(this);
	}
	
	#endregion
	
	#region Overrides
	
	public override string ToString()
	{
		return string.Format( "[ThreadCallData](method=\"{0}\")", this.method.Method.Name );
	}
	
	#endregion
}
