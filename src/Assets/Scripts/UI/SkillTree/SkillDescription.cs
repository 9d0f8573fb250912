/*
 * Detail pane for the selected skill. SkillButtonSignal stores the skill and fills in its
 * description, icon, cost and stat text. The purchase button fires PurchaseSkillSignal, then
 * refreshes the buy state and recolours owned prerequisite lines. SkillPointChangeSignal re-checks
 * whether the selected skill can be bought.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.SkillTree
{
    public class SkillDescription : MonoBehaviour
    {
        public Image DescriptionIcon;
        public Text DescriptionText;
        public Button PurchaseButton;
        public GameObject PurchasedIcon;
        public Text DescriptionCostText;
        public Text UpgradeStatText;

        private PlayerDataManager _playerDataManager;
        private SkillButtonSignal _skillButtonSignal;
        private BaseSkill _selectedSkill;
        private SignalBus _signalBus;
        
        [Inject]
        private void Init(PlayerDataManager playerDataManager, SignalBus signalBus)
        {
            _playerDataManager = playerDataManager;
            _signalBus = signalBus;
            
            // Signals
            _signalBus.Subscribe<SkillButtonSignal>((signal =>
            {
                SkillButtonFired(signal);
            }));
            
            _signalBus.Subscribe<SkillPointChangeSignal>((signal =>
            {
                UpdatePurchaseIcon();
            }));
        }
        
        /// <summary>
        /// Lines are recoloured once at start so already-owned prerequisites show green before any
        /// purchase.
        /// </summary>
        private void Start()
        {
            PurchaseButton.onClick.AddListener(PurchaseSkill);
            UpdateSkillLines();
        }

        private void SkillButtonFired(SkillButtonSignal signal)
        {
            _selectedSkill = signal.Skill;
            DescriptionText.text = _selectedSkill.description;
            DescriptionIcon.sprite = _selectedSkill.icon;
            DescriptionCostText.text = $"{_selectedSkill.cost}";
            UpgradeStatText.text = _selectedSkill.ToString();
            UpdatePurchaseIcon();
        }

        private void PurchaseSkill()
        {
            // The refreshes that follow read player data, so they show the purchase only if a
            // subscriber has already recorded it by this point.
            _signalBus.Fire(new PurchaseSkillSignal(_selectedSkill));
            UpdatePurchaseIcon();
            UpdateSkillLines();
        }

        /// <summary>
        /// Lines are only ever set to green here; none are reset to another colour.
        /// </summary>
        private void UpdateSkillLines()
        {
            var lines = FindObjectsOfType<SkillLine>();
            foreach (var line in lines)
            {
                if (_playerDataManager.HasSkill(line.Skill))
                {
                    line.SetLineColor(Color.green);
                }
            }
        }

        private void UpdatePurchaseIcon()
        {
            // Before any skill has been selected this is false, so the buttons keep their initial
            // state.
            if (!_selectedSkill)
            {
                return;
            }

            // A prerequisite is met when the first dependency is absent or owned, or the second
            // exists and is owned. For example, with dependsOn A not owned and dependsOn2 B owned,
            // the result is true. With no dependsOn at all, it is always met.
            var hasDependancyOne = _selectedSkill.dependsOn == null || _playerDataManager.HasSkill(_selectedSkill.dependsOn);
            var hasDependancyTwo = _selectedSkill.dependsOn2 != null && _playerDataManager.HasSkill(_selectedSkill.dependsOn2);
            var hasDependancy = hasDependancyOne || hasDependancyTwo;
            var hasSkill = _playerDataManager.HasSkill(_selectedSkill);
            // An owned skill swaps the purchase button for the purchased icon.
            PurchaseButton.gameObject.SetActive(!hasSkill);
            PurchasedIcon.gameObject.SetActive(hasSkill);
            // Buying needs a selected skill, CanPurchaseSkill to pass, and the prerequisite rule
            // above.
            PurchaseButton.interactable = _selectedSkill && _playerDataManager.CanPurchaseSkill(_selectedSkill) && hasDependancy;
        }
    }
}
