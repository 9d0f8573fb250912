using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Hurricane;
using Assets.Scripts.IAP;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.Spawns;
using Assets.Scripts;
using HurricaneOutbreak.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace HurricaneOutbreak.Tests
{
    // The game scene's jobs, each started as the menu starts a round.
    public class GameTests : Game
    {
        private static GameObject Find(string name) => Program.Find(name);
        private static string Text(string name) => Find(name)?.GetComponent<Text>()?.text;
        private static bool Active(string name) => Find(name) is GameObject g && g.activeInHierarchy;
        private static HurricaneManager Storm => Resolve<HurricaneManager>();

        // As the menu's PlayScenarioQuestSignal does: scenario and quest set, then the game scene loads.
        private static void Play(GameScenario scenario, string quest)
        {
            PlayerGameData.GameScenario = scenario;
            PlayerGameData.CurrentQuest = quest == null ? null : Resources.Load<Quest>(quest);
            Open("main");
            Until(() => Resolve<MapManager>().Areas.Count > 0);
        }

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
            foreach (var c in new[] { "click OK", "click Play", "click Realistic", "click First Landfall" }) Assert.Equal("", Run(c));
            Until(() => Find("GameUI") != null);
            Until(() => Resolve<MapManager>().Areas.Count > 0);
            var areas = Resolve<MapManager>().Areas.Values;
            Assert.Contains(areas, a => a.Cities.Count > 0);
            var spawns = Object.FindObjectsOfType<SpawnPoint>().Where(s => !(s is SpawnPointHistorical));
            Assert.Contains(spawns, s => Vector2.Distance(s.Position, Storm.position) < 0.5f);
            Assert.Equal("Current Quest - First Landfall", Text("QuestName"));
            Until(() => Program.Show().Contains("0/1 Countries Landfall"));

            Until(() => Text("QuestText")?.Contains("Completed!") == true);
            var quest = PlayerGameData.CurrentQuest;
            var data = Resolve<PlayerDataManager>();
            Assert.True(data.QuestCompleted(quest.id));
            Assert.Equal(quest.skillPoints, data.SkillPoints);
            var saved = new PlayerDataManager(Resolve<SignalBus>());
            Assert.True(saved.QuestCompleted(quest.id));
            Assert.Equal(quest.skillPoints, saved.SkillPoints);
            Until(() => Active("WatchVideo"));
            Assert.Equal("", Run("click WatchVideo"));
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
            Assert.Equal(12, Storm.maxStrength);
        }

        [Fact]
        public void HistoricalQuestSpawnsAtItsNamedPoint()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/HurricaneAndrew");
            var spawn = Find("HurricaneAndrew").GetComponent<SpawnPointHistorical>();
            Assert.True(Vector2.Distance(spawn.Position, Storm.position) < 0.5f);
        }

        [Fact]
        public void FreeplayTimerCountsDown()
        {
            Play(GameScenario.RealisticFreeplay, null);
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
            Assert.True(turning.TurningDirection > heading);
            var drained = turning.TurnAmountRemaining;
            Assert.True(drained < 100);
            Assert.True(Find("TurnLeft").GetComponent<Image>().fillAmount < 1);
            Run("release TurnLeft");
            var turned = turning.TurningDirection;
            Frames(30);
            Assert.Equal(turned, turning.TurningDirection);
            Assert.True(turning.TurnAmountRemaining > drained);
        }

        // A weak storm put over land loses strength (scripts: below 0.01 it stops ticking, so it must fall there itself).
        private static void Starve()
        {
            Storm.position = Resolve<MapManager>().Areas.Values.SelectMany(a => a.Cities.Values).First().Position;
            Storm.strength = 0.02f;
        }

        [Fact]
        public void DyingStormFailsQuestRetryResetsContinueGoesToMenu()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Starve();
            Until(() => Text("QuestText")?.Contains("Hurricane has died.") == true);
            Assert.Equal("Quest Tropical Storm Failed.  Hurricane has died.", Text("QuestText"));
            Run("click Retry");
            Assert.Null(Find("FailedQuest"));
            Assert.True(Storm.strength > 0.2f);
            Assert.True(Moved(10) > 0);
            Starve();
            Until(() => Text("QuestText")?.Contains("Hurricane has died.") == true);
            Run("click Continue");
            Until(() => Find("MenuUI") != null);
        }

        [Fact]
        public void PauseStopsAndResumesFastForwardHiddenWithoutPremium()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.False(Active("FastForwardButton"));
            Run("click PlayPauseButton");
            Assert.Equal(0, Moved(10));
            Run("click PlayPauseButton");
            Assert.True(Moved(10) > 0);
        }

        [Fact]
        public void PremiumFastForwardDoublesTheStep()
        {
            Open("menu");
            Resolve<PlayerDataManager>().SaveNonConsumableItem(new IAPPurchasedItem { Item = IAPItem.Premium });
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.True(Active("FastForwardButton"));
            var normal = Moved(30);
            Run("click FastForwardButton");
            var fast = Moved(30);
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

            PlayerGameData.CurrentQuest = null;
            Open("menu");
            foreach (var c in new[] { "click Play", "click Realistic", "click Upgrades", "click Capacity" }) Assert.Equal("", Run(c));
            var bus = Resolve<SignalBus>();
            foreach (var name in new[] { "Capacity1", "Capacity3" })
            {
                var skill = Resources.Load<BaseSkill>("Skills/Capacity/" + name);
                bus.Fire(new SkillPointIncreaseSignal(skill.cost));
                bus.Fire(new PurchaseSkillSignal(skill));
            }
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            Assert.True(Active("SpeedUI"));
            var level = Resolve<SkillsManager>().SkillsAggregate.HurricaneVelocity;
            Assert.True(level > 0);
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
            Storm.strength = 5;
            Until(() => Text("Category") != "Tropical Depression" && int.Parse(Text("Strength").Split(' ')[0]) > 74);
            Until(() => city.StructuralDamage > 0 || city.FloodDamage > 0);
        }

        [Fact]
        public void CameraPansOnDragAndZoomsWithin1To15()
        {
            Play(GameScenario.Realistic, "Quests/Realistic/Cat1/TropicalStorm");
            var cam = Camera.main;
            Run("click PlayPauseButton");
            Frames(300); // the camera follows the (paused) storm; panning is small against that pull (scripts' speeds)
            var x = cam.transform.position.x;
            Run("drag 2000 0");
            Assert.True(cam.transform.position.x < x - 0.01f);
            Run("scroll 100");
            Assert.Equal(1, cam.orthographicSize);
            Run("scroll -100");
            Assert.Equal(15, cam.orthographicSize);
        }
    }
}
