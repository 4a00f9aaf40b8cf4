using UnityEngine;

/// <summary>
/// Creates a persistent music player and plays an AudioClip.
/// </summary>

[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
    #region Editor fields
    
    /// <summary>
    /// Controls the volume of the background music.
    /// </summary>
    public float volumeLevel = 1;

    /// <summary>
    /// The seconds variable for music to fade in to full volume.
    /// </summary>
    public float fadeIn;

    /// <summary>
    /// The seconds variable for music to fade out to zero volume.
    /// </summary>
    public float fadeOut;

    /// <summary>
    /// Custom State for Fading 
    /// </summary>
    private FadeState fadeState;

    #endregion

    private AudioSource audio;

    void OnEnable()
    {
        audio = GetComponent<AudioSource>();

        //if music is on, start playing it from zero volume
        if (PlayerPrefs.GetInt("MUSIC_ON") == 1)
        { 
            audio.volume = 0;
            audio.Play();
        }

        AudioPrefs.OnMusicPrefsEvent += MusicPrefsChanged;
    }
    void OnDisable()
    {
        AudioPrefs.OnMusicPrefsEvent -= MusicPrefsChanged;
    }
    private void MusicPrefsChanged(bool musicOn)
    {
        // Toggling only starts or stops playback without changing the volume.
        if (musicOn && !audio.isPlaying) audio.Play();

        if (!musicOn && audio.isPlaying) audio.Stop();
    }

 
    #region Public Methods

    /// <summary>
    /// Calls the FadeIn process
    /// </summary>
    public void FadeIn()
    {
        fadeState = FadeState.FADE_IN;
    }

    /// <summary>
    /// Calls the FadeOut process
    /// </summary>
    public void FadeOut()
    {
        fadeState = FadeState.FADE_OUT;
    }

   
    #endregion

    #region Unity Methods

    /// <summary>
    /// Volume moves by fadeIn or fadeOut units per second; for example fadeIn 0.5 reaches 1 in
    /// about 2 s. The fade state never resets, and AudioSource clamps volume to 0 to 1.
    /// </summary>
    void Update()
    {
        switch (fadeState)
        {
            case FadeState.FADE_IN:
                // The check runs before adding, so volume can overshoot volumeLevel by one frame's
                // step.
                if (audio.volume <= volumeLevel)
                {
                    audio.volume += Time.deltaTime * fadeIn;
                }
                break;
            case FadeState.FADE_OUT:
                if (audio.volume >= 0)
                {
                    audio.volume -= Time.deltaTime * fadeOut;
                }
                break;
        }


    }

    #endregion

    #region Utility Enum

    public enum FadeState
    {
        FADE_IN, FADE_OUT
    };

    #endregion
}
