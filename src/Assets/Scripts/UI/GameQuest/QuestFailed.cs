/*
 * Runs the quest-failed panel. The factory's string argument becomes the failure reason shown
 * after the quest name, and the continue, summary, reward-video and reset buttons are wired at
 * injection. The panel fades in after a delay and shows the video offer once an ad is ready, until
 * a video completes. Reset fires GameResetSignal, detaches the video handler and destroys the
 * panel.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.Extensions;
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.GameQuest
{
    public class QuestFailed : MonoBehaviour
    {
        public Text QuestTest;
        public Button ContinueButton;
        public Button SummaryButton;
        public GameObject VideoAd;
        public Button ResetButton;
        private RewardVideoManager _adManager;
        private bool _watchedVideo;
        /// <summary>
        /// This keeps the exact delegate passed to Subscribe, so the same instance can be handed to
        /// TryUnsubscribe on reset.
        /// </summary>
        private System.Action _videoCompleted;
        
        [Inject]
        public void Init(SignalBus signalBus, GameManager gameManager, RewardVideoManager adManager, string reason)
        {
            _adManager = adManager;
            // reason arrives through the factory's string parameter and is appended after the
            // quest name.
            QuestTest.text = $"Quest {PlayerGameData.CurrentQuest.questName} Failed.  { reason }";
            
            ContinueButton.onClick.AddListener(gameManager.MainMenu);
            SummaryButton.onClick.AddListener(signalBus.Fire<SummaryToggleSignal>);
            
            //Ad video
            VideoAd.SetActive(false);
            VideoAd.GetComponentInChildren<Button>().onClick.AddListener(signalBus.Fire<WatchVideoSignal>);
            // The assignment inside the call stores and subscribes the same delegate in one step.
            signalBus.Subscribe<RewardVideoCompletedSignal>(_videoCompleted = () =>
            {
                _watchedVideo = true;
                VideoAd.SetActive(false);
            });
            
            ResetButton.onClick.AddListener(() =>
            {
                // The button is disabled first, so a second click before destruction cannot fire
                // another reset.
                ResetButton.interactable = false;
                signalBus.Fire<GameResetSignal>();
                // Unsubscribing before Destroy stops later video completions from reaching this
                // panel's VideoAd once the panel is gone.
                signalBus.TryUnsubscribe<RewardVideoCompletedSignal>(_videoCompleted);
                Destroy(gameObject);
            });
        }

        private void Start()
        {
            GetComponent<CanvasGroup>().FadeInCanvasGroupDelay(this, 5.0f, 1.0f, () => { });
        }

        private void Update()
        {
            if (_watchedVideo)
            {
                return;
            }
            
            if (!VideoAd.activeSelf && _adManager.IsVideoReady)
            {
                VideoAd.SetActive(true);
            }
        }

        /// <summary>
        /// The string parameter is the failure reason that Init receives.
        /// </summary>
        public class Factory : PlaceholderFactory<string, QuestFailed>
        {
        }
    }
}
