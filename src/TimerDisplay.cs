/*
 * Shows the level's remaining time each frame through the text's authored format, rounded to whole
 * seconds. Below 10.5 seconds it switches to the alert colours and starts the warning sound once.
 * The Play, Pause and Stop methods affect that sound only after it has been triggered.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerDisplay : PauseBehaviour {

    public Color alertColour;
    public Color alertOutline;

    bool audioTriggered;
    GameLevel currentLevel;
    Text text;
    string timeDisplay;

    void Awake () {
        currentLevel = FindObjectOfType<GameLevel>();
        text = GetComponent<Text>();

        timeDisplay = text.text;
        text.text = string.Format(timeDisplay, currentLevel.timeRemaining.ToString("0"));
    }

	// Update is called once per frame
	void Update () 
    {
        text.text = string.Format(timeDisplay, currentLevel.timeRemaining.ToString("0"));

        // The "0" format rounds, so a value just under 10.5 displays as 10; the alert therefore
        // begins when the display first reads 10.
        if (currentLevel.timeRemaining < 10.5)
        {
            GetComponent<Text>().color = alertColour;
            GetComponent<Outline>().effectColor = alertOutline;

            if (!audioTriggered)
            {
                GetComponent<AudioSource>().Play();
                audioTriggered = true;
            }
	    } 
    }

    public void PlayTimerAudio ()
    {
        if (audioTriggered)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    public void PauseTimerAudio()
    {
        if (audioTriggered)
        {
            GetComponent<AudioSource>().Pause();
        }
    }

    public void StopTimerAudio()
    {
        if (audioTriggered)
        {
            GetComponent<AudioSource>().Stop();
        }
    }

}
