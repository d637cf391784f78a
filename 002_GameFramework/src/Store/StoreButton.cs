/*
 * On click, asks the locator's store either to purchase the configured Product or to restore
 * earlier purchases, depending on ButtonType.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameFramework.Store
{
    public class StoreButton : MonoBehaviour, IPointerClickHandler
    {
        public enum StoreButtonType
        {
            Purchase,
            Restore,
        }

        public StoreButtonType ButtonType;
        
        [Modules.GameStoreProduct]
        public string Product;

        public void OnPointerClick(PointerEventData eventData)
        {
            // Every type other than Purchase, which here is only Restore, takes the restore path.
            if (ButtonType == StoreButtonType.Purchase)
            {
                GameServiceLocator<DataOptions>.Store.Purchase(Product);
            }
            else
            {
                GameServiceLocator<DataOptions>.Store.RestorePurchases();
            }
        }
    }
}
