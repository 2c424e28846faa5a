/*
 * Drives a bomb through three phases each frame: down to pos1, then to pos2 or pos22 depending on
 * isLeft, then to pos3 or pos33. On reaching the last point it checks a circle around itself for
 * the player and then resets. The flags movePos2 and movePos3 encode the phase, and only one is
 * ever set at a time. DestroyBomb is also triggered by the OnDestroyObj event. It clears both
 * flags, puts the bomb back at its parent's origin and deactivates parentObj, so reactivating the
 * parent starts the run again from pos1.
 */
using UnityEngine;

public class MoveBomb : MonoBehaviour
{

    public Transform pos1;

    public Transform pos2;

    public Transform pos22;

    public Transform pos3;

    public Transform pos33;

    public GameObject effBomb;    

    private bool movePos2;

    private bool movePos3;

    private Animator anim;

    private float speed = 1.5f;

    [HideInInspector]
    public bool isLeft;

    private SpriteRenderer sr;

    public GameObject parentObj;

    private System.Action<Component, object> actionDestroy;

    public LayerMask layerPlayer;

    private float radius = 0.5f;



    private void Awake()
    {
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
    }


    private void Start()
    {
        // The handler is built once in Start and stays registered for the life of the component.
        actionDestroy = (sender, param) =>
        {
            // A bomb whose parent is already off has nothing to reset.
            if (gameObject.activeInHierarchy)
            {
                DestroyBomb();
            }
        };

        EventDispatcher.Instance.RegisterListener(EventID.OnDestroyObj, actionDestroy);
    }



    /// <summary>
    /// Neither flag set means phase one, movePos2 alone means phase two, and the final else covers
    /// movePos3.
    /// </summary>
    private void Update()
    {
        if (!movePos2 && !movePos3)
        {
            Move1();
        }
        else if (movePos2 && !movePos3)
        {
            if (isLeft)
            {
                Move2Left();
            }
            else
            {
                Move2Right();
            }
        }
        else
        if (isLeft)
        {
            Move3Left();
        }
        else
        {
            Move3Right();
        }
    }



    private void Move1()
    {
        sr.sortingOrder = 5;
        // The animator float is fed the current height every frame of the descent, so the blend
        // follows the fall.
        anim.SetFloat(EncryptManager.getInstance().decode("Qi0aKw=="), transform.position.y);
        transform.position = Vector3.MoveTowards(transform.position, pos1.position, Time.deltaTime * speed);
        // Exact equality is reliable because MoveTowards returns the target itself once the
        // remaining distance is within one step.
        if (transform.position.x == pos1.position.x && transform.position.y == pos1.position.y)
        {
            movePos2 = true;
        }
    }


    private void Move2Left()
    {
        anim.Play(EncryptManager.getInstance().decode("UC0EEAM="));

        transform.position = Vector3.MoveTowards(transform.position, pos2.position, Time.deltaTime * speed);
        if (transform.position.x == pos2.position.x && transform.position.y == pos2.position.y)
        {
            movePos2 = false;
            movePos3 = true;
        }

    }


    private void Move3Left()
    {
        // The last leg uses a fixed rate of 2 units per second instead of speed (1.5).
        transform.position = Vector3.MoveTowards(transform.position, pos3.position, Time.deltaTime * 2f);
        if (transform.position.x == pos3.position.x && transform.position.y == pos3.position.y)
        {
            GetPlayer();
            
            DestroyBomb();
            
        }
    }


    private void Move2Right()
    {
        anim.Play(EncryptManager.getInstance().decode("UC0EEAM="));

        transform.position = Vector3.MoveTowards(transform.position, pos22.position, Time.deltaTime * speed);
        if (transform.position.x == pos22.position.x && transform.position.y == pos22.position.y)
        {
            movePos2 = false;
            movePos3 = true;
        }
    }


    private void Move3Right()
    {
        transform.position = Vector3.MoveTowards(transform.position, pos33.position, Time.deltaTime * 2f);
        if (transform.position.x == pos33.position.x && transform.position.y == pos33.position.y)
        {
            GetPlayer();
            
            DestroyBomb();
            

        }
    }



    /// <summary>
    /// Resets everything the phase logic reads, so the next activation behaves like a fresh bomb.
    /// </summary>
    public void DestroyBomb()
    {
        
        Instantiate(effBomb, transform.position, Quaternion.identity);
        // Local zero is the parent's origin, which is where the next run starts.
        transform.localPosition = Vector3.zero;
        anim.Play(EncryptManager.getInstance().decode("UC0EEAE="));
        movePos2 = false;
        movePos3 = false;
        parentObj.SetActive(false);
    }



    private void GetPlayer(){
        // Radius 0.5 around the landing point, and only colliders on layerPlayer count.
        Collider2D col = Physics2D.OverlapCircle(transform.position, radius, layerPlayer);
        // The playerDie check stops a second death call when the player is already dead.
        if(col != null && !GameContext.playerDie)
        {            
           ControlPlayer2.current.PlayerDie();
        }
    }



}
