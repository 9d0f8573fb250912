/*
 * Goal label with no behaviour of its own; its factory lets QuestButton create one per quest goal.
 */
using Assets.Scripts.UI;
using Assets.Scripts.Signals.Quests;
using Zenject;
using Assets.Scripts.PlayerGame;

namespace Assets.Scripts.MainMenu.ScenarioQuestUI
{
    public class GoalItem : UnityEngine.MonoBehaviour
    {
        private void Start()
        {
        }
        
        public class Factory : PlaceholderFactory<GoalItem>
        {
        }
    }
}
