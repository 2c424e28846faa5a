/*
 * Runners are copies of enemyRunner, made either by Update on a timer while any loop flag is on,
 * or by calls that pass an index into a spawn point array. Capsules are copies of itemPower, with
 * one pickup flag set from a type number.
 */
using UnityEngine;

/// <summary>
/// Spawns runners and power capsules on levels 1 and 3, once from trigger boxes or in a loop.
/// </summary>
public class GamePlayControl : MonoBehaviour {

	public static GamePlayControl Instance;
	public GameObject enemyRunner;
	public GameObject itemPower;
	public Transform[] posRight;
	public Transform posLeft;
	public Transform[] posSpawOneEnm;
	public Transform[] posItemPower;
	public float spawRate = 3f;
	public int numberPosRight;
	public bool isSpawEnmLoopRight;
	public bool isSpawEnmLoopLeft;
	public bool isSpawEnmLoopLeftRight;
	public bool isSpawEnmFollowPos;
	public Vector3 posSpawEnem;
	private float nextTime;

	void Awake () {
		Instance = this;
	}

	void Update () {
		// nextTime is only moved here. A loop flag switched on long after the last spawn therefore
		// spawns in its first frame, then every spawRate seconds after that.
		if (Time.time > nextTime && (isSpawEnmLoopRight || isSpawEnmLoopLeft || isSpawEnmLoopLeftRight || isSpawEnmFollowPos)) {
			nextTime = Time.time + spawRate;
			// The flags add up, so one tick can make up to three runners: right, left and
			// posSpawEnem.
			if (isSpawEnmLoopRight || isSpawEnmLoopLeftRight) {
				// numberPosRight must be a valid index into posRight.
				SpawEnemy (posRight [numberPosRight].position);
			}
			if (isSpawEnmLoopLeft || isSpawEnmLoopLeftRight) {
				SpawEnemy (posLeft.position);
			}
			if (isSpawEnmFollowPos) {
				SpawEnemy (posSpawEnem);
			}
		}
	}

	GameObject SpawEnemy (Vector3 pos) {
		return Instantiate (enemyRunner, pos, Quaternion.identity);
	}

	public void SpawEnemBaloRight (int i) {
		SpawEnemy (posRight [i].position);
	}

	public void SpawOneEnemy (int i, bool needCheckBecame) {
		GameObject enemy = SpawEnemy (posSpawOneEnm [i].position);
		// The enemyRunner prefab must carry an EnemyRunner, or this line throws.
		enemy.GetComponent<EnemyRunner> ().needCheckBecame = needCheckBecame;
	}

	/// <summary>
	/// type 1 to 6 picks the capsule's pickup in SpawItemPower's order: R, M, L, S, F, B.
	/// </summary>
	public void SpawItemPowerBullet (int type, int i) {
		GameObject item = Instantiate (itemPower, posItemPower [i].position, Quaternion.identity);
		SpawItemPower sip = item.GetComponent<SpawItemPower> ();
		// At most one flag ends up true; a type outside 1 to 6 leaves all six false.
		sip.isBulletR = type == 1;
		sip.isBulletM = type == 2;
		sip.isBulletL = type == 3;
		sip.isBulletS = type == 4;
		sip.isBulletF = type == 5;
		sip.isBulletB = type == 6;
	}
}
