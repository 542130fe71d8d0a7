/*
 * Holds an event's type key and argument table, plus the dispatcher that raised it and the one
 * currently handling it.
 */
using System;
using System.Collections;

public class CustomEvent
{
    private String _type;
    private Hashtable _arguments = new Hashtable ();
    /// <summary>
    /// Defaults to false, so an event stops at the first dispatcher unless a caller sets this.
    /// </summary>
    public bool propagate = false;
	public EventDispatcher target;
    public EventDispatcher dispatcher;
    public CustomEvent(String eventType = "")
    {
        _type = eventType;
    }

    public String type
    {
        get { return _type; }
        set { _type = value; }
    }

    public Hashtable arguments
    {
        get { return _arguments; }
        set { _arguments = value; }
    }
}
