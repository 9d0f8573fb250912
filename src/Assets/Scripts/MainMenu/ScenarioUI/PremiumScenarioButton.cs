/*
 * Gates the GlobalWarming scenario button behind its in-app purchase; for any other Scenario
 * value, Init stores its references and does nothing else. The button stays non-interactable, with
 * a shop button beside it, until ownership shows up. Either saved player data or an owned
 * product-loaded signal can show it, and both call EnableScenario.
 */
using Assets.Scripts.IAP;
using Assets.Scripts.PlayerGame;
using UnityEngine.Purchasing;
using Zenject;
using Assets.Scripts.Managers;
using UnityEngine.UI;

namespace Assets.Scripts.MainMenu.ScenarioUI
{
    public class PremiumScenarioButton : UnityEngine.MonoBehaviour
    {
        public GameScenario Scenario;
        public Button ShopButton;
        private Button _button;
        private SignalBus _signalBus;

        [Inject]
        public void Init(SignalBus signalBus, IAPManager manager, PlayerDataManager playerDataManager)
        {
            _signalBus = signalBus;
            _button = GetComponent<Button>();
            
            //Global warming is still locked behind the IAP
            if (Scenario == GameScenario.GlobalWarming)
            {
                signalBus.Subscribe<IAPProductLoadedSignal>(signal =>
                {
                    if (signal.Product.Owned && signal.Product.ItemType == IAPItem.GlobalWarming)
                    {
                        EnableScenario();
                    }
                });

                _button.onClick.AddListener(() =>
                {
                    _signalBus.Fire(new ChooseScenarioSignal(Scenario));
                });

                ShopButton.onClick.AddListener(() =>
                {
                    // The shop button only requests the purchase; the scenario is enabled when the
                    // loaded-product signal reports ownership.
                    signalBus.Fire(new IAPPurchaseItemSignal(IAPItem.GlobalWarming));
                });

                if (playerDataManager.HasNonConsumableItem(IAPItem.GlobalWarming))
                {
                    EnableScenario();
                }
                else
                {
                    _button.interactable = false;
                }
            }
        }

        /// <summary>
        /// Makes the scenario selectable and hides the shop button; running it twice leaves the
        /// same state.
        /// </summary>
        private void EnableScenario()
        {
            _button.interactable = true;
            ShopButton.gameObject.SetActive(false);
        }
    }
}
