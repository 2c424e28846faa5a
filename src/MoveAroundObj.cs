/*
 * Orbits this object around objToMoveAround on the z axis by curSpeed degrees each frame until
 * getAngle's truncated angle equals 90, then does a one-time handover: it stops orbiting, shifts
 * right by 0.13 and sets RotateAroundObj.rotateNow.
 */
using UnityEngine;



public class MoveAroundObj : MonoBehaviour
{

    public Transform objToMoveAround;

    private float curSpeed;

    public GetAngle getAngle;

    public float speed = 2;

    private bool isRotate = true;


    private bool isUpdate = true;


    private void Start()
    {
        curSpeed = speed;

    }


    private void Update()
    {
        // The cast truncates, so any angle from 90.0 up to just under 91 matches; isUpdate keeps
        // the handover from repeating.
        if((int)getAngle.angle == 90 && isUpdate){
            isRotate = false;
            RotateAroundObj.rotateNow = true;
            transform.position = new Vector3(transform.position.x+0.13f,transform.position.y,0);
            isUpdate = false;
        }

        if (isRotate)
        {
            transform.RotateAround(objToMoveAround.position, new Vector3(0, 0, 1), curSpeed);
        }

    }



}
