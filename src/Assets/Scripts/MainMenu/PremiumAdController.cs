/*
 * Shows a button that requests the Premium purchase and hides itself once Premium is known to be
 * owned. Ownership is checked three ways: the IAP manager's products at injection, a later
 * product-loaded signal, and saved player data, and any one of them hides the object.
 */
using Zenject;
using Assets.Scripts.Managers;
using Assets.Scripts.IAP;
using UnityEngine.UI;

namespace Assets.Scripts.MainMenu
{
    public class PremiumAdController : UnityEngine.MonoBehaviour
    {
        [Inject]
        public void Init(SignalBus signalBus, IAPManager iapManager, PlayerDataManager playerDataManager)
        {
            var button = GetComponent<Button>();
            // The Button is fetched from this object, so button.gameObject is this object itself.
            button.gameObject.SetActive(!iapManager.HasProduct(IAPItem.Premium));

            button.onClick.AddListener(() =>
            {
                signalBus.Fire(new IAPPurchaseItemSignal(IAPItem.Premium));
            });

            signalBus.Subscribe<IAPProductLoadedSignal>(signal =>
            {
                if (signal.Product.Owned && signal.Product.ItemType == IAPItem.Premium)
                {
                    gameObject.SetActive(false);
                }
            });

            if (playerDataManager.HasNonConsumableItem(IAPItem.Premium))
            {
                gameObject.SetActive(false);
            }
        }
    }
}
