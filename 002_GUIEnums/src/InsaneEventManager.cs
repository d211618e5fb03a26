/*
 * Keeps a static map from event type string to its registered entries, letting objects subscribe
 * callbacks, dispatch events and unsubscribe. Dispatch sets the event's target to the dispatcher
 * and calls each callback whose listener is non-null and active. Null or inactive listeners are
 * unsubscribed in the same pass. Removal builds a new list instead of deleting in place, so a list
 * already being iterated stays intact.
 */
using System;
using System.Collections.Generic;

public class InsaneEventManager
{
    static Dictionary<string, InsaneEventItem> listeners = new Dictionary<string, InsaneEventItem>();
	
	static public void AddEventListenerTo(string pEventType, InsaneMonoBehaviour pListener, InsaneCallbacks.EventCallback pCallback)
	{
	   	InsaneEventItem item;
		
		// For an unknown type item stays null, so a new entry list is created.
		listeners.TryGetValue(pEventType, out item);
		
		if (item == null)
		{
			item = new InsaneEventItem();
		}
		else
		{
			// A listener is stored once per callback; a repeat registration returns here
			// unchanged.
			for (int i=0, lenght=item.listeners.Count;i<lenght;i++)
			{
				InsaneEventListener currentListener = item.listeners[i];
				if (currentListener.listener == pListener && currentListener.callback == pCallback)
				{
    			    return;
    			}
			}
		}
		
        InsaneEventListener n = new InsaneEventListener(pListener, pCallback);
        
        item.Add(n);

        // Needed for a new item; for an existing one it stores the same reference again.
        listeners[pEventType] = item;
    }
    
    static public void DispatchEvent(InsaneEvent pEvent, InsaneMonoBehaviour pDispatcher)
    {
        InsaneEventItem listenerList;

        listeners.TryGetValue(pEvent.type, out listenerList);
        
		if (listenerList == null) return;

        // The list and count are captured once, so removals during the loop don't skip entries,
        // and entries added by callbacks aren't reached this pass.
        List<InsaneEventListener> currentListeners = listenerList.listeners;
        int count = currentListeners.Count;
		
		InsaneEventListener currentListener;
		
		InsaneMonoBehaviour listener;
		InsaneCallbacks.EventCallback callback;
		
		pEvent.target = pDispatcher;
        for (int i = 0; i < count; i++) 
        {        	
        	currentListener = currentListeners[i];
        	listener = currentListener.listener;
        	callback = currentListener.callback;
        	
        	if (listener != null && listener.isActive)
        	{
				callback(pEvent);
        	}
        	else
        	{
        		RemoveEventListenerTo(pEvent.type, listener, callback);
        	}
        }
    }
    
    static public void RemoveEventListenerTo(string pEventType, InsaneMonoBehaviour pListener, InsaneCallbacks.EventCallback pCallback)
    {    	
        InsaneEventItem listenerList;
        
		listeners.TryGetValue(pEventType, out listenerList);
        
		if (listenerList == null) return;

		InsaneEventListener currentListener;
        // A filtered copy replaces the old list, leaving any list captured by DispatchEvent
        // untouched.
        List<InsaneEventListener> newList = new List<InsaneEventListener>();
		
		for (int i=0, lenght=listenerList.listeners.Count;i<lenght;i++)
		{
			currentListener = listenerList.listeners[i];
    		if (currentListener.listener == pListener && currentListener.callback == pCallback)
    		{
    			continue;
    		}
    		newList.Add(currentListener);
		}
        listenerList.listeners = newList;
    }
    
    static public void RemoveListenersFor(InsaneMonoBehaviour pListener)
    {
        // Copies the values first, then replaces each type's list with one omitting every entry
        // for pListener; emptied types stay in the map.
        InsaneEventItem[] listenerItems	= new InsaneEventItem[listeners.Values.Count];
        
        listeners.Values.CopyTo(listenerItems, 0);
        
		InsaneEventItem listenerItem;
		InsaneEventListener listener;
		
		for (int i=0, len = listenerItems.Length; i<len; i++) 
        {
            listenerItem	= listenerItems[i];

            List<InsaneEventListener> newListenerList = new List<InsaneEventListener>();
            for (int count = listenerItem.listeners.Count, l = 0; l < count; l++) 
            {
                listener = listenerItem.listeners[l];
                if (listener.listener != pListener) newListenerList.Add(listener);
            }
            
            listenerItem.listeners	= newListenerList;
        }
    }
}
