/*
 * Shows the profile's high-currency total and animates it toward a new value whenever the level
 * reports a score change. It also fills a low-currency label once. The Text's authored content is
 * used as a format template, such as "Score: {0}". UpdateScore starts a coroutine that lerps
 * displayedScore over countDuration. Update redraws while the component is enabled, and the
 * coroutine disables the component when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameScoreCounter : MonoBehaviour {
    int displayedScore;
    int startScore;
    int targetScore;
    Text text;

    public Text lnText;

    string scoreDisplay;

    float countDuration = 1.0f;
	
    void Awake () {
        displayedScore = UserProfile.Current.HighCurrencyCount;
        startScore = displayedScore;
        text = GetComponent<Text> ();
        // The scene-authored text must contain {0}, since every redraw formats the score into it.
        scoreDisplay = text.text;
        text.text = string.Format (scoreDisplay, displayedScore.ToString ("N0"));
        
		// Subscribe to game update Event
		GameLevel gameLevel = Object.FindObjectOfType<GameLevel> ();
        // Needs a GameLevel in the scene; FindObjectOfType returns null otherwise and this
        // subscription throws.
        gameLevel.OnScoreUpdate += UpdateScore;

        string lnDisplay = lnText.text;
        if (UserProfile.Current != null)
        {
            lnText.text = string.Format (lnDisplay, UserProfile.Current.LowCurrencyCount.ToString ("N0"));
        }
        else
        {
            lnText.text = string.Format (lnDisplay, "-");
        }
    }

    /// <summary>
    /// Makes the Score Animated
    /// </summary>
    /// <param name="score"></param>
    void UpdateScore (int score)
    {
        // The target is the stored total plus the level score; for example, 1,000 plus 250 counts
        // up to 1,250.
        targetScore = UserProfile.Current.HighCurrencyCount + score;
        StartCoroutine ("ScoreCountTo", targetScore);
    }

    void Update ()
    {
        text.text = string.Format (scoreDisplay, displayedScore.ToString ("N0"));
    }

    public IEnumerator ScoreCountTo (int target)
    {
        // Coroutines keep running while the behaviour is disabled, so enabled only switches
        // Update's per-frame redraw on and off.
        this.enabled = true;
        for (float timer = 0; timer < countDuration; timer += Time.deltaTime)
        {
            float progress = timer / countDuration;
            displayedScore = (int)Mathf.Lerp (startScore, target, progress);
            yield return null;
        }
        // The next animation starts from this value.
        startScore = target;
        this.enabled = false;
        // The lerp stops just short of the target, so the exact final number is written here.
        text.text = string.Format (scoreDisplay, target.ToString ("N0"));
    }
}
