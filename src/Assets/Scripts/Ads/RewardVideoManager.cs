/*
 * Shows the rewarded-video placement whenever a WatchVideoSignal is fired, and fires
 * RewardVideoCompletedSignal only when the ad plays to the end. Tick polls the ad service and
 * raises IsVideoReady once the placement is ready. Every show result, whether finished, skipped or
 * failed, clears the flag so polling starts again.
 */
using Assets.Scripts.IAP;
using Assets.Scripts.Managers;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Zenject;

namespace Assets.Scripts.Ads
{
    public class RewardVideoCompletedSignal { }

    public class RewardVideoManager : IInitializable, ITickable
    {
        public bool IsVideoReady;

        SignalBus _signalBus;

        /// <summary>
        /// Called by the injector instead of a constructor, so the subscription is made as soon as
        /// the bus is supplied.
        /// </summary>
        [Inject]
        void Init(SignalBus signalBus)
        {
            _signalBus = signalBus;

            _signalBus.Subscribe<WatchVideoSignal>(WatchVideo);
        }

        public void Initialize()
        {
        }

        public void Tick()
        {
            if (!Advertisement.isInitialized)
            {
                return;
            };

            // Check if UnityAds ready before calling Show method:
            if (!IsVideoReady && Advertisement.IsReady("rewardedVideo"))
            {
                IsVideoReady = true;
            }
        }

        void WatchVideo()
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }

        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    _signalBus.Fire<RewardVideoCompletedSignal>();
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }

            // Cleared after every outcome, so IsVideoReady becomes true again only when Tick sees
            // the service report the placement ready anew.
            IsVideoReady = false;
        }
    }
}
