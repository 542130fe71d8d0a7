/*
 * Keeps one combined delegate per event type string and invokes it when an event is dispatched. If
 * the event's propagate flag is set, the same event object moves to the parent transform's
 * dispatcher, and repeats while each parent has one. All listeners are dropped on application quit
 * and on level load.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventDispatcher : MonoBehaviour
{
    private Hashtable listeners = new Hashtable();

    public delegate void EventDelegate<T>(T e) where T : CustomEvent;

    private void OnApplicationQuit()
    {
        removeAllEventListeners();
    }

    private void OnLevelWasLoaded()
    {
        removeAllEventListeners();
    }

    public void addEventListener<T>(String eventType, EventDelegate<T> del) where T : CustomEvent
    {
        // Adding the same delegate twice combines it twice, so it then runs once per add.
        Delegate d = (Delegate)listeners[eventType];

        if (d != null)
        {
            d = Delegate.Combine(d, del);
        }
        else
        {
            d = del;
        }

        listeners[eventType] = d;
    }

    public void removeEventListener<T>(String eventType, EventDelegate<T> del) where T : CustomEvent
    {
        Delegate d = (Delegate)listeners[eventType];

        if (d != null)
        {
            // Delegate.Remove returns null after the last handler goes, and dispatch treats a null
            // entry as no listeners.
            listeners[eventType] = Delegate.Remove(d, del);
        }
    }

    public void removeAllEventListeners()
    {
        listeners.Clear();
    }

	protected void dispatchEvent(CustomEvent evt)
    {
        // dispatcher keeps the origin, while propagateEvent overwrites target at each hop up the
        // hierarchy.
        evt.dispatcher = this;
        propagateEvent(evt);
    }

    public void propagateEvent(CustomEvent evt)
    {
        evt.target = this;
        _propagateEvent(evt);
    }

    private void _propagateEvent(CustomEvent evt)
    {
        String eventType = evt.type;
        Delegate d = (Delegate)listeners[eventType];

        if (d != null)
        {
            d.DynamicInvoke(new object[] { evt });
        }

        if (evt.propagate)
        {
            passEventToParent(evt);
        }
    }

    private void passEventToParent(CustomEvent evt)
    {
        EventDispatcher parentEventDispatcher = this.gameObject.transform.parent != null ? this.gameObject.transform.parent.gameObject.GetComponent<EventDispatcher>() : null;
        if (parentEventDispatcher != null)
        {
            parentEventDispatcher.propagateEvent(evt);
        }
    }
}
