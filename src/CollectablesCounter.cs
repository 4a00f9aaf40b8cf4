/*
 * Shows how many items of the current level are collected as "collected/total" text. Items picked
 * up in this session are registered in a set and added to the count saved in the profile when the
 * text is redrawn. They are written to the profile only when SaveCurrentCollected is called. Awake
 * builds the format string, so it must run before any redraw can show the total.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CollectablesCounter : MonoBehaviour
{
    Text text;
    string format;
    HashSet<ItemCollectable> currentLevelCollected = new HashSet<ItemCollectable> ();

    public void CurrentCollectableActivator (ItemCollectable item)
    {
        // The handler ignores which item fired and only redraws, so every activated item refreshes
        // the whole counter when it is collected.
        item.OnItemCollected += (ItemCollectable s) => { UpdateCounter (); };
    }

    public void CurrentCollectedRegister (ItemCollectable item)
    {
        // The set means registering the same item twice still counts it once.
        currentLevelCollected.Add (item);
    }


    void Awake()
    {
        text = GetComponent<Text> ();

        if (text == null)
            text = GetComponent<Text> ();

        if (UserProfile.Current.CurrentLevel != null)
        {
            // With a level total of 12, the format becomes "{0}/12"; with 3 items saved and 2
            // registered, UpdateCounter later shows "5/12".
            format = "{0}/" + UserProfile.Current.CurrentLevel.LevelData.ItemCount;
            text.text = string.Format (format, UserProfile.Current.CurrentLevel.ItemsCollected.ToString ());
        }

        UpdateCounter ();
    }


    void UpdateCounter ()
    {
        // Without a current level there is no total to count against, so the text is left as it is.
        if (UserProfile.Current.CurrentLevel != null)
            text.text = string.Format (format, (UserProfile.Current.CurrentLevel.ItemsCollected + currentLevelCollected.Count()));
    }

    public void SaveCurrentCollected()
    {
        // Needs a current level, and each registered item's CollectableItemIndex to hold a value,
        // because both are read without checks.
        foreach (var item in currentLevelCollected)
                UserProfile.Current.CurrentLevel.CollectItem (item.CollectableItemIndex.Value);
    }
}
