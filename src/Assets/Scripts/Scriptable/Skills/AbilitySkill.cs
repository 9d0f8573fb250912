/*
 * An editor-made ability skill holding a starting price, a price multiplier and six rate
 * modifiers. AbilityCounter reads these values, ToString builds a rich-text summary, and Apply is
 * left empty.
 */
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.UI.SkillTree;

using UnityEngine;

using Zenject;

namespace Assets.Scripts.Scriptable.Skills
{
    [CreateAssetMenu(fileName = "AbilitySkill", menuName = "SkillTree/Ability Skill")]
    public class AbilitySkill : BaseSkill
    {
        public int startPrice = 25;
        public int priceIncrease = 2;
        
        public float supplyRate;
        public float prepareRate;
        public float floodRecedeRate;
        public float evacuationRate;
        public float prepareConfusionRate;
        public float evacuationConfusionRate;

        public override void Apply()
        {
        }

        public override string ToString()
        {
            // Only negative rates are listed, each in P format with two decimals. For example,
            // supplyRate -0.1 shows as about -10.00 % in lime. Zero or positive rates add no line.
            string summary = string.Empty;

            if (this.supplyRate < 0f)
            {
                summary += $"Supply Use <color=lime>{this.supplyRate:P}</color>\n";
            }

            if (this.prepareRate < 0f)
            {
                summary += $"Population Prepare <color=lime>{this.prepareRate:P}</color>\n";
            }
            
            if (this.floodRecedeRate < 0f)
            {
                summary += $"Flooding Recede <color=lime>{this.floodRecedeRate:P}</color>\n";
            }

            if (this.evacuationRate < 0f)
            {
                summary += $"Evacuation <color=lime>{this.evacuationRate:P}</color>\n";
            }

            if (this.prepareConfusionRate < 0f)
            {
                summary += $"Prepare Confusion <color=lime>{this.prepareConfusionRate:P}</color>\n";
            }

            if (this.evacuationConfusionRate < 0f)
            {
                summary += $"Evactuation Confusion <color=lime>{this.evacuationConfusionRate:P}</color>\n";
            }

            return summary;
        }        
    }
}
