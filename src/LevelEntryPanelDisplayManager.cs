/*
 * Fills the level entry panel from levelInfo with the upper-cased level name, saved/total souls
 * (for example "3/10") and collected/total items. It also passes the same LevelInfo to the enter
 * switch so that loading uses it; a null levelInfo leaves everything unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEntryPanelDisplayManager : MonoBehaviour
{
    public Text levelTextDisplay;
    public Text soulTextDisplay;
    public Text itemTextDisplay;
    public LevelEnterSwitch levelEnterSwitch;

    StarHighlighter starRating;

    public LevelInfo levelInfo;

    public void UpdateEntryPanelDisplay()
    {
        if(levelInfo != null)
        {
            var levelData = levelInfo.LevelData;
            levelTextDisplay.text = levelData.LevelName.ToUpperInvariant();
            soulTextDisplay.text = levelInfo.SoulsSaved + "/" + levelData.SoulCount;
            itemTextDisplay.text = levelInfo.ItemsCollected + "/" + levelData.ItemCount;
            levelEnterSwitch.levelInfo = levelInfo;
        }

    }
}
