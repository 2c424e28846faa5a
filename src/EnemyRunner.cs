/*
 * Moves a ground enemy through a Prime31 CharacterController2D: Update applies gravity, eases
 * horizontal speed toward normalizedHorizontalSpeed times runSpeed, passes the result to move,
 * then reads back the controller's velocity. Start faces the enemy toward the player and turns on
 * shooting in level 3. isFire, needFire and two coroutines started by decoded names switch it
 * between running and stopping to shoot. Controller trigger events handle a tagged kill once
 * canDestroy is open, a stop in water, and removal at boundaries. Jump, which is public, either
 * turns the runner round or gives a low or a high hop.
 */
using UnityEngine;
using System.Collections;

public class EnemyRunner : MonoBehaviour
{
	public int score;
	[HideInInspector]
	private float normalizedHorizontalSpeed;
	private Prime31.CharacterController2D _controller;
	private Animator _animator;
	private Vector3 _velocity;
	private int direction;
	private GameObject player;
	public float gravity = -25f;
	public float runSpeed = 2f;
	public float groundDamping = 20f;
	public float inAirDamping = 5f;
	public float jumpHeight = 3f;
	public bool isJump;
	/// <summary>
	/// Direction codes stored in direction; ChangeDir marks a change so Run applies speed and scale
	/// once.
	/// </summary>
	const int DIR_LEFT = 1;
	const int DIR_RIGHT = 2;
	public GameObject effDestroy;
	public Transform posBullet;
	private ObjecPooling op;
	public bool needFire;
	private int curLevel;
	/// <summary>
	/// Opened by leaving either boundary tag and closed again by one kill.
	/// </summary>
	public bool canDestroy;
	/// <summary>
	/// Once the water tag sets it, Update returns early and the runner stops moving; nothing here
	/// clears it.
	/// </summary>
	private bool onWater;
	private bool isFire;
	private bool isNeedUpdateDir;
	public bool needCheckBecame;
	private bool isEnable;

	void Awake ()
	{
		_animator = GetComponent<Animator> ();
		_controller = GetComponent<Prime31.CharacterController2D> ();
	}

	void Start ()
	{
		op = GameManager.Instance.objectPooling;
		player = GameManager.staticPlayer;
		_controller.onControllerCollidedEvent += onControllerCollider;
		_controller.onTriggerEnterEvent += onTriggerEnterEvent;
		_controller.onTriggerExitEvent += onTriggerExitEvent;
		SetDir ();
		curLevel = GameContext.currentLevel;
		if (curLevel == 3) {
			needFire = true;
		}
	}

	void onControllerCollider (RaycastHit2D hit)
	{
		if (hit.normal.y == 1f)
			return;
	}

	void onTriggerEnterEvent (Collider2D col)
	{
		if (col.gameObject.tag == EncryptManager.getInstance ().decode ("cDcFHlU8Yi4IC1U6") && canDestroy) {
			Die ();
			canDestroy = false;
		}
		 
		if (col.gameObject.tag == EncryptManager.getInstance ().decode ("ZSMdF0I=")) {
			print (EncryptManager.getInstance ().decode ("RjAAFVctQGIeE0QtQGI="));
			onWater = true;
			_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELUQ6WyUOF0IXRSMdF0I=")));
		}


		if (col.gameObject.tag == EncryptManager.getInstance ().decode ("cC0RNlkt")) {

			Destroy (gameObject);
		}
		// On entry, a left-moving runner is removed by one boundary tag and a right-moving one by
		// the other.
		if (direction == DIR_LEFT) {
			if (col.gameObject.tag == EncryptManager.getInstance ().decode ("cC0cHFQpQDs=")) {
				
				Destroy (gameObject);
			}
		} else if (col.gameObject.tag == EncryptManager.getInstance ().decode ("cC0cHFQpQDtJAFkvWjY=")) {

			Destroy (gameObject);
		}

	}

	void onTriggerExitEvent (Collider2D col)
	{
		if (col.gameObject.tag == EncryptManager.getInstance ().decode ("cC0cHFQpQDtJAFkvWjY=") || col.gameObject.tag == EncryptManager.getInstance ().decode ("cC0cHFQpQDs=")) {
			canDestroy = true;
		}
	}

	void Update ()
	{
		if (onWater)
			return;
		if (needCheckBecame && !isEnable) {
			return;
		}
		if (_controller.isGrounded) {
			
			// On the ground, a runner that is not firing plays the run state and moves, and a
			// firing one calls Fire while needFire is set; in the air only the fall state plays.
			if (!isFire) {
				_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELUI9XA==")));
				Run ();
				// isJump is set only on a grounded frame, so Jump does nothing before the runner
				// first lands.
				isJump = true;
			} else {
				if (needFire) {
					Fire ();
				}
			}
		} else {
			_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVo9XzI=")));
		}

		// Example: with groundDamping 20 at 60 fps, the Lerp factor is 20/60, so each frame closes
		// a third of the gap to the target speed.
		var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping;

		_velocity.x = Mathf.Lerp (_velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor);
		_velocity.y += gravity * Time.deltaTime;
		_controller.move (_velocity * Time.deltaTime);

		// grab our current _velocity to use as a base for all calculations
		_velocity = _controller.velocity;
	}

	void Fire ()
	{
		// Zeroes input so the runner slows to a stop while shooting; the coroutine started here is
		// named by a decoded string.
		normalizedHorizontalSpeed = 0;
		_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVYhQCc=")));
		StartCoroutine (EncryptManager.getInstance ().decode ("dicFE0kMWzEIEFwtdCsbFw=="));
	}

	void Run ()
	{
		// Speed and scale change once per ChangeDir: left means speed -1 with positive scale x,
		// right means speed 1 with negative scale x.
		if (direction == DIR_LEFT && isNeedUpdateDir) {
			normalizedHorizontalSpeed = -1;

			if (transform.localScale.x < 0) {
				transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
			isNeedUpdateDir = false;

			
		} else if (direction == DIR_RIGHT && isNeedUpdateDir) {
			normalizedHorizontalSpeed = 1;
			if (transform.localScale.x > 0) {
				transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			}
			isNeedUpdateDir = false;
		}

		// In level 3, each grounded run frame without isFire starts another coroutine by a decoded
		// name.
		if (curLevel == 3 && !isFire) {
			StartCoroutine (EncryptManager.getInstance ().decode ("dicFE0kOWzAM"));
		}
	}

	public void Jump ()
	{
		if (!isJump)
			return; 
		// The int Range gives 0, 1 or 2, meaning turn, hop 0.3 or hop 1.2. Take-off speed is
		// sqrt(2 * h * -gravity); with gravity -25, h 1.2 gives sqrt(60) ≈ 7.75 and h 0.3 gives
		// sqrt(15) ≈ 3.87.
		int randIndex = Random.Range (0, 3);
		if (randIndex == 0) {
			
			if (direction == DIR_LEFT) {
				ChangeDir (DIR_RIGHT);

			} else {
				ChangeDir (DIR_LEFT);

			}
			Run ();
        
		} else if (randIndex == 1) {
			jumpHeight = 0.3f;
			_velocity.y = Mathf.Sqrt (2f * jumpHeight * -gravity);
		} else if (randIndex == 2) {
			jumpHeight = 1.2f;
			_velocity.y = Mathf.Sqrt (2f * jumpHeight * -gravity);
		}

	}

	void SetDir ()
	{
		if (player == null) {
			player = GameManager.staticPlayer;
		}
		float playerPos = player.transform.position.x;
		float myPos = this.transform.position.x;
		// Equal x counts as the player being on the right.
		if (myPos > playerPos) {
			ChangeDir (DIR_LEFT);
		} else {
			ChangeDir (DIR_RIGHT);
		}
		
	}

	void ChangeDir (int _dir)
	{
		direction = _dir;
		isNeedUpdateDir = true;
	}

	void Die ()
	{
		ScoreManager.current.AddScore (score);
		SoundManager.current.PlaySound (SoundManager.current.clipEnemyDie);
		_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("VywELVQhVw==")));
		// Pops 0.5 right and 1.2 up in 0.1 s before MoveComplete spawns effDestroy and destroys
		// the object.
		LeanTween.move (gameObject, new Vector3 (transform.position.x + 0.5f, transform.position.y + 1.2f, transform.position.z), 0.1f).setOnComplete (MoveComplete);
	}
       
	void MoveComplete ()
	{
		Instantiate (effDestroy, gameObject.transform.position, Quaternion.identity);
		Destroy (gameObject);
	}

	public void DestroyObj ()
	{
		Destroy (gameObject);
	}

	public void SpawBullet ()
	{
		GameObject obj = op.GetPooledBulletEnemy ();
		if (obj == null) {
			return;
		}
		obj.transform.position = posBullet.position;
		obj.transform.rotation = Quaternion.identity;
		obj.SetActive (true);
		BulletEnemy bul = obj.GetComponent<BulletEnemy> ();
		if (direction == DIR_LEFT) {
			bul.vectorMove = Vector2.left;
		} else {
			bul.vectorMove = Vector2.right;
		}
	}

	/// <summary>
	/// Clears needFire at once so Update stops calling Fire, then after 0.6 s resumes running in
	/// the current direction.
	/// </summary>
	IEnumerator DelayDisableFire ()
	{
		needFire = false;
		yield return new WaitForSeconds (0.6f);
		isFire = false;
		if (direction == DIR_LEFT) {
			normalizedHorizontalSpeed = -1;
		} else {
			normalizedHorizontalSpeed = 1;
		}

		StopCoroutine (EncryptManager.getInstance ().decode ("dicFE0kMWzEIEFwtdCsbFw=="));
	}

	IEnumerator DelayFire ()
	{
		// The int overload gives a wait of 2 or 3 seconds before the runner stops to shoot.
		yield return new WaitForSeconds (Random.Range (2, 4));
		isFire = true;
		needFire = true;

		StopCoroutine (EncryptManager.getInstance ().decode ("dicFE0kOWzAM"));
	}

	void OnBecameInvisible ()
	{
		// Only a runner that has been visible is destroyed on leaving view; one spawned off screen
		// survives until it first appears.
		if (isEnable) {
			Destroy (gameObject);
		}

		isEnable = false;
	}

	void OnBecameVisible ()
	{
		isEnable = true;
	}
}
