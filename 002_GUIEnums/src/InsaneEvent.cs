/// <summary>
/// Carries an event type string and, once dispatched, the object that dispatched it.
/// </summary>
public class InsaneEvent
{
	public InsaneMonoBehaviour target;
	public string type;
	
	public InsaneEvent(string pType)
	{
		type = pType;
	}
}
