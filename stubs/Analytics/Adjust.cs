// Stand-in for the Adjust analytics SDK (the analytics service is not available here): logs each event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Adjust : MonoBehaviour
{
	public static string appToken;

	public static void trackEvent(string eventToken, Dictionary<string, string> parameters)
	{
		Debug.Log("Adjust event " + eventToken + " app " + appToken
			+ (parameters == null ? string.Empty : " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value))));
	}
}
