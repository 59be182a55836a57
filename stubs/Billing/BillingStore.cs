// Stand-in for the app store's billing service behind StoreManager: a fixed product table; purchases fail unless the host (a test) allows one.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Billing {
    public class BillingProduct {
        public readonly string id, currencyCode, priceString;
        public readonly decimal price;

        public BillingProduct(string id, decimal price, string currencyCode = "USD") {
            this.id = id;
            this.price = price;
            this.currencyCode = currencyCode;
            priceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public static class BillingStore {
        public static readonly BillingProduct[] Products = {
            new BillingProduct("ext_fuel", 1.99m),
            new BillingProduct("starter_car", 4.99m),
            new BillingProduct("starter_fuel", 9.99m),
        };

        static readonly List<string> allowed = new List<string>();

        static BillingStore() {
            EngineHost.ResetHook += allowed.Clear;
        }

        public static void Initialize(Action<bool> finished) => finished(true);

        public static BillingProduct GetProduct(string id) => Array.Find(Products, p => p.id == id);

        // Host side: lets the next purchase of this product succeed.
        public static void AllowPurchase(string id) => allowed.Add(id);

        // The player is never charged here: a purchase succeeds only once per AllowPurchase call.
        public static void Purchase(string id, Action<string, bool> finished) => finished(id, GetProduct(id) != null && allowed.Remove(id));
    }
}
