using UnityEngine;

public class StoreSelectedSwitch : MonoBehaviour {

	public PowerUpReference puRef;
		
	/// <summary>
	/// Switchs the item selected.
	/// </summary>
	public void ItemSelectedSwitch()
	{
		if( puRef != null )
		{
			// Mirrors the toggle state onto the referenced item; does nothing while no reference
			// is assigned.
			puRef.Selected = GetComponent<UnityEngine.UI.Toggle>().isOn;
		}
	}
}
