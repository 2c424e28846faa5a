using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Sends game events to the listeners registered for them. Made on first use.
/// </summary>
public class EventDispatcher {

	private static EventDispatcher instance;
	private Dictionary<EventID, List<Action<Component, object>>> listeners = new Dictionary<EventID, List<Action<Component, object>>> ();

	public static EventDispatcher Instance {
		get {
			if (instance == null) {
				instance = new EventDispatcher ();
			}
			return instance;
		}
	}

	public void RegisterListener (EventID eventID, Action<Component, object> callback) {
		if (!listeners.ContainsKey (eventID)) {
			listeners [eventID] = new List<Action<Component, object>> ();
		}
		listeners [eventID].Add (callback);
	}

	public void PostEvent (EventID eventID, Component sender = null, object param = null) {
		List<Action<Component, object>> list;
		if (!listeners.TryGetValue (eventID, out list)) {
			return;
		}
		list.RemoveAll (IsDestroyed);
		// A copy is walked, since listeners may register while it runs.
		foreach (Action<Component, object> action in list.ToArray ()) {
			action (sender, param);
		}
	}

	/// <summary>
	/// True when the listener belongs to a MonoBehaviour that has been destroyed.
	/// </summary>
	static bool IsDestroyed (Action<Component, object> action) {
		MonoBehaviour owner = action.Target as MonoBehaviour;
		return action.Target is MonoBehaviour && owner == null;
	}
}
