/*
 * Renders one quest goal's progress line in the quest UI. Each frame, while the goal is unfinished
 * and a quest is active, Update builds "current/target description" text from the source that fits
 * the goal type. That source is the global totals in GameStatManager, the country totals on the
 * ancestor CurrentQuest, or counters stored on the goal object itself. When a GoalCompleteSignal
 * for this exact goal arrives, the handler replaces the line with a final form that shows only the
 * target. Once the goal reports completed, Update stops overwriting that text.
 */
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Signals.Quests;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.GameQuest
{
    public class Goal : MonoBehaviour
    {
        /// <summary>
        /// This is the goal data the row displays. It is compared by reference with signal goals
        /// and read for its type, targets, place name and per-goal counters.
        /// </summary>
        public Assets.Scripts.Scriptable.Quests.Goal QuestGoal;
        private Text _text;
        private GameStatManager _gameStatManager;
        private CurrentQuest _currentQuest;

        /// <summary>
        /// Init looks up the child Text and the ancestor CurrentQuest once, at injection. The row
        /// must therefore already sit under a CurrentQuest, because the country goal types read it
        /// later.
        /// </summary>
        [Inject]
        private void Init(SignalBus signalBus, GameStatManager gameStatManager)
        {
            _gameStatManager = gameStatManager;
            _text = GetComponentInChildren<Text>();
            _currentQuest = GetComponentInParent<CurrentQuest>();
            
            signalBus.Subscribe<GoalCompleteSignal>(signal =>
            {
                // Every Goal row receives every completion signal, and the reference comparison
                // limits the change to the row showing that goal.
                if (QuestGoal != signal.Goal)
                {
                    return;
                }

                // The completion text drops the current count; a TotalDamage goal with value 5000
                // shows "5000 Total Damage". The two single-category hit types are left as they
                // are.
                switch (QuestGoal.type)
                {
                    case GoalType.HitCountryWithCategory: break;
                    case GoalType.HitAreaWithCategory: break;
                    case GoalType.TotalDamage:
                        _text.text = $"{QuestGoal.value} Total Damage";
                        break;
                    case GoalType.TotalStructure:
                        _text.text = $"{QuestGoal.value} Damage";
                        break;
                    case GoalType.TotalFlood:
                        _text.text = $"{QuestGoal.value} Flood";
                        break;
                    case GoalType.TotalDeaths:
                        _text.text = $"{QuestGoal.value} Deaths";
                        break;
                    case GoalType.CountryLandfall:
                        _text.text = $"{QuestGoal.value} Countries Landfall";
                        break;
                    case GoalType.ProvinceLandfall:
                        _text.text = $"{QuestGoal.value} Provinces Landfall";
                        break;
                    case GoalType.TotalDamageCountry:
                    case GoalType.TotalDamageArea:
                        // Country and area variants share one label, since both name their target
                        // through textValue.
                        _text.text = $"{QuestGoal.value} Total Damage to {QuestGoal.textValue}";
                        break;
                    case GoalType.TotalKillsCountry:
                    case GoalType.TotalKillsArea:
                        _text.text = $"{QuestGoal.value} Total Deaths in {QuestGoal.textValue}";
                        break;
                    case GoalType.EvacuateArea:
                    case GoalType.EvacuateCountry:
                        _text.text = $"{QuestGoal.value} Evacuated from {QuestGoal.textValue}";
                        break;
                    case GoalType.CollectWaterVapor:
                        _text.text = $"{QuestGoal.value} Water Vapor Clouds Drained";
                        break;
                    case GoalType.PrepareArea:
                    case GoalType.PrepareCountry:
                        _text.text = $"{QuestGoal.value} Prepared from {QuestGoal.textValue}";
                        break;
                    // For the multi-hit types, value holds the category and value2 the required
                    // count. With value 3 and value2 4, the line reads "4 Countries hit with
                    // Category 3".
                    case GoalType.HitCountriesWithCategory:
                        _text.text = $"{QuestGoal.value2} Countries hit with Category {QuestGoal.value}";
                        break;
                    case GoalType.HitAreasWithCategory:
                        _text.text = $"{QuestGoal.value2} Areas hit with Category {QuestGoal.value}";
                        break;
                    case GoalType.HitProvincesWithCategory:
                        _text.text = $"{QuestGoal.value2} Provinces hit with Category {QuestGoal.value}";
                        break;
                    case GoalType.TotalEvacuated:
                        _text.text = $"{QuestGoal.value} Total Evacuated";
                        break;
                    case GoalType.TotalPrepared:
                        _text.text = $"{QuestGoal.value} Total Prepared";
                        break;
                    case GoalType.DamageArea:
                    case GoalType.DamageCountry:
                        _text.text = $"{QuestGoal.value} Structure Damage in {QuestGoal.textValue}";
                        break;
                    case GoalType.FloodArea:
                    case GoalType.FloodCountry:
                        _text.text = $"{QuestGoal.value} Flood Damage in {QuestGoal.textValue}";
                        break;
                    // Landfall goals have no numeric target, so the completed text only names the
                    // place.
                    case GoalType.HitArea:
                    case GoalType.HitCountry:
                        _text.text = $"Made landfall on {QuestGoal.textValue}";
                        break;
                    default:
                        break;
                }
            });
        }
        
        private void Update()
        {
            // Returning once the goal is completed keeps the text set by the completion handler.
            // Without a current quest there is no progress to show.
            if (QuestGoal.completed || PlayerGameData.CurrentQuest == null)
            {
                return;
            }
            
            switch (QuestGoal.type)
            {
                case GoalType.HitCountryWithCategory: break;
                case GoalType.HitAreaWithCategory: break;
                case GoalType.TotalDamage:
                    // Total damage is structure plus flood damage; 1200 + 300 against a value of
                    // 5000 shows as "1,500/5000 Total Damage" under an English culture.
                    var total = _gameStatManager.StructureDamage + _gameStatManager.FloodDamage;
                    _text.text = $"{total:n0}/{QuestGoal.value} Total Damage";
                    break;
                case GoalType.TotalStructure:
                    _text.text = $"{_gameStatManager.StructureDamage:n0}/{QuestGoal.value} Damage";
                    break;
                case GoalType.TotalFlood:
                    _text.text = $"{_gameStatManager.FloodDamage:n0}/{QuestGoal.value} Flood";
                    break;
                case GoalType.TotalDeaths:
                    _text.text = $"{_gameStatManager.PopulationKilled:n0}/{QuestGoal.value} Deaths";
                    break;
                case GoalType.CountryLandfall:
                    // The landfall goals count the entries in GameStatManager's landfall
                    // collections.
                    _text.text = $"{_gameStatManager.LandfallCountries.Count:n0}/{QuestGoal.value} Countries Landfall";
                    break;
                case GoalType.ProvinceLandfall:
                    _text.text = $"{_gameStatManager.LandfallProvinces.Count:n0}/{QuestGoal.value} Provinces Landfall";
                    break;
                // Country-scoped goals read totals kept on CurrentQuest, while area-scoped goals
                // read counters stored on the goal itself. These values are shown without the n0
                // grouping.
                case GoalType.TotalDamageCountry:
                    _text.text = $"{_currentQuest.TotalCountryDamage}/{QuestGoal.value} Damage to {QuestGoal.textValue}";
                    break;
                case GoalType.TotalDamageArea:
                    _text.text = $"{QuestGoal.totalAreaDamage}/{QuestGoal.value} Damage to {QuestGoal.textValue}";
                    break;
                case GoalType.TotalKillsCountry:
                    _text.text = $"{_currentQuest.TotalCountryKilled}/{QuestGoal.value} Deaths in {QuestGoal.textValue}";
                    break;
                case GoalType.TotalKillsArea:
                    _text.text = $"{QuestGoal.totalAreaKills}/{QuestGoal.value} Deaths in {QuestGoal.textValue}";
                    break;
                case GoalType.EvacuateCountry:
                    _text.text =
                        $"{_currentQuest.TotalCountryEvacuated}/{QuestGoal.value} Evacuated from {QuestGoal.textValue}";
                    break;
                case GoalType.EvacuateArea:
                    _text.text = $"{QuestGoal.totalAreaEvacuated}/{QuestGoal.value} Evacuated from {QuestGoal.textValue}";
                    break;
                case GoalType.CollectWaterVapor:
                    // Drained water vapor is tracked on CurrentQuest, not on the goal.
                    _text.text =
                        $"{_currentQuest.WaterVaporDrained}/{QuestGoal.value} Water Vapor Clouds Drained";
                    break;
                case GoalType.PrepareCountry:
                    _text.text =
                        $"{_currentQuest.TotalCountryPrepared}/{QuestGoal.value} Prepared in {QuestGoal.textValue}";
                    break;
                case GoalType.PrepareArea:
                    _text.text =
                        $"{QuestGoal.totalAreaPrepared}/{QuestGoal.value} Prepared in {QuestGoal.textValue}";
                    break;
                // For the multi-hit types, progress is the number of entries in the goal's hit
                // collection, measured against value2; value is only the category shown.
                case GoalType.HitCountriesWithCategory:
                    _text.text = $"{QuestGoal.countriesHit.Count}/{QuestGoal.value2} Countries hit with Category {QuestGoal.value}";
                    break;
                case GoalType.HitAreasWithCategory:
                    _text.text = $"{QuestGoal.areasHit.Count}/{QuestGoal.value2} Areas hit with Category {QuestGoal.value}";
                    break;
                case GoalType.HitProvincesWithCategory:
                    _text.text = $"{QuestGoal.provincesHit.Count}/{QuestGoal.value2} Provinces hit with Category {QuestGoal.value}";
                    break;
                case GoalType.TotalEvacuated:
                    // Evacuated and Prepared come from the global totals, also without n0
                    // formatting.
                    _text.text = $"{_gameStatManager.Evacuated}/{QuestGoal.value} Total Evacuated";
                    break;
                case GoalType.TotalPrepared:
                    _text.text = $"{_gameStatManager.Prepared}/{QuestGoal.value} Total Prepared";
                    break;
                // Structure and flood goals split the same way: area versions read the goal's own
                // totals, and country versions read CurrentQuest.
                case GoalType.DamageArea:
                    _text.text = $"{QuestGoal.totalStructureDamage}/{QuestGoal.value} Structure Damage in {QuestGoal.textValue}";
                    break;
                case GoalType.DamageCountry:
                    _text.text = $"{_currentQuest.TotalCountryStructureDamage}/{QuestGoal.value} Structure Damage in {QuestGoal.textValue}";
                    break;
                case GoalType.FloodArea:
                    _text.text = $"{QuestGoal.totalFloodDamage}/{QuestGoal.value} Flood Damage in {QuestGoal.textValue}";
                    break;
                case GoalType.FloodCountry:
                    _text.text = $"{_currentQuest.TotalCountryFloodDamage}/{QuestGoal.value} Flood Damage in {QuestGoal.textValue}";
                    break;
                // For hit goals, Update leaves the text unchanged; it changes only when the
                // completion signal arrives.
                case GoalType.HitArea:
                case GoalType.HitCountry:
                default:
                    break;
            }
        }

        /// <summary>
        /// The Zenject placeholder factory lets goal rows be created with their injection applied.
        /// </summary>
        public class Factory : PlaceholderFactory<Goal>{}
    }
}
