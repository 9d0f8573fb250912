/*
 * Bridges signal-bus requests to the Unity Social API backed by Google Play Games. On construction
 * it subscribes handlers for showing the leaderboard, showing achievements and posting a score,
 * then attempts login. Each handler checks authentication first. Score posting reports errors
 * through notification dialogs and, on success, fires the show-leaderboard signal so the board
 * opens. Login is attempted once per process through a static flag, and SocialLoggedInSignal fires
 * when it succeeds.
 */
using System;

using Assets.Scripts.PlayerGame;
using Assets.Scripts.UI.Notification;

using UnityEngine;

using Zenject;

namespace Assets.Scripts.Social
{
    public class SocialManager
    {
        private readonly SignalBus _signalBus;
        private readonly NotificationDialog.Factory _notifyFactory;

        /// <summary>
        /// The flag is static, so later SocialManager instances skip login. It is set only after
        /// Activate returns, so an exception there leaves it false and a later instance retries.
        /// </summary>
        private static bool _triedToLogin;

        public bool IsLoggedIn => UnityEngine.Social.Active.localUser.authenticated;

        public SocialManager(SignalBus signalBus, NotificationDialog.Factory notifyFactory)
        {
            this._signalBus = signalBus;
            this._notifyFactory = notifyFactory;

            this._signalBus.Subscribe<SocialShowLeaderboardSignal>(() =>
            {
                if (this.IsLoggedIn)
                {
                    UnityEngine.Social.ShowLeaderboardUI();
                }
            });

            this._signalBus.Subscribe<SocialShowAchievementsSignal>(() =>
            {
                if (this.IsLoggedIn)
                {
                    UnityEngine.Social.ShowAchievementsUI();
                }
            });

            this._signalBus.Subscribe<SocialNewScoreSignal>((signal) =>
            {
                if (!this.IsLoggedIn)
                {
                    notifyFactory.Create("Error", "Not logged into social platform.  Unable to post score.");
                    return;
                }

                // Scenarios without a case keep this initial key and still reach ReportScore.
                var key = "";
                switch (signal.Scenario)
                {
                    case GameScenario.RealisticFreeplay:

                        key = "LEADERBOARD_ID_REALISTIC_FREEPLAY";
                        break;

                    case GameScenario.GlobalWarmingFreeplay:
                        key = "LEADERBOARD_ID_GLOBAL_WARMING_FREEPLAY";
                        break;
                }

                // The callback receives the platform's result. Success opens the leaderboard
                // through the same bus, and failure shows a dialog instead.
                UnityEngine.Social.ReportScore(signal.Score, key, success =>
                {
                    if (success)
                    {
                        this._signalBus.Fire<SocialShowLeaderboardSignal>();
                        return;
                    }

                    notifyFactory.Create("Leaderboard Error", "Failed to report score.  Possibly disconnected from social platform or timed out from a slow connection.");
                });
            });

            this.Authenticate();
        }

        private void Authenticate()
        {
            if (_triedToLogin) { return; }

            try
            {
                GooglePlayGames.PlayGamesPlatform.Activate();
                _triedToLogin = true;

                // ProcessAuthentication receives the result. A failure only notifies and leaves
                // the flag set, so login is not tried again in this process.
                UnityEngine.Social.localUser.Authenticate(this.ProcessAuthentication);
            }
            catch (Exception e)
            {
                this._notifyFactory.Create("Error", e.Message);
            }
        }

        private void ProcessAuthentication(bool success)
        {
            if (success)
            {
                this._signalBus.Fire<SocialLoggedInSignal>();
                return;
            }
            _notifyFactory.Create("Error", "Failed to login to google play services");
        }
    }
}
