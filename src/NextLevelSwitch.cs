using UnityEngine;
using System.Collections;

public class NextLevelSwitch : MonoBehaviour
{
    public int levelBuildNumber = 2;
    public int lastLevelNumber = 40;
    private float transitionDelay = 1.6f;

    #region Scripts

    private LevelInfo levelInfo;
    private LoadLevel loadLevel;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Picks the level after the last completed one, unless that was lastLevelNumber or higher or
    /// none exists; then it falls back to level 1 and disables the button.
    /// </summary>
    private void Awake()
    {
        // Set reference scripts and components
        loadLevel = FindObjectOfType<LoadLevel>();

        // If the player has completed the most recent level
        if (GameLevel.LastLevelCompleted != null && GameLevel.LastLevelCompleted.LevelInfo.LevelId < lastLevelNumber)
        {
            levelInfo = UserProfile.Current.GetLevelInfo(GameLevel.LastLevelCompleted.LevelInfo.LevelId + 1);
        }
        // Otherwise (there is no last level or the last level was the final one)
        else
        {
            levelInfo = UserProfile.Current.GetLevelInfo(1);
            GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Loads the next level (next level is automatically determined by the most recent level)
    /// </summary>
    public void LoadNextLevel()
    {
        // The selected level is set before the scene load so the loaded scene reads the new
        // current level and map.
        LoadLevel.SetSelectedLevel(levelInfo);
        loadLevel.Load(levelBuildNumber);
    }

    /// <summary>
    /// Loads the next level with delay.
    /// </summary>
    public void LoadNextLevelOnDelay()
    {
        StartCoroutine("DelayedLoad");
    }
    #endregion

    #region coroutines

    private IEnumerator DelayedLoad()
    {
        yield return new WaitForSeconds(transitionDelay);

        LoadLevel.SetSelectedLevel(levelInfo);
        loadLevel.Load(levelBuildNumber);
    }
    #endregion
}
