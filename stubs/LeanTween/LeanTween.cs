// Stand-in for LeanTween: only what the game scripts call, written from their calls.
// Tweens are linear, start from the value at the call, and run in the Update of a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static GameObject runnerObject;

	public static void init()
	{
		// A scene unload (PlayerLoop.Clear) destroys the runner; its tweens go with it.
		if (runnerObject == null)
		{
			tweens.Clear();
			runnerObject = new GameObject("~LeanTween");
			runnerObject.AddComponent<Runner>();
		}
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr(LTDescr.Kind.Move, gameObject, gameObject.transform.position, to, time));
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr(LTDescr.Kind.MoveLocal, gameObject, gameObject.transform.localPosition, to, time));
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		Vector3 from = gameObject.transform.position;
		return Add(new LTDescr(LTDescr.Kind.MoveX, gameObject, from, new Vector3(to, from.y, from.z), time));
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		float fromZ = LocalZ(gameObject.transform);
		// Short way round toward the target angle; the end sets the target euler exactly.
		float delta = ((to.z - fromZ) % 360f + 540f) % 360f - 180f;
		return Add(new LTDescr(LTDescr.Kind.RotateLocal, gameObject, new Vector3(0f, 0f, fromZ), to, time) { turn = delta });
	}

	static float LocalZ(Transform t)
	{
		return t.localRotation.eulerAngles.z;
	}

	static LTDescr Add(LTDescr tween)
	{
		init();
		tween.startTime = Time.time;
		tweens.Add(tween);
		return tween;
	}

	class Runner : MonoBehaviour
	{
		void Update()
		{
			// Callbacks may start or end tweens, so walk a copy.
			LTDescr[] current = tweens.ToArray();
			foreach (LTDescr tween in current)
			{
				if (!tweens.Contains(tween))
					continue;
				if (tween.gameObject == null)
				{
					tweens.Remove(tween);
					continue;
				}
				float t = tween.time > 0f ? (Time.time - tween.startTime) / tween.time : 1f;
				if (t >= 1f)
				{
					tween.Apply(1f);
					tweens.Remove(tween);
					if (tween.onComplete != null)
						tween.onComplete();
				}
				else
				{
					tween.Apply(Mathf.Max(0f, t));
				}
			}
		}
	}
}

public class LTDescr
{
	internal enum Kind { Move, MoveLocal, MoveX, RotateLocal }

	internal readonly Kind kind;
	internal readonly GameObject gameObject;
	internal readonly Vector3 from;
	internal readonly Vector3 to;
	internal readonly float time;
	internal float turn;
	internal float startTime;
	internal Action onComplete;

	internal LTDescr(Kind kind, GameObject gameObject, Vector3 from, Vector3 to, float time)
	{
		this.kind = kind;
		this.gameObject = gameObject;
		this.from = from;
		this.to = to;
		this.time = time;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	internal void Apply(float t)
	{
		Transform tr = gameObject.transform;
		bool end = t >= 1f;
		switch (kind)
		{
			case Kind.Move:
				tr.position = end ? to : from + (to - from) * t;
				break;
			case Kind.MoveLocal:
				tr.localPosition = end ? to : from + (to - from) * t;
				break;
			case Kind.MoveX:
				Vector3 p = tr.position;
				p.x = end ? to.x : from.x + (to.x - from.x) * t;
				tr.position = p;
				break;
			case Kind.RotateLocal:
				tr.localRotation = Quaternion.Euler(end ? to : new Vector3(0f, 0f, from.z + turn * t));
				break;
		}
	}
}
