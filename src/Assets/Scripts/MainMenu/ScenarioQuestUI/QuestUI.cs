/*
 * Builds the quest screen for one scenario: a title, QuestPages with left and right paging, and a
 * count of skill upgrades that can be bought. Init creates five pages for Realistic or one for
 * GlobalWarming, hides them all and toggles the first one visible. Paging hides the current page,
 * moves the index, shows the new page and refreshes which arrows appear. The upgrade count is
 * recomputed at start and whenever the skill tree is toggled or a skill is purchased.
 */
using Zenject;
using Assets.Scripts.Signals;
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.UI;
using Assets.Scripts.Signals.Quests;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Managers;

namespace Assets.Scripts.MainMenu.ScenarioQuestUI
{
    public class QuestUI : BaseUI
    {
        public Text ScenarioText;
        public GameObject QuestPageContainer;
        public Button LeftButton;
        public Button RightButton;
        public Button UpgradesButton;
        public Button BackButton;
        public Text UpgradesAvailableText;
        /// <summary>
        /// Pages in index order; PageNumber indexes this list.
        /// </summary>
        private List<QuestPage> _pages = new List<QuestPage>();
        private readonly List<string> _normalScenarioPageTitles = new List<string> { "Category 1", "Category 2", "Category 3", "Category 4", "Category 5" };
        private readonly List<string> _globalWarmingScenarioPageTitles = new List<string> { "" };

        /// <summary>
        /// Index of the visible page, kept between 0 and the page count minus one.
        /// </summary>
        private int PageNumber = 0;
        private QuestPage.Factory _questPageFactory;
        private GameScenario _scenario;
        private RectTransform _questPagesContainerRect;

        private SkillsManager _skillsManager;

        public class Factory : PlaceholderFactory<GameScenario, QuestUI>
        {
        }

        [Inject]
        public void Init(SignalBus signalBus, GameScenario scenario, QuestPage.Factory questPageFactory, SkillsManager skillsManager)
        {
            _scenario = scenario;
            _questPageFactory = questPageFactory;
            _skillsManager = skillsManager;

            _questPagesContainerRect = GetComponent<RectTransform>();

            UpgradesButton.onClick.AddListener(signalBus.Fire<SkillTreeUIToggleSignal>);

            BackButton.onClick.AddListener(signalBus.Fire<PageBackSignal>);

            // Page count for the scenario; the arrow handlers below capture it for clamping.
            var questPages = 0;
            switch (scenario)
            {
                case GameScenario.Realistic:
                    ScenarioText.text = "Realistic Scenario Quests";
                    questPages = 5;
                    break;
                case GameScenario.GlobalWarming:
                    ScenarioText.text = "Global Warming Scenario Quests";
                    questPages = 1;
                    break;
            }

            // This runs before the pages exist, but it only reads PageNumber and the scenario, so
            // the arrows are set for page 0.
            DoQuestPageButtons();

            LeftButton.onClick.AddListener(() =>
            {
                // The first Toggle hides the current page, the index moves and is clamped, and the
                // second Toggle shows the new page. At an edge both toggles hit the same page,
                // which leaves it shown.
                _pages[PageNumber].Toggle();
                PageNumber--;
                PageNumber = Mathf.Clamp(PageNumber, 0, questPages - 1);
                _pages[PageNumber].Toggle();
                DoQuestPageButtons();
            });

            RightButton.onClick.AddListener(() =>
            {
                _pages[PageNumber].Toggle();
                PageNumber++;
                PageNumber = Mathf.Clamp(PageNumber, 0, questPages - 1);
                _pages[PageNumber].Toggle();
                DoQuestPageButtons();
            });

            for (var i = 0; i < questPages; i++)
            {
                var pageTitle = "";
                switch (scenario)
                {
                    case GameScenario.Realistic:
                        // Page i takes title i, so each title list needs at least as many entries
                        // as its scenario has pages.
                        pageTitle = _normalScenarioPageTitles[i];
                        break;
                    case GameScenario.GlobalWarming:
                        pageTitle = _globalWarmingScenarioPageTitles[i];
                        break;
                }

                var page = questPageFactory.Create(scenario, i, pageTitle);
                page.transform.SetParent(QuestPageContainer.transform);
                page.transform.position = Vector3.zero;
                page.transform.localScale = Vector3.one;
                // Every page starts hidden; the Toggle after the loop shows page 0 alone.
                page.Hide();
                _pages.Add(page);
            }

            _pages[0].Toggle();

            signalBus.Subscribe<SkillTreeUIToggleSignal>(UpdateNumberOfUpgrades);
            signalBus.Subscribe<PurchaseSkillSignal>(UpdateNumberOfUpgrades);

            UpdateNumberOfUpgrades();
        }
        
        private void UpdateNumberOfUpgrades()
        {
            var numberOfUpgrades = _skillsManager.NumberOfUpgradesCanBePurchased();
            // A count of zero shows an empty string, so no number appears.
            UpgradesAvailableText.text = numberOfUpgrades > 0 ? $"{numberOfUpgrades}"  : "";
        }

        public void ShowPage(int pageNumber)
        {
            // A request out of range lands on the nearest page: for example, 7 with five pages
            // shows page 4.
            var normalizedPageNumber = Mathf.Clamp(pageNumber, 0, _pages.Count - 1);
            PageNumber = normalizedPageNumber;
            _pages.ForEach(x => x.Hide());
            _pages[normalizedPageNumber].gameObject.SetActive(true);
            DoQuestPageButtons();
        }

        private void DoQuestPageButtons()
        {
            // Recomputes the page count from the scenario; with GlobalWarming's single page both
            // arrows are hidden.
            var questPages = _scenario == GameScenario.GlobalWarming ? 1 : 5;
            LeftButton.gameObject.SetActive(PageNumber != 0);
            RightButton.gameObject.SetActive(!(PageNumber == (questPages - 1)));
        }
    }
}
