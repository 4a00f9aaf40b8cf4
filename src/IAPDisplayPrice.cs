/*
 * Fills each Text in displayText with a price whenever the sibling UIDisplaySwitch raises OnShow.
 * The list position i is the product index passed to IAPUtility.PriceForProduct.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IAPDisplayPrice : MonoBehaviour
{
    public List<Text> displayText = new List<Text>();

    void Awake()
    {
        UIDisplaySwitch uiSwitch = GetComponent<UIDisplaySwitch>();
        // Without a UIDisplaySwitch on this object, the texts are never filled.
        if (uiSwitch != null)
        {
            uiSwitch.OnShow += UpdateDisplayText;
        }
    }

    void UpdateDisplayText()
    {
        for (int i = 0; i < displayText.Count; i++)
        {
            displayText[i].text = IAPUtility.PriceForProduct(i);
        }
    }
}
