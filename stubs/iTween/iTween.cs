// Stand-in for iTween (the tween library is not available here): ValueTo adds an iTween component to the object that, each frame for `time` seconds after `delay`, sends the value between `from` and `to` (float, Vector3 or Color) to the `onupdate` method, then `oncomplete`.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	float elapsed;
	bool stopped;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		target.AddComponent<iTween>().args = args;
	}

	// Stops every tween running on the object.
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	float Number(string key, float fallback)
	{
		return args[key] != null ? System.Convert.ToSingle(args[key]) : fallback;
	}

	object ValueAt(float f)
	{
		object from = args["from"], to = args["to"];
		if (from is Vector3) return (Vector3)from + ((Vector3)to - (Vector3)from) * f;
		if (from is Color) return Color.Lerp((Color)from, (Color)to, f);
		float a = System.Convert.ToSingle(from);
		return a + (System.Convert.ToSingle(to) - a) * f;
	}

	void Send(string key, object value)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = (args[key + "target"] as GameObject) ?? gameObject;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		float delay = Number("delay", 0f), time = Number("time", 1f);
		if (elapsed < delay) return;
		float f = time > 0f ? System.Math.Min(1f, (elapsed - delay) / time) : 1f;
		Send("onupdate", ValueAt(f));
		if (f < 1f || stopped) return;
		stopped = true;
		Send("oncomplete", args["oncompleteparams"]);
		Destroy(this);
	}
}
