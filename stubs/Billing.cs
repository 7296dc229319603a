// Stand-in for the store's billing service: nothing is paid unless a test's own call approves the next purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Billing
{
	private static bool nextPurchasePaid;
	private static readonly HashSet<string> owned = new HashSet<string>();

	// Test hook: the next purchase is paid (one purchase only).
	public static void ApproveNextPurchase()
	{
		nextPurchasePaid = true;
	}

	public static void QueryProducts(string[] productIds, Action<bool> completion)
	{
		Debug.Log("Billing: product data asked for " + string.Join(", ", productIds));
		completion(true);
	}

	// Answers ok, the new transaction id, and whether a non-consumable is owned already.
	public static void Purchase(string productId, bool consumable, Action<bool, string, bool> completion)
	{
		if (!consumable && owned.Contains(productId))
		{
			Debug.Log("Billing: " + productId + " is owned already");
			completion(true, null, true);
			return;
		}
		if (!nextPurchasePaid)
		{
			Debug.Log("Billing: purchase of " + productId + " not paid");
			completion(false, null, false);
			return;
		}
		nextPurchasePaid = false;
		string transactionId = Guid.NewGuid().ToString("N");
		if (!consumable)
		{
			owned.Add(productId);
		}
		Debug.Log("Billing: purchase of " + productId + " paid, transaction " + transactionId);
		completion(true, transactionId, false);
	}

	public static void RestoreCompletedTransactions(Action<bool, string[]> completion)
	{
		Debug.Log("Billing: restore asked, owned: " + (owned.Count == 0 ? "nothing" : string.Join(", ", owned)));
		completion(true, new List<string>(owned).ToArray());
	}
}
