// Stand-in for Unity IAP (UnityEngine.Purchasing): billing that answers unpaid; only a test can mark a product owned.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>> {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, params string[] stores) {
            foreach (string store in stores) ids.Add(new KeyValuePair<string, string>(store, id));
        }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return ids.GetEnumerator(); }
    }

    class GooglePlayConfiguration : IGooglePlayConfiguration {
        public string publicKey;
        public void SetPublicKey(string key) {
            publicKey = key;
            Engine.Log("[UnityIAP] SetPublicKey (" + key.Length + " chars)");
        }
    }

    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        /// <summary>
        /// Unlike Unity IAP, which looks up the requested configuration among the modules, this
        /// stub always returns the Google Play configuration, so any other T fails the cast.
        /// </summary>
        public T Configure<T>() { return (T)(object)googlePlay; }
        /// <summary>
        /// The store IDs are ignored here, whereas Unity IAP maps the product to store-specific
        /// IDs.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
            products.Add(new ProductDefinition(id, type));
            Engine.Log("[UnityIAP] AddProduct " + id + " " + type);
            return this;
        }
    }

    public class ProductDefinition {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata {
        /// <summary>
        /// Fixed metadata here, unlike Unity IAP, which fills these from the store.
        /// </summary>
        public decimal localizedPrice { get { return 0.99m; } }
        public string localizedPriceString { get { return "0,99 €"; } }
        public string localizedTitle { get { return ""; } }
        public string localizedDescription { get { return ""; } }
    }

    public class Product {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    class StoreController : IStoreController, IExtensionProvider {
        public ProductCollection products { get; }
        readonly IStoreListener listener;

        public StoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

        public void InitiatePurchase(string productId) {
            Engine.Log("[UnityIAP] InitiatePurchase " + productId);
            Product product = System.Array.Find(products.all, p => p.definition.id == productId);
            // Unlike a real store, every purchase is declined on a later call, with no store UI;
            // an unknown productId passes a null product.
            Engine.Later(() => {
                Engine.Log("[UnityIAP] purchase failed: " + productId + " (PaymentDeclined)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }

    public static class UnityPurchasing {
        static readonly HashSet<string> owned = new HashSet<string>();
        static IStoreListener listener;
        static StoreController controller;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            Engine.Log("[UnityIAP] Initialize with " + builder.products.Count + " products");
            Product[] all = builder.products.ConvertAll(d => new Product(d)).ToArray();
            foreach (Product p in all) {
                if (owned.Contains(p.definition.id)) p.receipt = Receipt(p.definition.id);
            }
            // This stub always reports success, never OnInitializeFailed.
            Engine.Later(() => {
                UnityPurchasing.listener = listener;
                controller = new StoreController(listener, new ProductCollection(all));
                Engine.Log("[UnityIAP] OnInitialized");
                listener.OnInitialized(controller, controller);
            });
        }

        // For tests only: the stand-in billing never completes a purchase by itself.
        public static void CompletePurchaseForTest(string productId) {
            Engine.Log("[UnityIAP] CompletePurchaseForTest " + productId);
            owned.Add(productId);
            Product product = controller == null ? null : System.Array.Find(controller.products.all, p => p.definition.id == productId);
            if (product == null) return;
            product.receipt = Receipt(productId);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        static string Receipt(string productId) {
            // Unity IAP receipts also carry a Payload field; this stub's do not.
            return "{\"Store\":\"fake\",\"TransactionID\":\"test-" + productId + "\"}";
        }
    }
}
