/*
 * Reads a purchase token from the extra data, trying "purchaseToken" and then "reciept". It also
 * maps the item id to its market id, logging any exception.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;

public class PurchaseSender
{
	private static string CachedToken;
	private static string CachedID;

	public static void Purchase(PurchasableVirtualItem item, string payLoad, Dictionary<string, string> extra)
	{
		try
		{
			string _token = "dummy";
			// TryGetValue overwrites _token even on a miss, so "dummy" does not survive.
			var _found = extra.TryGetValue("purchaseToken", out _token);
			if (!_found)
				extra.TryGetValue("reciept", out _token);

			// The indexer throws for an unmapped id, which the catch logs.
			var _id = PaymentHelper.ItemIDToMarketID[item.ID];
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
		}
	}

	private static void OnComplete(HttpPostResponseData data)
	{
	}
}
