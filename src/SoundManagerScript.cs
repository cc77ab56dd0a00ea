using UnityEngine;

public class SoundManagerScript : MonoBehaviour
{
    public static SoundManagerScript instance;

    // The first AudioSource is the one GameController switches with the sound setting.
    AudioSource efxSource;
    AudioSource musicSource;

    void Awake()
    {
        instance = this;
        var sources = GetComponents<AudioSource>();
        efxSource = sources[0];
        musicSource = sources[1];
    }

    public void PlaySingle(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.Play();
    }

    /// <summary>
    /// Plays the clip at a pitch picked at random around 1.
    /// </summary>
    public void RandomizeSfx(AudioClip clip)
    {
        efxSource.pitch = Random.Range(0.95f, 1.05f);
        efxSource.clip = clip;
        efxSource.Play();
    }
}
