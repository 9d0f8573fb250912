/*
 * Empty signal; SocialManager shows the leaderboard on it when logged in, and also fires it after
 * a score post succeeds.
 */
namespace Assets.Scripts.Social
{
    public class SocialShowLeaderboardSignal
    {
    }
}
