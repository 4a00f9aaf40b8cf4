using UnityEngine;
using System.Collections;

/// <summary>
/// Animates the displayed level score from the last target to a new one.
/// </summary>
public class LevelScoreHandler : MonoBehaviour {

    #region Editor fields

    /// <summary>
    /// Controls count time.
    /// </summary>
    public float countDuration = 2f;

    /// <summary>
    /// Controls delay before counting begins.
    /// </summary>
    public float countStartDelay = 0.5f;

    #endregion

    #region Component Cache

    /// <summary>
    /// The score display.
    /// </summary>
    private UnityEngine.UI.Text scoreDisplay;
    private UnityEngine.UI.Text multiplierDisplay;

    #endregion

    #region Score Tracking

    /// <summary>
    /// Cache of displayed score.
    /// </summary>
    private int displayedScore;

    /// <summary>
    /// The score the animation starts counting from.
    /// </summary>
    private int startScore;

    /// <summary>
    /// The target score to count to.
    /// </summary>
    private int targetScore;

    #endregion

    #region Unity Methods
    private void Awake()
    {
        scoreDisplay = GetComponent<UnityEngine.UI.Text>();
        // Starts from the completed level's total so a later count animates from that value rather
        // than from zero.
        if (GameLevel.LastLevelCompleted != null)
        {
            displayedScore = GameLevel.LastLevelCompleted.TotalScore;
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
        // Set the current displayed score
        scoreDisplay.text = displayedScore.ToString("N0");
    }

    #endregion

    #region Public Methods


    /// <summary>
    /// Counts the score to a new value
    /// </summary>
    /// <param name="target">Target.</param>
    public void ScoreCountTo(int target)
    {

        // Each call starts another coroutine; overlapping calls all write displayedScore and race
        // each other.
        StartCoroutine("CountTo", target);
    }

    #endregion

    #region coroutines

    private IEnumerator CountTo(int target)
    {
        yield return new WaitForSeconds(countStartDelay);
        // Update only runs while counting, which refreshes the text each frame from
        // displayedScore.
        enabled = true;
        for (float timer = 0; timer < countDuration; timer += Time.deltaTime)
        {
            float progress = timer / countDuration;

            // Set the displayed score.
            displayedScore = (int)Mathf.Lerp(startScore, target, progress);

            // Wait for a frame.
            yield return null;
        }
        // The start score for the next time is the current target
        startScore = target;

        enabled = false;
        // Update is disabled from here on, so the exact target is written once here because the
        // loop ends before progress reaches 1.
        scoreDisplay.text = target.ToString("N0");

    }
    #endregion
}
