/*
 * Drives a 2D player character. Update runs each frame: it probes for a wall with a linecast,
 * tracks grounded versus airborne, blends horizontal speed toward the input, adds gravity and
 * moves through CharacterController2D. EasyJoystick events are turned by angle into MoveUp,
 * MoveRight, MoveLeft or MoveDown. These set the direction flags that Update, Jump and Fire read,
 * and releasing the stick clears them. Fire takes a bullet from the pool kind chosen by the
 * GameContext flags and aims it at a fixed point. Climbing with MoveUp can advance doors through
 * GamePlayControlMap2, and PlayerDie starts a death bounce before the object is removed and a life
 * is taken.
 */
using UnityEngine;
using System.Collections;
using Prime31;


public class ControlPlayer2 : MonoBehaviour
{
	// movement config
	public float gravity = -25f;
	public float runSpeed = 8f;
	public float groundDamping = 20f; // how fast do we change direction? higher means faster
	public float inAirDamping = 5f;
	public float jumpHeight = 3f;
	[HideInInspector]
	float normalizedHorizontalSpeed = 0;

	private CharacterController2D _controller;
	private Animator _animator;
	/// <summary>
	/// Velocity in units per second. Update scales it by deltaTime for move, then replaces it with
	/// the controller's own velocity after the move.
	/// </summary>
	private Vector3 _velocity;
	public Transform posBullet;
	public Transform posBulletS;
	/// <summary>
	/// Spread-shot muzzles. Fire takes one pooled bullet per entry and copies that point's position
	/// and rotation onto it.
	/// </summary>
	public Transform[] arrPostBulletS;
	[HideInInspector]
	public bool 
		isFire;
	[HideInInspector]
	public bool isJump;
	[HideInInspector]
	public bool isLie;
	[HideInInspector]
	public bool isRight,isLeft,isUp;
	[HideInInspector]
	public bool jumping;
	/// <summary>
	/// While true, a grounded MoveUp plays the shockwave instead of climbing. A destroyed door or
	/// door 6 clears it, and JumpToNextDoor sets it again.
	/// </summary>
	private bool isShockwave = true;
	/// <summary>
	/// While true, Fire does nothing and Jump cannot launch. Sideways moves, MoveDown and releasing
	/// the stick clear it.
	/// </summary>
	private bool isShockwaving;
	[HideInInspector]
	public bool needJump;
	/// <summary>
	/// PlayerDie does nothing while this is true.
	/// </summary>
	public bool isImmortal = true;
	GameObject boxDestroyBullet;
	GameObject boxDestroyBulletMid;
	/// <summary>
	/// Set to the last instance that ran Awake, so other scripts reach the player through it.
	/// </summary>
	public static ControlPlayer2 current;
	[HideInInspector]
	public bool isEnableJoyStick = true;
	[HideInInspector]
	public bool ignoreMoveByCRC;
	GameObject groundPlayer;
	GameObject groundPlayer2;
	SetTweenAlpha sta;

	Rigidbody2D myRigid;

	/// <summary>
	/// Fixed world-space aim point (0,1,0). Bullets are aimed from the muzzle toward it.
	/// </summary>
	Vector3 target;
	int curLevel;

	private ObjecPooling op;
	public AudioClip clipDie, clipFire;

	void Awake()
	{
		current = this;

		_animator = GetComponent<Animator>();
		_controller = GetComponent<CharacterController2D>();
		myRigid = GetComponent<Rigidbody2D>();
		sta = GetComponent<SetTweenAlpha> ();

		// listen to some events for illustration purposes
		_controller.onControllerCollidedEvent += onControllerCollider;
		_controller.onTriggerEnterEvent += onTriggerEnterEvent;
		_controller.onTriggerExitEvent += onTriggerExitEvent;

		target = new Vector3 (0, 1, 0);



	}

	void Start ()
	{

		// Reads the GameManager and GamePlayControlMap2 singletons, so both must exist before this
		// Start runs.
		curLevel = GameManager.Instance.curLevel;
		op = GameManager.Instance.objectPooling;
		boxDestroyBullet = GamePlayControlMap2.current.boxDestroyBulletBot;
		boxDestroyBulletMid = GamePlayControlMap2.current.boxDestroyBulletMid;
		groundPlayer = GamePlayControlMap2.current.groudnPlayer1;
		groundPlayer2 = GamePlayControlMap2.current.groudnPlayer2;
		if(boxDestroyBullet != null)
		{
			boxDestroyBullet.SetActive (false);  
		}

		sta.SetImortalPlayer (2);
		_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode("eDcEAg==")));
		// After two seconds this sets GameContext.isReady.
		StartCoroutine (DelayActiveNextDoor ());
	}
		
	void onControllerCollider( RaycastHit2D hit )
	{
		// bail out on plain old ground hits cause they arent very interesting
		if( hit.normal.y == 1f )
			return;
	}
		
	//Check trigger with enemy move on wall
	void onTriggerEnterEvent( Collider2D col )
	{
		// Only colliders with the decoded tag matter, and only while alive. Away from door 6,
		// lying down or being airborne avoids death; at door 6 any contact kills.
		if (col.gameObject.tag == EncryptManager.getInstance ().decode ("cDcFHlU8dywMH0k=") && !GameContext.playerDie) {
			if (GamePlayControlMap2.current.curDoor != 6) {
				if (!isLie && !jumping) {
					PlayerDie ();
				}
			} else {
				PlayerDie ();
			}
		}
	}
		
	void onTriggerExitEvent( Collider2D col )
	{
	}
	/// <summary>
	/// Result of this frame's wall probe. MoveLeft and MoveRight only set a speed when it is true.
	/// </summary>
	bool canMove;
	/// <summary>
	/// Set while airborne during a jump, so the mid bullet blocker is re-enabled exactly once on
	/// landing.
	/// </summary>
	bool needUpdate;
	RaycastHit2D hit;
	public LayerMask layerBoundary;
	public Transform checkWall;

	void Update()
	{
		
		if(!GameContext.gameWin || GameContext.isPause)
		{
			// A hit between the player and checkWall on layerBoundary zeros the horizontal input
			// for this frame.
			hit = Physics2D.Linecast (transform.position, checkWall.position, layerBoundary);
			if (hit && hit.collider != null) {
				normalizedHorizontalSpeed = 0;
				canMove = false;
			} else {
				canMove = true;
			}
		}
	
		if( _controller.isGrounded )
		{
			if (!GameContext.playerDie) {
				// Left alone after death, so PlayerDie's upward launch is not cancelled on the
				// ground.
				_velocity.y = 0;
			}
			jumping = false;
			// After a win the player walks to x = -2.9 first, then climbs to y = 2.
			if (GameContext.gameWin)
			{
				if (!needMoveUpToEndGameMap2)
				{
					MoveToEndGameMap2 ();
				}
				else
				{
					MoveUpToEndGameMap2 ();
				}
			}
			if(needUpdate)
			{
				if(boxDestroyBulletMid != null)
				{
					boxDestroyBulletMid.SetActive (true);
				}
				needUpdate = false;
			}
		}
		else
		{
			jumping = true;
			if (isJump) {
				needUpdate = true;

				if(boxDestroyBulletMid != null)
				{
					boxDestroyBulletMid.SetActive (false);
				}
				if (!GameContext.playerDie) {
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode ("eDcEAg==")));
				}
			}
		}
		// After a win, while paused, or while ignoreMoveByCRC holds, nothing below runs. That
		// includes gravity and move, and the win walk moves the transform directly instead.
		if (GameContext.gameWin || GameContext.isPause || ignoreMoveByCRC) {
			return; 
		}
		// With no direction held, the player stops and idles on the ground, but firing still works
		// in the air.
		if(!isLeft && !isRight && !isUp && !isLie && !isJump && !GameContext.playerDie)
		{
			normalizedHorizontalSpeed = 0;
			if(_controller.isGrounded)
			{
				_animator. Play(Animator.StringToHash(EncryptManager.getInstance ().decode("YTYIHFQXWyYFFw==")));
				if(isFire)
				{
					Fire ();
				}
			}
			if(isFire)
			{
				Fire ();
			}
		}
		// Holding A calls Jump every frame, and Jump only launches when grounded, so the jump
		// repeats on each landing.
		if (Input.GetKey (KeyCode.A) && !GameContext.playerDie) {
			Jump ();
		}

		if (Input.GetKeyUp (KeyCode.A)) {
			isJump = false;
		}
		if(needJump && !GameContext.isCompleteLevel)
		{
			Jump ();
		}
		// For example, with runSpeed 2, groundDamping 20 and a 1/60 s frame, the blend factor is
		// 0.333. From rest, x velocity reaches about 0.67 in the first frame.
		var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping;
		_velocity.x = Mathf.Lerp( _velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor );
		// Gravity builds up every frame before the move. On landing the grounded branch zeros it
		// again.
		_velocity.y += gravity * Time.deltaTime;
		if (!ignoreMoveByCRC) {
			_controller.move (_velocity * Time.deltaTime);

			_velocity = _controller.velocity;
		} 
	}

	/// <summary>
	/// Earliest Time.time at which Fire may shoot again.
	/// </summary>
	float nextTime;

	void Fire()
	{

		// The spread flag is checked first, then L, then M, F and the default. Pool index 2 serves
		// both M and spread, 5 serves F, and 1 serves the rest.
		if (Time.time > nextTime && !isShockwaving) {
			if (!GameContext.isBulletS) {
				if (!GameContext.isBulletL) {
					
					if(GameContext.isBulletM)
					{
						objBullSpawed = op.GetPooledBullet(2);
						SoundManager.current.PlaySound (SoundManager.current.clipPlayerFire);
					}
					else if(GameContext.isBulletF)
					{
						objBullSpawed = op.GetPooledBullet(5);
						SoundManager.current.PlaySound (SoundManager.current.clipDestroyBullet);
					}
					else
					{
						objBullSpawed = op.GetPooledBullet(1);
						SoundManager.current.PlaySound (SoundManager.current.clipPlayerFire);
					}
					
					// SetMoveBullet returns early on null, so an empty pool just skips the shot.
					SetMoveBullet (objBullSpawed);
				} else {
					SoundManager.current.PlaySound (SoundManager.current.clipPlayerFireBulletL);
					if (GameContext.isBulletR) {
						// The L shot sets the shared fire rate itself: 0.3 s with R, otherwise 0.4
						// s.
						GameContext.fireRatePlayer = 0.3f;
					} else {
						GameContext.fireRatePlayer = 0.4f;
					}
					// Starts the coroutine by its decoded name. Only coroutines started by name
					// can be stopped with StopCoroutine(string).
					StartCoroutine (EncryptManager.getInstance ().decode("YTIIBXI9Xi4MBnw="));
				}
			} else {
				SoundManager.current.PlaySound (SoundManager.current.clipPlayerFireBulletS);
				for (int i = 0; i < arrPostBulletS.Length; i++) {
					GameObject objBull = op.GetPooledBullet(2);
					if (objBull == null) {
						continue;
					}
					objBull.transform.position = arrPostBulletS [i].position;
					objBull.transform.rotation = arrPostBulletS [i].rotation;
					SetMoveBullet (objBull);
				}
			}
			// The cooldown covers every branch. With fireRatePlayer 0.4 at Time.time 10, the next
			// shot is allowed after 10.4.
			nextTime = Time.time + GameContext.fireRatePlayer;
		}
	}
		
	/// <summary>
	/// Fires two L bullets from posBullet 0.08 s apart. It stops early if the pool is empty.
	/// </summary>
	IEnumerator SpawBulletL()
	{
		GameObject objBull = op.GetPooledBulletL();
		if (objBull == null) {
			yield break;
		}
		objBull.transform.position = posBullet.position;
		objBull.SetActive (true);
		SetMoveBulletL (objBull);
		yield return new WaitForSeconds (0.08f);
		GameObject objBull2 = op.GetPooledBulletL();
		if (objBull2 == null) {
			yield break;
		}
		objBull2.transform.position = posBullet.position;
		objBull2.SetActive (true);
		SetMoveBulletL (objBull2);
		StopCoroutine (EncryptManager.getInstance ().decode("YTIIBXI9Xi4MBnw="));
	}
       GameObject objBullSpawed;
	Vector3 posTarget;
	/// <summary>
	/// Aims one bullet at target at speed 5. For example, a muzzle at (3,-3,0) gives the difference
	/// (-3,4,0), normalized to (-0.6,0.8,0). At door 6 the bullet goes straight up and its speed is
	/// left unchanged.
	/// </summary>
	void SetMoveBullet(GameObject bullet)
	{
		if (bullet == null) {
			return;
		}
		_bullScript = bullet.GetComponent<Bullet> ();
		// Spread bullets keep the position and rotation the caller copied from their muzzle.
		if (!GameContext.isBulletS) {
			bullet.transform.position = posBullet.position;
			bullet.transform.rotation = posBullet.rotation;
		}
		bullet.SetActive (true);
		if (GamePlayControlMap2.current.curDoor != 6) {
			if (!GameContext.isBulletS) {
				posTarget = (target - posBullet.position).normalized;
			} else {
				posTarget = (target - posBulletS.position).normalized;
			}
			_bullScript.vectorMove = posTarget;
			_bullScript.speed = 5;
		} else {
			_bullScript.vectorMove = Vector3.up;
		}
	}

	/// <summary>
	/// Turns the bullet's up axis toward target with LookRotation. Position and activation are left
	/// to the caller.
	/// </summary>
	void SetMoveBulletL(GameObject objBull)
	{
		Bullet objBullScript = objBull.GetComponent<Bullet>();
		Vector3 difference = target - posBullet.position;
		objBull.transform.rotation = Quaternion.LookRotation(Vector3.forward,difference);
		objBullScript.vectorMove = Vector3.up;
	}

	/// <summary>
	/// Clears isFire 0.3 s after it starts.
	/// </summary>
	IEnumerator DelayDisableFire()
	{
		yield return new WaitForSeconds (0.3f);
		isFire = false;
		StopCoroutine (EncryptManager.getInstance ().decode("dicFE0kMWzEIEFwtdCsbFw=="));
	}

 	public void Jump()
	{
		// Calling while dead re-enters PlayerDie.
		if (GameContext.playerDie) {
			PlayerDie ();
		} else {
			if (_controller.isGrounded && !GameContext.isCompleteLevel && !isShockwaving) {
				isJump = true;

				if (ignoreMoveByCRC) {
					ignoreMoveByCRC = false;
				}
				if (!isLie) {
					// A jump slows horizontal speed to 1.5, and the next grounded sideways move
					// sets it back to 2.
					runSpeed = 1.5f;
					// v = sqrt(2·h·g). With jumpHeight 3 and gravity -25 this is sqrt(150), about
					// 12.25, enough to rise 3 units. While lying, only isJump is set and there is
					// no launch.
					_velocity.y = Mathf.Sqrt (2f * jumpHeight * -gravity);
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("eDcEAg==")));
				}
				// Without a side held, the jump goes straight up.
				if (!isLeft && !isRight) {
					normalizedHorizontalSpeed = 0;
				}
			} else {
				// In the air, or when the jump is blocked, holding fire shoots instead.
				if (isFire) {
					Fire ();
				}
			}
		}

	}

	public void DisableJump()
	{
		isJump = false;
		needJump = false;
	}

	/// <summary>
	/// Sets the player facing and moving left, clears the other direction flags and hides the
	/// bottom bullet blocker. On the ground it also sets runSpeed to 2.
	/// </summary>
	void MoveLeft()
	{

		isLeft = true;
		isRight = false;
		isUp = false;
		isLie = false;
		if (boxDestroyBullet != null) {
			boxDestroyBullet.SetActive (false);
		}
		isShockwaving = false;
		ignoreMoveByCRC = false;
		if (canMove) {
			normalizedHorizontalSpeed = -1;
		}
		// Negating x flips the sprite only when it faces right, and the scale's size is kept.
		if (transform.localScale.x > 0) {
			transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
		if(_controller.isGrounded)
		{
			if (!isJump) {
				if (isFire) {
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YDcHLVYhQCc=")));
					Fire ();
				} else {
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YDcHLVwtVDY2AFkvWjY=")));
				}
			}
			runSpeed = 2f;
		}
		else
		{
			if (isFire) {
				Fire ();
			}
		}
	}

	/// <summary>
	/// Mirror of MoveLeft that faces and moves right.
	/// </summary>
	void MoveRight()
	{
		isRight = true;
		isLeft = false;
		isUp = false;
		isLie = false;
		if (boxDestroyBullet != null) {
			boxDestroyBullet.SetActive (false);
		}
		isShockwaving = false;
		ignoreMoveByCRC = false;
		if (canMove) {
			normalizedHorizontalSpeed = 1;
		}
		if (transform.localScale.x < 0) {
			transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
		if(_controller.isGrounded)
		{
			if (!isJump) {
				if(isFire)
				{
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YDcHLVYhQCc=")));
					Fire ();
				}
				else
				{
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YDcHLVwtVDY2AFkvWjY=")));
				}
			}
			runSpeed = 2f;
		}
		else
		{
			if (isFire) {
				Fire ();
			}
		}
	}

	/// <summary>
	/// The first call of a hold clears the other flags and resets the scale. Later calls skip that
	/// block and only run the grounded logic.
	/// </summary>
	void MoveUp()
	{
		if (!isUp) {
			isUp = true;
			isLie = false;
			isRight = false;
			isLeft = false;
			if (boxDestroyBullet != null) {
				boxDestroyBullet.SetActive (false);
			}
			transform.localScale = new Vector3 (1, 1, 1);
		}
		normalizedHorizontalSpeed = 0;
		if(_controller.isGrounded)
		{
			// Once the door is destroyed, the shockwave is dropped for good and normal movement is
			// frozen until a side move or a jump.
			if (GamePlayControlMap2.current.isDoorDestroy) {
				isShockwave = false;
				ignoreMoveByCRC = true;
			}
			if (isShockwave) {
				if (GamePlayControlMap2.current.curDoor != 6) {
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YSoGEVs/UzQM")));
					isShockwaving = true;
					SoundManager.current.PlaySound (SoundManager.current.clipPlayerElectric);
				} else {
					_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YTYIHFQXWyYFFw==")));
					isShockwave = false;
					isShockwaving = true;
                }
			} else {
				if (!isJump) {
					if (GamePlayControlMap2.current.curDoor != 6) {
						if (!jumping) {
							_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YDcH")));
						}

						// Counts climbing frames and passes the count to SetEffectBG. It is reset
						// when the next door starts.
						countMoveUp++;
						Vector3 targetDir = (target - transform.position).normalized;
						// The direction is normalized and scaled by deltaTime, so the climb is
						// about one unit per second.
						transform.Translate (targetDir * Time.deltaTime);
						// Keeps the ground marker 0.1 below the player's feet as the player
						// climbs.
						groundPlayer.transform.position = new Vector3 (0, transform.position.y - 0.1f, 0);
						GamePlayControlMap2.current.SetEffectBG (countMoveUp);
						// Above y -1.4, once the map allows it, the ground snaps back to -1.95,
						// the next door starts and the player jumps to it.
						if (transform.position.y > -1.4f && GamePlayControlMap2.current.playerJumpNow) {
							groundPlayer.transform.position = new Vector3 (0, -1.95f, 0);
							GamePlayControlMap2.current.StartNextDoor ();
							JumpToNextDoor ();
							countMoveUp = 0;
							if (GamePlayControlMap2.current.curDoor == 6) {
								groundPlayer.transform.position = new Vector3 (0, -2.2f, 0);
								groundPlayer2.transform.position = new Vector3 (0, -2.2f, 0);

							}
						}
					} else {
						isShockwaving = false;
						_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YTYIHFQXWyYFFw==")));
						if (isFire) {
							Fire ();
						} 
					}

				}
			}
		}
	}

	/// <summary>
	/// Puts the player in the lying state and shows the bottom bullet blocker, which any other move
	/// hides again.
	/// </summary>
	void MoveDown()
	{
		if (!isLie) {
			isLie = true;
			isRight = false;
			isUp = false;
			isLeft = false;
			if (boxDestroyBullet != null) {
				boxDestroyBullet.SetActive (true);
			}
			if (isShockwaving) {
				isShockwaving = false;
			}
		}
		if(_controller.isGrounded)
		{
			normalizedHorizontalSpeed = 0;
			if(isFire)
			{
				_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("fisMLVYhQCc=")));
				Fire ();
			}
			else
			{
				_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("fisMLVksXic=")));
			}
		}
	}

	void OnEnable()
	{
		EasyJoystick.On_JoystickMove += On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
	}

	void OnDisable()
	{
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}

	/// <summary>
	/// Removing a handler that is not subscribed has no effect in C#, so repeating OnDisable's
	/// removal here is harmless.
	/// </summary>
	void OnDestroy()
	{
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}

	void On_JoystickMove(MovingJoystick move)
	{
		if (!GameContext.playerDie && !GameContext.isCompleteLevel && isEnableJoyStick) {
			// Angle in degrees with 0 straight up. The bounds are exclusive, so exactly 45, 130,
			// -45 or -130 calls nothing; 90 calls MoveRight.
			float joyAngle = move.Axis2Angle (true);


			if (-45< joyAngle && joyAngle < 45) {
				MoveUp ();
			}
			if (45 < joyAngle && joyAngle < 130) {

				MoveRight ();
			}
			if (130 < joyAngle || joyAngle < -130) {
				// Lying down is only allowed on level 2 and away from door 6.
				if (curLevel == 2 && GamePlayControlMap2.current.curDoor != 6) {
					MoveDown ();
				}
				
			}
			if (-130 < joyAngle && joyAngle < -45) {
				MoveLeft ();
			}
		}
	}

	/// <summary>
	/// Releasing the stick clears every direction and the shockwave. It also idles the player when
	/// grounded or frozen by ignoreMoveByCRC.
	/// </summary>
	void On_JoystickMoveEnd(MovingJoystick move)
	{
		if (boxDestroyBullet != null) {
			boxDestroyBullet.SetActive (false);
		}
		if (isRight) {
			isRight = false;
		}
		if (isUp) {
			isUp = false;
		}
		if (isLeft) {
			isLeft = false;
		}
		if (isLie) {
			isLie = false;
		}
		if (isShockwaving) {
			isShockwaving = false;
		}
		if (ignoreMoveByCRC) {
			_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YTYIHFQXWyYFFw==")));
		}
		if (_controller.isGrounded) {
			normalizedHorizontalSpeed = 0;
			_animator.Play (Animator.StringToHash (EncryptManager.getInstance ().decode("YTYIHFQXWyYFFw==")));
		}
	}

	public void SetPosYPlayer()
	{
		// -1.95 is the same ground height that MoveUp snaps the ground marker to.
		gameObject.transform.position = new Vector3 (transform.position.x, -1.95f, transform.position.z);
	}
	public void JumpToNextDoor()
	{
		isEnableJoyStick = false;
		isShockwave = true;
		ignoreMoveByCRC = false;
		_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("eDcEAg==")));
		// Doubling the height gives sqrt(300), about 17.32, which launches the player twice as
		// high as a normal jump.
		_velocity.y = Mathf.Sqrt (2f * jumpHeight * 2 * -gravity);

		isEnableJoyStick = true;
		StartCoroutine (DelayActiveNextDoor ());
	}
	/// <summary>
	/// PlayerDie clears isReady, and this sets it again two seconds after each start or door jump.
	/// </summary>
	IEnumerator DelayActiveNextDoor()
	{
		yield return new WaitForSeconds (2f);
		GameContext.isReady = true;
	}

	public void PlayerDie(){
		if (!isImmortal) {
			needJump = false;
			GameManager.Instance.DisableJoystick ();
			GameContext.playerDie = true;
			GameContext.isReady = false;
			normalizedHorizontalSpeed = 0;
			SoundManager.current.PlaySound (SoundManager.current.clipPlayerDie);
			_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("disM")));
			// A smaller bounce: sqrt(jumpHeight · 25) = sqrt(75), about 8.66.
			_velocity.y = Mathf.Sqrt (jumpHeight * -gravity);
			StartCoroutine (EncryptManager.getInstance ().decode("dicFE0kMWyc="));
		} 
	}

	/// <summary>
	/// After 0.5 s it plays the final animation and removes the controller and rigidbody. After
	/// another 1 s it takes a life and destroys the player.
	/// </summary>
	IEnumerator DelayDie()
	{
		yield return new WaitForSeconds (0.5f);
		_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("disMLVwhVw==")));
		Destroy (_controller);
		Destroy (myRigid);
		yield return new WaitForSeconds (1f);
		GameManager.Instance.MinusLife ();
		StopCoroutine (EncryptManager.getInstance ().decode("dicFE0kMWyc="));
		Destroy (gameObject);
	}

	void MoveToEndGameMap2()
	{
		GameManager.Instance.DisableJoystick ();
		if (transform.localScale.x > 0) {
			transform.localScale = new Vector3 (-1, 1, 1);
		}
		_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YDcHLVwtVDY2AFkvWjY=")));
		// Walks left at 1.5 units per second. MoveTowards lands exactly on -2.9, so the equality
		// check below succeeds.
		transform.position = Vector3.MoveTowards (transform.position, new Vector3 (-2.9f, transform.position.y, transform.position.z), Time.deltaTime * 1.5f);
		if (transform.position.x == -2.9f) {
			needMoveUpToEndGameMap2 = true;
		}
	}

	void MoveUpToEndGameMap2()
	{
		// Called every frame of the climb until y reaches 2.
		GamePlayControlMap2.current.SetPadle ();
		if (transform.localScale.x < 0) {
			transform.localScale = new Vector3 (1, 1, 1);
		}
		_animator.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YTYIHFQXQCsOGkQ=")));
		transform.position = Vector3.MoveTowards (transform.position, new Vector3 (transform.position.x, 2, transform.position.z), Time.deltaTime * 1.5f);
		if (transform.position.y == 2) {
			print (EncryptManager.getInstance ().decode("XCcRBhAkVzQMHhAmXTU="));
		}
	}
	private int countMoveUp;
	bool needMoveUpToEndGameMap2;
	/// <summary>
	/// Bullet component of the last bullet that SetMoveBullet aimed.
	/// </summary>
	Bullet _bullScript;
}
