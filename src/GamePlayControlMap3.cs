/*
 * Turns on bulletPower when asked, through the static Instance set in Awake.
 */
using UnityEngine;

public class GamePlayControlMap3 : MonoBehaviour {

	public static GamePlayControlMap3 Instance;
	public GameObject bulletPower;

	void Awake () {
		Instance = this;
	}

	public void ActiveBulletPower () {
		bulletPower.SetActive (true);
	}
}
