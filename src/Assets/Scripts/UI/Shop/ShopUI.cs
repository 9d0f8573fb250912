/*
 * Shop panel toggled by its back button or by ToggleShopSignal, an empty marker class declared in
 * this file.
 */
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Shop
{
    public class ShopUI : BaseUI
    {
        public Button BackButton;

        [Inject]
        public void Init(SignalBus signalBus)
        {
            BackButton.onClick.AddListener(Toggle);
            signalBus.Subscribe<ToggleShopSignal>(() =>
            {
                Toggle();
            });
        }
    }

    public class ToggleShopSignal
    {

    }
}
