/*
 * Jitters the object sideways while canShake is true and flips its vertical scale while it is
 * false. Each coroutine restores the state it saved once its loop condition changes. Leaving the
 * screen destroys the parent object.
 */
using UnityEngine;
using System.Collections;

public class ShakeItem : MonoBehaviour {

	GameObject objParent;
	public bool canShake=true;
	void Start () {
		StartCoroutine (shakeRock ());
		objParent = transform.parent.gameObject;
	}
	IEnumerator shakeRock()
	{
		Vector3 oldPos = transform.position;
		int i = 0;
		while (canShake) {
			i++;
			float ranValue=Random.Range(0.01f,0.03f);
			// Every 10 frames x moves to the saved x plus 0.01 to 0.03, and 5 frames later to the
			// saved x minus a fresh random amount; y follows the current position.
			if(i%10==0)
			{
				transform.position = new Vector3(oldPos.x +ranValue,transform.position.y,0);
			}
			else
			if(i%10==5)
			{
				transform.position = new Vector3(oldPos.x -ranValue,transform.position.y,0);
			}
			
			yield return new WaitForEndOfFrame();
		}
		transform.position = oldPos;
	}
	IEnumerator StartRotate()
	{
		int i = 0;
		Vector3 oldScale = transform.localScale;
		while (!canShake) {
			i++;
			if(i%10==0)
			{
				transform.localScale = new Vector3(oldScale.x,-1 * oldScale.y,oldScale.z);
			}
			else
				if(i%10==5)
			{
				transform.localScale = new Vector3(oldScale.x,oldScale.y,oldScale.z);
			}
			
			yield return new WaitForEndOfFrame();
		}
		transform.localScale = oldScale;
	}
	/// <summary>
	/// Callers must clear canShake first, or the loop in StartRotate exits at once and only
	/// restores the scale.
	/// </summary>
	public void RotateNow()
	{
		StartCoroutine (StartRotate ());
	}
	void OnBecameInvisible() {
		Destroy(objParent);
	}
}
