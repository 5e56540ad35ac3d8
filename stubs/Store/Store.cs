// Stands in for the app store's billing (the in-app purchase service that Menus.Purchase reaches).
// No store is reached and nobody pays: every purchase is answered unpaid, unless a test's own call
// sets PayNextPurchase first. Prices are fixed texts per product id. Each answer is written as a line,
// as a store shows its own dialog.
using System;
using System.Collections.Generic;

namespace Store
{
	public static class Billing
	{
		// Set only by a test: the next purchase of a known product is paid, then it falls back to unpaid.
		public static bool PayNextPurchase;

		static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
		{
			{ "rubies0", "$0.99" },
			{ "rubies1", "$2.99" },
			{ "rubies2", "$9.99" },
			{ "rubies3", "$19.99" },
			{ "rubies4", "$49.99" },
			{ "boosts", "$1.99" },
		};

		// No store has to be reached, so billing is ready at once.
		public static bool IsReady
		{
			get { return true; }
		}

		// The price text of a product; an unknown product has none.
		public static string Price(string productId)
		{
			string price;
			return Prices.TryGetValue(productId, out price) ? price : string.Empty;
		}

		// Answers with exactly one callback: paid(productId) when paid, failed() for an unknown
		// product, cancelled() when the buyer leaves without paying.
		public static void Purchase(string productId, Action<string> paid, Action failed, Action cancelled)
		{
			if (!Prices.ContainsKey(productId))
			{
				Console.WriteLine("Store: " + productId + " failed (unknown product)");
				failed();
			}
			else if (PayNextPurchase)
			{
				PayNextPurchase = false;
				Console.WriteLine("Store: " + productId + " paid");
				paid(productId);
			}
			else
			{
				Console.WriteLine("Store: " + productId + " not paid (cancelled)");
				cancelled();
			}
		}
	}
}
