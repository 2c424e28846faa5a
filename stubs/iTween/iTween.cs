// Stand-in for iTween: only what the game scripts call, written from their calls.
// MoveTo moves the object linearly to the Vector3 in the args over the float in the args (seconds).
// The keys reach us hidden, so the values are picked by their type, not by key.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool running;
	Vector3 from;
	Vector3 to;
	float startTime;
	float time;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3 to = target.transform.position;
		float time = 0f;
		foreach (object value in args.Values)
		{
			if (value is Vector3)
				to = (Vector3)value;
			else if (value is float)
				time = (float)value;
			else if (value is double)
				time = (float)(double)value;
			else if (value is int)
				time = (int)value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = to;
		tween.time = time;
		tween.startTime = Time.time;
		tween.running = true;
	}

	void Update()
	{
		if (!running)
			return;
		float t = time > 0f ? (Time.time - startTime) / time : 1f;
		if (t >= 1f)
		{
			transform.position = to;
			running = false;
			Destroy(this);
		}
		else
		{
			transform.position = from + (to - from) * Mathf.Max(0f, t);
		}
	}
}
