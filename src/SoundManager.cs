// Plays the sound effects, one clip per AudioClipSfxEnum value from Resources/Audio.
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    public AudioSource source;

    private AudioClip[] clips;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // Without an assigned source, the AudioSource on the same object is used.
        if (source == null)
        {
            source = GetComponent<AudioSource>();
        }
        // There is one slot per enum value, loaded by the value's name, so Recolor loads
        // "Audio/Recolor". Indexing assumes the enum values run 0, 1, 2 and so on in sequence.
        clips = new AudioClip[System.Enum.GetValues(typeof(AudioClipSfxEnum)).Length];
        for (int i = 0; i < clips.Length; i++)
        {
            clips[i] = Resources.Load<AudioClip>("Audio/" + (AudioClipSfxEnum)i);
        }
    }

    public void PlaySingle(AudioClipSfxEnum clip)
    {
        // PlayOneShot lets overlapping effects play together instead of cutting each other off.
        source.PlayOneShot(clips[(int)clip]);
    }
}
