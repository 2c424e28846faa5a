/*
 * Moves this object back and forth at 1.2 units per second between posLeft and posRight, turning
 * around when its x reaches a target. When it leaves the camera view after having been visible, it
 * may destroy its parent, or itself if it has no parent. That happens only if the player is alive
 * and the player is above the y it started at.
 */
using UnityEngine;

public class MoveToPos : MonoBehaviour
{
    public Transform posLeft;

    public Transform posRight;

    public bool isMoveLeft;

    private GameObject player;

    private float posY;

    private GameObject objParent;

    private bool isEnable;


    private void Start()
    {
        player = GameManager.staticPlayer;
        posY = transform.position.y;

        objParent = transform.parent != null ? transform.parent.gameObject : null;
    }

    private void Update()
    {
        if (!isMoveLeft)
        {
            MoveRight();
        }
        else
        {
            MoveLeft();
        }
    }

    private void MoveRight()
    {
        transform.position = Vector3.MoveTowards(transform.position, posRight.position, Time.deltaTime *1.2f);
        // Only x is compared, but MoveTowards moves along every axis toward the target.
        if (transform.position.x == posRight.position.x)
        {
            isMoveLeft = true;
        }
    }

    private void MoveLeft()
    {
        transform.position = Vector3.MoveTowards(transform.position, posLeft.position, Time.deltaTime * 1.2f);
        if (transform.position.x == posLeft.position.x)
        {
            isMoveLeft = false;
        }
    }

    private void OnBecameInvisible()
    {
        CheckDestroyObj();
        // The flag is cleared only after the check, so the check still sees that the object was
        // visible.
        isEnable = false;
    }


    private void OnBecameVisible()
    {
        isEnable = true;
    }


    //Check destroy object
    private void CheckDestroyObj()
    {
        if (isEnable && !GameContext.playerDie)
        {
            if (player != null)
            {
                float posYPlayer = player.transform.position.y;
                if(posYPlayer > posY)
                {
                    if(objParent != null)
                    {
                        Destroy(objParent);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                    
                }
            }
            else
            {
                // With no player cached, this pass only fetches one and destroys nothing.
                player = GameManager.staticPlayer;
            }
        }
    }


}
