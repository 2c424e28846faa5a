using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager current;
	public AudioClip clipPlayerFire;
	public AudioClip clipPlayerFireBulletL;
	public AudioClip clipPlayerFireBulletS;
	public AudioClip clipPlayerOnGround;
	public AudioClip clipPlayerDie;
	public AudioClip clipPlayerElectric;
	public AudioClip clipDestroyBullet;
	public AudioClip clipEnemyDie;

	void Awake () {
		current = this;
	}

	/// <summary>
	/// Plays through PlaySound, so its mute setting (statesound) holds.
	/// </summary>
	public void PlaySound (AudioClip clip) {
		// global:: because this method has the class's name.
		global::PlaySound.current.playSound (clip);
	}
}
