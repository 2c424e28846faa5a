// Host side of the engine stand-in (not Unity API): runs frames in Unity's order, clears the
// scene, and takes objects out of the scene as prefabs. Also holds the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal double resumeAt;
		internal bool endOfFrame, done;
		internal int frame;
	}

	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static int frameCount;

		public static void Run(float seconds, float deltaTime = 1f / 60)
		{
			int frames = (int)Math.Round(seconds / deltaTime);
			for (int i = 0; i < frames; i++)
				Step(deltaTime);
		}

		public static void Step(float deltaTime)
		{
			frameCount++;
			Time.Advance(deltaTime);
			foreach (MonoBehaviour mb in Live().Where(m => !m.started).ToList())
				if (Runs(mb) && !mb.started)
				{
					mb.started = true;
					mb.Send("Start");
				}
			Physics2D.Simulate(deltaTime);
			foreach (MonoBehaviour mb in Live().Where(m => m.started).ToList())
				if (Runs(mb))
					mb.Send("Update");
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && !c.endOfFrame && c.frame < frameCount && Time.now >= c.resumeAt)
					Resume(c);
			Renderer.UpdateVisibility();
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && c.endOfFrame)
					Resume(c);
			coroutines.RemoveAll(c => c.done);
			DestroyPending();
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Live() => behaviours.Where(m => !m.destroyed);

		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

		// Destroys the whole scene at once, as unloading it does; time, keys and PlayerPrefs reset.
		public static void Clear()
		{
			foreach (GameObject go in objects.Where(o => o.inScene && o.transform.parent == null).ToList())
				DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			Physics2D.Reset();
			Renderer.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
		}

		// Takes a new object (and the children later put under it) out of the scene as a prefab.
		public static void Prefab(GameObject go)
		{
			go.prefab = true;
		}

		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(m => m.destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				List<GameObject> tree = go.Subtree().ToList();
				List<bool> active = tree.Select(g => g.activeInHierarchy).ToList();
				for (int i = 0; i < tree.Count; i++)
					if (active[i])
						tree[i].Deactivate();
				foreach (GameObject g in tree)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
						if (mb.awoken)
							mb.Send("OnDestroy");
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
						c.destroyed = true;
				}
				go.transform.SetParentRaw(null);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, null);
					if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
						mb.Send("OnDisable");
					if (mb.awoken)
						mb.Send("OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			c.endOfFrame = false;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				return;
			}
			c.frame = frameCount;
			object current = c.routine.Current;
			c.resumeAt = current is WaitForSeconds w ? Time.now + w.seconds : 0;
			c.endOfFrame = current is WaitForEndOfFrame;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (methodName == null || c.methodName == methodName))
					c.done = true;
		}
	}
}
