/*
 * Keeps a running score; current is the last instance awakened.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {

	public static ScoreManager current;
	public int score;

	void Awake () {
		current = this;
	}

	public void AddScore (int value) {
		score += value;
	}
}
