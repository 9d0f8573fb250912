// Stand-in for Google Play Games: Activate installs a sign-in platform that never signs in (see UnityEngine.Social).
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        protected override string PlatformName => "Google Play Games";

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }
    }
}
