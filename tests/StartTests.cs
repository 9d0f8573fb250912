/*
 * Smoke tests for starting a game from the menu and for the click command reaching only what is
 * visible on screen. The first test follows a player from the menu into the first quest and checks
 * that the storm leaves its spawn and that the status line is in the expected format.
 */
using Assets.Scripts.Hurricane;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Spawns;
using Assets.Scripts.UI.GameQuest;
using Xunit;

namespace HurricaneOutbreak.Tests
{
    public class StartTests : Game
    {
        [Fact]
        public void MenuStartsFirstQuestAndTheStormMovesFromItsSpawn()
        {
            Open("menu");
            var show = Run("show");
            Assert.True(show.Contains("[button \"Play\"]"), show);
            Run("click OK");
            Run("click Play");
            Run("click Realistic");
            // These clicks run with no frames between them, yet after two frames the main scene is
            // active with First Landfall as the current quest.
            Run("click First Landfall");
            Frames(2);

            Assert.Equal("main", UnityEngine.EngineLoop.ActiveScene);
            Assert.Equal("First Landfall", PlayerGameData.CurrentQuest.questName);
            // The spawn position is read before the storm moves; after 60 frames the storm must be
            // more than 0.1 away from it.
            var spawn = Resolve<SpawnManager>().RandomSpawn.Position;
            Frames(60);
            var storm = Resolve<HurricaneManager>();
            Assert.True(UnityEngine.Vector2.Distance(storm.position, spawn) > 0.1f);
            var screen = Run("show");
            Assert.Contains("Current Quest - First Landfall", screen);
            // Expects map coordinates with four decimals, a heading in whole degrees and compass
            // letters, followed by the area the storm is over.
            Assert.Matches(@"Hurricane map \(-?\d\.\d{4}, -?\d\.\d{4}\) heading \d+° [NESW]+ over ", screen);
        }

        [Fact]
        public void ClickReachesOnlyWhatIsOnTheScreen()
        {
            Open("menu");
            Run("click OK");
            // First Landfall exists only on a later page, so clicking it from the front page gives
            // an error and the scene stays "menu".
            Assert.StartsWith("error", Run("click First Landfall"));
            Assert.Equal("menu", UnityEngine.EngineLoop.ActiveScene);

            Run("click Shop");
            Assert.Contains("BuyPremium", Run("show"));
            Assert.Equal("", Run("click Back"));
            Assert.DoesNotContain("BuyPremium", Run("show"));
            Assert.Contains("[button \"Play\"]", Run("show"));
        }
    }
}
