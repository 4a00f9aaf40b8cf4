/*
 * Represents one store power-up entry, keyed by powerUpReferenceNumber into Specials.Definitions.
 * Awake copies the name, description and both prices from the definition, finds the shared store
 * display objects by name, sets its child toggle from the profile's equipped flag and hides the
 * purchase container. SendDetailsToDisplay pushes this entry into those shared displays. For an
 * owned special it shows the equip toggle and writes the equipped flag to the profile; otherwise
 * it shows both price buttons and enables each one only if the profile can buy with that currency.
 * StoreItemEquipper and StorePurchaser receive this instance as their PuRef.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpReference : MonoBehaviour {

    public int powerUpReferenceNumber;
    string itemName = "Power Up 01";
    string itemDescription = "Increase power.";
    int itemHNPrice;
    int itemLNPrice;
    public bool equipped;
    public bool selected;
    string hNPriceText;
    string lNPriceText;

    Text textDisplay;
    GameObject itemNameDisplay, itemDescriptionDisplay, purchaseContainer, hNButton, lNButton, equipToggle;

    public string ItemName { get { return itemName; } set { itemName = value; } }
    public string ItemDescription { get { return itemDescription; } set { itemDescription = value; } }
    public int ItemHNPrice { get { return itemHNPrice; } set { itemHNPrice = value; } }
    public int ItemLNPrice { get { return itemLNPrice; } set { itemLNPrice = value; } }
    public bool Equipped { get { return equipped; } set { equipped = value; } }
    public bool Selected { get { return selected; } set { selected = value; } }

	// Use this for initialization
	void Awake () {
        textDisplay = GetComponentInChildren<Text>();
        textDisplay.text = Specials.Definitions[powerUpReferenceNumber].Name;

        if (Specials.Definitions[powerUpReferenceNumber] != null)
        {
            itemName = Specials.Definitions[powerUpReferenceNumber].Name;
            itemDescription = Specials.Definitions[powerUpReferenceNumber].Description;
            itemHNPrice = Specials.Definitions[powerUpReferenceNumber].HighCurrencyCost;
            itemLNPrice = Specials.Definitions[powerUpReferenceNumber].LowCurrencyCost;
            // A cost of 500 gives "500", a newline and then "HN$", making a two-line button label.
            hNPriceText = Specials.Definitions[powerUpReferenceNumber].HighCurrencyCost + System.Environment.NewLine + "HN$";
            lNPriceText = Specials.Definitions[powerUpReferenceNumber].LowCurrencyCost + System.Environment.NewLine + "LN$";
        }
        

        itemNameDisplay = GameObject.Find("ItemNameDisplay");
        itemDescriptionDisplay = GameObject.Find("ItemDescriptionDisplay");
        purchaseContainer = GameObject.Find("PurchaseContainer");
        hNButton = GameObject.Find("HNButton");
        lNButton = GameObject.Find("LNButton");
        equipToggle = GameObject.Find("EquipToggle");

        // Replaces the inspector value of equipped with the profile's stored flag.
        equipped = UserProfile.Current.GetSpecialEquipped(powerUpReferenceNumber);

        if (equipped )
        {
            GetComponentInChildren<Toggle>().isOn = true;
        }
        else
        {
            GetComponentInChildren<Toggle>().isOn = false;
        }

        UpdateIcon();
        // The shared purchase container starts invisible; SendDetailsToDisplay sets its alpha back
        // to 1.
        purchaseContainer.GetComponent<CanvasGroup>().alpha = 0;
    }
	
    public void SendDetailsToDisplay () {
        itemNameDisplay.GetComponent<Text>().text = itemName;
        itemDescriptionDisplay.GetComponent<Text>().text = itemDescription;
        purchaseContainer.GetComponent<CanvasGroup>().alpha = 1;
        hNButton.GetComponentInChildren<Text>().text = hNPriceText;
        lNButton.GetComponentInChildren<Text>().text = lNPriceText;

        UpdateIcon();

        if (UserProfile.Current.HasSpecial(powerUpReferenceNumber))
        {
            equipToggle.SetActive(true);
            // The equip toggle acts on whichever entry last sent its details.
            equipToggle.GetComponent<StoreItemEquipper>().PuRef = this;

            // The local equipped flag is what gets saved here, so changes made through Equipped
            // reach the profile when this method runs.
            if (equipped)
            {
                equipToggle.GetComponentInChildren<SpriteSwapper>().UpdateImage(1);
                UserProfile.Current.SetSpecialEquipped(powerUpReferenceNumber, true);
            }
            else
            {
                equipToggle.GetComponentInChildren<SpriteSwapper>().UpdateImage(0);
                UserProfile.Current.SetSpecialEquipped(powerUpReferenceNumber, false);
            }

            // Alpha 0 alone would not stop clicks on a CanvasGroup, so interactable is also
            // cleared.
            hNButton.GetComponent<CanvasGroup>().alpha = 0;
            lNButton.GetComponent<CanvasGroup>().alpha = 0;
            hNButton.GetComponent<Button>().interactable = false;
            lNButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            equipToggle.SetActive(false);

            hNButton.GetComponent<CanvasGroup>().alpha = 1;
            lNButton.GetComponent<CanvasGroup>().alpha = 1;

            FindObjectOfType<StorePurchaser>().PuRef = this;

            // The second argument selects the currency: false is checked for the HN button and
            // true for the LN button.
            if (UserProfile.Current.CanPurchaseSpecial(powerUpReferenceNumber, false))
            {
                hNButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                hNButton.GetComponent<Button>().interactable = false;
            }

            if (UserProfile.Current.CanPurchaseSpecial(powerUpReferenceNumber, true))
            {
                lNButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                lNButton.GetComponent<Button>().interactable = false;
            }

        }
        
    }

    /// <summary>
    /// Owned specials are set to full scale; other entries keep the scale they were authored with.
    /// </summary>
    void UpdateIcon()
    {
        if (UserProfile.Current.HasSpecial(powerUpReferenceNumber))
        {
            transform.localScale = Vector3.one;
        }
    }

}
