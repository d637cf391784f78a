/*
 * Connects the store events to BillingService. The constructor reads the product list from the
 * AppConfig already in the core, so the config must be added before this module, as GameScene
 * does. Initialization is reported as complete in OnAwake, and purchases and restores report
 * through the callbacks BillingService invokes.
 */
using System;
using System.Collections.Generic;
using Billing;
using GameFramework.Modules;

namespace GameFramework.Store
{
    /// <summary>
    /// Store over the billing service, selling the AppConfig's products. A paid purchase sets
    /// Options.Purchased; an unpaid one fails with a reason that is not a cancel.
    /// </summary>
    public class GameModuleStore : IGameStore, IAwake
    {
        private readonly List<StoreProduct> _products;

        public event Action OnInitializationComplete;
        public event Action<StoreFailuerReason> OnInitializationFailed;
        public event Action<StoreProduct> OnPurchaseBegin;
        public event Action<StoreProduct> OnPurchaseComplete;
        public event Action<StoreProduct, StoreFailuerReason> OnPurchaseFailed;
        public event Action OnRestoreBegin;
        public event Action OnRestoreComplete;

        public bool Initialized { get; private set; }
        public StoreFailuerReason LastError { get; private set; }

        public Type ServiceInterface => typeof(IGameStore);

        public GameModuleStore()
        {
            var config = GameServiceLocator<DataOptions>.Get<AppConfig>();
            // Keeps the config's list itself; GetProduct searches it by name.
            _products = config.Products;
            Initialized = true;
        }

        public void OnAwake()
        {
            // Subscribers that attach between construction and OnAwake still receive this.
            GameServiceLocator<DataOptions>.Events.Send(OnInitializationComplete);
        }

        public void Purchase(string itemName)
        {
            // A name missing from the config gets a bare product, so events get a non-null
            // product: Purchase("gems") with no "gems" entry sends name "gems" and value 0.
            var product = GetProduct(itemName) ?? new StoreProduct { name = itemName };
            GameServiceLocator<DataOptions>.Events.Send(OnPurchaseBegin, product);

            BillingService.Purchase(itemName, paid =>
            {
                if (paid)
                {
                    // Any paid product sets the single Purchased flag, and the options setter also
                    // marks the options dirty.
                    GameServiceLocator<DataOptions>.Options.Purchased = true;
                    GameServiceLocator<DataOptions>.Events.Send(OnPurchaseComplete, product);
                }
                else
                {
                    // A new reason each failure; canceled is false because the callback reports
                    // only paid or not paid.
                    LastError = new StoreFailuerReason { canceled = false };
                    GameServiceLocator<DataOptions>.Events.Send(OnPurchaseFailed, product, LastError);
                }
            });
        }

        /// <summary>
        /// Every restored product is reported as a completed purchase.
        /// </summary>
        public void RestorePurchases()
        {
            GameServiceLocator<DataOptions>.Events.Send(OnRestoreBegin);

            BillingService.Restore(ids =>
            {
                // Each restored id fires OnPurchaseComplete, but Options.Purchased is not set on
                // this path.
                foreach (var id in ids)
                    GameServiceLocator<DataOptions>.Events.Send(OnPurchaseComplete, GetProduct(id) ?? new StoreProduct { name = id });
                GameServiceLocator<DataOptions>.Events.Send(OnRestoreComplete);
            });
        }

        public StoreProduct GetProduct(string itemName)
        {
            // List.Find gives the first product with that name, or null when none matches.
            return _products.Find(product => product.name == itemName);
        }
    }
}
