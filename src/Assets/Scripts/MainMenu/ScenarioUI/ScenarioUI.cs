/*
 * Scenario selection screen whose only behaviour of its own is a back button that fires
 * PageBackSignal, leaving navigation to its subscribers.
 */
using Zenject;
using Assets.Scripts.Signals;
using Assets.Scripts.UI;
using Assets.Scripts.Signals.Quests;
using UnityEngine.UI;

namespace Assets.Scripts.MainMenu.ScenarioUI
{
    public class ScenarioUI : BaseUI
    {
        public Button BackButton;

        [Inject]
        public void Init(SignalBus signalBus)
        {
            BackButton.onClick.AddListener(signalBus.Fire<PageBackSignal>);
        }
    }
}
