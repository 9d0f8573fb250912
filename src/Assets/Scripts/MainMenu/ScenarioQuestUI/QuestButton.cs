/*
 * Builds one quest entry: its name, reward text, completion and lock state, and a goal label per
 * goal. Init receives the scenario and quest from QuestButton.Factory and reads completion from
 * PlayerDataManager. It copies that flag onto the quest and its goals. When the quest is unlocked,
 * a click fires PlayScenarioQuestSignal to start it.
 */
using UnityEngine.UI;
using Assets.Scripts.UI;
using Zenject;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Quests;
using Assets.Scripts.Managers;

namespace Assets.Scripts.MainMenu.ScenarioQuestUI
{
    public class QuestButton : UnityEngine.MonoBehaviour
    {
        public GameScenario Scenario;
        public Scriptable.Quests.Quest Quest;

        public Text QuestText;
        public Text SPText;
        public UnityEngine.GameObject GoalList;

        public UnityEngine.GameObject Completed;
        public UnityEngine.GameObject Locked;

        private PlayerDataManager _playerDataManager;
        private SignalBus _signalBus;
        private Button _button;

        [Inject]
        public void Init(GameScenario scenario, Scriptable.Quests.Quest quest, SignalBus signalBus, PlayerDataManager playerDataManager, GoalItem.Factory goalItemFactory)
        {
            _signalBus = signalBus;
            _playerDataManager = playerDataManager;

            Scenario = scenario;
            Quest = quest;

            QuestText.text = Quest.questName;
            var questCompleted = playerDataManager.QuestCompleted(Quest.id);
            var questUnlocked = Unlocked();

            _button = GetComponent<Button>();
            _button.interactable = questUnlocked;

            if (questUnlocked)
            {
                _button.onClick.AddListener(() =>
                {
                    // The button is disabled before firing, so a second click can't send the
                    // signal again.
                    _button.interactable = false;
                    _signalBus.Fire(new PlayScenarioQuestSignal(Scenario, Quest));
                });
            }
            // Overwrites the completed flag on the quest and on every one of its goals with the
            // saved result, so the quest object matches saved progress.
            Quest.completed = questCompleted;
            Quest.goals.ForEach(x => x.completed = questCompleted);

            Completed.gameObject.SetActive(questCompleted);
            Locked.gameObject.SetActive(!questUnlocked);

            if (questCompleted)
            {
                SPText.text = "0 Hurricane Points";
            }
            else {
                SPText.text = $"{Quest.skillPoints} Hurricane Points";
            }

            Quest.goals.ForEach(x =>
            {
                var goalItem = goalItemFactory.Create();
                goalItem.GetComponent<Text>().text = x.name;
                goalItem.transform.SetParent(GoalList.transform);
            });
        }

		/// <summary>
		/// A quest unlocks when the quest with the previous id is completed, and ids 1 and 101
		/// start each chain already open. Example: quest 7 needs quest 6 done.
		/// </summary>
		private bool Unlocked()
		{
			if (Quest.id == 1 || Quest.id == 101) {
				return true;
			}
			return _playerDataManager.QuestCompleted(Quest.id - 1);
		}

		public class Factory : PlaceholderFactory<GameScenario, Scriptable.Quests.Quest, QuestButton>
        { 
        }
    }
}
