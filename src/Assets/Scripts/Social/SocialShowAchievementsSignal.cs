/*
 * Empty signal; SocialManager opens the achievements UI on it only when logged in.
 */
namespace Assets.Scripts.Social
{
    public class SocialShowAchievementsSignal
    {
    }
}
