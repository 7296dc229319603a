using System;
using System.Collections.Generic;

/// <summary>
/// The store's products: four energy packs and disabling the ads, bought through the billing service.
/// </summary>
public class ELNETROPurchases
{
	private static ELNETROPurchases _instance = null;

	public static ELNETROPurchases Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ELNETROPurchases();
			}
			return _instance;
		}
	}

	// Indexed by PURCHASE_TYPE: product id, energy count (none for disabling the ads) and price.
	private static readonly string[] productIds = { "energy_1", "energy_2", "energy_3", "energy_4", "disable_ads" };
	private static readonly int[] energyCounts = { 50, 150, 300, 700, 0 };
	private static readonly string[] prices = { "$0.99", "$1.99", "$2.99", "$4.99", "$1.99" };

	private Dictionary<PURCHASE_TYPE, string> countCache = null;
	private Dictionary<PURCHASE_TYPE, string> priceCache = null;

	public void InitializeCache()
	{
		if (countCache != null)
		{
			return;
		}
		countCache = new Dictionary<PURCHASE_TYPE, string>();
		priceCache = new Dictionary<PURCHASE_TYPE, string>();
		for (int i = 0; i < productIds.Length; i++)
		{
			countCache[(PURCHASE_TYPE)i] = energyCounts[i] > 0 ? energyCounts[i].ToString() : string.Empty;
			priceCache[(PURCHASE_TYPE)i] = prices[i];
		}
	}

	public string PurchaseTypeToEnergyCount(PURCHASE_TYPE type)
	{
		InitializeCache();
		string result;
		return countCache.TryGetValue(type, out result) ? result : string.Empty;
	}

	public string PurchaseTypeToEnergyPrice(PURCHASE_TYPE type)
	{
		InitializeCache();
		string result;
		return priceCache.TryGetValue(type, out result) ? result : string.Empty;
	}

	public void GetProductData(Action<bool> callback)
	{
		Billing.QueryProducts(productIds, (bool ok) => {
			if (callback != null)
			{
				callback(ok);
			}
		});
	}

	/// <summary>
	/// Answers ok, the energy bought and the transaction id; disabling the ads answers -1 when owned already.
	/// </summary>
	public void PurchaseProduct(PURCHASE_TYPE type, Action<bool, int, string> callback)
	{
		if (type == PURCHASE_TYPE.PT_EMPTY)
		{
			callback(false, 0, null);
			return;
		}
		Billing.Purchase(productIds[(int)type], type != PURCHASE_TYPE.PT_DISABLE_ADS, (bool ok, string transactionID, bool owned) => {
			callback(ok, owned ? -1 : (ok ? energyCounts[(int)type] : 0), transactionID);
		});
	}

	public void RestorePurchasedProduct(Action<bool, bool> callback)
	{
		Billing.RestoreCompletedTransactions((bool ok, string[] owned) => {
			callback(ok, ok && Array.IndexOf(owned, productIds[(int)PURCHASE_TYPE.PT_DISABLE_ADS]) >= 0);
		});
	}
}
