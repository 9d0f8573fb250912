/*
 * Fills one page of a scenario's quest list with up to five QuestButtons. Init loads every Quest
 * asset for the page from Resources, from Quests/Realistic/Cat{page+1} or
 * Quests/GlobalWarming/Page{page+1}. It then computes the five quest ids the page holds and
 * creates a button for each one found, parenting it to the container.
 */
using System.Linq;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.UI;
using Zenject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.MainMenu.ScenarioQuestUI
{
	public class QuestPage : NoCanvasBaseUI
    {
        public GameObject QuestButtonContainer;
        public Text PageTitle;

        private QuestButton.Factory _questButtonFactory;
        private GameScenario _scenario;
        //Let's do a little indexing here for the page so we can get the right quests
        private int _pageNumber;

        public QuestPage(GameScenario gameScenario)
        {
            _scenario = gameScenario;
        }

        [Inject]
        public void Init(GameScenario gameScenario, int pageNumber, string pageTitle, QuestButton.Factory questButtonFactory)
        {
            _questButtonFactory = questButtonFactory;
            _scenario = gameScenario;
            _pageNumber = pageNumber;
            PageTitle.text = pageTitle;

            // GlobalWarming quest ids start at 101, so this offset shifts the computed ids into
            // that range; other scenarios keep 0.
            var globalWarmingIdOffset = 0;
            var allQuests = new System.Collections.Generic.List<Quest>();
            switch (_scenario)
            {
                case GameScenario.Realistic:
                    var catNumber = pageNumber + 1;
                    allQuests = Resources.LoadAll<Quest>($"Quests/Realistic/Cat{catNumber}")
                                                            .OrderBy(x => x.id)
                                                            .ToList ();
                    break;
                case GameScenario.GlobalWarming:
                    var gwPageNumber = pageNumber + 1;
                    allQuests = Resources.LoadAll<Quest>($"Quests/GlobalWarming/Page{gwPageNumber}")
                                                            .OrderBy(x => x.id)
                                                            .ToList();
                    globalWarmingIdOffset = 100;
                    break;
            }

            for (var i = 0; i < 5; ++i)
            {
                // Five ids per page, numbered from 1: Realistic page 2 gives 11 to 15, and
                // GlobalWarming page 0 gives 101 to 105.
                var questId = (_pageNumber * 5) + i + 1 + globalWarmingIdOffset;
                // SingleOrDefault throws if two loaded assets share an id. An id with no asset is
                // skipped, which leaves fewer than five buttons.
                var quest = allQuests.SingleOrDefault(x => x.id == questId);
                if (quest == null)
                {
                    continue;
                }
                // Stores the page index on the quest asset before its button is built.
                quest.pageNumber = _pageNumber;
                var questButton = _questButtonFactory.Create(_scenario, quest);
                questButton.transform.SetParent(QuestButtonContainer.transform);
            }
        }

        public class Factory : PlaceholderFactory<GameScenario, int, string, QuestPage>
        {
        }
    }
}
