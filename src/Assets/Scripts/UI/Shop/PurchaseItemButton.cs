/*
 * Shop button for one IAP item. A click fires a purchase signal carrying ItemType. The price label
 * is filled from the product IAPManager already holds at injection, or later from an
 * IAPProductLoadedSignal for this item. An owned item shows "Owned" and the button is disabled.
 */
using Assets.Scripts.IAP;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Shop
{
    public class PurchaseItemButton : MonoBehaviour
    {
        public IAPItem ItemType;
        public Text PriceText;

        private Button _button;

        [Inject]
        public void Init(SignalBus signalBus, IAPManager iapManager, PlayerDataManager playerDataManager)
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener((() =>
            {
                signalBus.Fire(new IAPPurchaseItemSignal(ItemType));
            }));

            signalBus.Subscribe<IAPProductLoadedSignal>((signal =>
            {
                // The price is skipped when a non-consumable is already recorded, so the "Owned"
                // label is not overwritten.
                if (signal.Product.ItemType == ItemType && !playerDataManager.HasNonConsumableItem(ItemType))
                {
                    PriceText.text = signal.Product.LocalizedPrice;
                }

                // This runs after the price update, so a product reported as owned always ends on
                // "Owned" with the button disabled.
                if (signal.Product.Owned && signal.Product.ItemType == ItemType)
                {
                    OwnedItem();
                }
            }));

            if (playerDataManager.HasNonConsumableItem(ItemType))
            {
                OwnedItem();
            }
            
            // The product may be null before products have loaded. In that case the price waits
            // for IAPProductLoadedSignal.
            var product = iapManager.GetProduct(ItemType);
            if (product != null && !product.Owned && !playerDataManager.HasNonConsumableItem(ItemType))
            {
                PriceText.text = product.LocalizedPrice;
            }
        }
        
        private void OwnedItem()
        {
            PriceText.text = "Owned";
            _button.interactable = false;
        }
    }
}
