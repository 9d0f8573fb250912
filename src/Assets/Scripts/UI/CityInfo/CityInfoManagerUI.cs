/*
 * Displays running totals of deaths, flood and structure damage, read from the injected
 * GameStatManager, and refreshes the three labels every frame. At injection it also moves the
 * panel to y = 80 when the player does not own the premium non-consumable item.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.IAP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.CityInfo
{
    public class CityInfoManager : MonoBehaviour
    {
        public RectTransform Panel;
        [Header("Ability Controls")]
        public Text Damage;
        public Text Flood;
        public Text Deaths;

        private GameStatManager _gameStatManager;
        
        [Inject]
        private void Init(GameStatManager gameStatManager, PlayerDataManager playerDataManager)
        {
            _gameStatManager = gameStatManager;
            
            //Offset if the premium ad isn't present
            if (!playerDataManager.HasNonConsumableItem(IAPItem.Premium))
            {
                // Only y is replaced; x keeps its current anchored value.
                var position = new Vector2(Panel.anchoredPosition.x, Panel.anchoredPosition.y);
                position.y = 80;
                Panel.anchoredPosition = position;
            }
        }

        private void Awake()
        {
            gameObject.SetActive(true);
        }

        private void Update()
        {
            // The n0 format adds group separators and drops decimals, so 1234567 shows as
            // 1,234,567 under an English culture.
            var deaths = $"Deaths: {_gameStatManager.PopulationKilled:n0}";
            var flood = $"Flood: {_gameStatManager.FloodDamage:n0}";
            var damage = $"Damage: {_gameStatManager.StructureDamage:n0}";
            Deaths.text = deaths;
            Flood.text = flood;
            Damage.text = damage;
        }
    }
}
