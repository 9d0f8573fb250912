/*
 * Skill tree window opened and closed by SkillTreeUIToggleSignal or its close button. It shows the
 * available hurricane points: Start reads the initial count from player data, and later counts
 * come from the amount carried by SkillPointChangeSignal.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Signals.Skills;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.SkillTree
{
    public class SkillTreeUI : BaseUI
    {
        public Text SkillPointText;
        public Button CloseButton;

        private PlayerDataManager _playerDataManager;
        private SignalBus _signalBus;

        [Inject]
        private void Init(PlayerDataManager playerDataManager, SignalBus signalBus)
        {
            _playerDataManager = playerDataManager;
            _signalBus = signalBus;

            _signalBus.Subscribe<SkillTreeUIToggleSignal>(Toggle);
            CloseButton.onClick.AddListener(Toggle);
            
            // The subscriptions are made at injection and do not depend on the window being
            // active. The label stays current while the window is hidden, and the toggle signal
            // can reopen it.
            _signalBus.Subscribe<SkillPointChangeSignal>((signal =>
            {
                SkillPointText.text = $"{signal.Amount} Hurricane Points Available";
            }));
        }
        
        private void Start()
        {
           SkillPointText.text = $"{_playerDataManager.SkillPoints} Hurricane Points Available";
        }

        /// <summary>
        /// Flips this window's own active state, so the same call both opens and closes it.
        /// </summary>
        public override void Toggle()
        {
            gameObject.SetActive(!gameObject.activeSelf);
        }

        public class Factory : PlaceholderFactory<SkillTreeUI> { }
    }
}
