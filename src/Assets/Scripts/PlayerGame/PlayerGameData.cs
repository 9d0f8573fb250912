/*
 * Holds the current scenario, quest and games-played count as static state shared across the game,
 * and classifies the current scenario. Each check tests membership in a fixed list:
 * GlobalWarmingFreeplay counts as both freeplay and global warming, RealisticFreeplay only as
 * freeplay, and GlobalWarming only as global warming.
 */
using System.Collections.Generic;
using Assets.Scripts.Scriptable.Quests;

namespace Assets.Scripts.PlayerGame
{
    public static class PlayerGameData
    {
        public static GameScenario GameScenario;
        public static Quest CurrentQuest;
        public static int NumberOfGamesPlayed;

        private static readonly List<GameScenario> _freeplayScenarios = new List<GameScenario>() { GameScenario.GlobalWarmingFreeplay, GameScenario.RealisticFreeplay };
        private static readonly List<GameScenario> _globalwarmingScenarios = new List<GameScenario>() { GameScenario.GlobalWarmingFreeplay, GameScenario.GlobalWarming };

        public static bool CurrentGameScenarioIsFreeplay()
        {
            return _freeplayScenarios.Contains(GameScenario);
        }

        public static bool CurrentGameScenarioIsGlobalWarming()
        {
            return _globalwarmingScenarios.Contains(GameScenario);
        }
    }
}
