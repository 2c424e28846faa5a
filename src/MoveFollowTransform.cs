/*
 * Moves an object along posToveMove and picks an animation clip from its height. It is destroyed
 * once it drops below y = -2. Hits from tagged bullets lower its health only while the player is
 * lying, and three such hits destroy it with an effect. Staying in contact with the tagged object
 * while low enough and not jumping kills the player. The OnDestroyObj event also destroys it.
 */
using UnityEngine;

public class MoveFollowTransform : MonoBehaviour
{
    public Vector3 posToveMove;

    public float speed;

    public GameObject effDestroy;

    private Animator anim;

    private ControlPlayer2 cp2;

    private int health = 3;

    private System.Action<Component, object> actionDestroy;



    private void Start()
    {
        actionDestroy = (sender, param) =>
        {
            OnDestroyObject();
        };

        EventDispatcher.Instance.RegisterListener(EventID.OnDestroyObj, actionDestroy);
        anim = GetComponent<Animator>();
        cp2 = ControlPlayer2.current;
    }



    private void Update()
    {
        SetAnim();
        // Translate defaults to local space, so the direction follows the object's own rotation.
        transform.Translate(posToveMove * Time.deltaTime * speed);
        if(transform.position.y < -2){
            Destroy(gameObject);
        }
    }



    //Set anim to object
    private void SetAnim()
    {
        float posY = transform.position.y;

        // Three height bands: -0.15 to -0.4, below -0.4 to -0.9, and below -0.9. Above -0.15 no
        // clip is forced, so the animator keeps its current state.
        if (posY <= -0.15f && posY >= -0.4f)
        {
            anim.Play (EncryptManager.getInstance().decode("QTYIBlV6"));
        }
        else if(posY < -0.4f && posY >= -0.9f)
        {
            anim.Play (EncryptManager.getInstance().decode("QTYIBlV7"));
        }
        else if (posY < -0.9f)
        {
            anim.Play (EncryptManager.getInstance().decode("QTYIBlV8"));
        }
    }



    //Destroy object
    public void DestroyObjLan()
    {      
        
        Instantiate (effDestroy, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }



    //When a bullet or the player enters
    private void OnTriggerEnter2D(Collider2D other){
        // When the player is not lying, a bullet that enters is left alone and costs no health.
        if(other.gameObject.tag == EncryptManager.getInstance().decode("cDcFHlU8Yi4IC1U6") && cp2.isLie)
        {
            other.gameObject.GetComponent<Bullet>().DestroyObj();

            // Health starts at 3, so the third counted hit destroys the object.
            health--;
            if(health == 0){
                DestroyObjLan();
            }          
        }

        if(other.gameObject.tag == EncryptManager.getInstance().decode("Yi4IC1U6")){
            // Refreshes the cached ControlPlayer2 reference in case ControlPlayer2.current has
            // changed since Start.
            cp2 = ControlPlayer2.current;
        }


    }



    //When object touched to player
    private void OnTriggerStay2D(Collider2D other)
    {

        if (other.tag == EncryptManager.getInstance().decode("Yi4IC1U6") && !cp2.jumping)
        {
            // The object only kills at y below -1.5, which lies inside the lowest animation band.
            if (transform.position.y < -1.5f && !GameContext.playerDie)
            {
                cp2.PlayerDie();
            }
        }
        
    }



    private void OnDestroyObject()
    {
        DestroyObjLan();
    }

}
