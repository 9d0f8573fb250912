/*
 * An editor-made skill holding structure, flood, landfall and growth modifiers, two as floats and
 * two as ints. ToString lists each positive one as a lime "+value" line, and the injected Init
 * does nothing.
 */
using UnityEngine;

using Zenject;

namespace Assets.Scripts.Scriptable.Skills
{
    [CreateAssetMenu(fileName = "StrengthSkill", menuName = "SkillTree/Strength Skill")]
    public class StrengthSkill : BaseSkill
    {
        [Tooltip("Structure damage multiplier")]
        public float StructureDamage;
        [Tooltip("Low lying area damage multiplier")]
        public float FloodDamage;
        [Tooltip("Speed over land multiplier")]
        public int LandfallDamage;
        [Tooltip("Strength decay reduction when over land multiplier")]
        public int DamageGrowth;


        [Inject]
        public void Init()
        {
        }

        public override string ToString()
        {
            // For example, StructureDamage 0.25 and DamageGrowth 2 with the rest 0 give two lines,
            // Structure Damage +0.25 then Damage Growth +2.
            string summary = string.Empty;

            if(this.StructureDamage > 0f)
            {
                summary += $"Structure Damage <color=lime>+{this.StructureDamage}</color>\n";
            }

            if (this.FloodDamage > 0f)
            {
                summary += $"Flood Damage <color=lime>+{this.FloodDamage}</color>\n";
            }

            if (this.LandfallDamage > 0)
            {
                summary += $"Landfall Damage <color=lime>+{this.LandfallDamage}</color>\n";
            }

            if (this.DamageGrowth > 0)
            {
                summary += $"Damage Growth <color=lime>+{this.DamageGrowth}</color>\n";
            }

            return summary;
        }
    }

}
