// Stand-in for Unity Ads: initialises at once, every placement is ready once initialised, a shown video ends at once
// (Finished), and the banner keeps its load/show/hide state and logs it.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public enum BannerPosition { BOTTOM_CENTER }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public class BannerLoadOptions
    {
        public Action loadCallback { get; set; }
        public Action<string> errorCallback { get; set; }
    }

    public class BannerOptions
    {
        public Action showCallback { get; set; }
        public Action hideCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Debug.Log($"Ads: initialized for game {gameId}");
        }

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log($"Ads: show '{placementId}': {result}");
            showOptions?.resultCallback?.Invoke(result);
        }

        public static class Banner
        {
            private static BannerOptions _options;

            public static string loadedPlacement { get; private set; }
            public static bool isShowing { get; private set; }
            public static BannerPosition position { get; private set; }

            /// <summary>
            /// The banner loads at once and loadCallback runs before Load returns, unlike Unity
            /// Ads, where a banner loads over the network and the callback comes later.
            /// </summary>
            public static void Load(string placementId, BannerLoadOptions options)
            {
                if (!isInitialized)
                {
                    Debug.Log($"Ads: banner '{placementId}' not loaded: ads not initialized");
                    options?.errorCallback?.Invoke("Ads not initialized");
                    return;
                }
                loadedPlacement = placementId;
                Debug.Log($"Ads: banner '{placementId}' loaded");
                options?.loadCallback?.Invoke();
            }

            public static void SetPosition(BannerPosition bannerPosition)
            {
                position = bannerPosition;
                Debug.Log($"Ads: banner position {bannerPosition}");
            }

            public static void Show(string placementId) => Show(placementId, null);

            public static void Show(string placementId, BannerOptions options)
            {
                if (!isInitialized) return;
                loadedPlacement = placementId;
                _options = options ?? _options;
                isShowing = true;
                Debug.Log($"Ads: banner '{placementId}' shown at {position}");
                options?.showCallback?.Invoke();
            }

            public static void Hide(bool destroy = false)
            {
                var wasShowing = isShowing;
                isShowing = false;
                if (destroy) loadedPlacement = null;
                Debug.Log($"Ads: banner hidden{(destroy ? " and destroyed" : "")}");
                if (wasShowing) _options?.hideCallback?.Invoke();
            }
        }
    }
}
