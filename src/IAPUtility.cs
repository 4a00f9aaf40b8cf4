/*
 * Bridges in-app purchases to a Java helper object reached through Unity's current Android
 * activity. Purchase requests set a per-product in-flight bit and call the helper. Results come
 * back as string messages to the instance methods, which forward to static handlers. Each handler
 * parses the product index, clears its bit and raises the matching static event. Success always
 * credits currency first through EnablePurchase. Awake refreshes the product list and keeps one
 * instance alive across scene loads.
 */
using UnityEngine;
using System.Collections.ObjectModel;

public class IAPUtility : MonoBehaviour {
	/// <summary>
	/// Currency credited per product index: a successful purchase of index 2 adds 3.
	/// </summary>
	public static readonly ReadOnlyCollection<int> IAPValues = new ReadOnlyCollection<int>(new int[] {1, 2, 3, 5});

	private static AndroidJavaObject iapHelper = null;
	/// <summary>
	/// Fetched on first use and cached, so each later Call goes to the same Java object.
	/// </summary>
	private static AndroidJavaObject AndroidIAPHelper {
		get {
			if (iapHelper == null) {
				AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				iapHelper = cls.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("mIAPHelper");
			}
			return iapHelper;
		}
	}

	/// <summary>
	/// Seeded with EnablePurchase, so crediting happens even with no subscribers and runs before
	/// any handler added later.
	/// </summary>
	private static System.Action<int> purchaseDidSucceed = EnablePurchase;
	public static event System.Action<int> PurchaseDidSucceed {
		add {
			purchaseDidSucceed += value;
		}
		remove {
			purchaseDidSucceed -= value;
		}
	}

	private static System.Action<int> purchaseDidFail;
	public static event System.Action<int> PurchaseDidFail {
		add {
			purchaseDidFail += value;
		}
		remove {
			purchaseDidFail -= value;
		}
	}

	private static System.Action<int> purchaseWasDeferred;
	public static event System.Action<int> PurchaseWasDeferred {
		add {
			purchaseWasDeferred += value;
		}
		remove {
			purchaseWasDeferred -= value;
		}
	}

	public static void RefreshProductsList() {
		AndroidIAPHelper.Call("RefreshProductList");
	}

	/// <summary>
	/// Bit i is set while a purchase of product i is in flight.
	/// </summary>
	private static int purchasingMask = 0;
	public static void PurchaseProduct(int index) {
		// Don't purchase the same product twice at the same time
		if ((purchasingMask & 1<<index) == 0) {
			// For index 2 this sets 0b100, and further requests for 2 are ignored until a result
			// message clears it.
			purchasingMask |= 1<<index;
			AndroidIAPHelper.Call("PurchaseProduct", index);
		}
	}

	private static void EnablePurchase(int index) {
		// Indices outside 0 to 3 still raise the event but credit nothing.
		if (index >= 0 && index < IAPValues.Count) {
			UserProfile.Current.HighCurrencyCount += IAPValues[index];
		}
	}

	public static string PriceForProduct(int index) {
		return AndroidIAPHelper.Call<string>("PriceForProduct", index);
	}

	private static void PurchaseSuccess(string message) {
		int intMsg = 0;
		// A non-numeric message is dropped: no bit is cleared and no event fires.
		if (int.TryParse(message, out intMsg)) {
			purchasingMask &= ~(1<<intMsg);
			if (purchaseDidSucceed != null) {
				purchaseDidSucceed(intMsg);
			}
		}
	}
	private static void PurchaseFail(string message) {
		int intMsg = 0;
		if (int.TryParse(message, out intMsg)) {
			purchasingMask &= ~(1<<intMsg);
			if (purchaseDidFail != null) {
				purchaseDidFail(intMsg);
			}
		}
	}
	private static void PurchaseDeferral(string message) {
		int intMsg = 0;
		if (int.TryParse(message, out intMsg)) {
			purchasingMask &= ~(1<<intMsg);
			if (purchaseWasDeferred != null) {
				purchaseWasDeferred(intMsg);
			}
		}
	}

	public void Purchase(int index) {
		PurchaseProduct(index);
	}

	private void PurchaseSucceeded(string message) {
		PurchaseSuccess(message);
	}

	private void PurchaseFailed(string message) {
		PurchaseFail(message);
	}

	private void PurchaseDeferred(string message) {
		PurchaseDeferral(message);
	}

	private static IAPUtility sharedInstance;
	/// <summary>
	/// The product list is refreshed before the duplicate check, so even an instance that is about
	/// to destroy itself triggers a refresh.
	/// </summary>
	void Awake() {
		RefreshProductsList();
		if (sharedInstance == null) {
			sharedInstance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
}
