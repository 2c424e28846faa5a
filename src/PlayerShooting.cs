/*
 * Shoots pooled M bullets under one shared cooldown. Fire sends a single bullet from posBullet,
 * and Fire2 sends one per arrPosbullet point; both set the bullet's move direction to
 * Vector2.right. The two helpers aim toward target the same way the player controller does.
 */
using UnityEngine;

public class PlayerShooting : MonoBehaviour {

	public GameObject bullet;
	public Transform posBullet;
	public Transform posBulletS;
	public ObjecPooling objPool;
	public Transform[] arrPosbullet;
	Vector3 target;
	// Use this for initialization
	void Start () {
		target = new Vector3 (0, 1, 0);
	}
	
	float nextTime;
	Vector3 posTarget;
	public void Fire () {

		if (Time.time > nextTime) {

			// The cooldown is set before the pool check, so an empty pool still uses up the shot.
			nextTime = Time.time + GameContext.fireRatePlayer;

			GameObject objBullSpawed = objPool.GetPooledBulletM ();
			if (objBullSpawed == null) {
				return;
			}
			objBullSpawed.transform.position = posBullet.position;
			objBullSpawed.transform.rotation = Quaternion.identity;
			objBullSpawed.SetActive (true);
			objBullSpawed.GetComponent<Bullet> ().vectorMove = Vector2.right;
		}
	}

	public void Fire2()
	{
		if (Time.time > nextTime) {
			nextTime = Time.time + GameContext.fireRatePlayer;
			for (int i = 0; i < arrPosbullet.Length; i++) {
			
				GameObject objBullSpawed = objPool.GetPooledBulletM();
				if (objBullSpawed == null) {
					// An empty pool ends the whole volley, not just that point.
					return;
				}
				objBullSpawed.transform.position = arrPosbullet[i].position;
				// Uses each point's local rotation, not its world rotation.
				objBullSpawed.transform.rotation = arrPosbullet[i].localRotation;
				objBullSpawed.SetActive (true);
				objBullSpawed.GetComponent<Bullet> ().vectorMove = Vector2.right;
			
			}
		}
		
	}

	void SetMoveBulletPlayer2(GameObject bullet)
	{
		Bullet objBullScript = bullet.GetComponent<Bullet>();
		if (GamePlayControlMap2.current.curDoor != 6) {
			if (!GameContext.isBulletS) {
				posTarget = (target - posBullet.position).normalized;
			} else { 
				posTarget = (target - posBulletS.position).normalized;
			}
			objBullScript.vectorMove = posTarget;
			objBullScript.speed = 5;
		} else {
			objBullScript.vectorMove = Vector3.up;
		}
	}

	void SetMoveBulletLPlayer2(GameObject objBull)
	{
		Bullet objBullScript = objBull.GetComponent<Bullet>();
		Vector3 difference = target - posBullet.position;
		objBull.transform.rotation = Quaternion.LookRotation(Vector3.forward,difference);
		objBullScript.vectorMove = Vector3.up;
	}
}
