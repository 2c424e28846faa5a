/*
 * Once at start, rescales by the screen aspect compared with 960x640: x scale becomes x times y
 * times ratio, and x position becomes x times ratio.
 */
using UnityEngine;

public class ScaleItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float ratio = (float)(640 * Screen.width) / (960 * Screen.height);
		
		float scale = transform.localScale.y * ratio;
		float posX = transform.localPosition.x * ratio;
		transform.localScale = new Vector3 (scale * transform.localScale.x, transform.localScale.y, 0.1f);
		transform.localPosition = new Vector3 (posX, transform.localPosition.y, 0);
	}
	
}
