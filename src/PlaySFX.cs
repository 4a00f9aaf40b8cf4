using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class PlaySFX : MonoBehaviour
{
    private AudioSource audio;

    public void Start()
    {
        audio = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays only if SFX_ON is 1; audio is set in Start, not before.
    /// </summary>
    public void Play()
    {
        //Play SFX
        //If SFX is switched on, play SFX
        if (PlayerPrefs.GetInt("SFX_ON") == 1 && audio.clip.isReadyToPlay)
        {
            audio.Play();
        }
    }
}
