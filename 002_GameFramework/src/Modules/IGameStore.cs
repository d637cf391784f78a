/*
 * Store module contract for purchases and restores, reported through events. Initialization
 * success or failure is announced once, and LastError keeps the latest failure reason. Products
 * are looked up by item name.
 */
using System;

namespace GameFramework.Modules {
    public delegate void OnPurchaseComplete(StoreProduct product);
    public delegate void OnPurchaseFailed(StoreProduct product, StoreFailuerReason reason);

    public interface IGameStore : IGameModule, IGlobal {
        event Action OnInitializationComplete;
        event Action<StoreFailuerReason> OnInitializationFailed;
        event Action<StoreProduct> OnPurchaseBegin;
        event Action<StoreProduct> OnPurchaseComplete;
        event Action<StoreProduct, StoreFailuerReason> OnPurchaseFailed;
        event Action OnRestoreBegin;
        event Action OnRestoreComplete;

        bool Initialized { get; }

        void Purchase(string itemName);
        void RestorePurchases();
        StoreProduct GetProduct(string itemName);
        StoreFailuerReason LastError { get; }
    }
}
