using UnityEngine;

public class RotateAroundObj : MonoBehaviour {

	public Transform objAround;
	public float speed=20;
	public static bool rotateNow=false;
	private Vector3 startPos;
	void Start () {
		startPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// Bobs between 0.25 above and 0.25 below where it started.
		if (rotateNow) {
			Vector3 v= new Vector3(transform.position.x,startPos.y+0.25f,0);
			Vector3 v1= new Vector3(transform.position.x,startPos.y-0.25f,0);
			transform.position=Vector3.Lerp(v,v1,(Mathf.Sin(Time.time*3)+1)/2);
		}
		
	}
	
}
