using UnityEngine;

/// <summary>
/// Weapon pickup. type is 1 to 6 in SpawItemPower's order: R, M, L, S, F, B.
/// </summary>
public class BulletExtra : MonoBehaviour {

	public bool isForceLeft;
	public float force;
	public float forceX;
	public float forceY;
	public int type;
	public float timeImmortal = 10f;

	void Start () {
		// forceX and forceY, when set, take the place of force on their axis.
		float x = forceX != 0 ? forceX : force;
		float y = forceY != 0 ? forceY : force;
		if (isForceLeft) {
			x = -x;
		}
		GetComponent<Rigidbody2D> ().AddForce (new Vector2 (x, y));
	}

	void OnTriggerEnter2D (Collider2D other) {
		ControlPlayer cp = other.GetComponent<ControlPlayer> ();
		ControlPlayer2 cp2 = other.GetComponent<ControlPlayer2> ();
		if (cp == null && cp2 == null) {
			return;
		}
		if (type == 1) {
			GameContext.isBulletR = true;
		} else if (type == 6) {
			if (cp != null) {
				cp.SetPlayerImortal (timeImmortal);
			} else {
				cp2.GetComponent<SetTweenAlpha> ().SetImortalPlayer (timeImmortal);
			}
		} else {
			// M, L, S and F replace each other.
			GameContext.isBulletM = type == 2;
			GameContext.isBulletL = type == 3;
			GameContext.isBulletS = type == 4;
			GameContext.isBulletF = type == 5;
		}
		Destroy (gameObject);
	}
}
