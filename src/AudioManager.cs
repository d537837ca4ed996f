/*
 * Keeps one audio object alive across scene loads and exposes it through the static instance. The
 * object has two child sources: one for looping music and one for short effects.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    public static AudioManager instance;
    public AudioSource bgm, sound;

	void Awake () {
        // A manager made when its scene loads again gives way to the one already kept.
        if (instance != null && instance != this)
        {
            Destroy(transform.gameObject);
            return;
        }
        DontDestroyOnLoad(transform.gameObject);
        instance = this;
        bgm = transform.Find("Bgm").GetComponent<AudioSource>();
        sound = transform.Find("SoundEffect").GetComponent<AudioSource>();
	}
    public void PlayBgm( AudioClip audio )
    {
        print("PlayBgm");
        bgm.clip = audio;
        bgm.loop = true;
        bgm.Play();
    }

    public void PlaySound( AudioClip audio)
    {
        // PlayOneShot lets effects overlap without replacing the source's clip.
        sound.PlayOneShot(audio);
    }
}
