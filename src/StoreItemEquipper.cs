/*
 * Flips the child toggle of the PowerUpReference last assigned through PuRef, only when one is
 * set, the profile owns that special and the entry is Selected. It then shows sprite 1 when the
 * toggle ends up on and sprite 0 when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItemEquipper : MonoBehaviour
{
    PowerUpReference puRef;

    public PowerUpReference PuRef
    {
        set { puRef = value; }
    }

    public void EquipItemSwitch()
    {
        if (puRef != null && UserProfile.Current.HasSpecial(puRef.powerUpReferenceNumber) && puRef.Selected)
        {
            puRef.GetComponentInChildren<Toggle>().isOn = !puRef.GetComponentInChildren<Toggle>().isOn;

            if (puRef.GetComponentInChildren<Toggle>().isOn)
            {
                GetComponentInChildren<SpriteSwapper>().UpdateImage(1);
            }
            else
            {
                GetComponentInChildren<SpriteSwapper>().UpdateImage(0);
            }
        }
    }
}
