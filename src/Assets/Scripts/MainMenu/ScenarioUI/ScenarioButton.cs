/*
 * Makes a scenario button selectable at injection and wires its click to fire ChooseScenarioSignal
 * with the serialized Scenario.
 */
using Assets.Scripts.IAP;
using Assets.Scripts.PlayerGame;
using UnityEngine.Purchasing;
using Zenject;
using Assets.Scripts.Managers;
using UnityEngine.UI;

namespace Assets.Scripts.MainMenu.ScenarioUI
{
    public class ScenarioButton : UnityEngine.MonoBehaviour
    {
        public GameScenario Scenario;
        private Button _button;
        private SignalBus _signalBus;

        [Inject]
        public void Init(SignalBus signalBus, IAPManager manager)
        {
            _signalBus = signalBus;
            _button = GetComponent<Button>();
            
            EnableScenario();
        }

        /// <summary>
        /// Each call adds another listener, so calling it again would fire the signal once per call
        /// on every click.
        /// </summary>
        private void EnableScenario()
        {
            _button.interactable = true;
            _button.onClick.AddListener(() =>
            {
                _signalBus.Fire(new ChooseScenarioSignal(Scenario));
            });
        }
    }
}
