using UnityEngine;

public class Sounds : MonoBehaviour
{
    public static Sounds instance;

    /// <summary>
    /// m1 to m61 in order; mRandom finds them by clip name.
    /// </summary>
    public AudioClip[] Melodies;
    /// <summary>
    /// The six notes of mOriginal.
    /// </summary>
    public AudioClip[] Original;
    /// <summary>
    /// mOriginal's enter and start cues.
    /// </summary>
    public AudioClip[] Original_other;

    void Awake()
    {
        instance = this;
    }
}
