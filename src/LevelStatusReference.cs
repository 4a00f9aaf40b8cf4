/*
 * Sets up one map level button from the profile's record for levelDisplayNumber. The status rating
 * picks the button sprite and, when it is above zero, enables the button and its label.
 * UpdateEntryPanel hands this level to the shared entry panel and refreshes the panel's text only
 * while its animator is not open.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button)), RequireComponent(typeof(SpriteSwapper))]
public class LevelStatusReference : MonoBehaviour
{
    public int levelDisplayNumber = 1;
    public bool alwaysAccessible;
    LevelInfo levelInfo;

    LevelEntryPanelDisplayManager displayManager;
    Animator animator;

    void Start()
    {
        levelInfo = UserProfile.Current.GetLevelInfo(levelDisplayNumber);
        if (alwaysAccessible && levelInfo != null)
        {
            // An always-accessible level is raised to at least NotComplete; the rating only moves
            // upward, so a better status it had stays.
            levelInfo.StatusRating = LevelStatusRating.NotComplete;
        }
        displayManager = GameObject.Find("LevelEntryPanel").GetComponent<LevelEntryPanelDisplayManager>();
        animator = GameObject.Find("LevelEntryPanel").GetComponent<Animator>();


        // With no profile record, the status falls back to Inaccessible; any status above 0 makes
        // the button clickable.
        var status = (int)(levelInfo != null ? levelInfo.StatusRating : LevelStatusRating.Inaccessible);
        gameObject.GetComponent<SpriteSwapper>().UpdateImage(status);

        bool interactable = status > 0;
        GetComponent<Button>().interactable = interactable;
        GetComponentInChildren<Text>().enabled = interactable;
    }

    public void UpdateEntryPanel()
    {
        displayManager.levelInfo = levelInfo;

        // While "Open" is true the text is not refreshed, but displayManager.levelInfo is still
        // replaced, so the next refresh shows this level.
        if (!animator.GetBool("Open"))
        {
            displayManager.UpdateEntryPanelDisplay();
        }
    }
}
