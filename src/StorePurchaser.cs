/*
 * Buys the power-up set through PuRef with low or high currency, animates that currency's store
 * counter to the new balance, and refreshes the item's details; with no power-up set it does
 * nothing.
 */
using UnityEngine;

public class StorePurchaser : MonoBehaviour {

	#region Properties

	private PowerUpReference puRef;

	public PowerUpReference PuRef { set { puRef = value; } }

	#endregion


	#region Public Methods
	
	public void PurchaseItem(bool lowCurrency)
	{
		if( puRef != null )
		{
			if( lowCurrency )
			{
				UserProfile.Current.PurchaseSpecial( puRef.powerUpReferenceNumber, true );
								FindObjectOfType<StoreLNCounter>().ScoreCountTo(UserProfile.Current.LowCurrencyCount);
			}
			else
			{
				UserProfile.Current.PurchaseSpecial( puRef.powerUpReferenceNumber, false );
				FindObjectOfType<StoreHNCounter>().ScoreCountTo(UserProfile.Current.HighCurrencyCount);
			}
			puRef.SendDetailsToDisplay();
		}
	}

	#endregion
}
