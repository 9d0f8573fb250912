/*
 * Signal pairing a game scenario with a long score; SocialManager picks the leaderboard key from
 * the scenario.
 */
using Assets.Scripts.PlayerGame;

using UnityEngine.SceneManagement;

namespace Assets.Scripts.Social
{
    public class SocialNewScoreSignal
    {
        public GameScenario Scenario { get; }
        public long Score { get; }

        public SocialNewScoreSignal(GameScenario scenario, long score)
        {
            this.Scenario = scenario;
            this.Score = score;
        }
    }
}
