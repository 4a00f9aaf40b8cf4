using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StoreLNCounter : MonoBehaviour {

    Text scoreDisplay;
    // Delay before running the count
    public float countStartDelay;
    public float countDuration = 2f;
    int displayedScore;
    int startScore;
    int targetScore;

    /// <summary>
    /// The counter starts at the saved LN$ balance, or at 0 without a profile.
    /// </summary>
    void Awake()
    {


        scoreDisplay = GetComponent<Text>();
        if (UserProfile.Current != null)
        {
            displayedScore = UserProfile.Current.LowCurrencyCount;
            startScore = displayedScore;
            scoreDisplay.text = displayedScore.ToString("N0");
        }
        else
        {
            displayedScore = 0;
            startScore = displayedScore;
            scoreDisplay.text = displayedScore.ToString("N0");
        }

    }

    void Update()
    {
        scoreDisplay.text = displayedScore.ToString("N0");
    }

    public void ScoreCountTo(int target)
    {
        StopCoroutine("CountTo");
        startScore = displayedScore;
        StartCoroutine("CountTo", target);
    }

    /// <summary>
    /// A new count stops the one running and starts from the value it showed.
    /// </summary>
    IEnumerator CountTo(int target)
    {
        // Wait set amount of time before carrying on
        yield return new WaitForSeconds(countStartDelay);
        // Update is enabled only while counting, to redraw the value each frame.
        enabled = true;

        // Move the object over several frames
        for (float timer = 0; timer < countDuration; timer += Time.deltaTime)
        {
            float progress = timer / countDuration;
            displayedScore = (int)Mathf.Lerp(startScore, target, progress);
            yield return null;
        }

        // The next count starts from this target, the value shown.
        displayedScore = target;
        enabled = false;
        scoreDisplay.text = target.ToString("N0");
    }
}
