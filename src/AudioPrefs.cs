/*
 * Stores the MUSIC_ON and SFX_ON PlayerPrefs as 1 or 0 and drives a UI Toggle from them. Start
 * sets a missing key to 1 and syncs the toggle. TogglePref flips the stored value and raises the
 * static event for that preference, which Music subscribes to.
 */
using UnityEngine;

/// <summary>
/// Adjust the value of a preference by toggling this (button with a toggle like the music button).
/// A value of 1=ON and 0=OFF on whichever PlayerPref tag is assigned.
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Toggle))]
public class AudioPrefs : MonoBehaviour
{
    #region Utility Enumeration

    public enum Preference
    {
        MUSIC_ON, SFX_ON
    };

    #endregion

    public Preference pref;

    public void Start()
    {

        UnityEngine.UI.Toggle toggle = GetComponent<UnityEngine.UI.Toggle>();

        switch (pref)
        {
            case Preference.MUSIC_ON:
                if (!PlayerPrefs.HasKey("MUSIC_ON")) PlayerPrefs.SetInt("MUSIC_ON", 1);
                // Setting isOn can fire the toggle's value-changed listeners; they run while
                // MUSIC_ON reads 1 and SFX_ON reads 0, and SFX_ON is restored afterwards.
                if (PlayerPrefs.GetInt("MUSIC_ON") == 0)
                {        
                    PlayerPrefs.SetInt("MUSIC_ON", 1);
                    int sfxPref = PlayerPrefs.GetInt("SFX_ON");
                    PlayerPrefs.SetInt("SFX_ON", 0);
                    toggle.isOn = true;
                    PlayerPrefs.SetInt("SFX_ON", sfxPref);
                }
                break;
            case Preference.SFX_ON:
                if (!PlayerPrefs.HasKey("SFX_ON")) PlayerPrefs.SetInt("SFX_ON", 1);
                if (PlayerPrefs.GetInt("SFX_ON") == 0)
                {
                    // The value read here is always 0, so the restore puts SFX_ON back to 0 after
                    // any listener runs on the isOn change.
                    int sfx = PlayerPrefs.GetInt("SFX_ON");
                    PlayerPrefs.SetInt("SFX_ON", 0);
                    toggle.isOn = true;
                    PlayerPrefs.SetInt("SFX_ON", sfx);
                }
                break;
        }
    }
    
    public void TogglePref()
    {

        switch (pref)
        {
            case Preference.MUSIC_ON:
                // Subtracting from 1 flips 1 to 0 and 0 to 1; a missing key reads as 0 and becomes
                // 1.
                int musicPref = 1 - PlayerPrefs.GetInt("MUSIC_ON");
                PlayerPrefs.SetInt("MUSIC_ON", musicPref);
                if (OnMusicPrefsEvent != null) OnMusicPrefsEvent(musicPref == 1);
                break;
            case Preference.SFX_ON:
                int sfxPref = 1 - PlayerPrefs.GetInt("SFX_ON");
                PlayerPrefs.SetInt("SFX_ON", sfxPref);
                if (OnSfxPrefsEvent != null) OnSfxPrefsEvent(sfxPref == 1);
                break;
        }
    }

    /// <summary>
    /// Event for music playback toggles.
    /// </summary>
    public static event MusicPrefsToggle OnMusicPrefsEvent;
    public delegate void MusicPrefsToggle(bool musicOn);

    /// <summary>
    /// Event for SFX playback toggles.
    /// </summary>
    public static event SfxPrefsToggle OnSfxPrefsEvent;
    public delegate void SfxPrefsToggle(bool sfxOn);



}
