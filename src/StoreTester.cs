/*
 * Adds 50000 high currency or 50 low currency to the current profile and animates the matching
 * store counter to the new total.
 */
using UnityEngine;

public class StoreTester : MonoBehaviour {
	


	public void AddFiftyHN()
	{
		UserProfile.Current.HighCurrencyCount += 50000;
		FindObjectOfType<StoreHNCounter>().ScoreCountTo(UserProfile.Current.HighCurrencyCount);
	}

	public void AddFiftyLN()
	{
		UserProfile.Current.LowCurrencyCount += 50;
		FindObjectOfType<StoreLNCounter>().ScoreCountTo(UserProfile.Current.LowCurrencyCount);
	}
}
