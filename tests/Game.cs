using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.Social;
using HurricaneOutbreak.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace HurricaneOutbreak.Tests
{
    // Each test starts from an empty engine with its own data folder and a fixed seed, and drives the host's frame loop.
    public abstract class Game : IDisposable
    {
        /// <summary>
        /// A new folder per test instance, so saves from one test never reach another.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "ho-tests-" + Guid.NewGuid().ToString("N"));

        protected Game()
        {
            EngineLoop.Reset();
            Application.persistentDataPath = DataPath;
            UnityEngine.Random.InitState(7);
            PlayerGameData.GameScenario = GameScenario.Freeplay;
            PlayerGameData.CurrentQuest = null;
            PlayerGameData.NumberOfGamesPlayed = 0;
            // This static field outlives a test, so it is reset for each new menu.
            typeof(SocialManager).GetField("_triedToLogin", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Scenes.Register();
        }

        public void Dispose() => EngineLoop.Reset();

        protected static DiContainer Container => UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        protected static T Resolve<T>() => Container.Resolve<T>();
        protected static string Run(string command) => Program.Run(command);
        protected static void Frames(int n) => Program.Frames(n);

        protected static void Open(string scene)
        {
            EngineLoop.LoadScene(scene);
            Frames(2);
        }

        // Skills bought as the player does: skill tree opened from the menu, points granted, each purchased.
        protected static void Buy(params string[] names)
        {
            PlayerGameData.CurrentQuest = null;
            Open("menu");
            // An empty reply means the click went through; any other text fails here.
            foreach (var c in new[] { "click Play", "click Realistic", "click Upgrades", "click Capacity" }) Assert.Equal("", Run(c));
            var bus = Resolve<SignalBus>();
            foreach (var name in names)
            {
                var skill = Resources.Load<BaseSkill>("Skills/Capacity/" + name);
                // Exactly the skill's cost is granted, so each purchase leaves zero points.
                bus.Fire(new SkillPointIncreaseSignal(skill.cost));
                bus.Fire(new PurchaseSkillSignal(skill));
            }
        }

        // Runs frames until the condition holds (worker threads run for real), failing after the given game seconds.
        protected static void Until(Func<bool> condition, float seconds = 60f)
        {
            // With a frame time of 1/30 s, the default 60 s gives 1800 frames.
            for (var i = 0; i < seconds / Program.FrameTime; i++)
            {
                if (condition()) return;
                Frames(1);
            }
            // Checked once more after the last frame, which the loop never tests.
            if (!condition()) throw new TimeoutException("condition not met");
        }
    }
}
