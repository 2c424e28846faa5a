using UnityEngine;

/// <summary>
/// Level 2: the corridor's six doors, one after another.
/// </summary>
public class GamePlayControlMap2 : MonoBehaviour {

	public static GamePlayControlMap2 current;
	public int curDoor = 1;
	public GameObject boxDestroyBulletBot;
	public GameObject boxDestroyBulletMid;
	public GameObject groudnPlayer1;
	public GameObject groudnPlayer2;
	public Transform bgCorridor;
	public float scaleStepBG = 0.002f;
	public GameObject padle;
	public GameObject[] doors;
	[HideInInspector]
	public bool isDoorDestroy;
	[HideInInspector]
	public bool playerJumpNow;
	private Vector3 scaleBG;

	void Awake () {
		current = this;
		scaleBG = bgCorridor.localScale;
	}

	void Update () {
		if (doors [curDoor - 1] == null && !isDoorDestroy) {
			isDoorDestroy = true;
			playerJumpNow = true;
			// The enemies of the door die with it.
			EventDispatcher.Instance.PostEvent (EventID.OnDestroyObj);
			if (curDoor == 6) {
				GameContext.gameWin = true;
			}
		}
	}

	public void StartNextDoor () {
		curDoor++;
		isDoorDestroy = false;
		playerJumpNow = false;
		GameContext.isReady = false;
	}

	/// <summary>
	/// The corridor grows as the player walks toward the next door.
	/// </summary>
	public void SetEffectBG (int count) {
		bgCorridor.localScale = scaleBG * (1 + count * scaleStepBG);
	}

	public void SetPadle () {
		padle.SetActive (true);
	}
}
