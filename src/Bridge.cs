using UnityEngine;
using System.Collections;

public class Bridge : MonoBehaviour {

	public GameObject[] pieces;
	public GameObject effDestroy;
	public float delay = 0.3f;

	/// <summary>
	/// Blows up the pieces in order, one every delay seconds.
	/// </summary>
	public IEnumerator BrigdeDestroy () {
		for (int i = 0; i < pieces.Length; i++) {
			Instantiate (effDestroy, pieces [i].transform.position, Quaternion.identity);
			Destroy (pieces [i]);
			yield return new WaitForSeconds (delay);
		}
	}
}
