/*
 * Keeps the leaderboard button in step with sign-in state. It refreshes at injection and again on
 * each SocialLoggedInSignal. When signed in, the button is enabled and labelled "High Scores";
 * otherwise it is disabled with an explanatory label. Clicking fires SocialShowLeaderboardSignal.
 */
using Assets.Scripts.Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Leaderboards
{
    public class LeaderboardButton : MonoBehaviour
    {
        private DiContainer _container;

        [Inject]
        public void Init(SignalBus signalBus, DiContainer container)
        {
            _container = container;
            UpdateHighScoresButton();

            signalBus.Subscribe<SocialLoggedInSignal>(() => { UpdateHighScoresButton(); });
            GetComponent<Button>().onClick.AddListener(signalBus.Fire<SocialShowLeaderboardSignal>);
        }

        private void UpdateHighScoresButton()
        {
            // SocialManager is resolved from the container on every refresh instead of being
            // injected once.
            var social = _container.Resolve<SocialManager>();
            GetComponent<Button>().interactable = social.IsLoggedIn;

            GetComponentInChildren<Text>().text = social.IsLoggedIn
                ? "High Scores"
                : "High Scores (not signed into google play)";
        }
    }
}
