/*
 * Plays the skippable video placement after every third game over for players who do not own the
 * Premium item. Initialize subscribes to GameOverSignal only for those players. Each game over
 * increments the shared games-played count and shows the video if Tick has marked it ready and the
 * count is a positive multiple of three. _watchedVideo pauses Tick's readiness polling while an ad
 * is in progress, and the result callback clears both flags.
 */
using Assets.Scripts.IAP;
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Zenject;

namespace Assets.Scripts.Ads
{
    public class SkipableVideoManager : IInitializable, ITickable
    {
        public bool IsVideoReady;

        private SignalBus _signalBus;
        private readonly PlayerDataManager _playerDataManager;

        private bool _watchedVideo;

        /// <summary>
        /// Example: right after the count is incremented to 3, 6 or 9 this is true; a count of 0
        /// also divides by three, so the first clause is what keeps it false.
        /// </summary>
        private bool PlayVideoEvery3rdGame => PlayerGameData.NumberOfGamesPlayed > 0 && PlayerGameData.NumberOfGamesPlayed % 3 == 0;

        public SkipableVideoManager(SignalBus signalBus, PlayerDataManager playerDataManager)
        {
            _signalBus = signalBus;
            _playerDataManager = playerDataManager;
        }

        public void Initialize()
        {
            if (!_playerDataManager.HasNonConsumableItem(IAPItem.Premium))
            {
                _signalBus.Subscribe<GameOverSignal>(() =>
                {
                    PlayerGameData.NumberOfGamesPlayed += 1;

                    // If the video is not ready on a qualifying game over, no video plays, and the
                    // next chance comes three games later.
                    if (IsVideoReady && PlayVideoEvery3rdGame)
                    {
                        _watchedVideo = true;

                        WatchVideo();
                    }
                });
            }
        }

        public void Tick()
        {
            if (!Advertisement.isInitialized || _watchedVideo)
            {
                return;
            };

            // Check if UnityAds ready before calling Show method:
            if (!IsVideoReady && Advertisement.IsReady("video"))
            {
                IsVideoReady = true;
            }
        }

        void WatchVideo()
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("video", options);
        }

        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }

            IsVideoReady = false;
            _watchedVideo = false;
        }
    }

    public class WatchVideoSignal { }
}
