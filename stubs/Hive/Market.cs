// Stand-in for Hive's purchases and the app store; the store is a billing stand-in that answers unpaid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Hive.LLSdk;
using Hive.Market;
using UnityEngine;

namespace Hive.Market
{
    public abstract class Product
    {
        public abstract void Deliver();
    }

    public abstract class Purchase
    {
        public string Id { get; protected set; }
        public Product Product { get; protected set; }

        public abstract void Buy(Action<bool> done);
    }

    public class PurchaseCollection : KeyedCollection<string, Purchase>
    {
        public static PurchaseCollection Instance { get { return Engine.Shared(() => new PurchaseCollection()); } }

        public void AddRange(IEnumerable<Purchase> purchases)
        {
            foreach (var purchase in purchases)
                Add(purchase);
        }

        protected override string GetKeyForItem(Purchase item)
        {
            return item.Id;
        }
    }

    // Paid by watching a rewarded video: a watched video delivers the product.
    public class RewardedVideoPurchase : Purchase
    {
        Enum _analyticsKey;

        public static RewardedVideoPurchase Create(string id, Product product, Enum analyticsKey)
        {
            return new RewardedVideoPurchase { Id = id, Product = product, _analyticsKey = analyticsKey };
        }

        public override void Buy(Action<bool> done)
        {
            var ads = SingletonMonoBehaviour<AdvertisingManager>.Instance;
            if (!ads.IsVideoAvailable(string.Empty))
            {
                done(false);
                return;
            }
            ads.ShowVideo(string.Empty, _analyticsKey.ToString(), (watched) =>
            {
                if (watched)
                    Product.Deliver();
                done(watched);
            });
        }
    }
}

namespace Hive.InAppPurchases
{
    public class InAppProductsCollection : List<string>
    { }

    public class InAppPurchase : Purchase
    {
        string _storeId;

        public static InAppPurchase Create(string id, Product product, InAppProductsCollection products, string storeId)
        {
            products.Add(storeId);
            return new InAppPurchase { Id = id, Product = product, _storeId = storeId };
        }

        public override void Buy(Action<bool> done)
        {
            var paid = InAppStore.Instance.Purchase(_storeId);
            if (paid)
                Product.Deliver();
            done(paid);
        }
    }

    // The app store's billing: no purchase is paid unless a test's own call marks its id paid.
    public class InAppStore
    {
        readonly HashSet<string> _paid = new HashSet<string>();
        InAppProductsCollection _products = new InAppProductsCollection();

        internal static InAppStore Instance { get { return Engine.Shared(() => new InAppStore()); } }

        public static void MarkPaid(string storeId)
        {
            Instance._paid.Add(storeId);
        }

        internal bool Purchase(string storeId)
        {
            var paid = _products.Contains(storeId) && _paid.Contains(storeId);
            Debug.Log("Store: " + storeId + (paid ? " paid" : " not paid"));
            return paid;
        }

        internal void Init(InAppProductsCollection products)
        {
            _products = products;
            Debug.Log("Store: " + string.Join(", ", products) + " on sale");
        }
    }

    public static class InAppHostExtensions
    {
        public static HostBuilder AddInAppPurchase(this HostBuilder builder, InAppProductsCollection products)
        {
            return builder.Add(() => InAppStore.Instance.Init(products));
        }
    }
}
