using UnityEngine;
using System.Collections;

/// <summary>
/// Makes the player on this object immortal for a while, blinking its sprite meanwhile.
/// </summary>
public class SetTweenAlpha : MonoBehaviour {

	public float blinkTime = 0.1f;
	private SpriteRenderer sr;

	void Awake () {
		sr = GetComponent<SpriteRenderer> ();
	}

	public void SetImortalPlayer (float time) {
		// A new call replaces a running one, so its end does not cut the new time short.
		StopAllCoroutines ();
		StartCoroutine (Blink (time));
	}

	IEnumerator Blink (float time) {
		SetImmortal (true);
		float endTime = Time.time + time;
		while (Time.time < endTime) {
			sr.enabled = !sr.enabled;
			yield return new WaitForSeconds (blinkTime);
		}
		sr.enabled = true;
		SetImmortal (false);
	}

	void SetImmortal (bool value) {
		ControlPlayer cp = GetComponent<ControlPlayer> ();
		if (cp != null) {
			cp.isImmortal = value;
		} else {
			GetComponent<ControlPlayer2> ().isImmortal = value;
		}
	}
}
