using UnityEngine;
using UnityEngine.UI;

// Switches the equipped property of an item on an off, used by the toggle 'Equip' button of an PowerUpRef script
public class StoreCatEquipSwitch : MonoBehaviour
{
    PowerUpReference puRef;

    void Awake()
    {
        puRef = GetComponentInParent<PowerUpReference>();

        // Without a parent PowerUpReference, the toggle starts off and changes do nothing.
        if (puRef != null && puRef.Equipped)
        {
            GetComponent<Toggle>().isOn = true;
        }
        else
        {
            GetComponent<Toggle>().isOn = false;
        }
    }

    public void ItemEquippedSwitch()
    {
        if (puRef != null)
        {
            // SendDetailsToDisplay saves the new value to the profile.
            puRef.Equipped = GetComponent<Toggle>().isOn;
            puRef.SendDetailsToDisplay();
        }

    }
}
