/*
 * One second after start, the stone begins falling at 1.8 units per second. It rises when it
 * touches one tagged object and falls again later. Each hit from a second tag costs one health
 * point, and at zero it plays sounds, adds 500 score, spawns an effect and destroys itself. When
 * the fall begins, the ShakeItem switches from jitter to flipping.
 */
using UnityEngine;
using System.Collections;

public class StoneFallingDown : MonoBehaviour {

	public int health = 7;
	public bool isFallingDown=false;
	private bool needMove=false;
	public ShakeItem si;
	public GameObject effDestroy;
	private CircleCollider2D myBox;
	private bool needTrigger=true;
	void Awake()
	{
		myBox = GetComponent<CircleCollider2D> ();
	}
	void Start () {
		StartCoroutine(EncryptManager.getInstance().decode("YTYIAEQMVy4IC3YpXisHFXQnRSw="));
	}
	
	// Update is called once per frame
	void Update () {
		if (!needMove) {
			return;
		}
		if (isFallingDown) {
			transform.Translate (Vector2.down * Time.deltaTime * 1.8f);
		} else {
			MoveUp ();
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.gameObject.tag==EncryptManager.getInstance().decode("VTAGB14s")&&needTrigger)
		{
			isFallingDown=false;
			// needTrigger stays false until DelayFalingDown re-arms it 0.3 s after falling
			// resumes, so a single contact reverses the stone only once.
			needTrigger=false;
		}else
		if (other.gameObject.tag == EncryptManager.getInstance().decode("cDcFHlU8Yi4IC1U6")) {
			health--;
			SoundManager.current.PlaySound(SoundManager.current.clipDestroyBullet);
			if(health==0)
			{
				SoundManager.current.PlaySound(SoundManager.current.clipEnemyDie);
				ScoreManager.current.AddScore(500);
				Instantiate (effDestroy, transform.position, Quaternion.identity);
				Destroy(gameObject);
			}
		}
	}
	void MoveUp()
	{
		StartCoroutine (EncryptManager.getInstance().decode("dicFE0kOUy4AHFcMXTUH"), 0.2f);
		transform.Translate (Vector2.up * Time.deltaTime * 1.8f);
	}
	IEnumerator DelayFalingDown(float time)
	{
		yield return new WaitForSeconds(time);
		isFallingDown=true;
		yield return new WaitForSeconds(0.3f);
		needTrigger=true;
		// StopCoroutine with a name stops every coroutine on this behaviour started under that
		// name, including those started by MoveUp on each rising frame.
		StopCoroutine(EncryptManager.getInstance().decode("dicFE0kOUy4AHFcMXTUH"));
	}
	IEnumerator StartDelayFalingDown()
	{
		yield return new WaitForSeconds(1);
		myBox.enabled = true;
		isFallingDown = true;
		needMove = true;
		// canShake is cleared before RotateNow so that the flip loop in ShakeItem runs.
		si.canShake = false;
		si.RotateNow ();
		StopCoroutine(EncryptManager.getInstance().decode("YTYIAEQMVy4IC3YpXisHFXQnRSw="));
	}
}
