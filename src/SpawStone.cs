/*
 * Spawns a stone prefab every 3 seconds while on screen. Off screen it pauses, and it is destroyed
 * if the player is above the spawner's starting height.
 */
using UnityEngine;

public class SpawStone : MonoBehaviour {

	public GameObject stone;
	public GameObject curStone;
	private float nextTime;
	private float spawRate=3;
	private GameObject player;
	private float posY;
	private bool isEnable;
	// Use this for initialization
	void Start () {
		posY = transform.position.y;
		player = GameManager.staticPlayer;
	}
	
	// Update is called once per frame
	void Update () {
		if (isEnable) {

			if (Time.time > nextTime) {
				Instantiate (stone, transform.position, Quaternion.identity);
				nextTime = Time.time + spawRate;
			}
		}
	}
	void OnBecameInvisible() {

		// Must run before isEnable is cleared, because CheckDestroyObj only acts while isEnable is
		// true.
		CheckDestroyObj ();
		isEnable=false;
	}
	void OnBecameVisible() {

		isEnable=true;
		if (curStone != null) {
			curStone.SetActive(true);
		}
	}
	void CheckDestroyObj()
	{
		if (isEnable) {
			if (player==null) {
				player = GameManager.staticPlayer;
			}
			float playerPosY = player.transform.position.y;
			if (playerPosY > posY) {
				Destroy (gameObject);
			}
		}

	}
	
}
