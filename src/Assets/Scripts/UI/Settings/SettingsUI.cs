/*
 * Settings panel opened and closed by its close and OK buttons or by ToggleSettingsSignal.
 * Whenever either slider moves, it broadcasts both volume values. Save-and-exit fires
 * MainMenuSignal.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Settings;
using Zenject;

namespace Assets.Scripts.UI.Settings
{
    public class SettingsUI : BaseUI
    {
        public UnityEngine.UI.Slider MusicVolumeSlider;
        public UnityEngine.UI.Slider SoundVolumeSlider;
        public UnityEngine.UI.Button CloseButton;
        public UnityEngine.UI.Button OkButton;
        public UnityEngine.UI.Button SaveExitButton;
    
        private UnityEngine.UI.Button _openSettingsButton;
        private SignalBus _signalBus;
        private GameManager _gameManager;
    
        [Inject]
        private void Init(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        /// <summary>
        /// Awake subscribes through _signalBus, so Init must already have set it by the time Awake
        /// runs.
        /// </summary>
        private void Awake()
        {
            CloseButton.onClick.AddListener(Toggle);
            OkButton.onClick.AddListener(Toggle);
            SaveExitButton.onClick.AddListener(() =>
            {
                _signalBus.Fire<MainMenuSignal>();
                // Disabling the button stops further clicks from firing MainMenuSignal again.
                SaveExitButton.interactable = false;
            });            
            _signalBus.Subscribe<ToggleSettingsSignal>(Toggle);
            
            // The lambda's own argument is ignored. Both sliders are read so that every
            // SettingsChangedSignal carries the music and sound volumes together.
            MusicVolumeSlider.onValueChanged.AddListener((musicVolume =>
            {
                _signalBus.Fire(new SettingsChangedSignal(MusicVolumeSlider.value, SoundVolumeSlider.value));
            }));
            SoundVolumeSlider.onValueChanged.AddListener((soundVolume =>
            {
                _signalBus.Fire(new SettingsChangedSignal(MusicVolumeSlider.value, SoundVolumeSlider.value));
            }));
        }
        
        public class Factory : PlaceholderFactory<SettingsUI> {}
    }
}
