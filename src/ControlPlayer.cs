/*
 * Drives the player character. Each frame, Update checks for a wall between the player and a
 * marker point, handles landing and the idle pose, starts a queued jump and reads the keyboard. It
 * then smooths horizontal velocity, adds gravity and moves through the Prime31
 * CharacterController2D. Keyboard input and EasyJoystick events write the same shared direction
 * flags (isLeft, isRigh, isUp, isDown, isLie, isLan, isFire), which Update, Fire and the
 * bullet-aiming methods read later. Fire takes a pooled bullet chosen by the GameContext bullet
 * flags and aims it from those flags. Controller trigger callbacks run the spawning and camera
 * events for levels 1 and 3 and call PlayerDie on lethal tags; PlayerDie launches a short hop,
 * picks a level-3 respawn point, and delayDie later removes the physics components and the object.
 */
using System.Collections;
using Prime31;
using UnityEngine;

public class ControlPlayer : MonoBehaviour
{
    /// <summary>
    /// Spawn point and rotation for single bullets; SetMoveBullet copies it onto every bullet
    /// except spread shots, and both laser shots take their position and rotation from it.
    /// </summary>
    public Transform posBullet;
    /// <summary>
    /// True while fire is held. It is set by the S key here or by other components through this
    /// public field. Every movement method and Update's idle branch call Fire while it is true.
    /// </summary>
    public bool isFire;
    private bool isDown;
    /// <summary>
    /// Gates the keyboard run animation: while false, holding an arrow key does not restart the run
    /// state. StartAnimation and EndAnimation toggle it.
    /// </summary>
    private bool isEndAnimation = true;
    private bool isFacingRight = true;
    /// <summary>
    /// Starts true, and is public so other components can change it. While true, only the first of
    /// the three lethal trigger tags still kills the player.
    /// </summary>
    public bool isImmortal = true;
    /// <summary>
    /// Set by crouching (down) while on water. It blocks the keyboard left and right keys, and lets
    /// the player survive the second and third lethal tags.
    /// </summary>
    private bool isLan;
    private bool isLeft;
    /// <summary>
    /// Grounded crouch pose on land. Jump checks it to drop through one-way platforms instead of
    /// jumping; releasing down or ending a joystick move clears it.
    /// </summary>
    private bool isLie;
    /// <summary>
    /// Jump request polled by Update each frame; MoveByKeyboard sets it while A is held, and it
    /// stays set until DisableJump clears it.
    /// </summary>
    [HideInInspector]
    public bool needJump;
    /// <summary>
    /// Horizontal input in the range -1 to 1. Update multiplies it by runSpeed to get the target x
    /// velocity.
    /// </summary>
    [HideInInspector]
    private float normalizedHorizontalSpeed;
    /// <summary>
    /// Kept in step with the right key or joystick direction. Update's idle branch only runs while
    /// this and the other three direction flags are all false.
    /// </summary>
    [HideInInspector]
    public bool isRigh;
    private bool isUp;
    private Rigidbody2D myRigid;
    /// <summary>
    /// True between entering and leaving a level-1 water trigger. It selects the water animations,
    /// blocks jumping and changes bullet aiming.
    /// </summary>
    private bool onWater;

    private CharacterController2D _controller;
    private Animator _animator;
    /// <summary>
    /// Velocity carried between frames. After each move it is overwritten with the controller's
    /// resolved velocity, so collisions feed back into the next frame.
    /// </summary>
    private Vector3 _velocity;
    public Transform posBulletS;
    /// <summary>
    /// Muzzle points for the spread weapon; Fire takes one pooled bullet per entry, skipping an
    /// entry when the pool returns null.
    /// </summary>
    public Transform[] arrPostBulletS;
    /// <summary>
    /// Layers that the Update linecast treats as a wall between the player and checkWall.
    /// </summary>
    public LayerMask layerBoudary;
    public Transform checkWall;
    private GamePlayControl gpc;
    private RaycastHit2D hit;
    /// <summary>
    /// True once the player has been airborne in an Update pass. Update clears it on landing to
    /// play the ground sound once, and SetMoveBullet uses it to pick the airborne aiming rules.
    /// </summary>
    private bool jumping;
    [HideInInspector]
    public bool isJump;
    private ObjecPooling op;
    private SetTweenAlpha sta;
    /// <summary>
    /// Level number cached in Start; the trigger handlers branch on it, while PlayerDie reads
    /// GameContext.currentLevel instead.
    /// </summary>
    private int curLevel;
    /// <summary>
    /// Points at whichever instance ran Awake last.
    /// </summary>
    public static ControlPlayer Instance;
    /// <summary>
    /// Half the main camera's visible height, cached in Start; PlayerDie uses it to cast a ray
    /// across the whole visible height.
    /// </summary>
    private float sizeCam;
    /// <summary>
    /// Recomputed every Update from the wall linecast. It gates only the joystick move methods; the
    /// keyboard path sets the speed directly.
    /// </summary>
    private bool canMove;
    /// <summary>
    /// Time.time after which Fire may shoot again.
    /// </summary>
    private float nextFire;
    private GameObject objBullSpawed;
    /// <summary>
    /// Set while a drop-through from the crouch is under way, so Update does not replace the drop
    /// animation with the jump animation; DisableJump clears it.
    /// </summary>
    private bool isIgnoreOneway;
    private Bullet _bullScript;
    /// <summary>
    /// Position of the first laser shot, reused for the second shot 0.08 s later.
    /// </summary>
    private Vector3 posSpawL2;
    /// <summary>
    /// Gates a single play of the grounded death animation in Update's idle branch; playing it
    /// clears the flag.
    /// </summary>
    private bool isEndAnimDie;
    public LayerMask layerGround;
    private RaycastHit2D[] _hit2;
    private RaycastHit2D _hit;
    /// <summary>
    /// Respawn anchor chosen in PlayerDie. It starts at the zero vector, and PlayerDie treats x and
    /// y both zero as "nothing found yet".
    /// </summary>
    private Vector3 posSpawPlayer;
    [HideInInspector]
    public bool isDisableJoystick;

    // movement config
    public float gravity = -25.0f;
    /// <summary>
    /// Changed at runtime: Jump and JumpToEndGame set it to 1.5, and every grounded move sets it
    /// back to 2.
    /// </summary>
    public float runSpeed = 2.0f;
    public float groundDamping = 20f; // how fast do we change direction? higher means faster
    /// <summary>
    /// Lerp rate used while airborne, so direction changes in the air are four times slower than on
    /// the ground with the defaults.
    /// </summary>
    public float inAirDamping = 5f;
    /// <summary>
    /// Target apex height of a jump. PlayerDie sets it to 0.3 and JumpToEndGame to 1, and this
    /// class does not set it back.
    /// </summary>
    public float jumpHeight = 3f;

    /// <summary>
    /// Caches components and hooks the controller's collision and trigger events; it runs before
    /// Start, so the handlers are live from the first physics step.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        _animator = GetComponent<Animator>();
        _controller = GetComponent<CharacterController2D>();
        myRigid = GetComponent<Rigidbody2D>();
        sta = GetComponent<SetTweenAlpha>();

        _controller.onControllerCollidedEvent += onControllerCollider;
        _controller.onTriggerEnterEvent += onTriggerEnterEvent;
        _controller.onTriggerExitEvent += onTriggerExitEvent;

    }

    /// <summary>
    /// Reads the level, the pool and the gameplay controller from their singletons. It must run
    /// after those exist, because the trigger handlers and Fire use the cached references. It then
    /// plays the decoded start state and passes a duration of 2 to SetTweenAlpha's immortal
    /// routine.
    /// </summary>
    private void Start()
    {
        sizeCam = Camera.main.orthographicSize;
        curLevel = GameManager.Instance.curLevel;
        op = GameManager.Instance.objectPooling;
        gpc = GamePlayControl.Instance;
        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("eDcEAg==")));

        sta.SetImortalPlayer(2);
    }

    private void OnDrawGizmos()
    {

    }

    #region functions

    /// <summary>
    /// After 1 s, clears the controller's one-way ignore flag, then stops a coroutine by its
    /// decoded method name.
    /// </summary>
    private IEnumerator DelayOneWay()
    {
        yield return new WaitForSeconds(1.0f);
        _controller.ignoreOneWayPlatformsThisFrame = false;
        StopCoroutine(EncryptManager.getInstance().decode("dicFE0kHXCc+E0k="));
    }

    /// <summary>
    /// Sets isImmortal at once, then plays the same decoded animation state at 0.5 s and again 2 s
    /// later.
    /// </summary>
    private IEnumerator PlayerImmortal()
    {
        isImmortal = true;
        yield return new WaitForSeconds(0.5f);
        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("cCMdBkU=")));
        yield return new WaitForSeconds(2f);
        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("cCMdBkU=")));
    }
    #endregion

    #region Event Listeners
    void onControllerCollider(RaycastHit2D hit)
    {
    }


    /// <summary>
    /// Handles trigger entry through the controller. Level 1 and level 3 each have their own tag
    /// chains that spawn enemies and items or move the camera. After the level branch, the three
    /// lethal tags are checked for every level. Each tag string is decoded on every comparison.
    /// </summary>
    void onTriggerEnterEvent(Collider2D col)
    {
        // The water check is a separate if, so a water trigger also falls through to the following
        // else-if chain.
        if (curLevel == 1)
        {
            if (col.gameObject.tag == EncryptManager.getInstance().decode("ZSMdF0I="))
            {
                onWater = true;
                jumping = false;
                isJump = false;
                needJump = false;
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAHw==")));
            }
            if (col.gameObject.tag == EncryptManager.getInstance().decode("cSoMEVsPQC0cHFQ="))
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXeyYFFw==")));
                // Nudges the player 0.1 forward in the facing direction and 0.4 up when this tag
                // is entered.
                if (isFacingRight)
                {
                    transform.position = new Vector3(transform.position.x + 0.1f, transform.position.y + 0.4f, transform.position.z);
                }
                else
                {
                    transform.position = new Vector3(transform.position.x - 0.1f, transform.position.y + 0.4f, transform.position.z);
                }
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("cDAAFVQt"))
            {
                Bridge bri = col.gameObject.GetComponent<Bridge>();
                // The coroutine runs on this player, so it stops if the player object is
                // destroyed.
                StartCoroutine(bri.BrigdeDestroy());
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTIIBRAnXCdJF14l"))
            {
                gpc.SpawEnemBaloRight(1);
                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTIIBRAtXC9JHl8nQg=="))
            {
                // The count lives in GameContext and is not reset here, so it keeps climbing
                // across respawns. For example, on the second entry a player below y 0.5 gets
                // right spawn slot 2, and one above gets slot 1. From the fifth entry on, only the
                // right-loop flag is set.
                GameContext.countTriggerBoxEnemyLoop++;

                if (GameContext.countTriggerBoxEnemyLoop == 1)
                {
                    gpc.numberPosRight = 1;
                }
                else if (GameContext.countTriggerBoxEnemyLoop == 2)
                {
                    if (transform.position.y < 0.5f)
                    {
                        gpc.numberPosRight = 2;
                    }
                    else
                    {
                        gpc.numberPosRight = 1;
                    }
                }
                else if (GameContext.countTriggerBoxEnemyLoop == 3)
                {
                    gpc.numberPosRight = 1;
                }
                else if (GameContext.countTriggerBoxEnemyLoop == 4 && gpc.isSpawEnmLoopLeft)
                {
                    gpc.isSpawEnmLoopLeft = false;
                }

                gpc.isSpawEnmLoopRight = true;
                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTIIBRAhRicEUkAnRScb"))
            {
                // The first three entries spawn item power bullets (1,0), then (4,0), then both
                // (1,0) and (3,1). Later entries spawn nothing but still destroy the trigger.
                GameContext.countTriggerBoxItemPower++;
                if (GameContext.countTriggerBoxItemPower == 1)
                {
                    gpc.SpawItemPowerBullet(1, 0);
                }
                else if (GameContext.countTriggerBoxItemPower == 2)
                {
                    gpc.SpawItemPowerBullet(4, 0);
                }
                else if (GameContext.countTriggerBoxItemPower == 3)
                {
                    gpc.SpawItemPowerBullet(1, 0);
                    gpc.SpawItemPowerBullet(3, 1);
                }

                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTYGAhA7QiMeUlUmV2IFHV84"))
            {
                gpc.isSpawEnmLoopRight = false;
                gpc.isSpawEnmLoopLeft = false;
                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("cSoMEVtoUC0aAQ=="))
            {
                // Freezes joystick input and zeroes the horizontal speed while the camera moves.
                // Keyboard input is not blocked by isDisableJoystick.
                GameManager.Instance.sfp.MoveCamera();
                isDisableJoystick = true;
                normalizedHorizontalSpeed = 0;
                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("cS0EAlwtRidJHlU+Vy4="))
            {
                print(EncryptManager.getInstance().decode("US0EAlwtRidJHlU+Vy5FUl4tSjZJHlU+Vy5JHF8/"));
                // Stops every coroutine on this behaviour, including a running delayDie, laser
                // burst or bridge coroutine started here.
                StopAllCoroutines();
            }
        }
        else if (curLevel == 3)
        {
            if (col.gameObject.tag == EncryptManager.getInstance().decode("YTYGHFUFXTQM"))
            {
                // Parents the player to the platform so it rides along; onTriggerExitEvent clears
                // the parent.
                transform.parent = col.gameObject.transform;
            }

            if (col.gameObject.tag == EncryptManager.getInstance().decode("YTYGHFUOUy4FNl8/XA=="))
            {
                bool isFallingDown = col.gameObject.GetComponent<StoneFallingDown>().isFallingDown;

                // A falling stone kills only while it is falling, the player is not immortal and
                // not already dead.
                if (isFallingDown && !isImmortal && !GameContext.playerDie)
                {
                    PlayerDie();
                }
            }
            if (col.gameObject.tag == EncryptManager.getInstance().decode("YTIIBRAnXCdJF14l"))
            {
                GameContext.countTriggerBoxSpawOneEnm++;

                // Only the third entry spawns with the first argument 2; all other entries,
                // including the first two and any after the third, use 4.
                if (GameContext.countTriggerBoxSpawOneEnm == 3)
                {
                    gpc.SpawOneEnemy(2, true);
                }
                else
                {
                    gpc.SpawOneEnemy(4, true);
                }

                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTIIBRAtXC9JHl8nQmIFF1Y8EjAAFVg8"))
            {
                // This trigger is not destroyed, so re-entering it sets the flag again.
                gpc.isSpawEnmLoopLeftRight = true;
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTYGAhA7QiMeUlUmV2IFHV84"))
            {
                gpc.isSpawEnmLoopLeftRight = false;
                gpc.isSpawEnmFollowPos = false;
                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTIIBRAtXC9JFF8kXi0eUkAnQQ=="))
            {
                // Picks the spawn position for the follow-position loop from the entry count; a
                // fourth or later entry keeps the previous position.
                GameContext.countTriggerBoxEnemyLoopFollowPos++;
                gpc.isSpawEnmFollowPos = true;

                if (GameContext.countTriggerBoxEnemyLoopFollowPos == 1)
                {
                    gpc.posSpawEnem = new Vector3(-4.6f, 36f, 0f);
                }
                else if (GameContext.countTriggerBoxEnemyLoopFollowPos == 2)
                {
                    gpc.posSpawEnem = new Vector3(4.38f, 43f, 0f);
                }
                else if (GameContext.countTriggerBoxEnemyLoopFollowPos == 3)
                {
                    gpc.posSpawEnem = new Vector3(4.38f, 45f, 0f);
                }

            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("cSoMEVtoUC0aAQ=="))
            {
                Camera.main.GetComponent<SmoothFollowPlayer>().MoveCameraMap3();
                Destroy(col.gameObject);
            }
            else if (col.gameObject.tag == EncryptManager.getInstance().decode("YTIIBRAhRicEUkAnRScb"))
            {
                GamePlayControlMap3.Instance.ActiveBulletPower();
                Destroy(col.gameObject);
            }

        }

        // The three lethal tags. The first kills even when the player is immortal or crouched in
        // water; the other two kill only when the player is neither immortal nor in the water
        // crouch (isLan). The playerDie guard stops a second death.
        if (col.gameObject.tag == EncryptManager.getInstance().decode("cC0RNlkt") || col.gameObject.tag == EncryptManager.getInstance().decode("cDcFHlU8dywMH0k=") || col.gameObject.tag == EncryptManager.getInstance().decode("dywMH0k="))
        {
            if (!GameContext.playerDie)
            {
                if (!isImmortal && !isLan)
                {
                    PlayerDie();
                }
                else if (col.gameObject.tag == EncryptManager.getInstance().decode("cC0RNlkt"))
                {
                    PlayerDie();
                }

            }
        }

    }


    /// <summary>
    /// Undoes the enter-side state: on level 1 it leaves water, and on level 3 it detaches from the
    /// moving platform.
    /// </summary>
    void onTriggerExitEvent(Collider2D col)
    {
        if (curLevel == 1)
        {
            if (col.gameObject.tag == EncryptManager.getInstance().decode("ZSMdF0I="))
            {
                onWater = false;
            }
        }
        else if (curLevel == 3)
        {
            if (col.gameObject.tag == EncryptManager.getInstance().decode("YTYGHFUFXTQM"))
            {
                transform.parent = null;
            }
        }
    }

    #endregion

    /// <summary>
    /// The order matters. The wall check and ground state come first, then the idle pose, then the
    /// queued jump, then the keyboard; only after all input has written the speed is velocity
    /// smoothed, gravity added and the move applied. Because MoveByKeyboard runs after the idle and
    /// jump checks, a key pressed this frame affects those checks from the next frame.
    /// </summary>
    void Update()
    {
        if (!GameContext.gameWin)
        {
            // Check wall between player and camera
            hit = Physics2D.Linecast(transform.position, checkWall.position, layerBoudary);
            // A hit zeroes the speed this frame and turns off joystick movement until the line is
            // clear again.
            if (hit && hit.collider != null)
            {
                normalizedHorizontalSpeed = 0;
                canMove = false;
            }
            else
            {
                canMove = true;
            }
        }

        // On the ground, vertical velocity is zeroed so gravity does not build up while standing;
        // the jumping flag makes the landing sound play once per landing.
        if (_controller.isGrounded)
        {
            _velocity.y = 0;
            if (jumping)
            {
                jumping = false;
                SoundManager.current.PlaySound(SoundManager.current.clipPlayerOnGround);
            }
        }
        else
        {
            jumping = true;
            // The jump animation is held while airborne unless the player is dead or dropping
            // through a one-way platform.
            if (isJump && !GameContext.playerDie && !isIgnoreOneway)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("eDcEAg==")));
            }
        }

        #region Start Run Action

        // Runs only with no direction held and the level not complete. On the ground it stops
        // horizontal motion and picks the idle, water or death pose; in the air it keeps firing if
        // fire is held.
        if (!isUp && !isDown && !isLie && !GameContext.isCompleteLevel && !isRigh && !isLeft)
        {
            if (_controller.isGrounded)
            {
                normalizedHorizontalSpeed = 0;

                if (onWater)
                {
                    if (!GameContext.playerDie)
                    {
                        if (isFire)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAM")));
                            Fire();
                        }
                        else
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAHw==")));
                        }
                    }
                    else
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("disMLVwhVw==")));
                        isEndAnimDie = false;
                    }
                }
                else
                {
                    // A dead player plays the death pose once, when isEndAnimDie is set; a living
                    // player gets the idle or standing-fire pose.
                    if (GameContext.playerDie && isEndAnimDie)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("disMLVwhVw==")));
                        isEndAnimDie = false;
                    }
                    else if (!GameContext.playerDie)
                    {
                        if (isFire)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXdCsbFw==")));
                        }
                        else
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXeyYFFw==")));
                        }
                    }
                }

            }
            else
            {
                if (isFire)
                {
                    Fire();
                }
            }
        }

        #endregion

        #region Jump

        // Re-checks the jump request every frame while it is held; Jump itself only acts when
        // grounded, so holding A repeats the jump on each landing.
        if (needJump && !onWater && !GameContext.isCompleteLevel && !GameContext.playerDie)
        {
            Jump();
        }

        #endregion

        MoveByKeyboard();
        // apply horizontal speed smoothing it. dont really do this with Lerp. Use SmoothDamp or something that provides more control
        var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
        // The lerp factor scales with frame time. At 60 fps on the ground, t = 0.0167 × 20 ≈ 0.33,
        // so from rest toward a target of 1 × 2 = 2 the x velocity reaches about 0.67 in the first
        // frame. In the air t ≈ 0.083 gives about 0.17.
        _velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor);

        // apply gravity before moving
        _velocity.y += gravity * Time.deltaTime;

        // The controller resolves collisions during this move, and its velocity is read back on
        // the next line.
        _controller.move(_velocity * Time.deltaTime);

        // grab our current _velocity to use as a base for all calculations
        _velocity = _controller.velocity;


    }

    /// <summary>
    /// Shoots at most once per GameContext.fireRatePlayer seconds. The weapon is chosen by
    /// priority: spread (S), then laser (L), then M, then F, then the default pool entry.
    /// </summary>
    private void Fire()
    {
        if (Time.time > nextFire && !GameContext.playerDie && !GameContext.gameWin)
        {
            if (!GameContext.isBulletS)
            {
                // For non-spread, non-laser weapons, one pooled bullet is taken by index and aimed
                // by SetMoveBullet, which returns early if the pool gave null.
                if (!GameContext.isBulletL)
                {
                    if (GameContext.isBulletM)
                    {
                        objBullSpawed = op.GetPooledBullet(2);
                        SoundManager.current.PlaySound(SoundManager.current.clipPlayerFire);
                    }
                    else if (GameContext.isBulletF)
                    {
                        objBullSpawed = op.GetPooledBullet(5);
                        SoundManager.current.PlaySound(SoundManager.current.clipPlayerFireBulletL);
                    }
                    else
                    {
                        objBullSpawed = op.GetPooledBullet(1);
                        SoundManager.current.PlaySound(SoundManager.current.clipPlayerFire);
                    }

                    SetMoveBullet(objBullSpawed);
                }
                else
                {
                    SoundManager.current.PlaySound(SoundManager.current.clipPlayerFireBulletL);
                    // The laser rate is written into GameContext before nextFire is computed, so
                    // it applies to this shot. It stays as the interval for every weapon until
                    // something else changes it.
                    if (GameContext.isBulletR)
                    {
                        GameContext.fireRatePlayer = 0.25f;
                    }
                    else
                    {
                        GameContext.fireRatePlayer = 0.4f;
                    }

                    // Starts a coroutine by its decoded method name.
                    StartCoroutine(EncryptManager.getInstance().decode("YTIIBXI9Xi4MBnw="));
                }

            }
            else
            {
                SoundManager.current.PlaySound(SoundManager.current.clipPlayerFireBulletS);
                for (int i = 0; i < arrPostBulletS.Length; i++)
                {

                    // The local shadows the objBullSpawed field, so the spread shots leave that
                    // field unchanged. Position and rotation come from each muzzle point, because
                    // SetMoveBullet skips posBullet for spread shots.
                    GameObject objBullSpawed = op.GetPooledBullet(2);
                    if (objBullSpawed == null)
                    {
                        continue;
                    }
                    objBullSpawed.transform.position = arrPostBulletS[i].position;
                    objBullSpawed.transform.rotation = arrPostBulletS[i].rotation;
                    SetMoveBullet(objBullSpawed);


                }

            }

            // For example, a shot at Time.time 10 with a rate of 0.25 allows the next shot after
            // 10.25.
            nextFire = Time.time + GameContext.fireRatePlayer;
        }
    }

    /// <summary>
    /// Called each frame by Update while needJump is set, and public for other callers. Nothing
    /// happens on water or after level completion. Off the ground it only fires if fire is held.
    /// </summary>
    public void Jump()
    {
        if (!onWater && !GameContext.isCompleteLevel)
        {
            if (_controller.isGrounded)
            {
                isJump = true;

                if (!isLie)
                {
                    runSpeed = 1.5f;
                    // Launch speed for the apex height: v = sqrt(2·h·g), so with h 3 and gravity
                    // -25 it gives sqrt(150) ≈ 12.25 units/s. Run speed drops to 1.5 until the
                    // next grounded move resets it to 2.
                    _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("eDcEAg==")));
                    isLan = false;
                }
                else
                {

                    // The Prime31 controller clears this flag after a move, so it only affects the
                    // next move call. isIgnoreOneway keeps the jump animation from replacing the
                    // drop animation in Update.
                    _controller.ignoreOneWayPlatformsThisFrame = true;
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("eyUHHUItfSwMJVEx")));
                    isIgnoreOneway = true;
                }
            }
            else
            {
                if (isFire)
                {
                    Fire();
                }
            }
        }
    }

    /// <summary>
    /// Releasing the jump input clears the request and the jump and drop-through states, which lets
    /// the ground animations play again.
    /// </summary>
    public void DisableJump()
    {
        isJump = false;
        needJump = false;
        isIgnoreOneway = false;
    }

    /// <summary>
    /// Activates a pooled bullet and sets its direction from the current state. On water only up or
    /// straight ahead are possible. In the air, down and up combine with left or right into
    /// diagonals that have a 1.2 vertical component. On the ground, up gives a vertical shot and
    /// anything else a horizontal shot along the facing.
    /// </summary>
    private void SetMoveBullet(GameObject bullet)
    {
        if (bullet == null)
        {
            return;
        }

        bullet.SetActive(true);
        if (!GameContext.isBulletS)
        {
            bullet.transform.position = posBullet.position;
            bullet.transform.rotation = posBullet.rotation;
        }


        _bullScript = bullet.GetComponent<Bullet>();

        if (onWater)
        {
            if (isUp && !GameContext.isBulletL)
            {
                _bullScript.vectorMove = Vector2.up;
            }
            else
            {
                // Multiplying speed by the facing scale makes it negative when the sprite faces
                // left (scale x negative), while the direction stays Vector2.right.
                _bullScript.speed = _bullScript.speed * transform.localScale.x;
                _bullScript.vectorMove = Vector2.right;
            }
        }
        else
        {
            if (jumping)
            {
                if (isDown)
                {
                    if (isLeft)
                    {
                        _bullScript.vectorMove = new Vector2(-1f, -1.2f);
                    }
                    else if (isRigh)
                    {
                        _bullScript.vectorMove = new Vector2(1f, -1.2f);
                    }
                    else if (!isLeft && !isRigh)
                    {
                        _bullScript.vectorMove = Vector2.down;
                    }

                }
                else if (isUp)
                {
                    if (isRigh)
                    {
                        _bullScript.vectorMove = new Vector2(1f, 1.2f);
                    }
                    else if (isLeft)
                    {
                        _bullScript.vectorMove = new Vector2(-1f, 1.2f);
                    }
                    else if (!isRigh && !isLeft)
                    {
                        _bullScript.vectorMove = Vector2.up;
                    }
                }
                else
                {
                    _bullScript.speed = _bullScript.speed * transform.localScale.x;
                    _bullScript.vectorMove = Vector2.right;
                }

            }
            else
            {
                if (isUp)
                {
                    // The sign of the bullet's speed decides between down and up here.
                    if (_bullScript.speed < 0)
                    {
                        _bullScript.vectorMove = Vector2.down;
                    }
                    else
                    {
                        _bullScript.vectorMove = Vector2.up;
                    }
                }
                else
                {

                    // Facing is carried by the direction here, so speed keeps its sign.
                    _bullScript.vectorMove = Vector2.right * transform.localScale.x;
                }
            }
        }

    }

    /// <summary>
    /// Fires two laser bullets 0.08 s apart. The second spawns at the first shot's position but
    /// takes the current posBullet rotation. If the pool is empty at either point the burst ends
    /// early.
    /// </summary>
    private IEnumerator SpawBulletL()
    {
        GameObject objBull = op.GetPooledBullet(3);
        if (objBull == null)
        {
            yield break;
        }
        posSpawL2 = posBullet.transform.position;

        objBull.transform.position = posBullet.position;
        objBull.transform.rotation = posBullet.rotation;
        objBull.SetActive(true);
        SetMoveBulletL(objBull);
        
        yield return new WaitForSeconds(0.08f);
        GameObject objBull2 = op.GetPooledBullet(3);
        if (objBull2 == null)
        {
            yield break;
        }

        objBull2.transform.position = posSpawL2;
        objBull2.transform.rotation = posBullet.rotation;
        objBull2.SetActive(true);
        SetMoveBulletL(objBull2);

        StopCoroutine(EncryptManager.getInstance().decode("YTIIBXI9Xi4MBnw="));
    }

    /// <summary>
    /// Laser shots always move along Vector2.right; the direction comes from the transform
    /// rotation. For example, up with right rotates +50°, and up alone rotates 90° after forcing
    /// speed positive.
    /// </summary>
    private void SetMoveBulletL(GameObject bull)
    {
        Bullet _script = bull.GetComponent<Bullet>();
        _script.speed = _script.speed * transform.localScale.x;
        if (isUp)
        {
            if (isRigh && !isLeft)
            {
                bull.transform.rotation = Quaternion.Euler(0f, 0f, 50f);
                _script.vectorMove = Vector2.right;
            }
            else if (isLeft && !isRigh)
            {
                bull.transform.rotation = Quaternion.Euler(0f, 0f, -50f);
                _script.vectorMove = Vector2.right;
            }
            else
            {
                if (_script.speed < 0)
                {
                    _script.speed = _script.speed * -1f;
                }

                bull.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                _script.vectorMove = Vector2.right;
            }
        }
        else if (isDown)
        {
            if (isRigh && !isLeft)
            {
                bull.transform.rotation = Quaternion.Euler(0f, 0f, -50f);
                _script.vectorMove = Vector2.right;
            }
            else if (isLeft && !isRigh)
            {
                bull.transform.rotation = Quaternion.Euler(0f, 0f, 50f);
                _script.vectorMove = Vector2.right;
            }
            else
            {

                _script.vectorMove = Vector2.right;
            }
        }
        else
        {

            _script.vectorMove = Vector2.right;
        }
    }

    /// <summary>
    /// Lets other components hold back the keyboard run animation while another clip plays;
    /// EndAnimation releases it.
    /// </summary>
    public void StartAnimation()
    {
        isEndAnimation = false;
    }

    public void EndAnimation()
    {
        isEndAnimation = true;
    }

    /// <summary>
    /// Public way to return to the idle pose and stop firing; it does nothing while airborne.
    /// </summary>
    public void SetPlayerIdle()
    {
        if (_controller.isGrounded)
        {
            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXeyYFFw==")));
            isFire = false;
        }
    }

    /// <summary>
    /// Ignored once the game is won or the level is complete. It marks the player dead, disables
    /// the joystick and applies a small death hop: with jumpHeight 0.3 and gravity -25 the upward
    /// speed is sqrt(15) ≈ 3.87. It pushes along the facing, then starts delayDie.
    /// </summary>
    public void PlayerDie()
    {
        if (!GameContext.gameWin && !GameContext.isCompleteLevel)
        {
            GameContext.playerDie = true;
            GameContext.isReady = false;
            SoundManager.current.PlaySound(SoundManager.current.clipPlayerDie);
            GameManager.Instance.DisableJoystick();
            jumpHeight = 0.3f;
            _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
            // Uses the facing scale as the horizontal input, so the hop drifts the way the player
            // faces.
            normalizedHorizontalSpeed = transform.localScale.x;
            _controller.move(_velocity * Time.deltaTime);
            StartCoroutine(delayDie());

            #region Find Scripts For Map 3
            // Level 3 picks a respawn anchor for the next player. First it takes ground within
            // radius 3 whose y is inside the camera band (camera y − 2.5, camera y + 2.2) and that
            // does not have the moving-platform tag. If none is found, it looks for ground
            // straight above and below the player. Last, it scans nine columns.
            if (GameContext.currentLevel == 3)
            {
                _hit2 = Physics2D.CircleCastAll(transform.position, 3f, Vector2.up, 0.1f, layerGround);

                foreach (RaycastHit2D target in _hit2)
                {
                    GameObject obj = target.collider.gameObject;
                    Vector3 posObj = obj.transform.position;
                    float camMin = Camera.main.transform.position.y - 2.5f;
                    float camMax = Camera.main.transform.position.y + 2.2f;

                    if (posObj.y > camMin && posObj.y < camMax && obj.gameObject.tag != EncryptManager.getInstance().decode("YTYGHFUFXTQM"))
                    {
                        posSpawPlayer = posObj;
                        break;
                    }
                }

                // posSpawPlayer starts at zero on each new player instance, so zero here means the
                // circle cast found nothing.
                if (posSpawPlayer.y == 0 && posSpawPlayer.x == 0)
                {
                    Vector3 posCam = Camera.main.transform.position;
                    // Starts at the bottom edge of the view and casts up 2 × sizeCam, which covers
                    // the whole visible height of an orthographic camera.
                    Vector3 posStart = new Vector3(transform.position.x, posCam.y - sizeCam, 0);
                    _hit = Physics2D.Raycast(posStart, Vector2.up, sizeCam * 2, layerGround);
                    if (_hit.collider != null)
                    {
                        GameObject obj = _hit.collider.gameObject;
                        posSpawPlayer = obj.transform.position;
                    }
                    else
                    {
                        for (int i = 0; i < 9; i++)
                        {
                            // Columns at x = 1.6, 2.6 … 9.6; the first column that hits ground
                            // wins.
                            Vector3 posStart2 = new Vector3(i + 1.6f, posCam.y - sizeCam, 0);
                            _hit = Physics2D.Raycast(posStart2, Vector2.up, sizeCam * 2, layerGround);
                            if (_hit.collider)
                            {
                                posSpawPlayer = _hit.collider.gameObject.transform.position;
                                break;
                            }
                        }
                    }

                }

                // The anchor is lifted by 1 and pulled inward near the sides. For example, ground
                // at (-4, 10) gives a birth point of (-3.5, 11), and ground at (4, 10) gives (3.8,
                // 11).
                if (posSpawPlayer.x < -3.5f)
                {
                    GameManager.Instance.posPlayerBornMap3 = new Vector3(posSpawPlayer.x + 0.5f, posSpawPlayer.y + 1f, 0);
                }
                else if (posSpawPlayer.x > 3.5f)
                {
                    GameManager.Instance.posPlayerBornMap3 = new Vector3(posSpawPlayer.x - 0.2f, posSpawPlayer.y + 1f, 0);
                }
                else
                {
                    GameManager.Instance.posPlayerBornMap3 = new Vector3(posSpawPlayer.x, posSpawPlayer.y + 1f, 0);
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Waits 0.5 s for the death animation, then removes the controller and the Rigidbody2D so the
    /// body stops, and turns this script off so Update no longer uses the removed controller. After
    /// 1 more second it takes a life and destroys the player.
    /// </summary>
    private IEnumerator delayDie()
    {
        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("disM")));
        yield return new WaitForSeconds(0.5f);
        normalizedHorizontalSpeed = 0f;
        Destroy(_controller);
        Destroy(myRigid);
        enabled = false;
        yield return new WaitForSeconds(1f);
        GameManager.Instance.MinusLife();
        Destroy(gameObject);
    }

    /// <summary>
    /// Turns the player right and walks it toward the end. Update's idle branch zeroes the speed on
    /// the ground unless GameContext.isCompleteLevel is true, so the walk only continues once that
    /// flag is set.
    /// </summary>
    public void MoveToEndGame()
    {
        if (transform.localScale.x < 0)
        {
            // Assigns Vector3.one, which resets all three scale axes, not only x.
            transform.localScale = Vector3.one;
        }
        normalizedHorizontalSpeed = 1f;

        if (_controller.isGrounded)
        {
            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcH")));
        }

        isLeft = false;
        isRigh = false;
        isUp = false;
        isDown = false;
    }

    /// <summary>
    /// Marks the level complete, which stops input and the idle branch, and jumps forward: with
    /// jumpHeight 1 the launch speed is sqrt(50) ≈ 7.07.
    /// </summary>
    public void JumpToEndGame()
    {
        GameContext.isCompleteLevel = true;
        runSpeed = 1.5f;
        jumpHeight = 1f;
        normalizedHorizontalSpeed = 1f;
        _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("eDcEAg==")));
    }

    /// <summary>
    /// Joystick
    /// </summary>
    private void MoveLeft()
    {
        // Each joystick move method first sets its own direction flags and clears the rest, so
        // exactly the flags for that direction remain. The speed is set only when canMove allows
        // it; the sprite is flipped by negating scale x; and grounded moves restore runSpeed to 2.
        isLeft = true;
        isRigh = false;
        isUp = false;
        isDown = false;

        if (onWater)
        {
            isLan = false;
        }

        isFacingRight = false;

        if (canMove)
        {
            normalizedHorizontalSpeed = -1;
        }


        if (transform.localScale.x > 0)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (_controller.isGrounded)
        {
            if (onWater)
            {
                if (isFire)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAM")));
                    Fire();
                }
                else
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAHw==")));
                }
            }
            else
            {
                // While a jump is flagged, grounded running keeps the jump pose.
                if (!isJump)
                {
                    if (isFire)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc=")));
                        Fire();
                    }
                    else
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcH")));
                    }
                }
            }
            runSpeed = 2f;
        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    private void MoveRight()
    {
        isRigh = true;
        isLeft = false;
        isUp = false;
        isDown = false;

        if (onWater)
        {
            isLan = false;
        }

        isFacingRight = true;

        if (canMove)
        {
            normalizedHorizontalSpeed = 1;
        }


        if (transform.localScale.x < 0)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (_controller.isGrounded)
        {
            if (onWater)
            {
                if (isFire)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAM")));
                    Fire();
                }
                else
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAHw==")));
                }
            }
            else
            {
                if (!isJump)
                {
                    if (isFire)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc=")));
                        Fire();
                    }
                    else
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcH")));
                    }
                }
            }
            runSpeed = 2f;
        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    /// <summary>
    /// Aiming up stands still on the ground. isLeft and isRigh were just cleared, so only
    /// isGrounded decides the branch below.
    /// </summary>
    private void MoveUp()
    {
        isUp = true;
        isDown = false;
        isRigh = false;
        isLeft = false;

        if (onWater)
        {
            isLan = false;
        }

        if (isLie)
        {
            isLie = false;
        }

        if (_controller.isGrounded && !isLeft && !isRigh)
        {
            normalizedHorizontalSpeed = 0f;
            if (onWater)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAMLUU4")));
                if (isFire)
                {
                    Fire();
                }
            }
            else
            {
                if (isFire && !isJump)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXVCsbF289Qg==")));
                    Fire();
                }
                else if (!isJump)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXRzI2G1QkVw==")));
                }
            }

        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    /// <summary>
    /// On water, crouching sets isLan whether grounded or not, which also guards against some
    /// lethal tags. On land it lies down only when grounded and not jumping.
    /// </summary>
    private void MoveDown()
    {
        isDown = true;
        isUp = false;
        isRigh = false;
        isLeft = false;

        if (onWater)
        {
            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28kUyw=")));
            isLan = true;
            normalizedHorizontalSpeed = 0;
        }
        else if (_controller.isGrounded && !isLeft && !isRigh)
        {
            normalizedHorizontalSpeed = 0f;

            if (!isJump)
            {
                isLie = true;
                if (isFire)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("fisM")));
                    Fire();
                }
                else
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("fisMLVksXic=")));
                }
            }
        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    private void MoveCornerLeftUp()
    {
        isLeft = true;
        isUp = true;
        isDown = false;
        isRigh = false;

        if (onWater)
        {
            isLan = false;
        }

        if (canMove)
        {
            normalizedHorizontalSpeed = -1;
        }

        isFacingRight = false;

        if (transform.localScale.x > 0)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (_controller.isGrounded)
        {
            if (onWater)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAMLVMnQCwMAG8kVyQd")));
                if (isFire)
                {
                    Fire();
                }
            }
            else
            {
                if (!isJump)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXVCsbF28rXTAHF0IXXicPBg==")));
                    if (isFire)
                    {
                        Fire();
                    }
                }
            }
            runSpeed = 2f;
        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    /// <summary>
    /// Unlike the up-diagonals, this keeps isLan as it is. On grounded water it sets isLan and
    /// cancels the speed it just set.
    /// </summary>
    private void MoveCornerLeftDown()
    {
        isLeft = true;
        isDown = true;
        isRigh = false;
        isUp = false;

        if (canMove)
        {
            normalizedHorizontalSpeed = -1;
        }

        if (isLie)
        {
            isLie = false;
        }

        isFacingRight = false;

        if (transform.localScale.x > 0)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (_controller.isGrounded)
        {
            if (onWater)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28kUyw=")));
                isLan = true;
                normalizedHorizontalSpeed = 0;
            }
            else
            {
                if (!isJump)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc2EV86XCcbLVQnRSw2HlUuRg==")));
                    if (isFire)
                    {
                        Fire();
                    }
                }
            }
            runSpeed = 2f;
        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    private void MoveCornerRightUp()
    {
        isRigh = true;
        isUp = true;
        isLeft = false;
        isDown = false;

        if (onWater)
        {
            isLan = false;
        }

        isFacingRight = true;

        if (canMove)
        {
            normalizedHorizontalSpeed = 1;
        }


        if (transform.localScale.x < 0)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (_controller.isGrounded)
        {
            if (onWater)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAMLVMnQCwMAA==")));
                if (isFire)
                {
                    Fire();
                }
            }
            else
            {
                if (!isJump)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXVCsbF28rXTAHF0I=")));
                    if (isFire)
                    {
                        Fire();
                    }
                }
            }
            runSpeed = 2f;
        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    /// <summary>
    /// Mirror of MoveCornerLeftDown for the right side.
    /// </summary>
    private void MoveCornerRightDown()
    {
        isRigh = true;
        isDown = true;
        isLeft = false;
        isUp = false;
        if (isLie)
        {
            isLie = false;
        }
        isFacingRight = true;
        if (canMove)
        {
            normalizedHorizontalSpeed = 1;
        }


        if (transform.localScale.x < 0)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (_controller.isGrounded)
        {
            if (onWater)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28kUyw=")));
                isLan = true;
                normalizedHorizontalSpeed = 0;
            }
            else
            {
                if (!isJump)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc2Fl8/XA==")));
                    if (isFire)
                    {
                        Fire();
                    }
                }
            }
            runSpeed = 2f;
        }
        else
        {
            if (isFire)
            {
                Fire();
            }
        }
    }

    #region EasyJoyStick

    /// <summary>
    /// Joystick events are static, so they are unhooked in OnDisable. When delayDie turns this
    /// script off, the dead player stops receiving joystick input.
    /// </summary>
    private void OnEnable()
    {
        EasyJoystick.On_JoystickTouchUp += On_JoystickTouchUp;
        EasyJoystick.On_JoystickMove += On_JoystickMove;
        EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
    }

    private void OnDisable()
    {
        EasyJoystick.On_JoystickTouchUp -= On_JoystickTouchUp;
        EasyJoystick.On_JoystickMove -= On_JoystickMove;
        EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
    }


    /// <summary>
    /// Removing a handler that is not attached is a no-op in C#, so this is harmless after
    /// OnDisable has already run.
    /// </summary>
    void OnDestroy()
    {
        EasyJoystick.On_JoystickTouchUp -= On_JoystickTouchUp;
        EasyJoystick.On_JoystickMove -= On_JoystickMove;
        EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
    }

    private void On_JoystickTouchUp(MovingJoystick move)
    {

    }

    /// <summary>
    /// Maps the stick angle to eight 45°-ish sectors, with angle 0 meaning up and positive angles
    /// turning toward right. For example, 45 gives right-up and -90 gives left. The ranges do not
    /// overlap, so at most one branch runs. An angle exactly on a boundary such as 70 matches none
    /// and leaves the previous flags in place.
    /// </summary>
    private void On_JoystickMove(MovingJoystick move)
    {

        if (!GameContext.playerDie && !GameContext.isCompleteLevel && !isDisableJoystick)
        {
            var angle = move.Axis2Angle(true);

            if (25 < angle && angle < 70)
            {
                MoveCornerRightUp();
            }
            if (70 < angle && angle < 115)
            {
                MoveRight();
            }
            if (115 < angle && angle < 150)
            {
                MoveCornerRightDown();
            }
            if (150 < angle || angle < -150)
            {
                MoveDown();
            }
            if (-150 < angle && angle < -115)
            {
                MoveCornerLeftDown();
            }
            if (-115 < angle && angle < -70)
            {
                MoveLeft();
            }
            if (-70 < angle && angle < -25)
            {
                MoveCornerLeftUp();
            }
            if (-25 < angle && angle < 25)
            {
                MoveUp();
            }

        }
    }

    /// <summary>
    /// Clears every direction and crouch flag. On the ground it also stops and shows the idle or
    /// water idle pose; in the air the speed is kept until Update's idle branch zeroes it after
    /// landing.
    /// </summary>
    private void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (isRigh)
        {
            isRigh = false;
        }
        if (isUp)
        {
            isUp = false;
        }
        if (isLeft)
        {
            isLeft = false;
        }
        if (isDown)
        {
            isDown = false;
        }
        if (isUp)
        {
            isUp = false;
        }
        if (isLan)
        {
            isLan = false;
        }
        if (isLie)
        {
            isLie = false;
        }
        if (_controller.isGrounded)
        {
            normalizedHorizontalSpeed = 0;

            if (onWater)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAHw==")));
            }
            else
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXeyYFFw==")));
            }
        }

    }
    #endregion

    /// <summary>
    /// Passes the duration to SetTweenAlpha, the same call Start makes with 2.
    /// </summary>
    public void SetPlayerImortal(float _time)
    {
        sta.SetImortalPlayer(_time);
    }

    #region Move By Keyboard

    /// <summary>
    /// Called from Update every frame. Right takes priority over left, and up over down, because
    /// both pairs use else-if. Held keys set flags that stay until their GetKeyUp, and A queues a
    /// jump through needJump except on water.
    /// </summary>
    private void MoveByKeyboard()
    {
        // The GetKeyUp branch runs only when S is not held, so completing the level while S is
        // held leaves isFire as it was until S is released.
        if (Input.GetKey(KeyCode.S) && !GameContext.isCompleteLevel)
        {
            isFire = true;
        }
        else if (Input.GetKeyUp(KeyCode.S))
        {
            isFire = false;
        }

        // The crouch-on-water state blocks horizontal keys; unlike the joystick path, this sets
        // the speed without checking canMove.
        if (Input.GetKey(KeyCode.RightArrow) && !isLan && !GameContext.isCompleteLevel)
        {
            isRigh = true;
            isFacingRight = true;
            normalizedHorizontalSpeed = 1;

            if (transform.localScale.x < 0)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }

            if (_controller.isGrounded)
            {
                if (onWater)
                {
                    if (isUp)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAMLVMnQCwMAA==")));
                        if (isFire)
                        {
                            Fire();
                        }
                    }
                    else if (isDown)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28kUyw=")));
                    }
                    else
                    {

                        if (isFire)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAM")));
                            Fire();
                        }
                        else
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAHw==")));
                        }
                    }
                }
                else
                {
                    if (isUp && !isJump)
                    {

                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXVCsbF28rXTAHF0I=")));
                        if (isFire)
                        {
                            Fire();
                        }
                    }
                    else if (isDown && !isJump)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc2Fl8/XA==")));
                        if (isFire)
                        {
                            Fire();
                        }
                    }
                    else if (!isJump)
                    {
                        if (isFire)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc=")));
                            Fire();
                        }
                        else if (isEndAnimation)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcH")));
                        }
                    }
                }
                runSpeed = 2f;
            }
            else
            {
                if (isFire)
                {
                    Fire();
                }
            }
        }
        else if (Input.GetKey(KeyCode.LeftArrow) && !isLan && !GameContext.isCompleteLevel)
        {
            isLeft = true;
            isFacingRight = false;
            normalizedHorizontalSpeed = -1;

            if (transform.localScale.x > 0)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }

            if (_controller.isGrounded)
            {
                if (onWater)
                {
                    if (isUp)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAMLVMnQCwMAG8kVyQd")));
                        if (isFire)
                        {
                            Fire();
                        }
                    }
                    else if (isDown)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28kUyw=")));
                    }
                    else
                    {

                        if (isFire)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAM")));
                            Fire();
                        }
                        else
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAHw==")));
                        }
                    }
                }
                else
                {
                    if (isUp && !isJump)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXVCsbF28rXTAHF0IXXicPBg==")));
                        if (isFire)
                        {
                            Fire();
                        }
                    }
                    else if (isDown && !isJump)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc2EV86XCcbLVQnRSw2HlUuRg==")));
                        if (isFire)
                        {
                            Fire();
                        }
                    }
                    else if (!isJump)
                    {
                        if (isFire)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcHLVYhQCc=")));
                            Fire();
                        }
                        else if (isEndAnimation)
                        {
                            _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YDcH")));
                        }
                    }
                }
                runSpeed = 2f;
            }
            else
            {
                if (isFire)
                {
                    Fire();
                }
            }
        }

        if (Input.GetKey(KeyCode.UpArrow) && !GameContext.isCompleteLevel)
        {
            isUp = true;

            // isLeft and isRigh still hold their keyboard values here, so up with a horizontal key
            // held keeps moving and only fires.
            if (_controller.isGrounded && !isLeft && !isRigh)
            {
                normalizedHorizontalSpeed = 0;
                if (onWater)
                {
                    _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28uWzAMLUU4")));
                    if (isFire)
                    {
                        Fire();
                    }
                }
                else
                {
                    if (isFire && !isJump)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXVCsbF289Qg==")));
                        Fire();
                    }
                    else if (!isJump)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTYIHFQXRzI2G1QkVw==")));
                    }
                }
            }
            else
            {
                if (isFire)
                {
                    Fire();
                }
            }
        }
        else if (Input.GetKey(KeyCode.DownArrow) && !GameContext.isCompleteLevel)
        {
            isDown = true;

            if (onWater)
            {
                _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("YTUAH28kUyw=")));
                isLan = true;
                normalizedHorizontalSpeed = 0;
            }
            else if (_controller.isGrounded && !isLeft && !isRigh)
            {
                normalizedHorizontalSpeed = 0f;

                if (!isJump)
                {
                    isLie = true;
                    if (isFire)
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("fisM")));
                        Fire();
                    }
                    else
                    {
                        _animator.Play(Animator.StringToHash(EncryptManager.getInstance().decode("fisMLVksXic=")));
                    }
                }
            }
            else
            {
                if (isFire)
                {
                    Fire();
                }
            }
        }

        if (Input.GetKey(KeyCode.A) && !onWater)
        {
            needJump = true;
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            isLeft = false;
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            isRigh = false;
        }
        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            isUp = false;
        }
        // Releasing down also ends the land crouch and, on water, the water crouch, which lets the
        // horizontal keys work again.
        if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            isDown = false;
            isLie = false;
            if (onWater)
            {
                isLan = false;
            }
        }
        if (Input.GetKeyUp(KeyCode.A))
        {
            DisableJump();
        }

    }
    #endregion
}
