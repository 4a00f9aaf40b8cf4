using UnityEngine;
using System.Collections;

/// <summary>
/// Animates the player's high-currency total and shows the low-currency count and the reward
/// multiplier.
/// </summary>
public class QuizScoreHandler : MonoBehaviour {


    #region Editor fields

    /// <summary>
    /// Controls count time.
    /// </summary>
    public float countDuration = 2f;

    /// <summary>
    /// Controls delay before counting begins.
    /// </summary>
    public float countStartDelay = 0.5f;

    public int rewardMultiplier = 3; 

    #endregion


    #region Component Cache

    /// <summary>
    /// The score display.
    /// </summary>
    private UnityEngine.UI.Text scoreDisplay;
    private UnityEngine.UI.Text multiplierDisplay;
    public UnityEngine.UI.Text lnText;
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
        multiplierDisplay = GameObject.Find("MultiplierText").GetComponent<UnityEngine.UI.Text>();
        if (GameLevel.LastLevelCompleted != null)
        {
            // Shows the balance plus the pending level total, which is expected to be banked by
            // the answer step.
            displayedScore = UserProfile.Current.HighCurrencyCount + GameLevel.LastLevelCompleted.TotalScore;
            startScore = displayedScore;
            scoreDisplay.text = displayedScore.ToString("N0");
        }
        else
        {
            displayedScore = UserProfile.Current.HighCurrencyCount;
            startScore = displayedScore;
            scoreDisplay.text = displayedScore.ToString("N0");
        }
        //LN count text
        string text = lnText.text;
        // UserProfile.Current is also read above without a check, so this fallback is reached only
        // if the earlier reads succeed.
        if (UserProfile.Current != null)
        {
            lnText.text = string.Format(text, UserProfile.Current.LowCurrencyCount.ToString("N0"));
        }
        else
        {
            lnText.text = string.Format(text, "-");
        }


        //score multiplier
        int mult = 1;
        // Specials 13, 14 and 15 give multipliers 2, 3 and 4; the highest equipped one wins, for
        // example 14 and 15 both equipped gives 4.
        for (int i = 0; i < 3; i++)
        {
            if (UserProfile.Current.GetSpecialEquipped(i + 13))
            {
                mult = 2 + i;
            }
        }

        // With the default base of 3 and special 14 equipped the display reads x9.
        rewardMultiplier*=mult;
        multiplierDisplay.text = "x" + rewardMultiplier.ToString();

        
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

        // Overlapping calls run concurrent counts that fight over displayedScore.
        StartCoroutine("CountTo", target);
    }

    #endregion

    #region coroutines

    private IEnumerator CountTo(int target)
    {
        yield return new WaitForSeconds(countStartDelay);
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
        // Written here because Update is now disabled and the loop may stop short of the target.
        scoreDisplay.text = target.ToString("N0");

    }
    #endregion
}
