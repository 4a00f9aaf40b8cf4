/*
 * Builds the end-of-level results screen. Awake reads format templates from scene texts, builds
 * score-line templates from the GameLevel's point rates and subscribes to OnLevelComplete. When
 * that event fires, the game is paused, the results UI is shown, the settings button is disabled
 * and UpdateResult fills the panel. UpdateResult picks a pass or fail layout, restarts the HN
 * counter toward the resulting currency total, and formats three argument lines into the template
 * taken from CompleteStatsCalcs.
 */
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelEndLauncher : MonoBehaviour
{
    public string gameCompleteTitle;

    private Text titleText;
    private Text text;
    private GameObject gameCompleteButton;
    private string completionText;
    private string soulScoreText;
    private string timeScoreText;
    private string totalScoreText;
    private SpriteSwapper levelRatingImage;

    void Awake()
    {
        GameLevel gameLevel = FindObjectOfType<GameLevel>();
        text = GameObject.Find("CompleteStatsCalcs").GetComponent<Text>();
        // The authored text of CompleteStatsCalcs is kept as a composite format string; its {0} to
        // {2} placeholders later receive the souls line, the time line and the total line.
        completionText = text.text;
        titleText = GameObject.Find("CompleteStatsTitle").GetComponent<Text>();

        // Only the rate is filled in now, and {0} and {1} stay as placeholders. For example, with
        // pointsPerSoulSaved 100, 12 souls and a base score of 1200, the line later reads "12 x
        // 100 = 1,200 HN$" in an English culture.
        soulScoreText = "{0} x " + gameLevel.pointsPerSoulSaved.ToString("N0") + " = {1} HN$" + Environment.NewLine;
        timeScoreText = "{0} x " + gameLevel.pointsPerSecondRemaining.ToString("N0") + " = {1} HN$" + Environment.NewLine;
        totalScoreText = "{0} HN$";
        levelRatingImage = GameObject.Find("CompleteRatingImage").GetComponent<SpriteSwapper>();

        // The handler leaves the game paused; nothing in this class unpauses it.
        gameLevel.OnLevelComplete += (i) =>
        {
            PauseBehaviour.GamePaused = true;
            GetComponent<UIDisplaySwitchNoSwitch>().ShowUI(0);
            GameObject.Find("SettingsButton").GetComponent<Button>().interactable = false;
            UpdateResult(i);
        };
        // GameObject.Find cannot locate inactive objects, so the button is cached before it is
        // hidden; UpdateResult shows it again after level 40.
        gameCompleteButton = GameObject.Find("GameCompleteButton");
        gameCompleteButton.SetActive(false);

    }


    void UpdateResult(GameLevel.CompletionInfo completionInfo)
    {
        string soulsScore = string.Format(soulScoreText, completionInfo.SoulsSaved, completionInfo.BaseScore.ToString("N0"));
        // Time remaining is shown with one decimal, so 12.34 becomes "12.3".
        string timeScore = string.Format(timeScoreText, completionInfo.TimeRemaining.ToString("0.0"), completionInfo.TimeBonus.ToString("N0"));
        string totalScore = string.Format(totalScoreText, completionInfo.TotalScore.ToString("N0"));

        // The completion status is cast to int and used as the sprite index of the rating image.
        levelRatingImage.UpdateImage((int)completionInfo.LevelInfo.GetCompletionStatus(completionInfo.SoulsSaved));

        var args = new List<string>();
        // A CompletionRating of Complete or better counts as a pass; anything lower takes the
        // failure layout.
        if (completionInfo.CompletionRating >= LevelStatusRating.Complete)
        {
            GameObject.Find("HNCount").GetComponent<InGameScoreCounter>().StopCoroutine("ScoreCountTo");
            // Counts the HN display up to the profile balance plus this level's TotalScore;
            // stopping first keeps two counts from running at once.
            GameObject.Find("HNCount").GetComponent<InGameScoreCounter>().StartCoroutine("ScoreCountTo", UserProfile.Current.HighCurrencyCount + completionInfo.TotalScore);
            GameObject.Find("ReplayButton").SetActive(false);
            GameObject.Find("QuitButton").SetActive(false);

            args.Add(soulsScore);
            args.Add(timeScore);
            args.Add(totalScore);
            FindObjectOfType<TimerDisplay>().StopTimerAudio();

            levelRatingImage.UpdateImage((int)completionInfo.LevelInfo.GetCompletionStatus(completionInfo.SoulsSaved));
            FindObjectOfType<CollectablesCounter>().SaveCurrentCollected();
            // Level 40 replaces the title and swaps the Continue button for the game-complete
            // button.
            if (completionInfo.LevelInfo.LevelId == 40)
            {
                titleText.text = gameCompleteTitle;
                GameObject.Find("ContinueButton").SetActive(false);
                gameCompleteButton.SetActive(true);
            }
        }
        else
        {
            GameObject.Find("HNCount").GetComponent<InGameScoreCounter>().StopCoroutine("ScoreCountTo");
            // On failure the count targets the unchanged profile balance, so nothing is added.
            GameObject.Find("HNCount").GetComponent<InGameScoreCounter>().StartCoroutine("ScoreCountTo", UserProfile.Current.HighCurrencyCount);
            GameObject.Find("ContinueButton").SetActive(false);
            GameObject.Find("CompleteRatingImage").SetActive(false);
            GameObject.Find("FacebookButton").SetActive(false);
            GameObject.Find("CompleteStatsTitle").GetComponent<Text>().text = "LEVEL " +completionInfo.LevelInfo.LevelId+ " FAILED!";
            GameObject.Find("CompleteStatsStatic").GetComponent<Text>().text = string.Empty;
            // Empty first and third arguments blank the souls and total lines of the template,
            // leaving only the failure message.
            args.Add(string.Empty);
            args.Add("You did not exit the     "+Environment.NewLine+"     level in time");
            args.Add(string.Empty);
            // Failure forces index 0, overriding the image set before the branch.
            levelRatingImage.UpdateImage(0);
            GameObject.Find("ItemCountPanel").GetComponent<Animator>().SetTrigger("Close");
        }

        // args holds exactly three entries on both paths, matching the {0} to {2} placeholders.
        text.text = string.Format(completionText, args.ToArray());
    }

}
