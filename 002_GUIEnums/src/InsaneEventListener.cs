/// <summary>
/// Pairs a listening object with the callback to invoke when a matching event is dispatched.
/// </summary>
internal class InsaneEventListener
{
	public InsaneMonoBehaviour listener;
	public InsaneCallbacks.EventCallback callback;
	
	public InsaneEventListener(InsaneMonoBehaviour pListener, InsaneCallbacks.EventCallback pCallback)
	{
		listener = pListener;
		callback = pCallback;
	}
}
