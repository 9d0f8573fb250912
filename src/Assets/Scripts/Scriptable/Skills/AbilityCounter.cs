/*
 * Tracks how many times an ability skill has been bought and its next price, and scales each of
 * the skill's rates by that count.
 */
using UnityEngine;

namespace Assets.Scripts.Scriptable.Skills
{
    public class AbilityCounter
    {
        public AbilitySkill skill;

        private int currentPrice;
        private int count;

        public AbilityCounter(AbilitySkill skill)
        {
            this.skill = skill;
            this.currentPrice = skill.startPrice;
        }

        /// <summary>
        /// Price grows geometrically: with startPrice 25 and priceIncrease 2, two calls take it
        /// from 25 to 50 to 100.
        /// </summary>
        public void Increment()
        {
            count++;
            currentPrice *= skill.priceIncrease;
        }

        public int CurrentPrice => currentPrice;
        public string SkillName => skill.skillName;

        public float SupplyRate => skill.supplyRate * Count;
        public float PrepareRate => skill.prepareRate * Count;
        public float FloodRecedeRate => skill.floodRecedeRate * Count;
        public float EvacuationRate => skill.evacuationRate * Count;
        public float PrepareConfusionRate => skill.prepareConfusionRate * Count;
        public float EvacuationConfusionRate => skill.evacuationConfusionRate * Count;

        public int Count => count;
    }
}
