/*
 * Event identifiers; None is zero, so a default EventID means no event.
 */
using UnityEngine;

public enum EventID {
	None = 0,
	OnDestroyObj=1
}
