using UnityEngine;

public class RotateAroundObj : MonoBehaviour {

	public Transform objAround;
	public float speed=20;
	public static bool rotateNow=false;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Lerp between points 0.5 apart moves the object by roughly 0.5 * deltaTime * 3 each
		// frame, a small frame-rate-dependent drift rather than a bob.
		if (rotateNow) {
			Vector3 v= new Vector3(transform.position.x,transform.position.y+0.25f,0);
			Vector3 v1= new Vector3(transform.position.x,transform.position.y-0.25f,0);
			transform.position=Vector3.Lerp(v,v1,Time.deltaTime*3);
		}
		
	}
	
}
