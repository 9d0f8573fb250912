using Assets.Scripts.Managers;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Settings;
using Assets.Scripts.Signals.Skills;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.GameUI
{
    public class GameUI : MonoBehaviour
    {
        private PlayerDataManager _playerGameManager;
        private SignalBus _signalBus;

        [Inject]
        public void Init(PlayerDataManager playerGameManager, SignalBus signalBus)
        {
            _playerGameManager = playerGameManager;
            _signalBus = signalBus;
        }
                        
        public void OnSkillTreeUIButton()
        {
            _signalBus.Fire<SkillTreeUIToggleSignal>();
        }

        public void OnSettingsButton()
        {
            _signalBus.Fire<ToggleSettingsSignal>();
        }

        public void OnPauseToggleButton()
        {
            _signalBus.Fire<GamePauseToggleSignal>();
        }

        public void OnFastForwardButton()
        {
            _signalBus.Fire<GameFastForwardSignal>();
        }
    }
}
