/*
 * Drives a progress bar made of a child Scrollbar and an optional child text named ValuePercent,
 * plus a row of ability icons. Start finds both children and empties the bar. Callers then push
 * values through UpdateValue or UpdateRawValue, which skip any child that is absent or not yet
 * found. UpdateAbilities pairs Abilities and AbilityIcons by index.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers;
using Assets.Scripts.Scriptable.Skills;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.CityInfo
{
    public class CityInfoProgressBar : MonoBehaviour
    {
        public List<Scriptable.Skills.AbilitySkill> Abilities;
        public List<Image> AbilityIcons;
        private PlayerDataManager _playerDataManager;
        private Scrollbar _scrollbar;
        private Text _valueText;

        [Inject]
        private void Init(PlayerDataManager playerDataManager)
        {
            _playerDataManager = playerDataManager;

        }

        private void Start()
        {
            // If several child texts are named ValuePercent, the last one found is kept.
            foreach (var text in GetComponentsInChildren<Text>())
            {
                if (text.name == "ValuePercent")
                {
                    _valueText = text;
                }
            }
            _scrollbar = GetComponentInChildren<Scrollbar>();
            _scrollbar.size = 0;
        }

        private void Update()
        {
        }

        /// <summary>
        /// percent is a 0 to 1 fraction used directly as the scrollbar size. The label shows it
        /// times 100 with two decimals, so 0.4567 becomes 45.67%.
        /// </summary>
        public void UpdateValue(float percent)
        {
            if (_scrollbar)
            {
                _scrollbar.size = percent;
            }
            
            if (_valueText)
            {
                _valueText.text = $"{percent * 100:0.00}%";
            }
        }
        
        /// <summary>
        /// Updates the bar the same way, but the label shows value rounded to a whole number
        /// instead of the percentage.
        /// </summary>
        public void UpdateRawValue(double value, float percent)
        {
            if (_scrollbar)
            {
                _scrollbar.size = percent;
            }
            
            if (_valueText)
            {
                _valueText.text = $"{value:0}";
            }
        }

        /// <summary>
        /// All icons are hidden first. Icon i is then shown with ability i's sprite only when the
        /// player has that skill, so icons past Abilities.Count stay hidden. AbilityIcons needs at
        /// least as many entries as Abilities.
        /// </summary>
        public void UpdateAbilities()
        {
            for (int i = 0; i < AbilityIcons.Count; i++)
            {
                AbilityIcons[i].gameObject.SetActive(false);
            }
            
            for (var i = 0; i < Abilities.Count; i++)
            {
                var ability = Abilities[i];
                if (_playerDataManager.HasSkill(ability))
                {
                    AbilityIcons[i].gameObject.SetActive(true);
                    AbilityIcons[i].sprite = ability.icon;
                }
            }
        }
    }
}
