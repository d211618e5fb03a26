// Stand-in for the local notifications plug-in (ELANManager): it keeps the notifications it is given
// in ELANManager.scheduled (by id) and prints one line for each send and cancel; nothing is shown.
using System.Collections.Generic;
using UnityEngine;

public static class ELANManager
{
	static int lastId;

	// id -> "title: message (in N s)" for every notification sent and not cancelled.
	public static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

	public static int SendNotification(string title, string message, long delaySeconds)
	{
		lastId++;
		scheduled[lastId] = title + ": " + message + " (in " + delaySeconds + " s)";
		Debug.Log("Local notification " + lastId + " scheduled: " + scheduled[lastId]);
		return lastId;
	}

	public static void CancelLocalNotification(int id)
	{
		scheduled.Remove(id);
		Debug.Log("Local notification " + id + " cancelled");
	}
}
