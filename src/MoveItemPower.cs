/*
 * Moves an object along a sine path from its start position. By default it drifts right 3 units
 * per second with a 1.2-unit vertical swing; with isAxisY it rises 1.5 units per second with a
 * 2-unit sideways swing, and z is always forced to 0.
 */
using UnityEngine;

public class MoveItemPower : MonoBehaviour {


	float fTime;

	public bool isAxisY;
	Vector3 vLastPos = Vector3.zero;
	Vector3 _newPosition = Vector3.zero;
	Vector3 firstPos;
	// Use this for initialization
	void Start () {
		vLastPos = transform.position;
		firstPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		vLastPos = transform.position;
		fTime += Time.deltaTime;
		if (!isAxisY) {
			float xOffset = fTime * 3;
			float YOffset = 1.2f * Mathf.Sin (xOffset * 1.3f);
			_newPosition = new Vector3(firstPos.x + xOffset, firstPos.y + YOffset, 0);
		} else {
			float yOffset = fTime * 1.5f;
			float Xoffset = 2 * Mathf.Sin (yOffset * 1.6f);
			_newPosition = new Vector3(firstPos.x + Xoffset, firstPos.y + yOffset, 0);
		}
		transform.position = _newPosition;

	}
}
