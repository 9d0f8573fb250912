/*
 * Shows an end-of-game damage summary and a score. Init runs on Zenject injection. It subscribes
 * to SummaryToggleSignal, wires the close buttons, shows either the quest or the freeplay button
 * group, and disables score reporting when the social manager has no login. Each time the panel
 * opens, Generate sums damage and deaths over every map area. It finds the city with the most
 * damage and the city with the most deaths, and fills the paired title and value text lists. It
 * then computes the score and rebinds the report button so that it sends that score.
 */
using System.Collections.Generic;
using Assets.Scripts.Hurricane;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Summary
{
    public class SummaryUI : BaseUI
    {
        public class Factory : PlaceholderFactory<SummaryUI> { }
        private HurricaneManager _hurricaneManager;
        private MapManager _mapManager;
        private SignalBus _signalBus;

        public Text RatingText;
        public Text ScoreText;

        public List<Text> StatTitles;
        public List<Text> StatValues;

        public Text SummaryText;

        public GameObject QuestModeButtons;
        public Button CloseButton;

        public GameObject FreeplayModeButtons;
        public Button FreeplayCloseButton;
        public Button FreeplayReportScoreButton;

        /// <summary>
        /// The toggle handler rebuilds the stats only when the panel is about to open, so an opened
        /// summary reflects the damage at that moment.
        /// </summary>
        [Inject]
        public void Init(SignalBus signalBus, HurricaneManager hurricaneManager, MapManager mapManager, GameManager gameManager, DiContainer container)
        {
            _signalBus = signalBus;
            _hurricaneManager = hurricaneManager;
            _mapManager = mapManager;

            signalBus.Subscribe<SummaryToggleSignal>(() =>
            {
                // This check runs before the flip, so a false activeSelf here means the panel is
                // opening.
                if (!gameObject.activeSelf)
                    Generate();
                
                gameObject.SetActive(!gameObject.activeSelf);
            });
            
            CloseButton.onClick.AddListener(() => { gameObject.SetActive(false); });
            FreeplayCloseButton.onClick.AddListener(gameManager.MainMenu);
            
            // Exactly one of the two button groups is visible, chosen by whether the current
            // scenario is freeplay.
            if (PlayerGameData.CurrentGameScenarioIsFreeplay())
            {
                QuestModeButtons.SetActive(false);
                FreeplayModeButtons.SetActive(true);
            }
            else
            {
                QuestModeButtons.SetActive(true);
                FreeplayModeButtons.SetActive(false);
            }
            
            var socialManager = container.Resolve<SocialManager>();
            
            // Without a signed-in session the report button is disabled and relabelled; nothing in
            // Generate sets it interactable again.
            if (!socialManager.IsLoggedIn)
            {
                FreeplayReportScoreButton.interactable = false;
                FreeplayReportScoreButton.GetComponentInChildren<Text>().text = "Not Signed In";
            }
        }

        public void Generate()
        {
            // Totals come from every area in the map, not only areas that are currently active.
            long totalHealth = 0;
            long totalFloodHealth = 0;
            long structDam = 0;
            long floodDam = 0;
            long structKill = 0;
            long floodKill = 0;
            long popKill = 0;
            long totalPopulationEffected = 0;
            long totalDamage = 0;

            // These hold the single city with the highest combined damage and the one with the
            // most deaths; because the comparisons are strict, a tie keeps the city found first.
            PlayerCity mostDamage = null;
            PlayerCity mostKilled = null;
            long mostDamCalc = 0;
            long mostKillCalc = 0;

            foreach (PlayerArea area in _mapManager.Areas.Values)
            {
                totalHealth += area.AreaDamageTotal.TotalStructureHealth;
                totalFloodHealth += area.AreaDamageTotal.TotalFloodHealth;
                structDam += area.AreaDamageTotal.StructureDamage;
                floodDam += area.AreaDamageTotal.FloodDamage;
                totalDamage += area.AreaDamageTotal.FloodDamage + area.AreaDamageTotal.StructureDamage;
                structKill += area.AreaDamageTotal.StructureKilled;
                floodKill += area.AreaDamageTotal.FloodKilled;
                popKill += area.AreaDamageTotal.PopulationKilled;

                foreach (PlayerCity city in area.Cities.Values)
                {
                    // A city's whole population counts as exposed once it has any structural or
                    // flood damage; for example, a city of 50,000 with 1 point of damage adds
                    // 50,000.
                    totalPopulationEffected += city.StructuralDamage > 0 || city.TotalFloodDamage > 0
                        ? city.Population
                        : 0;
                    
                    if (mostDamCalc < city.TotalFloodDamage + city.StructuralDamage)
                    {
                        mostDamCalc = (long)(city.TotalFloodDamage + city.StructuralDamage);
                        mostDamage = city;
                    }
                    if (mostKillCalc < city.PopulationKilled)
                    {
                        mostKillCalc = (long)city.PopulationKilled;
                        mostKilled = city;
                    }
                }
            }

            // Titles and values are matched by index, so both lists need at least six entries.
            StatTitles[0].text = " Total damage";
            StatTitles[1].text = " Structure damage";
            StatTitles[2].text = " Flood damage";
            StatTitles[3].text = " Killed by structure";
            StatTitles[4].text = " Killed by flood";
            StatTitles[5].text = " Total population exposed";

            // The n0 format adds group separators and drops decimals; in an English culture,
            // 1234567 becomes 1,234,567.
            StatValues[0].text = $"{totalDamage:n0} ";
            StatValues[1].text = $"{structDam:n0} ";
            StatValues[2].text = $"{floodDam:n0} ";
            StatValues[3].text = $"{structKill:n0} ";
            StatValues[4].text = $"{floodKill:n0} ";
            StatValues[5].text = $"{totalPopulationEffected:n0} ";
            
            // The score is one point per 100 damage plus one per death. For example, 250,000
            // damage, 40 flood deaths and 10 structure deaths give 2,500 + 40 + 10 = 2,550.
            var score = totalDamage * 0.01f;
            score += floodKill;
            score += structKill;

            ScoreText.text = $"{score:n0}";
            // RatingText receives the hurricane name saved in PlayerPrefs under
            // Consts.playerPrefHurricaneName.
            RatingText.text = PlayerPrefs.GetString(Consts.playerPrefHurricaneName);
            
            // Generate runs on every opening, so old listeners are cleared first; otherwise each
            // opening would add another handler and report the score again. One click reports the
            // current score and disables the button.
            FreeplayReportScoreButton.onClick.RemoveAllListeners();
            FreeplayReportScoreButton.onClick.AddListener(() =>
            {
                _signalBus.Fire(new SocialNewScoreSignal(PlayerGameData.GameScenario, (long)score));
                FreeplayReportScoreButton.interactable = false;
            });

            Debug.Log("Generate Summary End");
            SummaryText.text = "";

            // A line is added only when a positive value was found, which also means the matching
            // city reference has been set.
            if (mostDamCalc > 0)
                SummaryText.text += $"Most damaged city {mostDamage.Name}, {mostDamage.PlayerArea.Country} with {mostDamCalc:n0} damage\n";
            if (mostKillCalc > 0)
                SummaryText.text += $"Most deaths in city {mostKilled.Name}, {mostKilled.PlayerArea.Country} with {mostKillCalc:n0} deaths";
        }
    }
}
