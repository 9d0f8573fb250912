/*
 * Plays the game as a player would, starting each time from the reset engine and fixed random seed
 * that Game sets up. Each test loads the menu or main scene with Open or Play and drives it with
 * text commands through Run ("click", "press", "release", "slide", "drag", "scroll") and with
 * signals fired on the container's SignalBus. Time moves with Frames and Until. Scene objects are
 * found by name or path, and their state is read back from UI Text, Image fills and
 * RectTransforms. The storm is reached through the current container's HurricaneManager, which
 * Hold pins in place each frame. Skills come from Buy, which goes through the menu, so a test
 * plays the game scene again after buying.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts.Ads;
using Assets.Scripts.Clouds;
using Assets.Scripts.Hurricane;
using Assets.Scripts.IAP;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.Social;
using Assets.Scripts.Spawns;
using Assets.Scripts.UI.GameQuest;
using Assets.Scripts.Workers;
using Assets.Scripts;
using HurricaneOutbreak.Host;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace HurricaneOutbreak.Tests
{
    // The game scene as a player uses it, each round started as the menu starts one.
    public class GameTests : Game
    {
        private static GameObject Find(string name) => Program.Find(name);
        /// <summary>
        /// Gives null when the object is missing or has no Text, so conditions such as
        /// Text(..)?.Contains(..) == true stay false instead of throwing while the UI is still
        /// being built.
        /// </summary>
        private static string Text(string name) => Find(name)?.GetComponent<Text>()?.text;
        /// <summary>
        /// Uses activeInHierarchy, so an object under an inactive parent counts as hidden, and a
        /// missing object also gives false.
        /// </summary>
        private static bool Active(string name) => Find(name) is GameObject g && g.activeInHierarchy;
        /// <summary>
        /// Resolved again on every use through the SceneContext found at that moment, so after a
        /// reload or Retry it reaches the new scene's storm.
        /// </summary>
        private static HurricaneManager Storm => Resolve<HurricaneManager>();

        // As the menu's PlayScenarioQuestSignal does: scenario and quest set, then the game scene loads.
        private static void Play(GameScenario scenario, string quest)
        {
            PlayerGameData.GameScenario = scenario;
            // A null quest path leaves CurrentQuest null instead of calling Resources.Load, giving
            // a round with no quest.
            PlayerGameData.CurrentQuest = quest == null ? null : Resources.Load<Quest>(quest);
            Open("main");
            // Open runs only two frames, so this waits for at least one area before any test looks
            // up cities.
            Until(() => Resolve<MapManager>().Areas.Count > 0);
        }

        // Holds the storm's place and strength (the scripts move and weaken it each tick) while waiting.
        private static void Hold(Vector3 at, float strength, System.Func<bool> condition, float seconds = 60f) =>
            Until(() => { Storm.position = at; Storm.strength = strength; return condition(); }, seconds);

        /// <summary>
        /// First throws when no city has that name, which fails the test at the lookup rather than
        /// later on a null.
        /// </summary>
        private static PlayerCity City(string name) => Resolve<MapManager>().Areas.Values.SelectMany(a => a.Cities.Values).First(c => c.Name == name);

        /// <summary>
        /// Straight-line distance the storm covers over the given frames; an exact 0 means it did
        /// not move at all, as when paused or once a round has ended.
        /// </summary>
        private static float Moved(int frames)
        {
            var start = Storm.position;
            Frames(frames);
            return Vector3.Distance(start, Storm.position);
        }

        [Fact]
        public void QuestFromMenuLoadsMapSpawnsShowsGoalsThenCompletesSavesAndContinues()
        {
            Open("menu");
            // Run gives back an empty string when a command succeeds, so any message from the host
            // fails the assertion.
            foreach (var c in new[] { "click OK", "click Play", "click Realistic", "click First Landfall" }) Assert.Equal("", Run(c));
            Until(() => Find("GameUI") != null);
            Until(() => Resolve<MapManager>().Areas.Count > 0);
            var areas = Resolve<MapManager>().Areas.Values;
            Assert.Contains(areas, a => a.Cities.Count > 0);
            // Historical spawn points are left out: a quest that names no spawn must start the
            // storm within 0.5 units of one of the generic points.
            var spawns = Object.FindObjectsOfType<SpawnPoint>().Where(s => !(s is SpawnPointHistorical));
            Assert.Contains(spawns, s => Vector2.Distance(s.Position, Storm.position) < 0.5f);
            Assert.Equal("Current Quest - First Landfall", Text("QuestName"));
            // The goal line must appear in the host's text dump as 0 of 1 before any landfall.
            Until(() => Program.Show().Contains("0/1 Countries Landfall"));

            // No input is given from here, so the storm's own course must make landfall and
            // complete the quest within Until's default 60 game seconds.
            Until(() => Text("QuestText")?.Contains("Completed!") == true);
            var quest = PlayerGameData.CurrentQuest;
            var data = Resolve<PlayerDataManager>();
            Assert.True(data.QuestCompleted(quest.id));
            Assert.Equal(quest.skillPoints, data.SkillPoints);
            // A second manager built on the same bus must report the same quest and points, which
            // the test takes as proof that completion was saved and not only held in memory.
            var saved = new PlayerDataManager(Resolve<SignalBus>());
            Assert.True(saved.QuestCompleted(quest.id));
            Assert.Equal(quest.skillPoints, saved.SkillPoints);
            Until(() => Active("WatchVideo"));
            Assert.Equal("", Run("click WatchVideo"));
            // Watching the video must add exactly 5 points on top of the quest's reward.
            Until(() => data.SkillPoints == quest.skillPoints + 5);

            Run("click Continue");
            Until(() => Find("MenuUI") != null);
        }

        [Fact]
        public void GlobalWarmingLoadsItsAreasAndShowsItsQuest()
        {
            Play(GameScenario.GlobalWarming, "Quests/GlobalWarming/Page1/StormSurge");
            Assert.Contains(Resolve<MapManager>().Areas.Values, a => a.Cities.Count > 0);
            Assert.Equal("Current Quest - " + PlayerGameData.CurrentQuest.questName, Text("QuestName"));
            // In this scenario the storm's cap is expected to be 12.
            Assert.Equal(12, Storm.maxStrength);
        }

        [Fact]
        public void HistoricalQuestSpawnsAtItsNamedPoint()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/HurricaneAndrew");
            // The named scene object carries the SpawnPointHistorical, and the storm must start
            // within 0.5 units of it.
            var spawn = Find("HurricaneAndrew").GetComponent<SpawnPointHistorical>();
            Assert.True(Vector2.Distance(spawn.Position, Storm.position) < 0.5f);
        }

        [Fact]
        public void FreeplayTimerCountsDown()
        {
            Play(GameScenario.RealisticFreeplay, null);
            // The first five frames let the timer text appear. Thirty more frames must then change
            // it, and it must still read as minutes:seconds.tenths.
            Frames(5);
            var first = Text("QuestName");
            Frames(30);
            Assert.Matches(new Regex(@"^\d+:\d+\.\d+$"), Text("QuestName"));
            Assert.NotEqual(first, Text("QuestName"));
        }

        [Fact]
        public void HoldingTurnLeftTurnsAndDrainsReleasingRecovers()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/FirstLandfall");
            var turning = Resolve<TurningManager>();
            var heading = turning.TurningDirection;
            Run("press TurnLeft");
            Frames(30);
            // Turning left raises TurningDirection, and the turn budget must drop below 100 while
            // the button's fill shows it as less than full.
            Assert.True(turning.TurningDirection > heading);
            var drained = turning.TurnAmountRemaining;
            Assert.True(drained < 100);
            Assert.True(Find("TurnLeft").GetComponent<Image>().fillAmount < 1);
            Run("release TurnLeft");
            var turned = turning.TurningDirection;
            Frames(30);
            // After release the heading must stay exactly where it stopped, while the budget
            // refills.
            Assert.Equal(turned, turning.TurningDirection);
            Assert.True(turning.TurnAmountRemaining > drained);
        }

        // A weak storm put over land loses strength (scripts: below 0.01 it stops ticking, so it must fall there itself).
        private static void Starve()
        {
            // Any city works as land, so the first city of the first area is used. The storm is
            // placed once and not held.
            Storm.position = Resolve<MapManager>().Areas.Values.SelectMany(a => a.Cities.Values).First().Position;
            Storm.strength = 0.02f;
        }

        [Fact]
        public void DyingStormFailsQuestRetryResetsContinueGoesToMenu()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Starve();
            Until(() => Text("QuestText")?.Contains("Hurricane has died.") == true);
            // The two spaces between the sentences are part of the expected text.
            Assert.Equal("Quest Tropical Storm Failed.  Hurricane has died.", Text("QuestText"));
            var clouds = Object.FindObjectsOfType<Cloud>();
            Assert.NotEmpty(clouds);
            Run("click Retry");
            Assert.Null(Find("FailedQuest"));
            // The clouds found before Retry must all be inactive afterwards rather than left on
            // the map.
            Assert.All(clouds, c => Assert.False(c.gameObject.activeSelf));
            // Retry must restore a living storm: strength back above 0.2, and movement again
            // within 10 frames.
            Assert.True(Storm.strength > 0.2f);
            Assert.True(Moved(10) > 0);
            // Starving it a second time must fail the quest again, which shows that Retry
            // restarted the round instead of leaving it failed.
            Starve();
            Until(() => Text("QuestText")?.Contains("Hurricane has died.") == true);
            Run("click Continue");
            Until(() => Find("MenuUI") != null);
        }

        [Fact]
        public void PauseStopsAndResumesFastForwardHiddenWithoutPremium()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            // Without a premium purchase the fast-forward button is hidden.
            Assert.False(Active("FastForwardButton"));
            Run("click PlayPauseButton");
            // While paused, the distance over 10 frames must be exactly 0, not just small.
            Assert.Equal(0, Moved(10));
            Run("click PlayPauseButton");
            Assert.True(Moved(10) > 0);
        }

        [Fact]
        public void PremiumFastForwardDoublesTheStep()
        {
            Open("menu");
            // Premium is saved through the menu scene's manager before the game scene loads, so
            // the game finds it already owned when it starts.
            Resolve<PlayerDataManager>().SaveNonConsumableItem(new IAPPurchasedItem { Item = IAPItem.Premium });
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.True(Active("FastForwardButton"));
            var normal = Moved(30);
            Run("click FastForwardButton");
            var fast = Moved(30);
            // This is a ratio of distances over equal frame counts; e.g. 0.3 units and then 0.6
            // give 2. The 1.8 to 2.2 range allows for changes in heading and speed between the two
            // samples.
            Assert.InRange(fast / normal, 1.8f, 2.2f);
        }

        [Fact]
        public void SettingsSlidersKeepVolumesAndSaveExitGoesToMenu()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Run("click Settings");
            Assert.True(Active("SettingsUI"));
            Assert.Equal("", Run("slide MusicVolume 0.25"));
            Assert.Equal("", Run("slide SoundVolume 0.5"));
            // The sliders must write musicVolume and soundVolume to PlayerPrefs at once, before
            // SaveExit is clicked.
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicVolume"));
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("soundVolume"));
            Run("click SaveExit");
            Until(() => Find("MenuUI") != null);
        }

        [Fact]
        public void SpeedPanelNeedsVelocitySkillAndStaysWithinItsLevel()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.False(Active("SpeedUI"));

            // Buy leaves for the menu, so the game scene is played again below to pick up the
            // bought skills.
            Buy("Capacity1", "Capacity3");
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.True(Active("SpeedUI"));
            var level = Resolve<SkillsManager>().SkillsAggregate.HurricaneVelocity;
            Assert.True(level > 0);
            // Level + 2 clicks is more than the panel can take. E.g. at level 2, four Fast clicks
            // must still show 2, and four Slow clicks must then show 0.
            for (var i = 0; i <= level + 1; i++) Run("click Fast");
            Assert.Equal($"{level}", Text("SpeedUI/Panel/Speed"));
            for (var i = 0; i <= level + 1; i++) Run("click Slow");
            Assert.Equal("0", Text("SpeedUI/Panel/Speed"));
        }
    
        [Fact]
        public void StrongerStormRaisesHudAndDamagesTheCityItCovers()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.Equal("Tropical Depression", Text("Category"));
            var city = Resolve<MapManager>().Areas.Values.SelectMany(a => a.Cities.Values).First();
            Storm.position = city.Position;
            // The position and strength are set once and not held. The wait needs the category
            // text to change and the wind figure, the first word of Strength, to pass 74.
            Storm.strength = 5;
            Until(() => Text("Category") != "Tropical Depression" && int.Parse(Text("Strength").Split(' ')[0]) > 74);
            Until(() => city.StructuralDamage > 0 || city.FloodDamage > 0);
            // The pause comes first so that the storm's own updates do not change the gust speed
            // set next before the one frame the HUD needs.
            Run("click PlayPauseButton");
            Storm.gustSpeed = Storm.maxWindSpeed * Storm.gustStrength; // the strongest gust fills the gust share of the bar
            Frames(1);
            // The gust bar's width must equal the HUD width times gustStrength, to 3 decimal
            // places; e.g. a width of 400 and a gustStrength of 0.25 give 100.
            Assert.Equal(Find("HurricaneHUDUI").GetComponent<RectTransform>().rect.width * Storm.gustStrength, Find("GustSpeed").GetComponent<RectTransform>().sizeDelta.x, 3);
        }

        [Fact]
        public void CameraPansOnDragAndZoomsWithin1To15()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            var cam = Camera.main;
            Run("click PlayPauseButton");
            // The 300 frames let the camera settle on the paused storm before the drag is
            // measured.
            Frames(300); // the camera follows the (paused) storm; panning is small against that pull (scripts' speeds)
            var x = cam.transform.position.x;
            Run("drag 2000 0");
            // A 2000-pixel drag to the right must move the camera left by more than 0.01.
            Assert.True(cam.transform.position.x < x - 0.01f);
            Run("scroll 100");
            // The zoom clamps at both ends: a large scroll in must stop at size 1, and a large
            // scroll out at 15.
            Assert.Equal(1, cam.orthographicSize);
            Run("scroll -100");
            Assert.Equal(15, cam.orthographicSize);
        }

        [Fact]
        public void WarmWaterAndCloudsFeedAsSkillsAllowOpenSeaAndLandWeakenDrainedCloudCountsForGoal()
        {
            var sea = new Vector3(-28, 6); // eastern warm water zone, far from clouds and land
            // Change places the storm at strength 1 and lets 3 frames settle. It then returns how
            // much the strength changed over the next 30 frames, with 0 meaning no net gain or
            // loss.
            float Change(Vector3 at) { Storm.position = at; Storm.strength = 1; Frames(3); var s = Storm.strength; Frames(30); return Storm.strength - s; }
            // Picks the cloud closest to the warm-water point, so that the storm placed on it
            // comes from the same part of the map.
            Cloud Near() => Object.FindObjectsOfType<Cloud>().OrderBy(c => Vector2.Distance(c.transform.position, sea)).First();
            Play(GameScenario.GlobalWarming, "Quests/GlobalWarming/Page1/StormSurge");
            Assert.Equal(0, Change(sea)); // without Warm Water / Water Vapor neither feeds
            Assert.Equal(0, Change(Near().transform.position));
            // Both the open sea far north and the land at Havana must make the storm lose strength
            // even without skills.
            Assert.True(Change(new Vector3(-40, 25)) < 0);
            Assert.True(Change(City("Havana").Position) < 0);

            Buy("Capacity1", "Capacity2");
            Play(GameScenario.GlobalWarming, "Quests/GlobalWarming/Page1/StormSurge");
            var fed = Change(sea);
            Assert.True(fed > 0);
            var quest = Object.FindObjectOfType<CurrentQuest>();
            var cloud = Near();
            // The storm is kept at sea, clear of the cloud, until the cloud's temperature passes
            // 2.
            Hold(sea, 1, () => cloud.Temperature > 2);
            var (before, frames) = (Storm.strength, 0);
            // Frames are counted until the quest first records drained water vapour. The storm is
            // pinned on the cloud, but its strength is left free.
            Until(() => { frames++; Storm.position = cloud.transform.position; return quest.WaterVaporDrained > 0; });
            // The gain on the cloud must beat what warm water alone gives in the same frames. Fed
            // is measured per 30 frames, so e.g. a fed of 0.3 over 10 frames sets the bar at 0.1.
            Assert.True(Storm.strength - before > fed * frames / 30);
            Until(() => PlayerGameData.CurrentQuest.goals.Single(g => g.type == GoalType.CollectWaterVapor).completed);
        }

        [Fact]
        public void UpgradesInAGameOpensTheTreeWhereABoughtSkillTakesEffectAtOnce()
        {
            var sea = new Vector3(-28, 6);
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/FirstLandfall");
            // One point is granted directly, and the count dropping from 1 to 0 shows that Warm
            // Water costs exactly that point.
            Resolve<SignalBus>().Fire(new SkillPointIncreaseSignal(1));
            Assert.Equal("", Run("click Upgrades"));
            Assert.Equal("1 Hurricane Points Available", Text("SkillPoints"));
            foreach (var c in new[] { "click Capacity", "click Warm Water", "click Buy" }) Assert.Equal("", Run(c));
            Assert.Equal("0 Hurricane Points Available", Text("SkillPoints"));
            Assert.True(Active("Purchased"));

            Assert.Equal("", Run("click Close"));
            Assert.False(Active("SkillTreeUI"));
            var strength = Storm.strength;
            // Until checks the condition before running any frame, so a condition that is already
            // true makes Hold place the storm once and return. The 30 frames after that run
            // unheld.
            Hold(sea, strength, () => true);
            Frames(30);
            // The skill bought during the round must feed the storm at sea without the scene being
            // reloaded.
            Assert.True(Storm.strength > strength);
        }

        [Fact]
        public void PathFollowsHeadingCitiesInItAreWarnedPrepareAndEvacuate()
        {
            Play(GameScenario.RealisticFreeplay, null);
            var path = Resolve<HurricanePathWorker>();
            // Ahead runs from the first to the fifteenth point of the predicted path, giving the
            // path's overall direction.
            Vector2 Ahead() => path.PathLine[14] - path.PathLine[0];
            Until(() => path.PathLine.Count == 15);
            // A dot product above 0.99 between unit vectors keeps the path within about 8 degrees
            // of the storm's heading.
            Assert.True(Vector2.Dot(Ahead().normalized, Storm.velocity.normalized) > 0.99f);
            Run("press TurnLeft");
            // A positive z in the cross product means Ahead lies counterclockwise of the velocity,
            // so the predicted path must curve left while TurnLeft is held.
            Until(() => Vector3.Cross(Storm.velocity, Ahead()).z > 0.05f);
            Run("release TurnLeft");

            var city = City("Port-au-Prince");
            var stats = Resolve<GameStatManager>();
            // The start lies 3 units behind the city along the heading, which puts the city in the
            // path ahead of the held storm.
            var start = city.Position - (Vector3)(Storm.velocity.normalized * 3);
            Hold(start, 3.5f, () => Active("CityIconUI/Port-au-Prince") && Active("AreaIconUI/Haiti"));
            // The warned city's position must lie inside the polygon the path worker builds.
            Assert.True(Utility.IsPointInPolygon(city.Position, path.PathVerticies));
            Hold(start, 3.5f, () => stats.Prepared > 0 && stats.Evacuated > 0);
            Until(() => Find("AreaIconUI/Haiti/Prepared").GetComponent<Image>().fillAmount > 0);
        }

        [Fact]
        public void DamagedAreaBubblesAndLogsEvery3sHudTotalsGrow()
        {
            Play(GameScenario.RealisticFreeplay, null);
            var city = City("Havana");
            // Hud reads the second word of each text, with thousands separators allowed; e.g.
            // "Damage 1,234" gives 1234.
            long[] Hud() => new[] { "Damage", "Flood", "Deaths" }.Select(n => long.Parse(Text(n).Split(' ')[1], NumberStyles.AllowThousands)).ToArray();
            var times = new List<System.DateTime>(); // ThreadIntervalTimer uses wall-clock time
            // Wall-clock times are recorded for each damage report on the area named La Habana,
            // which holds the city Havana.
            Resolve<SignalBus>().Subscribe<AreaDamageSignal>(s => { if (s.AreaDamage.Name == "La Habana") times.Add(System.DateTime.UtcNow); });
            // The long 3600-second limit leaves room for the first report however slowly frames
            // run against the wall clock.
            Hold(city.Position, 6, () => times.Count == 1, 3600);
            Assert.StartsWith("<color=orange>+", Text("ScoreBubbles/ScoreBubble"));
            Assert.Contains(Enumerable.Range(0, 7), i => Text("LogLine" + i).StartsWith("La Habana<color=orange>+"));
            var hud = Hud();
            Hold(city.Position, 6, () => times.Count == 2, 3600);
            // A 3-second report interval is accepted between 2.9 and 6 wall-clock seconds.
            Assert.InRange((times[1] - times[0]).TotalSeconds, 2.9, 6);
            var now = Hud(); // deaths stop growing once the city has evacuated
            // Damage and flood must rise strictly between the readings, while deaths only need to
            // be above 0.
            Assert.True(now[0] > hud[0] && now[1] > hud[1] && now[2] > 0);
        }

        [Fact]
        public void ACategory3StormOverACityForFiveSecondsKills()
        {
            Play(GameScenario.RealisticFreeplay, null);
            var city = City("Havana");
            // Strength 4.5 is held until the scripts put the storm at category 3.
            Hold(city.Position, 4.5f, () => Storm.category == 3);
            // At 30 ticks a second, 150 ticks make the five seconds named by the test.
            for (var i = 0; i < 150; i++) city.Tick(); // the area worker's ticks, 30 a second
            Assert.True(city.PopulationKilled >= 1);
        }

        // A category 5 storm held over Havana until people die there.
        private static PlayerCity Ravage() { var city = City("Havana"); Hold(city.Position, 6, () => city.PopulationKilled > 1); return city; }

        [Fact]
        public void FreeplayEndsAfterTenMinutesWithSummaryReportNeedsSignIn()
        {
            Play(GameScenario.RealisticFreeplay, null);
            Ravage();
            var quest = Object.FindObjectOfType<CurrentQuest>();
            // At 30 ticks a second, 18000 ticks make ten minutes. The loop stops as soon as the
            // summary shows.
            for (var i = 0; i < 18000 && !Active("SummaryUI"); i++) quest.Tick(); // as the game does, 30 a second
            Assert.Equal("0:0.0", Text("QuestName"));
            // Once the round has ended the storm must not move.
            Assert.Equal(0, Moved(10));
            // The score must start with a digit from 1 to 9, so it is not 0.
            Assert.Matches(@"^[1-9][\d,]*$", Text("Panel/Score"));
            Assert.Equal("Not Signed In", Text("ReportScore/Text"));
            // The host reports a disabled button as a message instead of clicking it.
            Assert.Equal("ReportScore is not interactable\n", Run("click ReportScore"));
            Resolve<SignalBus>().Fire(new SocialNewScoreSignal(PlayerGameData.GameScenario, 1)); // as the button would
            // Firing the score signal directly must make the social manager log that no one is
            // signed in.
            Assert.Contains("\"Not logged into social platform.  Unable to post score.\"", Program.Show());
        }

        [Fact]
        public void SummaryTotalsTheAreasNamesWorstCitiesCloseHidesIt()
        {
            Play(GameScenario.GlobalWarming, "Quests/GlobalWarming/Page1/StormSurge");
            var city = Ravage();
            // Starving the storm after the ravage ends the quest with the damage already done.
            Starve();
            Until(() => Active("FailedQuest"));
            var idle = typeof(BaseWorker).GetField("ThreadTaskComplete", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reflection reads BaseWorker's private ThreadTaskComplete, so the totals are compared
            // only after the area worker's last pass has finished, within 600 seconds.
            Until(() => (bool)idle.GetValue(Resolve<AreaWorker>()), 600); // paused; the last worker pass ends
            Run("click Summary");
            Assert.True(Active("SummaryUI"));
            var map = Resolve<MapManager>().Areas.Values;
            var d = map.Select(a => a.AreaDamageTotal).ToList();
            var total = d.Sum(a => a.FloodDamage + a.StructureDamage);
            // Exposed population sums the cities that took any structural or flood damage.
            var exposed = map.SelectMany(a => a.Cities.Values).Where(c => c.StructuralDamage > 0 || c.TotalFloodDamage > 0).Sum(c => c.Population);
            var expected = new[] { total, d.Sum(a => a.StructureDamage), d.Sum(a => a.FloodDamage), d.Sum(a => a.StructureKilled), d.Sum(a => a.FloodKilled), exposed };
            // Each of the six values is shown in n0 format followed by a space, in this order:
            // total, structural, flood, structural deaths, flood deaths, exposed.
            Assert.Equal(expected.Select(v => $"{v:n0} "), Enumerable.Range(0, 6).Select(i => Text("Value" + i)));
            // Score = total damage × 0.01 + flood deaths + structural deaths; e.g. a total of
            // 1,000,000 with 4 and 3 deaths gives 10,007.
            Assert.Equal($"{total * 0.01f + expected[4] + expected[3]:n0}", Text("Panel/Score"));
            Assert.Equal($"Most damaged city Havana, Cuba with {(long)(city.TotalFloodDamage + city.StructuralDamage):n0} damage\n" +
                $"Most deaths in city Havana, Cuba with {(long)city.PopulationKilled:n0} deaths", Text("SummaryText"));
            Run("click Close");
            Assert.False(Active("SummaryUI"));
        }

        [Fact]
        public void WithoutPremiumBannerShowsEveryThirdGameOverPlaysSkippableVideo()
        {
            // The banner is hidden first, so showing it again must come from the game scene.
            Advertisement.Banner.Hide(true);
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.True(Advertisement.Banner.isShowing && Advertisement.Banner.loadedPlacement == "bannerPlacement");
            var video = Resolve<SkipableVideoManager>();
            for (var game = 1; game <= 6; game++)
            {
                Assert.True(video.IsVideoReady);
                Starve();
                Until(() => Find("FailedQuest") != null);
                // After games 1, 2, 4 and 5 a video is still ready; games 3 and 6 use it up.
                Assert.Equal(game % 3 != 0, video.IsVideoReady); // shown (the stand-in ends it Finished) every third game
                if (game < 6) Run("click Retry");
            }
            // Game sets the count to 0 before each test, so six failed rounds must give exactly 6.
            Assert.Equal(6, PlayerGameData.NumberOfGamesPlayed);
        }

        [Fact]
        public void TurnSoundPlaysWhileTurnLeftIsHeldVolumesFollowSliders()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            var sound = Find("SoundManager").GetComponent<SoundManager>();
            var source = sound.GetComponent<AudioSource>();
            Run("press TurnLeft");
            // Holding TurnLeft must start the turn clip at once, with no frame run in between, and
            // releasing it must stop the clip.
            Assert.True(source.isPlaying && source.clip == sound.TurnSound);
            Run("release TurnLeft");
            Assert.False(source.isPlaying);
            Run("click Settings");
            Run("slide MusicVolume 0.25");
            Run("slide SoundVolume 0.5");
            // The music source must take the music slider's value as it is.
            Assert.Equal(0.25f, sound.MainMusicTrack.volume);
            // Wind volume = (1 − camera size / 15) × the sound slider's value, to 4 places; e.g. a
            // size of 6 gives 0.6 × 0.5 = 0.3.
            Assert.Equal((1 - Camera.main.orthographicSize / 15) * 0.5f, sound.HurricaneWind.volume, 4);
        }
    }
}
