/*
 * Awake builds seven fixed-size lists of inactive copies, one per prefab. An object counts as free
 * while it is inactive, so code that deactivates a bullet puts it back in its pool. Bullet and
 * BulletEnemy do this when they leave the camera. The getters hand out free objects without
 * activating them, and no pool ever grows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjecPooling : MonoBehaviour {

	public GameObject bullet;
	public GameObject bulletM;
	public GameObject bulletL;
	public GameObject bulletF;
	public GameObject bulletEnemy;
	public GameObject bombEnemy;
	public GameObject bulletBoss3;
	public int amountBullet = 20;
	public int amountBulletM = 20;
	public int amountBulletL = 10;
	public int amountBulletF = 20;
	public int amountBulletEnemy = 20;
	public int amountBombEnemy = 10;
	public int amountBulletBoss3 = 10;
	private List<GameObject> listBullet;
	private List<GameObject> listBulletM;
	private List<GameObject> listBulletL;
	private List<GameObject> listBulletF;
	private List<GameObject> listBulletEnemy;
	private List<GameObject> listBombEnemy;
	private List<GameObject> listBulletBoss3;

	/// <summary>
	/// The lists exist only after this Awake, so a getter called earlier finds a null list.
	/// </summary>
	void Awake () {
		listBullet = CreatePool (bullet, amountBullet);
		listBulletM = CreatePool (bulletM, amountBulletM);
		listBulletL = CreatePool (bulletL, amountBulletL);
		listBulletF = CreatePool (bulletF, amountBulletF);
		listBulletEnemy = CreatePool (bulletEnemy, amountBulletEnemy);
		listBombEnemy = CreatePool (bombEnemy, amountBombEnemy);
		listBulletBoss3 = CreatePool (bulletBoss3, amountBulletBoss3);
	}

	List<GameObject> CreatePool (GameObject prefab, int amount) {
		List<GameObject> list = new List<GameObject> ();
		for (int i = 0; i < amount; i++) {
			// No position and no parent, so the one who takes the copy places it.
			GameObject obj = Instantiate (prefab);
			obj.SetActive (false);
			list.Add (obj);
		}
		return list;
	}

	/// <summary>
	/// The first object of the pool that is not in use, or null when all are out.
	/// </summary>
	GameObject GetPooledObject (List<GameObject> list) {
		for (int i = 0; i < list.Count; i++) {
			// Copies have no parent, so this follows their own active flag.
			if (!list [i].activeInHierarchy) {
				return list [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Type 1 plain, 2 M (the S spread uses it too), 3 L, 5 F.
	/// </summary>
	public GameObject GetPooledBullet (int type) {
		// Type 4 and any other unlisted value fall through to the plain pool.
		if (type == 2) {
			return GetPooledObject (listBulletM);
		} else if (type == 3) {
			return GetPooledObject (listBulletL);
		} else if (type == 5) {
			return GetPooledObject (listBulletF);
		}
		// Returns null when all copies of that kind are active, so callers must check.
		return GetPooledObject (listBullet);
	}

	public GameObject GetPooledBulletM () {
		return GetPooledBullet (2);
	}

	public GameObject GetPooledBulletL () {
		return GetPooledBullet (3);
	}

	/// <summary>
	/// The three enemy pools are reached only through their own getters and not by type number.
	/// </summary>
	public GameObject GetPooledBulletEnemy () {
		return GetPooledObject (listBulletEnemy);
	}

	public GameObject GetPooledBombEnemy () {
		return GetPooledObject (listBombEnemy);
	}

	public GameObject GetPooledBulletBoss3 () {
		return GetPooledObject (listBulletBoss3);
	}
}
