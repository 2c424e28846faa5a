// Stand-in for the rest of UnityEngine the game scripts call: Time, Input, Screen, Camera,
// SpriteRenderer with the renderer's visibility messages, Animator, audio, PlayerPrefs, Debug.
// Host-side members are marked so. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; private set; }

		internal static void Advance(float dt) { now += dt; deltaTime = dt; }
		internal static void Reset() { now = 0; deltaTime = 0; }
	}

	public enum KeyCode
	{
		A = 97, F = 102, S = 115, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) => held.Contains(key);

		// True in the first frame after a release.
		public static bool GetKeyUp(KeyCode key) => released.Contains(key);

		// Host side: presses or releases a key.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				held.Add(key);
			else if (held.Remove(key))
				released.Add(key);
		}

		internal static void EndFrame() => released.Clear();
		internal static void Reset() { held.Clear(); released.Clear(); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public sealed class HideInInspector : Attribute { }

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
		public static void SetInt(string key, int value) => ints[key] = value;
		internal static void Reset() => ints.Clear();
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main => PlayerLoop.objects
			.Where(o => o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>())
			.FirstOrDefault(c => c != null && c.enabled);

		internal bool Sees(Vector3 p)
		{
			Vector3 c = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return Math.Abs(p.x - c.x) <= halfWidth && Math.Abs(p.y - c.y) <= orthographicSize;
		}
	}

	public class SpriteRenderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	// The renderer's part: OnBecameVisible and OnBecameInvisible as objects enter and leave the
	// main camera's view. Objects start invisible.
	static class Renderer
	{
		static readonly HashSet<GameObject> visible = new HashSet<GameObject>();

		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in PlayerLoop.objects.ToList())
			{
				if (go.destroyed)
					continue;
				SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
				bool active = go.activeInHierarchy;
				bool now = active && sr != null && sr.enabled && cam != null && cam.Sees(go.transform.position);
				if (now == visible.Contains(go))
					continue;
				if (now)
					visible.Add(go);
				else
					visible.Remove(go);
				if (!active)
					continue;
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					mb.Send(now ? "OnBecameVisible" : "OnBecameInvisible");
			}
			visible.RemoveWhere(g => g.destroyed);
		}

		internal static void Reset() => visible.Clear();
	}

	public class Animator : Behaviour
	{
		// Host side: the hash of the state last played.
		public int stateHash { get; private set; }

		public static int StringToHash(string name)
		{
			// FNV-1a: a fixed hash, the same every run.
			unchecked
			{
				int h = (int)2166136261;
				foreach (char ch in name)
					h = (h ^ ch) * 16777619;
				return h;
			}
		}

		public void Play(string stateName) => stateHash = StringToHash(stateName);
		public void Play(int stateNameHash) => stateHash = stateNameHash;
		// No state machine here reads the parameter.
		public void SetFloat(string name, float value) { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
