// Stand-in for Unity IAP (UnityEngine.Purchasing), written for this project's scripts.
// A billing stand-in that answers unpaid: it talks to no store, owns nothing and charges nothing.
// A product counts as owned only when a test marks it so through EngineHost.MarkProductOwned;
// otherwise every purchase fails as declined. Answers arrive on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    /// <summary>
    /// Empty, unlike Unity IAP's IExtensionProvider, which offers GetExtension for store-specific
    /// extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    /// <summary>
    /// Only products and InitiatePurchase are declared; Unity IAP's IStoreController also has
    /// ConfirmPendingPurchase, among other members.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string inProductId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController inController, IExtensionProvider inExtensions);

        void OnInitializeFailed(InitializationFailureReason inError);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs inArgs);

        void OnPurchaseFailed(Product inProduct, PurchaseFailureReason inReason);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string inId, ProductType inType)
        {
            // The product type is dropped: this ProductDefinition has no type property, unlike
            // Unity IAP's.
            id = inId;
        }

        public string id { get; private set; }
    }

    /// <summary>
    /// Neutral store text: the id as title, no description, a zero price.
    /// </summary>
    public class ProductMetadata
    {
        internal ProductMetadata(string inTitle, string inDescription, string inPrice)
        {
            localizedTitle = inTitle;
            localizedDescription = inDescription;
            localizedPriceString = inPrice;
        }

        public string localizedTitle { get; private set; }

        public string localizedDescription { get; private set; }

        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition inDefinition)
        {
            definition = inDefinition;
            // Unity IAP fills the metadata from the store's localized listing, but here it is the
            // same for every product.
            metadata = new ProductMetadata(inDefinition.id, "", "$0.00");
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// True only for a product marked owned by EngineHost.MarkProductOwned.
        /// </summary>
        public bool hasReceipt
        {
            get
            {
                return UnityPurchasing.IsOwned(definition.id);
            }
        }
    }

    public class ProductCollection
    {
        private readonly Product[] _All;

        internal ProductCollection(Product[] inAll)
        {
            _All = inAll;
        }

        /// <summary>
        /// The product with this id, or null.
        /// </summary>
        public Product WithID(string inId)
        {
            foreach (Product product in _All)
            {
                if (product.definition.id == inId)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product inProduct)
        {
            purchasedProduct = inProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _Instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return _Instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule inModule)
        {
            // The module argument is ignored, unlike Unity IAP, where the module decides which
            // store the builder configures.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string inId, ProductType inType)
        {
            Products.Add(new ProductDefinition(inId, inType));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static readonly HashSet<string> _Owned = new HashSet<string>();

        /// <summary>
        /// Bumped by ResetStandIn so that answers still queued from before are dropped.
        /// </summary>
        private static int _Generation;

        /// <summary>
        /// Answers on the next frame: OnInitialized with one product per added id, or
        /// OnInitializeFailed(NoProductsAvailable) when none was added.
        /// </summary>
        public static void Initialize(IStoreListener inListener, ConfigurationBuilder inBuilder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in inBuilder.Products)
            {
                products.Add(new Product(definition));
            }
            StoreController controller = new StoreController(inListener, new ProductCollection(products.ToArray()));
            Later(() =>
            {
                if (products.Count == 0)
                {
                    inListener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    inListener.OnInitialized(controller, new ExtensionProvider());
                }
            });
        }

        internal static bool IsOwned(string inId)
        {
            return inId != null && _Owned.Contains(inId);
        }

        // Called by EngineHost.MarkProductOwned only.
        internal static void MarkOwned(string inId)
        {
            _Owned.Add(inId);
        }

        // Called by EngineHost.Reset.
        internal static void ResetStandIn()
        {
            _Owned.Clear();
            _Generation++;
        }

        internal static void Later(Action inAction)
        {
            int generation = _Generation;
            EngineLoop.Later(() =>
            {
                if (generation == _Generation)
                {
                    inAction();
                }
            });
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
        }

        /// <summary>
        /// Buys only what is already marked owned; anything else fails as declined.
        /// </summary>
        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener _Listener;

            private readonly ProductCollection _Products;

            public StoreController(IStoreListener inListener, ProductCollection inProducts)
            {
                _Listener = inListener;
                _Products = inProducts;
            }

            public ProductCollection products
            {
                get
                {
                    return _Products;
                }
            }

            public void InitiatePurchase(string inProductId)
            {
                Product product = _Products.WithID(inProductId);
                Later(() =>
                {
                    if (product == null)
                    {
                        // Not one of the configured products: nothing to buy.
                        Product unknown = new Product(new ProductDefinition(inProductId ?? "", ProductType.Consumable));
                        _Listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (IsOwned(inProductId))
                    {
                        // The returned PurchaseProcessingResult is ignored, so Pending keeps
                        // nothing open here, whereas Unity IAP holds the transaction until
                        // ConfirmPendingPurchase.
                        _Listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        _Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }
        }
    }
}
