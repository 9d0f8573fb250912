/*
 * An editor-made skill carrying turning, speed, water vapor and strength bonuses. ToString turns
 * each positive bonus into one lime rich-text line, and the injected Init does nothing.
 */
using UnityEngine;

using Zenject;

namespace Assets.Scripts.Scriptable.Skills
{
    [CreateAssetMenu(fileName = "CapacitySkill", menuName = "SkillTree/Capacity Skill")]
    public class CapacitySkill : BaseSkill
    {
        [Tooltip("Turn Speed")]
        public int TurnSpeed;
        [Tooltip("Turn Recovery Rate")]
        public float TurnRecoveryRate;
        [Tooltip("Hurricane movement speed")]
        public int HurricaneVelocity;
        [Tooltip("Water vapor zone effect")]
        public float WaterVapor;
        [Tooltip("Hurricane growth over water")]
        public float WaterStrength;
        [Tooltip("Hurricane strength over land")]
        public float LandStrength;
        
        [Inject]
        public void Init()
        {
        }

        public override string ToString()
        {
            // Zero and negative values are omitted, and values print with default formatting. For
            // example, TurnSpeed 3 and WaterStrength 0.5 give "Turn Speed +3" and "Strength Over
            // Water +0.5", with float output following the current culture.
            string summary = string.Empty;

            if(this.TurnSpeed > 0)
            {
                summary += $"Turn Speed <color=lime>+{this.TurnSpeed}</color>\n";
            }

            if(this.TurnRecoveryRate > 0f)
            {
                summary += $"Turn Recovery <color=lime>+{this.TurnRecoveryRate}</color>\n";
            }

            if(this.HurricaneVelocity > 0)
            {
                summary += $"Velocity <color=lime>+{this.HurricaneVelocity}</color>\n";
            }

            if (this.WaterVapor > 0f)
            {
                summary += $"Water Vapor <color=lime>+{this.WaterVapor}</color>\n";
            }

            if (this.WaterStrength > 0f)
            {
                summary += $"Strength Over Water <color=lime>+{this.WaterStrength}</color>\n";
            }

            if (this.LandStrength > 0f)
            {
                summary += $"Land Strength <color=lime>+{this.LandStrength}</color>\n";
            }

            return summary;
        }
    }
}
