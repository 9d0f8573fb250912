/*
 * Runs the quest-completed panel. At injection it fills in the title and the skill points, records
 * the quest as completed, and wires the continue, summary and reward-video buttons. The panel
 * fades in after a delay. Each frame it reveals the video offer once an ad is ready, until a
 * RewardVideoCompletedSignal marks the video as watched and hides it from then on.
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
    public class QuestCompleted : MonoBehaviour
    {
        public Text QuestTest;
        public Text SkillpointsEarnedText;
        public Button ContinueButton;
        public Button SummaryButton;
        public GameObject VideoAd;
        private RewardVideoManager _adManager;
        private bool _watchedVideo;

        [Inject]
        public void Init(SignalBus signalBus, GameManager gameManager, PlayerDataManager playerDataManager,
            RewardVideoManager adManager)
        {
            _adManager = adManager;
            // This check must run before CompleteQuest below. A quest that was already completed
            // before shows "0"; otherwise its skillPoints value is shown.
            SkillpointsEarnedText.text = playerDataManager.QuestCompleted(PlayerGameData.CurrentQuest.id)
                ? "0"
                : $"{PlayerGameData.CurrentQuest.skillPoints}";
            QuestTest.text = $"Quest {PlayerGameData.CurrentQuest.questName} Completed!";
            playerDataManager.CompleteQuest(PlayerGameData.CurrentQuest);
            ContinueButton.onClick.AddListener(() =>
            {
                // Disabling the button blocks repeated clicks while the game returns to the main
                // menu.
                ContinueButton.interactable = false;
                gameManager.MainMenu();
            });

            SummaryButton.onClick.AddListener(signalBus.Fire<SummaryToggleSignal>);

            //Ad video
            VideoAd.SetActive(false);
            // The first Button under VideoAd requests a reward video through WatchVideoSignal.
            VideoAd.GetComponentInChildren<Button>().onClick.AddListener(signalBus.Fire<WatchVideoSignal>);
            signalBus.Subscribe<RewardVideoCompletedSignal>(() =>
            {
                _watchedVideo = true;
                VideoAd.SetActive(false);
            });
        }

        private void Start()
        {
            // Fades the panel in through the delayed fade extension with an empty completion
            // callback.
            GetComponent<CanvasGroup>().FadeInCanvasGroupDelay(this, 5.0f, 1.0f, () => { });
        }

        private void Update()
        {
            // After a watched video, the offer is never shown again on this panel.
            if (_watchedVideo)
            {
                return;
            }
            
            // The activeSelf check keeps the offer from being re-activated every frame; it can
            // appear at any time after the panel opens.
            if (!VideoAd.activeSelf && _adManager.IsVideoReady)
            {
                VideoAd.SetActive(true);
            }
        }

        public class Factory : PlaceholderFactory<QuestCompleted>
        {
        }
    }
}
