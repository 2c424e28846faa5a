using UnityEngine;

/// <summary>
/// Player bullet from the pool; moves along vectorMove in its own rotated space.
/// </summary>
public class Bullet : MonoBehaviour {

	public Vector3 vectorMove;
	public float speed;
	private float startSpeed;

	void Awake () {
		startSpeed = speed;
	}

	void OnEnable () {
		// Firing multiplies speed by the player's facing, so each shot starts from the prefab's speed.
		speed = startSpeed;
	}

	void Update () {
		transform.Translate (vectorMove * speed * Time.deltaTime);
	}

	void OnBecameInvisible () {
		gameObject.SetActive (false);
	}

	public void DestroyObj () {
		gameObject.SetActive (false);
	}
}
