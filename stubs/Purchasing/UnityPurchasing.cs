// Stand-in for Unity Purchasing's UnityPurchasing, IStoreController and IExtensionProvider (UnityEngine.Purchasing): a local store that lists the added products and answers purchases.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public static class UnityPurchasing
    {
        // Every product of this local store has the same price.
        private const decimal Price = 0.99m;
        private const string Currency = "EUR";

        // Starts the store with the builder's products and reports it ready to the listener at once.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                ProductMetadata metadata = new ProductMetadata(Price.ToString(CultureInfo.InvariantCulture) + " €", Currency, Price);
                products.Add(new Product(definition, metadata));
            }
            Debug.Log("[Purchasing] Store initialised with " + products.Count + " products");
            LocalStore store = new LocalStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        private class LocalStore : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public LocalStore(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            // Unpaid unless a test has set StandardPurchasingModule.PayForTests.
            public void InitiatePurchase(Product product)
            {
                if (StandardPurchasingModule.PayForTests)
                {
                    product.receipt = "{\"Store\":\"Local\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
                    Debug.Log("[Purchasing] Paid: " + product.definition.id);
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Debug.Log("[Purchasing] Not paid: " + product.definition.id);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
