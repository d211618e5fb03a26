/*
 * Schedules local notifications through ELANManager and stores each returned id in
 * PlayerPrefsManager under "Notification_" plus the caller's key. The caller can then cancel or
 * replace the notification by that key.
 */
using System;
using UnityEngine;

public class NotificationManager
{
	public static void RegisterNotification(string pId, string pText, DateTime pFireDate)
	{
		int id;
		// The delay is the whole seconds from now to pFireDate. The cast drops the fraction, and a
		// date in the past gives a negative value.
		id = ELANManager.SendNotification("Cascao", pText, (long)(pFireDate - DateTime.Now).TotalSeconds);
		
		Debug.Log("RegisterNotification :: _id = " + id + " :: Fire in " + ((pFireDate - DateTime.Now).TotalSeconds) + " seconds");
		
		PlayerPrefsManager.instance.SetString(string.Format("Notification_{0}", pId), id.ToString());
	}

	public static void RegisterOrUpdateNotification(string pId, string pText, DateTime pFireDate)
	{
		// Cancelling first keeps at most one stored notification per key.
		CancelNotificationsById(pId);
		RegisterNotification(pId, pText, pFireDate);
	}

	public static void CancelNotificationsById(string pId)
	{
		string _sid;
		_sid = PlayerPrefsManager.instance.GetString(string.Format("Notification_{0}", pId), string.Empty);

		Debug.Log("CancelNotificationsById :: _sid = " + _sid);
		
		if(!string.IsNullOrEmpty(_sid))
		{
			int _id = int.Parse(_sid);
			ELANManager.CancelLocalNotification(_id);
			PlayerPrefsManager.instance.DeleteKey(string.Format("Notification_{0}", pId));
		}
	}
}
