/*
 * Shows the how-to screen the first time a profile plays level 1. Start only sets a flag, and the
 * next Update does the work. That work pauses the level, shows the tutorial UI at full alpha,
 * stops the main canvas from taking raycasts, swaps the cancel buttons and marks the tutorial as
 * seen on the profile.
 */
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class ShowHowToFirstTime : MonoBehaviour
{
    public UIDisplaySwitchNoSwitch uiToShow;
    public CanvasFader canvasToFade;
    public CanvasGroup mainCanvas;
    public GameObject tutorialCancelButton;
    public GameObject cancelButton;

    bool showHowTo;
    PauseTrigger pauseTrigger;

    /// <summary>
    /// Only level 1 queues the tutorial, while the profile has not seen it; a null current level
    /// skips it.
    /// </summary>
    void Start()
    {
        pauseTrigger = FindObjectOfType<PauseTrigger>();

        LevelInfo currentLevel = UserProfile.Current.CurrentLevel;

        if (currentLevel != null && currentLevel.LevelId == 1 && !UserProfile.Current.HasSeenTutorial)
        {
            showHowTo = true;
        }
    }

    void Update()
    {
        if (showHowTo)
        {
            pauseTrigger.PauseLevel();
            uiToShow.ShowUI(0);
            canvasToFade.CanvasApplyAlpha(1);
            mainCanvas.blocksRaycasts = false;
            tutorialCancelButton.SetActive(true);
            cancelButton.SetActive(false);
            // Clearing the flag makes this block run in a single frame only.
            showHowTo = false;
            UserProfile.Current.HasSeenTutorial = true;
        }
    }
}
