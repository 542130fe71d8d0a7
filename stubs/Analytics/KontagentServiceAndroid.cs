// Stand-in for the Kontagent analytics service (not available here): logs each event.
using UnityEngine;

public class KontagentServiceAndroid
{
	public static void Initilize()
	{
		Debug.Log("Kontagent initialised");
	}

	public static void SendEvent(string n, string level, string v, string st1, string st2, string st3)
	{
		Debug.Log(string.Join(" ", "Kontagent event", n, "level", level, "value", v, st1, st2, st3));
	}

	public static void SendEventWithData(string n, string level, string v, string st1, string st2, string st3, string data)
	{
		Debug.Log(string.Join(" ", "Kontagent event", n, "level", level, "value", v, st1, st2, st3, data));
	}
}
