/*
 * Formats the HN and LN counter texts once in Awake. Each text's authored content is used as a
 * template whose {0} receives the profile's currency count with group separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCurrencyCounter : MonoBehaviour
{
    void Awake()
    {
        Text highCurrencyCounter = GameObject.Find("HNCount").GetComponent<Text>();
        string highCurrencyCountText = highCurrencyCounter.text;

        Text lowCurrencyCounter = GameObject.Find("LNCount").GetComponent<Text>();
        string lowCurrencyCountText = lowCurrencyCounter.text;

        // With no current profile, both counters show "-" in place of a number.
        if (UserProfile.Current != null)
        {
            highCurrencyCounter.text = string.Format(highCurrencyCountText, UserProfile.Current.HighCurrencyCount.ToString("N0"));
            lowCurrencyCounter.text = string.Format(lowCurrencyCountText, UserProfile.Current.LowCurrencyCount.ToString("N0"));
        }
        else
        {
            highCurrencyCounter.text = string.Format(highCurrencyCountText, "-");
            lowCurrencyCounter.text = string.Format(lowCurrencyCountText, "-");
        }



    }

}
