// Plain stand-in for the store and billing service. It answers unpaid: no purchase succeeds and
// nothing is owned unless a test's own call says so. Prices come from its own small product list.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kanga.Market
{
    public class Product
    {
        public string clientID;
        public string localizedPrice;
    }

    public static class MarketEvents
    {
        public static event Action ProductsFetched;

        internal static void SendProductsFetched() => ProductsFetched?.Invoke();
    }

    public class ProductManager
    {
        public enum PurchaseResult
        {
            SUCCESS,
            FAILED
        }

        public static ProductManager Instance { get; } = new ProductManager();

        readonly List<Product> m_products = new List<Product>
        {
            new Product { clientID = "double_revenue", localizedPrice = "$2.99" },
            new Product { clientID = "no_ads", localizedPrice = "$1.99" }
        };

        /// <summary>
        /// The host's part: the store has answered with its product list.
        /// </summary>
        public void FetchProducts() => MarketEvents.SendProductsFetched();

        public Product GetProductWithClientID(string clientID) => m_products.FirstOrDefault(p => p.clientID == clientID);

        public void BuyProduct(string clientID, Action<Product, PurchaseResult> callback)
        {
            callback(GetProductWithClientID(clientID), PurchaseResult.FAILED);
        }
    }

    public class InventoryItemManager
    {
        public static InventoryItemManager Instance { get; } = new InventoryItemManager();

        readonly HashSet<string> m_owned = new HashSet<string>();

        public bool HasPurchasedProduct(Product product) => product != null && m_owned.Contains(product.clientID);

        /// <summary>
        /// For a test's own call only: marks the product owned, or not.
        /// </summary>
        public void SetOwnedForTest(string clientID, bool owned)
        {
            if (owned)
            {
                m_owned.Add(clientID);
            }
            else
            {
                m_owned.Remove(clientID);
            }
        }
    }
}
