/*
 * Initializes the Unity Ads service with the stored game ID on construction, unless the service
 * already reports itself initialized.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Zenject;

namespace Assets.Scripts.Ads
{
    public class AdManager : IInitializable
    {
        private readonly string gameID = "YOUR_GAME_ID";

        public AdManager()
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(gameID);
            }
        }

        public void Initialize()
        {
        }
    }
}
