using UnityEngine;

public class GetAngle : MonoBehaviour {

	// z rotation in degrees, 0 to 360.
	public float angle;

	void Update () {
		angle = transform.eulerAngles.z;
	}
}
