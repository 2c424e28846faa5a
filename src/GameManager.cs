using UnityEngine;

public class GameManager : MonoBehaviour {

	public static GameManager Instance;
	public static GameObject staticPlayer;
	public int curLevel;
	public int lives = 3;
	public GameObject player;
	public Transform posPlayerBorn;
	public ObjecPooling objectPooling;
	public SmoothFollowPlayer sfp;
	public EasyJoystick joystick;
	[HideInInspector]
	public Vector3 posPlayerBornMap3;

	void Awake () {
		Instance = this;
		GameContext.currentLevel = curLevel;
		SpawPlayer (posPlayerBorn.position);
	}

	void SpawPlayer (Vector3 pos) {
		staticPlayer = Instantiate (player, pos, Quaternion.identity);
		// On level 2, ControlPlayer2 sets isReady itself two seconds after spawning.
		if (curLevel != 2) {
			GameContext.isReady = true;
		}
	}

	public void DisableJoystick () {
		joystick.enabled = false;
	}

	/// <summary>
	/// Takes a life; the player comes back while lives remain, otherwise the game is over.
	/// </summary>
	public void MinusLife () {
		lives--;
		if (lives > 0) {
			GameContext.playerDie = false;
			joystick.enabled = true;
			if (curLevel == 3) {
				SpawPlayer (posPlayerBornMap3);
			} else {
				SpawPlayer (posPlayerBorn.position);
			}
		} else {
			GameContext.gameOver = true;
		}
	}
}
