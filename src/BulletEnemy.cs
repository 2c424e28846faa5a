/*
 * Moves along vectorMove in its own rotated space; leaving the camera only deactivates it.
 */
using UnityEngine;

public class BulletEnemy : MonoBehaviour {

	public Vector3 vectorMove;
	public float speed;

	void Update () {
		transform.Translate (vectorMove * speed * Time.deltaTime);
	}

	void OnBecameInvisible () {
		gameObject.SetActive (false);
	}
}
