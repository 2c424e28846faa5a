/*
 * Controls a stationary shooting enemy with two patterns picked by typeEnem. Type 1 turns to face
 * the player, plays a fire state, and gets firing back 2.5 seconds later through DelayFire. Other
 * types play a different state, and SpawBullet2 counts its shots and pauses after three. Update
 * runs only while isReady is set when needCheck is on, or otherwise after the enemy has left a
 * tagged trigger and before it becomes invisible. The collider is on while bullets spawn and off
 * after the cooldowns, and death hops the enemy with LeanTween before destroying it.
 */
using UnityEngine;
using System.Collections;

public class EnemyNupShooting : MonoBehaviour
{
	public int score;
	public GameObject bullet;
	public GameObject effDestroy;
	public Transform posBullet;
	private Animator anim;
	private Transform player;
	/// <summary>
	/// Cleared during a type 1 cooldown or a three-shot pause; Update calls Fire only while it is
	/// true.
	/// </summary>
	private bool needFire = true;
	private float fireRate = 2.5f;
	private BoxCollider2D myBox;
	private bool isEnable;
	public int typeEnem;
	public bool needCheck;
	[HideInInspector]
	public bool isReady;
	private ObjecPooling op;
	private System.Action<Component, object> actionDestroy;
	/// <summary>
	/// Spawn position fixed in Start; CheckCorner and the death hop measure from it, not from the
	/// current position.
	/// </summary>
	private Vector3 _position;
	private float nextFire;
	/// <summary>
	/// Shots fired by SpawBullet2 since the last pause.
	/// </summary>
	private int count;
	private bool isLeft;
	private bool isDie;

	void Awake ()
	{
		anim = GetComponent<Animator> ();
		myBox = GetComponent<BoxCollider2D> ();
	}

	void Start ()
	{
		actionDestroy = (Component sender, object param) => {
			Die ();
		};
		EventDispatcher.Instance.RegisterListener (EventID.OnDestroyObj, actionDestroy);
		op = GameManager.Instance.objectPooling;
		// Reads the player's transform at once, so GameManager.staticPlayer must be set before
		// Start.
		player = GameManager.staticPlayer.transform;
		_position = transform.position;
	}

	void Update ()
	{
		// With needCheck, isReady replaces isEnable and disableObj is not checked.
		if (needCheck) {
			if (!isReady || GameContext.gameOver) {
				return;
			}
		} else {
			if (!isEnable || GameContext.gameOver || GameContext.disableObj) {
				return;
			}
		}

		if (player != null) {
			if (typeEnem == 1)
				CheckFace ();
			if (needFire) {
				Fire ();
			}
		} else {
			player = GameManager.staticPlayer.transform;
		}
	}

	void Fire ()
	{
		// Firing is throttled to once per 2.5 s and is skipped while the player is dead.
		if (Time.time > nextFire && !GameContext.playerDie) {
			nextFire = Time.time + fireRate;
			if (typeEnem == 1) {
				anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVYhQCc=")));
				needFire = false;
				StartCoroutine (DelayFire ());
			} else {
				anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVE4QicIAA==")));
			}


			
		}
	}

	public void SpawBullet ()
	{
		// Spawning a bullet turns the collider back on after DelayFire and DelayFire2 turned it
		// off.
		myBox.enabled = true;
		GameObject obj = op.GetPooledBulletEnemy ();
		if (obj == null) {
			return;
		}

		obj.transform.position = posBullet.position;
		obj.transform.rotation = Quaternion.identity;
		obj.SetActive (true);
		// isLeft is set only by CheckFace, which only type 1 runs, so other types always shoot
		// right here.
		if (isLeft) {
			obj.GetComponent<BulletEnemy> ().vectorMove = Vector2.left;
		} else {
			obj.GetComponent<BulletEnemy> ().vectorMove = Vector2.right;
		}
	}

	public void SpawBullet2 ()
	{
		myBox.enabled = true;
		GameObject obj = op.GetPooledBulletEnemy ();
		if (obj == null) {
			return;
		}
		
		obj.transform.position = posBullet.position;
		obj.transform.rotation = Quaternion.identity;
		obj.SetActive (true);
		Vector3 vector = (player.transform.position - posBullet.position).normalized;
		obj.GetComponent<BulletEnemy> ().vectorMove = vector;
		// Example: the third call resets count to 0, stops firing, freezes the Animator and starts
		// a coroutine by a decoded name.
		count++;
		if (count == 3) {
			count = 0;
			needFire = false;
			anim.enabled = false;
			StartCoroutine (EncryptManager.getInstance ().decode ("dicFE0kOWzAMQA=="));
		}
		
		
	}

	void CheckFace ()
	{
		if (player == null) {
			player = GameManager.staticPlayer.transform;
		}
		// Scale x ends up negative when the player is level or to the right and positive when to
		// the left; only the sign flips, so the size is kept.
		if (transform.position.x <= player.position.x) {
			if (transform.localScale.x > 0) {
				transform.localScale = new Vector3 (-1 * transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
			isLeft = false;
		} else {
			if (transform.localScale.x < 0) {
				transform.localScale = new Vector3 (-1 * transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
			isLeft = true;
		}
    		
	}

	public void CheckCorner ()
	{
		// When the player is more than 1.1 below the spawn y, one decoded state plays; otherwise
		// another plays.
		float distance = player.transform.position.y - _position.y;
		if (distance < -1.1f) {
			anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVYhQCc2EV86XCcbLVQnRSw=")));
		} else {
			anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVYhQCdb")));
		}

	}

	IEnumerator DelayFire ()
	{
		yield return new WaitForSeconds (2.5f);

		needFire = true;
		anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELV49Qg==")));
		myBox.enabled = false;
	}

	/// <summary>
	/// Two seconds frozen, then the Animator resumes, a state plays and the collider goes off; two
	/// more seconds pass before needFire is back.
	/// </summary>
	IEnumerator DelayFire2 ()
	{
		yield return new WaitForSeconds (2f);
		anim.enabled = true;
		anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELV49Qg==")));
		myBox.enabled = false;
		yield return new WaitForSeconds (2f);
		needFire = true;
		StopCoroutine (EncryptManager.getInstance ().decode ("dicFE0kOWzAMQA=="));
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		
		if (other.gameObject.tag == EncryptManager.getInstance ().decode ("cDcFHlU8Yi4IC1U6")) {
			if (needCheck) {
				if (isReady) {
					Die ();
				}
			} else {
				Die ();
			}
		}

	}

	void OnTriggerExit2D (Collider2D other)
	{
		if (other.gameObject.tag == EncryptManager.getInstance ().decode ("cC0cHFQpQDtJAFkvWjY=")) {
			isEnable = true;
			anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVE4QicIAA==")));
		} else if (other.gameObject.tag == EncryptManager.getInstance ().decode ("cC0cHFQpQDs=")) {

			Destroy (gameObject);
		}

	}

	void Die ()
	{
		// A second hit or OnDestroyObj during the death hop is ignored.
		if (isDie) {
			return;
		}
		isDie = true;
		ScoreManager.current.AddScore (score);
		SoundManager.current.PlaySound (SoundManager.current.clipEnemyDie);
		anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVQhVw==")));
		// Hops 0.3 right and 0.5 up from the spawn position in local space, with z set to 1, over
		// 0.15 s; MoveComplete then spawns the effect and destroys the object.
		LeanTween.moveLocal (gameObject, new Vector3 (_position.x + 0.3f, _position.y + 0.5f, 1), 0.15f).setOnComplete (MoveComplete);
	}
       
	void MoveComplete ()
	{
		Instantiate (effDestroy, gameObject.transform.position, Quaternion.identity);
		Destroy (gameObject);
	}

	void OnBecameInvisible ()
	{
		isEnable = false;
	}
}
