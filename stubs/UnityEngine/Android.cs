// Stand-in for the engine's Java bridge on Android. Only what the game reaches exists: the
// UnityPlayer class's current activity and the activity's billing helper. The billing helper is a
// stand-in too, for a store that can't be had here: it answers unpaid. A purchase ends by sending
// "PurchaseFailed" with the product index as text to the active objects, as the real helper's
// UnitySendMessage would; its prices are empty. Only a test's own call gives it prices or makes
// the next purchase succeed ("PurchaseSucceeded").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)Invoke(methodName, args); }

		internal virtual object Invoke(string methodName, object[] args)
		{
			throw new InvalidOperationException("No Java method " + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (FieldType)(object)PlayerActivity.current;
			throw new InvalidOperationException("No Java field " + className + "." + fieldName);
		}
	}

	sealed class PlayerActivity : AndroidJavaObject
	{
		internal static readonly PlayerActivity current = new PlayerActivity();

		internal override object Invoke(string methodName, object[] args)
		{
			return methodName == "mIAPHelper" ? BillingHelper.Instance : base.Invoke(methodName, args);
		}
	}

	public sealed class BillingHelper : AndroidJavaObject
	{
		public static readonly BillingHelper Instance = new BillingHelper();

		readonly Dictionary<int, string> prices = new Dictionary<int, string>();
		bool payNext;

		/// <summary>For a test: the price the store would give for a product.</summary>
		public void SetPrice(int product, string price) { prices[product] = price; }

		/// <summary>For a test: the next purchase is paid.</summary>
		public void PayNextPurchase() { payNext = true; }

		internal override object Invoke(string methodName, object[] args)
		{
			switch (methodName)
			{
				case "RefreshProductList":
					return null;
				case "PriceForProduct":
					return prices.TryGetValue((int)args[0], out string price) ? price : "";
				case "PurchaseProduct":
					string reply = payNext ? "PurchaseSucceeded" : "PurchaseFailed";
					payNext = false;
					foreach (var go in Engine.objects.Where(o => o.activeInHierarchy).ToArray())
						go.SendMessage(reply, args[0].ToString());
					return null;
			}
			return base.Invoke(methodName, args);
		}
	}
}
