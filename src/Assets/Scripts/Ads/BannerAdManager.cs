/*
 * Loads and shows a bottom-centre banner ad for players who do not own the Premium item.
 * Initialize reads the Premium flag once and, if ads are initialized, requests a load whose
 * success callback shows the banner. Tick also shows the banner once the placement reports ready
 * and the ready flag is clear. IsBannerAdReady stops Tick from showing the banner again every
 * frame, and it is cleared when the banner hides or fails to load, which lets Tick show it again.
 */
using Assets.Scripts.IAP;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Advertisements;
using Zenject;

namespace Assets.Scripts.Ads
{
    public class BannerAdManager : ITickable, IInitializable
    {
        private readonly SignalBus _signalBus;
        private readonly PlayerDataManager _playerDataManager;

        public bool IsBannerAdReady;

        /// <summary>
        /// Set only in Initialize, so a Premium purchase made later in the session does not stop
        /// Tick from showing banners.
        /// </summary>
        private bool _hasPremium;

        private string bannerPlacementId =  "bannerPlacement";


        public BannerAdManager(SignalBus signalBus, PlayerDataManager playerDataManager)
        {
            _signalBus = signalBus;
            _playerDataManager = playerDataManager;
        }

        public void Initialize()
        {
            _hasPremium = _playerDataManager.HasNonConsumableItem(IAPItem.Premium);

            if (!Advertisement.isInitialized || _hasPremium)
            {
                return;
            };

            Advertisement.Banner.Load(bannerPlacementId, new BannerLoadOptions
            {
                errorCallback = OnLoadBannerFail,
                loadCallback = OnLoadBannerSuccess
            });

            Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);
        }

        public void Tick()
        {
            if (!Advertisement.isInitialized || _hasPremium)
            {
                return;
            };

            if (!IsBannerAdReady && Advertisement.IsReady(bannerPlacementId))
            {
                IsBannerAdReady = true;
                Advertisement.Banner.Show(bannerPlacementId);
            }
        }

        private void OnLoadBannerSuccess()
        {
            Debug.Log("OnLoadBannerSuccess");
            var options = new BannerOptions
            {
                showCallback = OnShowBanner,
                hideCallback = OnHideBanner
            };
            Advertisement.Banner.Show(bannerPlacementId, options);
        }

        private void OnHideBanner()
        {
            Debug.Log("OnHideBanner");
            IsBannerAdReady = false;
        }

        private void OnShowBanner()
        {
            Debug.Log("OnShowBanner");
        }

        /// <summary>
        /// Clearing the flag here means Tick will call Show again as soon as the service reports
        /// the placement ready.
        /// </summary>
        private void OnLoadBannerFail(string message)
        {
            Debug.LogError($"OnLoadBannerFail reason : {message}");
            IsBannerAdReady = false;
        }
    }
}
