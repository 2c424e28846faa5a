using UnityEngine;

/// <summary>
/// Turret bullet: goes from the muzzle to height posY, then along that height toward the side
/// the player was on when it was fired.
/// </summary>
public class BulletEnemyMap3 : MonoBehaviour {

	public float posY;
	public float speed = 2f;
	private float dirX;

	void Start () {
		if (GameManager.staticPlayer.transform.position.x < transform.position.x) {
			dirX = -1f;
		} else {
			dirX = 1f;
		}
	}

	void Update () {
		if (transform.position.y != posY) {
			transform.position = Vector3.MoveTowards (transform.position, new Vector3 (transform.position.x, posY, transform.position.z), speed * Time.deltaTime);
		} else {
			transform.position = new Vector3 (transform.position.x + dirX * speed * Time.deltaTime, posY, transform.position.z);
		}
	}

	void OnBecameInvisible () {
		Destroy (gameObject);
	}
}
