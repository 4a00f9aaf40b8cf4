/*
 * Shows whether a quiz answer was right and adds the last completed level's score to the profile's
 * high currency. That score is scaled by the quiz reward multiplier on a correct answer and by 1
 * otherwise. Awake must find the scene objects for the two score counters and the multiplier badge
 * before DisplayResult is called.
 */
using UnityEngine;

public class AnswerCheck : MonoBehaviour
{
    #region UI References

    /// <summary>
    /// The text label used when displaying an answer as correct.
    /// </summary>
    public string correctText = "THAT IS THE CORRECT ANSWER!" + System.Environment.NewLine +
        System.Environment.NewLine + "For more on this answer see";

    /// <summary>
    /// The text label used when displaying an answer as incorrect.
    /// </summary>
    public string incorrectText = "THAT IS THE WRONG ANSWER." + System.Environment.NewLine +
        System.Environment.NewLine + "To find the correct answer see";

    #endregion


    #region Scripts

    private QuizScoreHandler gameScore;
    private LevelScoreHandler levelScore;
    private GameObject multiplier;

    #endregion


    #region Component Cache

    private UnityEngine.UI.Text resultText;

    #endregion


    #region Unity Methods

    private void Awake()
    {
        resultText = GetComponent<UnityEngine.UI.Text>();
        // These are lookups by object name; a missing object makes Find return null, and the
        // GetComponent call on it then throws.
        gameScore = GameObject.Find("HNCount").GetComponent<QuizScoreHandler>();
        levelScore = GameObject.Find("LevelScoreCount").GetComponent<LevelScoreHandler>();
        multiplier = GameObject.Find("Multiplier");
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Displays the result.
    /// </summary>
    /// <param name="correct">If set to <c>true</c> correct.</param>
    public void DisplayResult(bool correct)
    {
        if (correct)
        {
            resultText.text = correctText;
            ApplyMultiplier(gameScore.rewardMultiplier);
            multiplier.GetComponent<Animator>().SetTrigger("Success");
        }
        else
        {
            resultText.text = incorrectText;
            ApplyMultiplier(1);
            multiplier.GetComponent<Animator>().SetBool("Open", false);
        }
    }

    #endregion


    #region Private Methods

    private void ApplyMultiplier(int value)
    {
        if (GameLevel.LastLevelCompleted != null)
        {
            // The level's own multiplier is swapped out only for the payout and put back after
            // saving, so the level keeps its original value.
            int currentMultiplier = GameLevel.LastLevelCompleted.Multiplier;
            GameLevel.LastLevelCompleted.Multiplier = value;
            UserProfile.Current.HighCurrencyCount += GameLevel.LastLevelCompleted.TotalScore;
            // Both counters animate toward their new totals: the quiz counter to the new profile
            // total, the level counter to the level score read under the swapped multiplier.
            gameScore.ScoreCountTo(UserProfile.Current.HighCurrencyCount);
            levelScore.ScoreCountTo(GameLevel.LastLevelCompleted.TotalScore);
            GameLevel.LastLevelCompleted.SaveScore();
            GameLevel.LastLevelCompleted.Multiplier = currentMultiplier;

        }
    }

    #endregion
}
