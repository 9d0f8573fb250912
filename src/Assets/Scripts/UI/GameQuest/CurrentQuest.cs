/*
 * Tracks progress on the active quest's goals and shows it in the UI, or runs a ten-minute
 * countdown when the scenario is freeplay. Outside freeplay, Init subscribes to game signals:
 * GameReadySignal builds one goal UI entry per goal and then calls Reset, and GameResetSignal
 * calls Reset alone. Reset clears the counters on the quest and on each goal, and resolves the map
 * areas that country and area goals point to. Each call to Tick sums those country areas into the
 * TotalCountry fields and checks every unfinished goal with its per-type method. It then marks
 * goals done and fires GoalCompleteSignal, and fires QuestCompleteSignal once every goal is
 * complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Clouds;
using Assets.Scripts.Hurricane;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Quests;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using QuestGoal = Assets.Scripts.Scriptable.Quests.Goal;

namespace Assets.Scripts.UI.GameQuest
{
    public class CurrentQuest : MonoBehaviour
    {
        /// <summary>
        /// Init overwrites this from PlayerGameData.CurrentQuest outside freeplay. Progress is
        /// written onto this quest and its goal objects (completed flags, per-area totals, hit
        /// lists), so those objects carry the run's state.
        /// </summary>
        public Quest Current;
        /// <summary>
        /// Shows "Current Quest - name" in quest mode; in freeplay Tick replaces it with the
        /// remaining time.
        /// </summary>
        public Text QuestName;

        /// <summary>
        /// These country totals are recomputed by Tick from goalCountryAreas and zeroed by Reset.
        /// WaterVaporDrained is different: it only grows, by one per CloudDrainedSignal, until the
        /// next Reset.
        /// </summary>
        public long TotalCountryDamage;
        public long TotalCountryKilled;
        public long TotalCountryEvacuated;
        public long WaterVaporDrained;
        public long TotalCountryPrepared;
        public long TotalCountryFloodDamage;
        public long TotalCountryStructureDamage;

        private PlayerDataManager _playerDataManager;
        /// <summary>
        /// Keyed by goal name. InitGoals uses Dictionary.Add, which throws on a repeated key, so
        /// goal names within a quest must be unique.
        /// </summary>
        private Dictionary<string, Toggle> _questGoalToggles;
        private SignalBus _signalBus;
        private HurricaneManager _hurricaneManager;
        private GameStatManager _gameStatManager;
        private MapManager _mapManager;
        private Goal.Factory _goalFactory;
        private AreaIndicatorController.Factory _areaIndicatorFactory;

        /// <summary>
        /// Shared by all country-type goals. Reset reassigns it for each such goal, so the last
        /// country goal in the list decides which areas are summed.
        /// </summary>
        private List<PlayerArea> goalCountryAreas = new List<PlayerArea>();

        /// <summary>
        /// Together these imply 30 ticks per second: after 9000 ticks the normalized value is 1 -
        /// 9000/18000 = 0.5, giving 300 seconds left.
        /// </summary>
        private long _freeplayTimer; //Keep track of how many ticks have elapsed for freeplay mode.
        private long _secondsIn10Minutes = 600;
        private long _ticksIn10Minutes = 18000;

        /// <summary>
        /// Zenject calls this on injection. In freeplay it returns before any subscription, so no
        /// goals are built and Tick only ever takes its freeplay branch.
        /// </summary>
        [Inject]
        private void Init(SignalBus signalBus, PlayerDataManager playerDataManager, HurricaneManager hurricaneManager,
            GameStatManager gameStatManager, MapManager mapManager, Goal.Factory goalFactory,
            AreaIndicatorController.Factory areaIndicatorFactory)
        {
            _signalBus = signalBus;
            _playerDataManager = playerDataManager;
            _hurricaneManager = hurricaneManager;
            _gameStatManager = gameStatManager;
            _mapManager = mapManager;
            _goalFactory = goalFactory;
            _areaIndicatorFactory = areaIndicatorFactory;

            _questGoalToggles = new Dictionary<string, Toggle>();

            if (PlayerGameData.CurrentGameScenarioIsFreeplay())
            {
                //Freeplay mode doesnt need a quest. Just exit.
                return;
            }

            // This feeds CollectWaterVapor. Drains counted before the game is ready are cleared by
            // the Reset that follows GameReadySignal.
            _signalBus.Subscribe<CloudDrainedSignal>(x => { WaterVaporDrained += 1; });

            Current = PlayerGameData.CurrentQuest;
            // InitGoals must run before Reset, because Reset indexes _questGoalToggles by each
            // goal's name.
            _signalBus.Subscribe<GameReadySignal>(() =>
            {
                InitGoals();
                Reset();
            });
            // A game reset keeps the goal UI entries and only clears progress and unticks the
            // toggles.
            _signalBus.Subscribe<GameResetSignal>(Reset);
        }

        /// <summary>
        /// For each goal, creates a Goal element through the factory and takes the first Toggle and
        /// Text found in its children. It labels the entry with the goal's name, links it to the
        /// goal, and records the toggle under that name for Reset and Tick.
        /// </summary>
        public void InitGoals()
        {
            foreach (QuestGoal g in Current.goals)
            {
                Goal goal = _goalFactory.Create();
                Toggle questCheckbox = goal.GetComponentInChildren<Toggle>();
                Text questText = goal.GetComponentInChildren<Text>();

                questText.text = g.name;
                goal.QuestGoal = g;
                _questGoalToggles.Add(g.name, questCheckbox);
            }
        }

        /// <summary>
        /// Returns the quest and every goal to an unstarted state. It also resolves target areas:
        /// country goals fill goalCountryAreas by matching Country, and area goals look up goalArea
        /// by key in _mapManager.Areas.
        /// </summary>
        public void Reset()
        {
            QuestName.text = "Current Quest - " + Current.questName;
            Current.completed = false;

            WaterVaporDrained = 0;
            TotalCountryDamage = 0;
            TotalCountryEvacuated = 0;
            TotalCountryFloodDamage = 0;
            TotalCountryKilled = 0;
            TotalCountryPrepared = 0;
            TotalCountryStructureDamage = 0;
            goalCountryAreas.Clear();

            foreach (QuestGoal currentGoal in Current.goals)
            {
                if (currentGoal.type == GoalType.TotalDamageCountry ||
                    currentGoal.type == GoalType.TotalKillsCountry ||
                    currentGoal.type == GoalType.EvacuateCountry ||
                    currentGoal.type == GoalType.PrepareCountry ||
                    currentGoal.type == GoalType.FloodCountry ||
                    currentGoal.type == GoalType.DamageCountry ||
                    currentGoal.type == GoalType.HitCountry
                )
                {
                    // Areas are matched where PlayerArea.Country equals the goal's textValue. If
                    // no area matches, the list stays empty, and Tick then skips the country sums.
                    goalCountryAreas = _mapManager.Areas.Values.Where(x => x.Country == currentGoal.textValue).ToList();
                }

                if (currentGoal.type == GoalType.TotalDamageArea ||
                    currentGoal.type == GoalType.EvacuateArea ||
                    currentGoal.type == GoalType.TotalKillsArea ||
                    currentGoal.type == GoalType.PrepareArea ||
                    currentGoal.type == GoalType.FloodArea ||
                    currentGoal.type == GoalType.DamageArea ||
                    currentGoal.type == GoalType.HitArea ||
                    currentGoal.type == GoalType.HitAreaWithCategory)
                {
                    // An unknown area key only logs. goalArea keeps whatever it held before, which
                    // is unset on the first run.
                    if (_mapManager.Areas.ContainsKey(currentGoal.textValue))
                    {
                        PlayerArea area = _mapManager.Areas[currentGoal.textValue];
                        currentGoal.goalArea = area;
                        // The indicator is created once and reused across resets. Tick destroys it
                        // when the goal completes; because it is a Unity object, it then compares
                        // equal to null, so a later Reset creates a new one.
                        if (currentGoal.AreaIndicator == null)
                        {
                            currentGoal.AreaIndicator = _areaIndicatorFactory.Create(area.Position);
                        }
                    }
                    else
                    {
                        Debug.Log(currentGoal.textValue + " Area for goal " + currentGoal.name + " doesnt exist");
                    }
                }

                // The hit lists must be cleared too, or the distinct-hit counts of the category
                // goals would carry over into the next run.
                currentGoal.completed = false;
                currentGoal.totalAreaDamage = 0;
                currentGoal.totalAreaEvacuated = 0;
                currentGoal.totalAreaKills = 0;
                currentGoal.totalFloodDamage = 0;
                currentGoal.totalStructureDamage = 0;
                currentGoal.totalAreaPrepared = 0;
                currentGoal.provincesHit.Clear();
                currentGoal.areasHit.Clear();
                currentGoal.countriesHit.Clear();
                // Throws if InitGoals has not created an entry for this name.
                _questGoalToggles[currentGoal.name].isOn = false;
            }
        }

        /// <summary>
        /// In freeplay, counts down from ten minutes and ends the game. Otherwise, evaluates the
        /// quest's goals against the current hurricane, area and damage stats.
        /// </summary>
        public void Tick()
        {
            /* Check freeplay mode */
            if (PlayerGameData.CurrentGameScenarioIsFreeplay())
            {
                _freeplayTimer += 1;

                // At tick 18000 the normalized value reaches 0. Past that it goes negative, so the
                // timer drops below zero.
                float normalizedValue = (1.0f - (_freeplayTimer / (float) _ticksIn10Minutes));
                float timer = (_secondsIn10Minutes * normalizedValue);
                var timeSpan = TimeSpan.FromSeconds(timer);

                // The fields are not zero-padded: 5 minutes, 3 seconds and 50 ms shows as
                // "5:3.50".
                QuestName.text = string.Format("{0}:{1}.{2}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);

                // Because _freeplayTimer keeps rising, the signal fires on this call and on every
                // later call.
                if (timer <= 0)
                {
                    _signalBus.Fire<GameOverSignal>();
                }
            }
            else
            {
                /* Quest is not ready to be checked, so exit out of this tick. This can happen if this tick is called before InitGoals */
                if (_questGoalToggles.Count < Current.goals.Count)
                {
                    return;
                }

                // Once the quest is complete, no more goal checks or signals happen until Reset
                // clears the flag.
                if (Current.completed)
                {
                    //Quest Already Complete. Finish out.
                    return;
                }

                //calculate how much damage happened in the goal's country.
                if (goalCountryAreas.Count > 0)
                {
                    // Example with two areas, one with flood 10 and structure 5, the other with
                    // flood 0 and structure 20: damage 35, structure 25, flood 10. The totals are
                    // computed before the goal loop, so country goals see this tick's values.
                    long totalDamage = 0;
                    long totalKills = 0;
                    long totalEvacuated = 0;
                    long totalPrepared = 0;
                    long totalStructDamage = 0;
                    long totalFloodDamage = 0;
                    goalCountryAreas.ForEach(x =>
                    {
                        totalDamage += x.AreaDamageTotal.FloodDamage;
                        totalDamage += x.AreaDamageTotal.StructureDamage;
                        totalKills += x.AreaDamageTotal.PopulationKilled;
                        totalEvacuated += x.AreaDamageTotal.Evacuated;
                        totalPrepared += x.AreaDamageTotal.Prepared;
                        totalStructDamage += x.AreaDamageTotal.StructureDamage;
                        totalFloodDamage += x.AreaDamageTotal.FloodDamage;
                    });
                    TotalCountryDamage = totalDamage;
                    TotalCountryKilled = totalKills;
                    TotalCountryEvacuated = totalEvacuated;
                    TotalCountryPrepared = totalPrepared;
                    TotalCountryStructureDamage = totalStructDamage;
                    TotalCountryFloodDamage = totalFloodDamage;
                }

                //Update the goals
                Current.goals.ForEach(g =>
                {
                    // Completed goals are skipped, so completion sticks even if the stat later
                    // falls below the goal's threshold.
                    if (!g.completed)
                    {
                        // A goal type with no case never becomes completed, so the quest cannot
                        // complete while that goal is in it.
                        switch (g.type)
                        {
                            case GoalType.HurricaneCategory:
                                g.completed = HurricaneGoal(g);
                                break;
                            case GoalType.TropicalCategory:
                                g.completed = TropicalGoal(g);
                                break;
                            case GoalType.TotalStructure:
                                g.completed = TotalStructure(g);
                                break;
                            case GoalType.TotalFlood:
                                g.completed = TotalFlood(g);
                                break;
                            case GoalType.TotalDeaths:
                                g.completed = TotalDeaths(g);
                                break;
                            case GoalType.CountryLandfall:
                                g.completed = CountryLandfall(g);
                                break;
                            case GoalType.ProvinceLandfall:
                                g.completed = ProvinceLandfall(g);
                                break;
                            case GoalType.HitCountryWithCategory:
                                g.completed = HitCountryWithCategory(g);
                                break;
                            case GoalType.HitAreaWithCategory:
                                g.completed = HitAreaWithCategory(g);
                                break;
                            case GoalType.TotalDamageCountry:
                                g.completed = TotalDamageCountry(g);
                                break;
                            case GoalType.TotalDamageArea:
                                g.completed = TotalDamageArea(g);
                                break;
                            case GoalType.TotalKillsCountry:
                                g.completed = TotalKillsCountry(g);
                                break;
                            case GoalType.TotalKillsArea:
                                g.completed = TotalKillsArea(g);
                                break;
                            case GoalType.EvacuateCountry:
                                g.completed = EvacuateCountry(g);
                                break;
                            case GoalType.EvacuateArea:
                                g.completed = EvacuateArea(g);
                                break;
                            case GoalType.CollectWaterVapor:
                                g.completed = CollectWaterVapor(g);
                                break;
                            case GoalType.TotalDamage:
                                g.completed = TotalDamage(g);
                                break;
                            case GoalType.PrepareCountry:
                                g.completed = PrepareCountry(g);
                                break;
                            case GoalType.PrepareArea:
                                g.completed = PrepareArea(g);
                                break;
                            case GoalType.HitAreasWithCategory:
                                g.completed = HitAreasWithCategory(g);
                                break;
                            case GoalType.HitCountriesWithCategory:
                                g.completed = HitCountriesWithCategory(g);
                                break;
                            case GoalType.HitProvincesWithCategory:
                                g.completed = HitProvincesWithCategory(g);
                                break;
                            case GoalType.TotalPrepared:
                                g.completed = TotalPrepared(g);
                                break;
                            case GoalType.TotalEvacuated:
                                g.completed = TotalEvacuated(g);
                                break;
                            case GoalType.FloodArea:
                                g.completed = FloodArea(g);
                                break;
                            case GoalType.FloodCountry:
                                g.completed = FloodCountry(g);
                                break;
                            case GoalType.DamageArea:
                                g.completed = DamageArea(g);
                                break;
                            case GoalType.DamageCountry:
                                g.completed = DamageCountry(g);
                                break;
                            case GoalType.HitArea:
                                g.completed = HitArea(g);
                                break;
                            case GoalType.HitCountry:
                                g.completed = HitCountry(g);
                                break;
                            default:
                                break;
                        }

                        // This runs once per goal, on the tick it first completes, because
                        // completed goals are skipped afterwards.
                        if (g.completed)
                        {
                            _questGoalToggles[g.name].isOn = true;
                            if (g.AreaIndicator != null)
                            {
                                Destroy(g.AreaIndicator);
                            }

                            _signalBus.Fire(new GoalCompleteSignal(g));
                        }
                    }
                });

                // An empty goal list also passes, since 0 == 0, so such a quest completes on the
                // first Tick after the guard.
                if (Current.goals.Count(x => x.completed) == Current.goals.Count)
                {
                    Current.completed = true;
                    _signalBus.Fire(new QuestCompleteSignal(Current));
                }
            }
        }


        /// <summary>
        /// Uses game-wide damage, flood plus structure, with no country or area filter.
        /// </summary>
        private bool TotalDamage(QuestGoal goal)
        {
            return _gameStatManager.FloodDamage + _gameStatManager.StructureDamage >= goal.value;
        }

        /// <summary>
        /// goal.value is compared as the minimum hurricane category.
        /// </summary>
        private bool HurricaneGoal(QuestGoal goal)
        {
            return _hurricaneManager.category >= goal.value;
        }

        private bool TropicalGoal(QuestGoal goal)
        {
            return _hurricaneManager.tropicalStormCategory >= goal.value;
        }

        private bool TotalStructure(QuestGoal goal)
        {
            return _gameStatManager.StructureDamage >= goal.value;
        }

        private bool TotalFlood(QuestGoal goal)
        {
            return _gameStatManager.FloodDamage >= goal.value;
        }

        private bool TotalDeaths(QuestGoal goal)
        {
            return _gameStatManager.PopulationKilled >= goal.value;
        }

        /// <summary>
        /// Counts distinct landfall countries recorded by the stat manager; goal.value is the count
        /// needed.
        /// </summary>
        private bool CountryLandfall(QuestGoal goal)
        {
            return _gameStatManager.LandfallCountries.Count >= goal.value;
        }

        private bool ProvinceLandfall(QuestGoal goal)
        {
            return _gameStatManager.LandfallProvinces.Count >= goal.value;
        }

        /// <summary>
        /// Category and location must both hold on the same Tick. If CurrentArea is null, the ?.
        /// yields null, which differs from any non-null textValue.
        /// </summary>
        private bool HitCountryWithCategory(QuestGoal goal)
        {
            if (_hurricaneManager.category >= goal.value)
            {
                return _gameStatManager.CurrentArea?.Country == goal.textValue;
            }

            return false;
        }

        private bool HitAreaWithCategory(QuestGoal goal)
        {
            if (_hurricaneManager.category >= goal.value)
            {
                return _gameStatManager.CurrentArea?.Name == goal.textValue;
            }

            return false;
        }

        /// <summary>
        /// Reads TotalCountryDamage, which Tick has just summed from goalCountryAreas as flood plus
        /// structure damage.
        /// </summary>
        private bool TotalDamageCountry(QuestGoal goal)
        {
            return TotalCountryDamage >= goal.value;
        }

        /// <summary>
        /// Area goals read goalArea as resolved by Reset. They store the current figure on the
        /// goal, then compare it with value.
        /// </summary>
        private bool TotalDamageArea(QuestGoal goal)
        {
            goal.totalAreaDamage = goal.goalArea.AreaDamageTotal.FloodDamage + goal.goalArea.AreaDamageTotal.StructureDamage;
            return goal.totalAreaDamage >= goal.value;
        }

        private bool TotalKillsCountry(QuestGoal goal)
        {
            return TotalCountryKilled >= goal.value;
        }

        private bool TotalKillsArea(QuestGoal goal)
        {
            // Stores the area's killed count on the goal before comparing.
            goal.totalAreaKills = goal.goalArea.AreaDamageTotal.PopulationKilled;
            return goal.totalAreaKills >= goal.value;
        }

        private bool EvacuateCountry(QuestGoal goal)
        {
            return TotalCountryEvacuated >= goal.value;
        }

        private bool EvacuateArea(QuestGoal goal)
        {
            goal.totalAreaEvacuated = goal.goalArea.AreaDamageTotal.Evacuated;
            return goal.totalAreaEvacuated >= goal.value;
        }

        /// <summary>
        /// WaterVaporDrained counts CloudDrainedSignal events since the last Reset.
        /// </summary>
        private bool CollectWaterVapor(QuestGoal goal)
        {
            return WaterVaporDrained >= goal.value;
        }

        private bool PrepareArea(QuestGoal goal)
        {
            goal.totalAreaPrepared = goal.goalArea.AreaDamageTotal.Prepared;
            return goal.totalAreaPrepared >= goal.value;
        }

        private bool PrepareCountry(QuestGoal goal)
        {
            return TotalCountryPrepared >= goal.value;
        }

        /// <summary>
        /// value is the minimum category and value2 the number of distinct areas, keyed by Id.
        /// Example with value 3 and value2 2: area A hit at category 3, then area B at category 4,
        /// gives 2 and completes. Returning to A adds nothing.
        /// </summary>
        private bool HitAreasWithCategory(QuestGoal goal)
        {
            PlayerArea currentArea = _gameStatManager.CurrentArea;

            // When the hurricane is over no area or too weak, earlier hits still count toward
            // value2.
            if (currentArea == null || _hurricaneManager.category < goal.value)
            {
                return goal.areasHit.Count >= goal.value2;
            }

            if (!goal.areasHit.ContainsKey(currentArea.Id))
            {
                goal.areasHit.Add(currentArea.Id, currentArea.Name);
            }

            return goal.areasHit.Count >= goal.value2;
        }

        /// <summary>
        /// Same rule as HitAreasWithCategory but keyed by country. The stored value is the first
        /// area's name seen in that country.
        /// </summary>
        private bool HitCountriesWithCategory(QuestGoal goal)
        {
            PlayerArea currentArea = _gameStatManager.CurrentArea;

            if (currentArea == null || _hurricaneManager.category < goal.value)
            {
                return goal.countriesHit.Count >= goal.value2;
            }

            if (!goal.countriesHit.ContainsKey(currentArea.Country))
            {
                goal.countriesHit.Add(currentArea.Country, currentArea.Name);
            }

            return goal.countriesHit.Count >= goal.value2;
        }

        /// <summary>
        /// The province comes from the hurricane's world position. CurrentArea only serves as a
        /// check that the hurricane is over a known area.
        /// </summary>
        private bool HitProvincesWithCategory(QuestGoal goal)
        {
            PlayerArea currentArea = _gameStatManager.CurrentArea;

            if (currentArea == null || _hurricaneManager.category < goal.value)
            {
                return goal.provincesHit.Count >= goal.value2;
            }

            string provinceKey = _mapManager.GetProvinceByWorldPosition(_hurricaneManager.position);

            if (!goal.provincesHit.ContainsKey(provinceKey))
            {
                goal.provincesHit.Add(provinceKey, provinceKey);
            }

            return goal.provincesHit.Count >= goal.value2;
        }

        private bool TotalEvacuated(QuestGoal goal)
        {
            return _gameStatManager.Evacuated >= goal.value;
        }

        private bool TotalPrepared(QuestGoal goal)
        {
            return _gameStatManager.Prepared >= goal.value;
        }

        /// <summary>
        /// Counts only the country's structure damage, while TotalDamageCountry adds flood damage
        /// as well.
        /// </summary>
        private bool DamageCountry(QuestGoal goal)
        {
            return TotalCountryStructureDamage >= goal.value;
        }

        /// <summary>
        /// Structure damage only, for the single goal area.
        /// </summary>
        private bool DamageArea(QuestGoal goal)
        {
            goal.totalStructureDamage = goal.goalArea.AreaDamageTotal.StructureDamage;
            return goal.totalStructureDamage >= goal.value;
        }

        /// <summary>
        /// Flood damage only, summed over the country's areas.
        /// </summary>
        private bool FloodCountry(QuestGoal goal)
        {
            return TotalCountryFloodDamage >= goal.value;
        }

        private bool FloodArea(QuestGoal goal)
        {
            goal.totalFloodDamage = goal.goalArea.AreaDamageTotal.FloodDamage;
            return goal.totalFloodDamage >= goal.value;
        }


        /// <summary>
        /// Any category counts. The goal completes on the first Tick the current area's Country
        /// matches textValue.
        /// </summary>
        private bool HitCountry(QuestGoal goal)
        {
            if (_gameStatManager.CurrentArea == null)
            {
                return false;
            }

            return _gameStatManager.CurrentArea.Country == goal.textValue;
        }

        /// <summary>
        /// Matches by area Name, while Reset looked the area up by key; both use textValue.
        /// </summary>
        private bool HitArea(QuestGoal goal)
        {
            if (_gameStatManager.CurrentArea == null)
            {
                return false;
            }

            return _gameStatManager.CurrentArea.Name == goal.textValue;
        }
    }
}
