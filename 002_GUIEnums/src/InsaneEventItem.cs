/*
 * Holds the list of listener entries registered under one event type in the event manager.
 */
using System.Collections.Generic;

internal class InsaneEventItem
{
	public List<InsaneEventListener> listeners;
	
	public InsaneEventItem()
	{
		listeners = new List<InsaneEventListener>();
	}

	public void Add(object pItem)
	{
		listeners.Add(pItem as InsaneEventListener);
	}
}
