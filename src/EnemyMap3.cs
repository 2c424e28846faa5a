/*
 * Runs an enemy that bobs 0.02 up and back, shoots only while a camera sees it, and can be killed
 * only during its attack window. Fire plays an attack state every 4 to 8 seconds and opens
 * canDestroy. SpawBullet instantiates the bullet with the y it should move to, and one second
 * later delayIdle returns to idle and closes the window.
 */
using UnityEngine;
using System.Collections;

public class EnemyMap3 : MonoBehaviour {
	public int score;
	public Transform posBullet;
	public GameObject bullet;
	private Animator anim;
	private bool isEnable;
	public GameObject effDie;
	public Transform posBulletMove;
	private float curPosY;
	private bool canDestroy;
	private float nextTime;
	private float fireRate = 4f;
	void Start () {
		anim = GetComponent<Animator> ();
		curPosY = transform.position.y;
		StartCoroutine (shakePosition ());
		
	}
	/// <summary>
	/// The base y is set on frames 10, 30, 50 and so on, and the raised y on frames 20, 40, so each
	/// pose lasts 10 frames; z is forced to 0.
	/// </summary>
	IEnumerator shakePosition(){
		int frame = 0;
		while (true) {
			frame++;
			if (frame % 20 == 0) {
				transform.position = new Vector3 (transform.position.x, curPosY + 0.02f, 0);
			} else if (frame % 20 == 10) {
				transform.position = new Vector3 (transform.position.x, curPosY, 0);
			}
			yield return new WaitForEndOfFrame ();
		}
	}
	void Update () {
		if (isEnable) {
			Fire ();
		}
	}

	public void Fire(){
		if (Time.time > nextTime) {
			// The int overload excludes 9, so the interval is 4 to 8 whole seconds.
			fireRate = Random.Range (4, 9);
			nextTime = Time.time + fireRate;
			anim.Play (EncryptManager.getInstance ().decode ("VCsbFw=="));
			canDestroy= true;
		}

	}
	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.tag == EncryptManager.getInstance ().decode ("cDcFHlU8Yi4IC1U6") && canDestroy) {
			SoundManager.current.PlaySound (SoundManager.current.clipEnemyDie);
			ScoreManager.current.AddScore (score);
			Instantiate (effDie, transform.position, Quaternion.identity);
			Destroy (gameObject);
		}
	}
	public void SpawBullet(){
		GameObject bulletObj = Instantiate (bullet, posBullet.position, Quaternion.identity);
		bulletObj.GetComponent<BulletEnemyMap3> ().posY = posBulletMove.position.y;
		StartCoroutine (delayIdle ());
	}
	IEnumerator delayIdle(){
		yield return new WaitForSeconds (1f);
		anim.Play (EncryptManager.getInstance ().decode ("WyYFFw=="));
		canDestroy = false;
	}
	void OnBecameInvisible(){
		isEnable = false;
	}
	void OnBecameVisible(){
		isEnable = true;
	}
}
