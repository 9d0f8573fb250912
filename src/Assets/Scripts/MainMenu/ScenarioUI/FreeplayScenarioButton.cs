/*
 * Enables a freeplay scenario button only after every quest of its matching quest scenario is
 * completed, and shows a locked label otherwise. A click fires PlayScenarioSignal with the
 * freeplay scenario.
 */
using Zenject;
using Assets.Scripts.PlayerGame;
using UnityEngine.UI;
using Assets.Scripts.Managers;

namespace Assets.Scripts.MainMenu.ScenarioUI
{
    public class FreeplayScenarioButton : UnityEngine.MonoBehaviour
    {
        public GameScenario Scenario;
        public Text LockedText;
        private Button _button;
        private System.Collections.Generic.List<Scriptable.Quests.Quest> _allQuests;

        [Inject]
        public void Init(SignalBus signalBus, PlayerDataManager playerDataManager)
        {
            // Maps the serialized freeplay scenario to the quest scenario whose completion unlocks
            // it; any other value falls back to Realistic.
            var scenario = GameScenario.Realistic;
            switch(Scenario)
            {
                case GameScenario.RealisticFreeplay:
                    scenario = GameScenario.Realistic;
                    break;
                case GameScenario.GlobalWarmingFreeplay:
                    scenario = GameScenario.GlobalWarming;
                    break;
            }

            _button = GetComponent<Button>();
            var completedAllQuests = playerDataManager.CompletedAllQuests(scenario);

            LockedText.gameObject.SetActive(!completedAllQuests);
            _button.interactable = completedAllQuests;

            // The listener is added even when the button is locked, because a non-interactable
            // Button does not raise onClick.
            _button.onClick.AddListener(() =>
            {
                signalBus.Fire(new PlayScenarioSignal(Scenario));
            });
        }
    }
}
