/*
 * Plays clips through one AudioSource. The most recently awoken instance is exposed as current.
 * The sound preference is re-read on every call, so a change takes effect on the next clip.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {
    private AudioSource _as;
    public static PlaySound current;
    private bool soundEnabled;

    void Awake()
    {
        current = this;
        _as = GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start () {
        
    }
	
    public void playSound(AudioClip _clip)
    {
        // A missing key reads as 0, so sound plays by default; only a stored 1 mutes it.
        if(PlayerPrefs.GetInt("statesound") == 1)
        {
            soundEnabled = false;
        }
        else
        {
            soundEnabled = true;
        }

        if (!soundEnabled)
            return;
        if (_clip != null)
        {
            // Assigning a new clip replaces whatever was playing instead of layering sounds.
            _as.clip = _clip;
            _as.Play();
        }
    }

    public void muteSound()
    {
        _as.Stop();
    }
}
