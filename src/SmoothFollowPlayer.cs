using UnityEngine;

/// <summary>
/// On the main camera: follows the player forward only, on x on level 1 and on y on level 3,
/// until a camera box moves it to its end position.
/// </summary>
public class SmoothFollowPlayer : MonoBehaviour {

	public float smooth = 5f;
	public Vector3 endPos;
	public Vector3 endPosMap3;
	public float timeMove = 1f;
	private bool isFollow = true;

	void Update () {
		if (!isFollow) {
			return;
		}
		Vector3 pos = transform.position;
		Vector3 posPlayer = GameManager.staticPlayer.transform.position;
		// Lerp toward a player who is ahead never passes him, so the camera never goes back.
		if (GameContext.currentLevel == 1 && posPlayer.x > pos.x) {
			transform.position = new Vector3 (Mathf.Lerp (pos.x, posPlayer.x, smooth * Time.deltaTime), pos.y, pos.z);
		} else if (GameContext.currentLevel == 3 && posPlayer.y > pos.y) {
			transform.position = new Vector3 (pos.x, Mathf.Lerp (pos.y, posPlayer.y, smooth * Time.deltaTime), pos.z);
		}
	}

	public void MoveCamera () {
		isFollow = false;
		LeanTween.move (gameObject, endPos, timeMove);
	}

	public void MoveCameraMap3 () {
		isFollow = false;
		LeanTween.move (gameObject, endPosMap3, timeMove);
	}
}
