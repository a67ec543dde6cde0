/*
 * Loads a music clip asynchronously at start, then loops it on the assigned AudioSource while
 * ramping the volume up from silence to MaxVolume.
 */
using System.Collections;
using UnityEngine;

public class AudioSourceFader : MonoBehaviour
{
	public AudioSource source;
	private AudioClip Music;
	public float MaxVolume = 0.2f;

	void Start ()
	{
		SceneDirector.instance.StartMenuAppearEvent += OnStartMenuAppear;
		StartCoroutine (LoadMusic ());
	}
    IEnumerator LoadMusic()
    {
        ResourceRequest request = Resources.LoadAsync("Audio/Sci-Fi Dark Ambient", typeof(AudioClip));
        // Waits until loading finishes; the cast gives null if the asset isn't an AudioClip.
        yield return request;
        Music = request.asset as AudioClip;
        StartCoroutine(FadeIn());
    }

	void OnDisable ()
	{
		SceneDirector.instance.StartMenuAppearEvent -= OnStartMenuAppear;
	}

	void OnStartMenuAppear ()
	{
	}

	void PlaySound ()
	{
		if (!source.isPlaying) {
			source.volume = 1;
			source.Play ();
		}
	}

	void StopSound ()
	{
		if (source.isPlaying) {
			source.Stop ();
		}
	}

	IEnumerator FadeOut(){
		while (source.volume > 0.01f) {
			// Falls about one volume unit per second, so from 0.2 the fade lasts roughly 0.2
			// seconds.
			source.volume -= Time.deltaTime/ 1f;
			yield return null;
		}
		source.volume = 0;
		source.Stop ();
	}
	
    IEnumerator FadeIn()
    {
        source.clip = Music;
        source.volume = 0;
        source.loop = true;
        source.Play();
        while (source.volume < MaxVolume)
        {
            // Rises 0.1 per second, so reaching the default 0.2 takes about two seconds and may
            // slightly overshoot.
            source.volume += Time.deltaTime / 10f;
            yield return null;
        }
    }
}
