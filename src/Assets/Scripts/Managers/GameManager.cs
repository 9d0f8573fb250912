/*
 * Runs the game session. Initialize wires signals to pause, fast-forward, quest-outcome and menu
 * handling, creates and hides the settings and summary UI, loads the map, starts workers and fires
 * GameReadySignal. Tick then advances the simulation subsystems in fixed-size steps whose length
 * depends on the speed mode. _playing, _fastforward and _timeSpeed together form the speed state,
 * and DoGameSpeedButtons mirrors them onto the two buttons after each change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Assets.Scripts.Managers
{
    using Assets.Scripts.Clouds;

    using global::System.Collections.Generic;

    using Hurricane;

    using IAP;

    using Signals.Game;
    using Signals.Quests;
    using Signals.Settings;

    using UI;
    using UI.GameQuest;
    using UI.GameUI;

    public class GameManager : ITickable, IInitializable
    {
        private readonly PlayerDataManager _playerDataManager;
        private readonly Assets.Scripts.Map.MapManager _mapManager;
        private readonly HurricaneManager _hurricaneManager;
        private readonly GameStatManager _gameStatManager;
        private readonly TurningController _turningController;
        private readonly CloudManager _cloudManager;
        private readonly UIPrefabFactory _uiPrefabFactory;
        private readonly SignalBus _signalBus;
        private readonly List<BaseUI> _uiObjects = new List<BaseUI>();
        private bool _playing = true;

        private float _timeSpeed = DefaultSpeed;
        private GameSpeedButton _fastForwardButton;
        private GameSpeedButton _playPauseButton;
        /// <summary>
        /// Step lengths in seconds: DefaultSpeed gives about 30 simulation steps per second and
        /// FastForwardSpeed about 60.
        /// </summary>
        private const float DefaultSpeed = 0.03333f;
        private const float FastForwardSpeed = 0.01666f;

        private bool _fastforward;
        private float _accumulator;
        private readonly WorkerManager _workerManager;
        private readonly QuestCompleted.Factory _questCompleteFactory;
        private readonly QuestFailed.Factory _questFailedFactory;
        private readonly Assets.Scripts.UI.Summary.SummaryUI.Factory _summaryFactory;
        private CurrentQuest _currentQuest;

        public GameManager(SignalBus signalBus, PlayerDataManager playerDataManager, Assets.Scripts.Map.MapManager mapManager, HurricaneManager hurricaneManager, GameStatManager gameStatManager, UIPrefabFactory uiPrefabFactory, WorkerManager workerManager, TurningController turningController, CloudManager cloudManager, QuestCompleted.Factory questCompleteFactory, QuestFailed.Factory questFailedFactory)
        {
            _playerDataManager = playerDataManager;
            _mapManager = mapManager;
            _hurricaneManager = hurricaneManager;
            _gameStatManager = gameStatManager;
            _uiPrefabFactory = uiPrefabFactory;
            _signalBus = signalBus;
            _workerManager = workerManager;
            _questCompleteFactory = questCompleteFactory;
            _questFailedFactory = questFailedFactory;
            _turningController = turningController;
            _cloudManager = cloudManager;
        }

        public void Initialize()
        {
            _currentQuest = UnityEngine.Object.FindObjectOfType<CurrentQuest>();

            // Scene objects with these exact names must exist and carry a GameSpeedButton
            // component before Initialize runs.
            _fastForwardButton = GameObject.Find("FastForwardButton").GetComponent<GameSpeedButton>();
            _playPauseButton = GameObject.Find("PlayPauseButton").GetComponent<GameSpeedButton>();

            _signalBus.Subscribe<SettingsChangedSignal>(signal =>
            {
                _playerDataManager.UpdateSoundSettings(signal.MusicVolume, signal.SoundVolume);
            });

            _signalBus.Subscribe<GameOverSignal>(signal =>
            {
                // Pausing also drops fast-forward, so resuming starts at normal speed; only
                // freeplay shows the summary here.
                PauseGame();

                if (PlayerGame.PlayerGameData.CurrentGameScenarioIsFreeplay())
                {
                    _signalBus.Fire<SummaryToggleSignal>();
                }
            });

            // GameResetSignal flips the play state rather than forcing it on; after a game over
            // has paused the game, this resumes it.
            _signalBus.Subscribe<GameResetSignal>(PlayToggle);
            _signalBus.Subscribe<QuestCompleteSignal>(signal =>
            {
                // GameOverSignal is fired first so the game is paused before the completion screen
                // is created.
                _signalBus.Fire<GameOverSignal>();
                _questCompleteFactory.Create();
            });
            _signalBus.Subscribe<QuestFailedSignal>(signal =>
            {
                // In freeplay a failed quest only opens the summary and play continues; otherwise
                // it ends the game and shows the failure reason.
                if (PlayerGame.PlayerGameData.CurrentGameScenarioIsFreeplay())
                {
                    _signalBus.Fire<SummaryToggleSignal>();
                }
                else
                {
                    _signalBus.Fire<GameOverSignal>();
                    _questFailedFactory.Create(signal.Reason);
                }

            });

            _signalBus.Subscribe<GamePauseToggleSignal>(signal =>
            {
                PlayToggle();
            });

            _signalBus.Subscribe<GameFastForwardSignal>(signal =>
            {
                FastForward();
            });

            _signalBus.Subscribe<MainMenuSignal>(MainMenu);

            // Keeps the device screen from dimming during play.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            _uiObjects.Add(_uiPrefabFactory.Create("Prefabs/UI/SettingsUI"));
            _uiObjects.Add(_uiPrefabFactory.Create("Prefabs/UI/SummaryUI"));

            _uiObjects.ForEach(p => p.Hide());

            _mapManager.LoadMap();

            _workerManager.Start();

            _signalBus.Fire<GameReadySignal>();

            var hasPremium = _playerDataManager.HasNonConsumableItem(IAPItem.Premium);
            // Fast-forward is offered only to players who own the Premium item.
            _fastForwardButton.gameObject.SetActive(hasPremium);

            DoGameSpeedButtons();
        }

        public void Tick()
        {
            if (!_playing)
            {
                return;
            }

            // Fixed-step accumulator: e.g. at default speed a 0.05 s frame runs one step and keeps
            // 0.01667 s, and the next 0.05 s frame makes 0.06667 s and runs two. While paused
            // nothing accumulates.
            _accumulator += Time.deltaTime;

            while (_accumulator >= _timeSpeed)
            {
                
                // Subsystems advance in this order on every step, and the stat manager ticks last,
                // after everything else has updated.
                _cloudManager.Tick();
                _workerManager.Tick();
                _turningController.Tick();
                _hurricaneManager.Tick();
                _currentQuest.Tick();
               
                _gameStatManager.Tick();

                _accumulator -= _timeSpeed;
            }

           
        }



        public void MainMenu()
        {
            SceneManager.LoadSceneAsync("menu");
        }

        public void PlayToggle()
        {
            // Toggling play leaves _timeSpeed untouched, so a fast-forwarded game resumes
            // fast-forwarded.
            _playing = !_playing;

            DoGameSpeedButtons();
        }

        public void PauseGame()
        {
            _playing = false;

            _timeSpeed = DefaultSpeed;
            _fastforward = false;
           
            DoGameSpeedButtons();
        }

        public void FastForward()
        {
            // Either branch also unpauses, so pressing fast-forward while paused starts play at
            // the chosen speed.
            if (_fastforward)
            {
                _playing = true;
                _fastforward = false;

                _timeSpeed = DefaultSpeed;

            }
            else
            {
                _playing = true;
                _fastforward = true;

                _timeSpeed = FastForwardSpeed;              
            }

            DoGameSpeedButtons();
        }

        private void DoGameSpeedButtons()
        {
            // The fast-forward button reads as active only while playing at fast speed.
            _fastForwardButton.SetActiveState(_playing && _fastforward);
            _playPauseButton.SetActiveState(_playing);
        }
    }
}
