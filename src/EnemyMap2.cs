/*
 * Drives one enemy whose behaviour is chosen by typeEnemy: type 2 walks every frame, type 1 starts
 * a coroutine on each collision, and type 7 runs a timed chain of tweens in EnemyRun7 keyed by
 * countEnemy. Update stops all work once the enemy is dead or the game is over or paused. It fires
 * only after isFire has been set by a trigger exit or a coroutine, and only while
 * GameContext.isReady holds. Shots come from the shared object pool and are spaced by nextTime and
 * fireRate. A tagged trigger or the OnDestroyObj event registered in Start leads to EnemyDie,
 * which adds score, plays a sound, spawns effDestroy and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class EnemyMap2 : MonoBehaviour
{
	public int score;
	private Rigidbody2D myRig;
	private Animator anim;
	public bool isLeft;
	/// <summary>
	/// Selects the branch in Update, Fire, OnTriggerExit2D and Die; the values the code checks are
	/// 1, 2, 7 and 8.
	/// </summary>
	public int typeEnemy; // 1: nhay 2: chay
	private GameObject player;
	private bool isFire;
	public bool isPowerUp;
	/// <summary>
	/// Seconds between shots; Fire sets it to 1.5 for type 8 before nextTime is computed, so even
	/// the first type 8 interval is 1.5, and bomb shots reset it to 1.0.
	/// </summary>
	private float fireRate = 1.0f;
	private BoxCollider2D myBox;
	/// <summary>
	/// Set by EnemyDie and Die; blocks Update, the collision coroutine and a second kill by
	/// trigger.
	/// </summary>
	private bool isDie;
	public GameObject effDestroy;
	public bool isBomb;
	private ObjecPooling op;
	private System.Action<Component, object> actionDestroy;
	public Transform objParent;
	/*Enemy 7*/
	private float nextTime;
	/// <summary>
	/// Latches true once a type 7 enemy has passed x = -0.45; OnTriggerExit2D removes a type 7
	/// enemy on one boundary only after this.
	/// </summary>
	private bool enm7Active;
	[HideInInspector]
	public int countEnemy;

	void Awake ()
	{
		myRig = GetComponent<Rigidbody2D> ();
		anim = GetComponent<Animator> ();
		myBox = GetComponent<BoxCollider2D> ();

	}

	void Start ()
	{
		// The listener ignores sender and param, so any OnDestroyObj event kills this enemy
		// through EnemyDie.
		actionDestroy = (Component sender, object param) => {
			EnemyDie ();
		};
		EventDispatcher.Instance.RegisterListener (EventID.OnDestroyObj, actionDestroy);
		op = GameManager.Instance.objectPooling;
		// May still be null here; Update fetches it again each frame until it is set.
		player = GameManager.staticPlayer;
		if (typeEnemy == 7) {
			isLeft = false;
			StartCoroutine (EncryptManager.getInstance ().decode ("dywMH0kaRyxe"));
		}

	}
	/// <summary>
	/// After a 2 second wait, plays a state named by a decoded string, enables firing, then stops a
	/// coroutine whose name is also decoded.
	/// </summary>
	IEnumerator DelayOpenEnmMachine(){
		yield return new WaitForSeconds (2.0f);
		anim.Play (EncryptManager.getInstance ().decode ("XTIMHA=="));
		isFire = true;
		StopCoroutine (EncryptManager.getInstance ().decode ("dicFE0kHQicHN14lfyMKGlkmVw=="));
	}

	void Update ()
	{
		if (isDie || GameContext.gameOver || GameContext.isPause)
			return;
		if (player == null) {
			player = GameManager.staticPlayer;
		}
		if (typeEnemy == 2) {
			Run ();
		} else if (typeEnemy == 7) {
			if (transform.position.x > -0.45f && !enm7Active) {
				enm7Active = true;
			}
		
		}
		if (isFire && GameContext.isReady) {
			Fire ();
		}
	}

	void OnCollisionEnter2D (Collision2D coll)
	{

		if (typeEnemy == 1 && !isDie) {
			StartCoroutine (EncryptManager.getInstance ().decode ("eDcEAg=="));
		}
	}

	IEnumerator Jump ()
	{
		anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("WDcEAg==")));
		yield return new WaitForSeconds (0.5f);
		anim.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("WDcEAgI=")));
		// The push is (-50, 250) when isLeft and (50, 250) otherwise; only the rightward jump also
		// sets scale x to -1.
		if (isLeft) {
			myRig.AddForce (new Vector2 (-50f, 250f));
		} else {
			myRig.AddForce (new Vector2 (50f, 250f));
			transform.localScale = new Vector3 (-1, 1, 1);
		}

	}

	void Run ()
	{
		if (!isLeft) {
			if (transform.localScale.x > 0) {
				transform.localScale = new Vector3 (-1, 1, 1);
			}
		}
		// Translate follows the rotation but not the scale, so the flip only turns the sprite and
		// the run is always to the left.
		transform.Translate (Vector2.left * Time.deltaTime);
	}

	void Fire ()
	{

		// Example: with fireRate 1.0, a shot at Time.time 3.2 sets nextTime to 4.2, and calls
		// before then do nothing. An empty pool returns before nextTime moves, so the next frame
		// tries again.
		if (Time.time > nextTime) {
			if (!isBomb) {
				GameObject bullet = op.GetPooledBulletEnemy ();
				if (bullet == null) {
					return;
				}
				bullet.transform.position = transform.position;
				bullet.transform.rotation = Quaternion.identity;
				bullet.SetActive (true);
				if (typeEnemy == 8) {
					fireRate = 1.5f;
				}
				// Types 1 and 8 aim a unit vector at the player's current position; every other
				// type shoots straight down.
				if (typeEnemy == 1 || typeEnemy == 8) {
					Vector3 vector = (player.transform.position - transform.position).normalized;
					bullet.GetComponent<BulletEnemy> ().vectorMove = vector;
				} else {
					bullet.GetComponent<BulletEnemy> ().vectorMove = Vector2.down;
				}
				
			} else {
				fireRate = 1.0f;
				GameObject bomb = op.GetPooledBombEnemy ();
				if (bomb == null) {
					return;
				}
				bomb.transform.position = transform.position;
				bomb.transform.rotation = Quaternion.identity;
				bomb.SetActive (true);
			}

			nextTime = Time.time + fireRate;
		}
	
	}
	
	void OnTriggerEnter2D (Collider2D other)
	{

		// isDie stops a second kill when another trigger arrives before the deferred Destroy takes
		// effect.
		if (other.gameObject.tag == EncryptManager.getInstance ().decode ("cDcFHlU8Yi4IC1U6") && !isDie) {
			EnemyDie ();
			// SpawItemPower must be on the same object; these calls still work after EnemyDie
			// because Destroy takes effect only at the end of the frame.
			if (isPowerUp) {
				SpawItemPower it = GetComponent<SpawItemPower> ();
				it.itemIsForceLeft = true;
				it.SpawExtraBullet ();
			}

		}

	}

	void OnTriggerExit2D (Collider2D other)
	{
		// For left-moving enemies one decoded tag turns on firing and the other destroys the
		// enemy.
		if (isLeft) {
			if (other.gameObject.tag == EncryptManager.getInstance ().decode ("UC0RAFkvWi8IAgI=")) {

				isFire = true;
			}
			if (other.gameObject.tag == EncryptManager.getInstance ().decode ("UC0RHlUuRi8IAgI=")) {

				Destroy (gameObject);
			}
		} else {
			if (other.gameObject.tag == EncryptManager.getInstance ().decode ("UC0RHlUuRi8IAgI=")) {
				if (!isFire)
					isFire = true;
				// A type 7 enemy is removed here only after enm7Active has latched; slot 3
				// destroys the whole parent group, other slots only themselves.
				if (enm7Active && typeEnemy == 7) {
					if (countEnemy == 3) {
						Destroy (objParent.gameObject);
					} else {
						Destroy (gameObject);
					}
				}
				
			}

			if (other.gameObject.tag == EncryptManager.getInstance ().decode ("UC0RAFkvWi8IAgI=")) {
				// For type 7 only slot 2 removes the parent group on this tag, and other type 7
				// slots stay; every other type destroys itself.
				if (typeEnemy == 7) {
					if (countEnemy == 2) {
						Destroy (objParent.gameObject);
					}
				} else {
					Destroy (gameObject);
				}
			}
		}
	}

	public void EnemyDie ()
	{
		ScoreManager.current.AddScore (score);
		SoundManager.current.PlaySound (SoundManager.current.clipEnemyDie);
		isDie = true;
		Instantiate (effDestroy, transform.position, Quaternion.identity);
		Destroy (gameObject);

	}



	/// <summary>
	/// Unlike EnemyDie it adds no score; it plays a death state, lifts the enemy, turns off its
	/// collider, then spawns the effect and destroys it.
	/// </summary>
	public IEnumerator Die ()
	{
		anim.Play (EncryptManager.getInstance ().decode ("VisM"));
		isDie = true;
		if (typeEnemy != 1) {
			// Types other than 1 get an upward force of 200. Type 1 stops a coroutine by a decoded
			// name, loses its Rigidbody2D, and is sent by iTween.MoveTo toward a point 0.5 above
			// its current position.
			myRig.AddForce (new Vector2 (0, 200f));
		} else {
			StopCoroutine (EncryptManager.getInstance ().decode ("eDcEAg=="));
			Destroy (myRig);
			iTween.MoveTo (gameObject, iTween.Hash (EncryptManager.getInstance ().decode ("Qi0aG0QhXSw="), new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z), EncryptManager.getInstance ().decode ("RisEFw=="), 0.5f));
		}
		myBox.enabled = false;
		// Type 7 disappears at once; every other type waits 0.5 seconds first.
		if (typeEnemy == 7) {
			Instantiate (effDestroy, transform.position, Quaternion.identity);
			Destroy (gameObject);
		} else {
			
			yield return new WaitForSeconds (0.5f);
			Instantiate (effDestroy, transform.position, Quaternion.identity);
			Destroy (gameObject);
		}
		
	}

	/*Enemy 7*/

	public IEnumerator EnemyRun7 ()
	{
		// Three tween legs: a 1.5 s move to a spread x, a 0.6 s move after 2.8 s, and a 1.5 s exit
		// after 2 more seconds. Example: slot 3 goes to -0.15, turns to scale 1, goes to -0.55,
		// then leaves to -2. A countEnemy outside 1 to 4 makes no moves but still waits and plays
		// the states.
		transform.localScale = new Vector3 (-1f, 1f, 1f);
		if (countEnemy == 1) {
			MoveTo (0.35f, 1.5f);
		} else if (countEnemy == 2) {
			MoveTo (0.15f, 1.5f);
		} else if (countEnemy == 3) {
			MoveTo (-0.15f, 1.5f);
		} else if (countEnemy == 4) {
			MoveTo (-0.35f, 1.5f);
		}
		yield return new WaitForSeconds (2.8f);
		anim.Play (EncryptManager.getInstance ().decode ("YDcH"));
		if (countEnemy == 1) {
			MoveTo (0.75f, 0.6f);
		} else if (countEnemy == 2) {
			MoveTo (0.55f, 0.6f);
		} else if (countEnemy == 3) {
			transform.localScale = new Vector3 (1f, 1f, 1f);
			MoveTo (-0.55f, 0.6f);
		} else if (countEnemy == 4) {
			transform.localScale = new Vector3 (1f, 1f, 1f);
			MoveTo (-0.75f, 0.6f);
		}
		yield return new WaitForSeconds (2.0f);
		anim.Play (EncryptManager.getInstance ().decode ("YDcH"));
		if (countEnemy == 1) {
			MoveTo (2f, 1.5f);
		} else if (countEnemy == 2) {
			MoveTo (2f, 1.5f);
		} else if (countEnemy == 3) {
			MoveTo (-2, 1.5f);
		} else if (countEnemy == 4) {
			MoveTo (-2, 1.5f);

		}
	}

	/// <summary>
	/// Tweens only the x coordinate over time seconds, and each leg ends by playing a decoded state
	/// through setMoveComplete.
	/// </summary>
	void MoveTo (float posX, float time)
	{
		LeanTween.moveX (gameObject, posX, time).setOnComplete (setMoveComplete);
	}

	void setMoveComplete ()
	{
		anim.Play (EncryptManager.getInstance ().decode ("eyYFFw=="));
	}
}
