/*
 * Button handlers for the in-game HUD that only fire parameterless signals: skill tree toggle,
 * settings toggle, pause toggle and fast forward. All handling of these actions happens in the
 * signal subscribers.
 */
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
        private PlayerDataManager _playerDataManager;
        private SignalBus _signalBus;

        /// <summary>
        /// Zenject calls this before the handlers are used. Without it, _signalBus is null and
        /// every handler throws.
        /// </summary>
        [Inject]
        public void Init(PlayerDataManager playerDataManager, SignalBus signalBus)
        {
            _playerDataManager = playerDataManager;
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
