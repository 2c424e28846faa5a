/*
 * Spawns one power-up prefab at this object's position. It picks the first set flag in the order
 * R, M, S, L, F, B, and can mark the spawned item through BulletExtra to move left.
 */
using UnityEngine;

public class SpawItemPower : MonoBehaviour {

	public bool isBulletR;
	public bool isBulletM;
	public bool isBulletL;
	public bool isBulletS;
	public bool isBulletF;
	public bool isBulletB;
	public GameObject bulletR;
	public GameObject bulletM;
	public GameObject bulletS;
	public GameObject bulletL;
	public GameObject bulletF;
	public GameObject bulletB;
	GameObject item;
	public bool itemIsForceLeft;

	public void SpawExtraBullet () {

		// The order settles overlaps: with both isBulletM and isBulletS set, only bulletM spawns.
		if (isBulletR) {
			item = Instantiate (bulletR, transform.position, Quaternion.identity);
		} else if (isBulletM) {
			item = Instantiate (bulletM, transform.position, Quaternion.identity);
		} else if (isBulletS) {
			item = Instantiate (bulletS, transform.position, Quaternion.identity);
		} else if (isBulletL) {
			item = Instantiate (bulletL, transform.position, Quaternion.identity);
		} else if (isBulletF) {
			item = Instantiate (bulletF, transform.position, Quaternion.identity);
		} else if (isBulletB) {
			item = Instantiate (bulletB, transform.position, Quaternion.identity);
		}
		if (itemIsForceLeft) {
			item.GetComponent<BulletExtra> ().isForceLeft = true;
		}
	}
}
