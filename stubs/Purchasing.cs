// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service of src/IAPManager.cs. The service is not
// rebuilt: Initialize answers at once with the builder's products, a purchase answers unpaid (PaymentDeclined) unless
// a test approved the next one. Left out: store, payment, receipts, prices, pending purchases, restoring (false).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly string storeSpecificId;

        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        /// <summary>
        /// Always true here, whereas Unity sets it from what the store reports.
        /// </summary>
        public readonly bool availableToPurchase = true;

        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is dropped and every product is built alike, whereas Unity keeps the
        /// type on its ProductDefinition.
        /// </summary>
        public void AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product(id));
        }
    }

    public static class UnityPurchasing
    {
        internal static bool nextPurchaseApproved;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        // For tests only: the next InitiatePurchase is paid (ProcessPurchase) instead of declined.
        // No start, setting or example calls it.
        public static void ApproveNextPurchase()
        {
            nextPurchaseApproved = true;
        }

        internal static void ResetStandIn()
        {
            nextPurchaseApproved = false;
        }
    }

    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        public StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            bool paid = UnityPurchasing.nextPurchaseApproved;
            UnityPurchasing.nextPurchaseApproved = false;
            if (paid)
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T found ? found : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }
}
