/*
 * Unity IAP listener whose initialization callbacks are empty and whose ProcessPurchase completes
 * every purchase at once. On a completed purchase it hides the preloader, credits high currency by
 * product id and animates the StoreHNCounter toward the new total.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class MyStoreClass : MonoBehaviour, IStoreListener {


	public GameObject preloader;

	void Awake() {
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {}

	public void OnInitializeFailed(InitializationFailureReason error){}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e){
		// Complete tells Unity IAP the purchase needs no later confirmation.
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r){
		HidePreloader ();
	}

	public void OnPurchaseComplete (Product item) {
		HidePreloader ();
		switch (item.definition.id) {
		case "torsatix.currencypack.01":
			UserProfile.Current.HighCurrencyCount += 10000;
			break;
		case "torsatix.currencypack.02":
			UserProfile.Current.HighCurrencyCount += 50000;
			break;
		case "torsatix.currencypack.03":
			UserProfile.Current.HighCurrencyCount += 120000;
			break;
		case "torsatix.currencypack.04":
			UserProfile.Current.HighCurrencyCount += 250000;
			break;
		// Unknown ids credit nothing, but the counter below is still refreshed.
		default:
			break;
		}
		FindObjectOfType<StoreHNCounter> ().ScoreCountTo (UserProfile.Current.HighCurrencyCount);
	}

	public void ShowPreloader() {
		preloader.SetActive(true);
	}

	public void HidePreloader() {
		preloader.SetActive(false);
	}
}
