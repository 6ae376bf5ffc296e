// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initializes at once and answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }

    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it reflects the store's product data.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        /// <summary>Null for an unknown id.</summary>
        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids.Add(new KeyValuePair<string, string>(store, id));
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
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
        /// The type and store IDs are ignored, so storeSpecificId always equals id, whereas Unity
        /// IAP takes it from the IDs entry for the current store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.all.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Reports OnInitialized at once with a store controller holding the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs before Initialize returns, unlike Unity IAP, which reports it
            // later, once the store answers.
            listener.OnInitialized(new StoreController(listener, builder.products), new ExtensionProvider());
        }
    }

    /// <summary>The stand-in store. Every purchase answers unpaid.</summary>
    public class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            // Fails at once, inside this call, where Unity IAP would open the store's payment
            // flow.
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }
    }
}
