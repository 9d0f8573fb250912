/*
 * Holds one area's population, damage and preparation figures as plain counters, derives ratios
 * and damage flags from them, and formats a rich-text log line. Reset zeroes five counters:
 * deaths, flood damage, structure damage, prepared and evacuated. It leaves identity, population
 * and health totals in place, so the same object can collect a fresh set of figures for each
 * interval.
 */
using UnityEngine;

using Zenject;

namespace Assets.Scripts.PlayerGame
{
    public class AreaDamage
    {
        public int Id;
        public Vector3 Position;
        public string Name;
        public long Population;
        public long PopulationKilled;

        public long FloodKilled;
        public long StructureKilled;

        public long FloodDamage;
        public long TotalFloodHealth;
        
        public long StructureDamage;
        public long TotalStructureHealth;
        
        public long Prepared;
        public long Evacuated;
        
        public long CitiesWithinHurricane;

        /// <summary>
        /// Each ratio returns 0 when its numerator is 0 and otherwise divides as floats. For
        /// example, FloodDamage 300 over TotalFloodHealth 1200 gives 0.25.
        /// </summary>
        public float FloodDamgePercentage => this.FloodDamage != 0 ? (float)this.FloodDamage / (float)TotalFloodHealth : 0f;
        public float StructureDamgePercentage => this.StructureDamage != 0 ? (float)this.StructureDamage / (float)TotalStructureHealth : 0f;
        public float EvacuatedPercentage => this.Evacuated != 0 ? (float)this.Evacuated / (float)this.Population : 0f;
        public float PreparedPercentage => this.Prepared != 0 ? (float)this.Prepared / (float)this.Population : 0f;
        /// <summary>
        /// HasDamage counts only deaths and damage, while HasAnyDamage below also counts prepared
        /// or evacuated people.
        /// </summary>
        public bool HasDamage => PopulationKilled > 0 || FloodDamage > 0 || StructureDamage > 0;

        public bool HasAnyDamage => PopulationKilled > 0 || FloodDamage > 0 || StructureDamage > 0 || Prepared > 0 || Evacuated > 0;

        public void Reset()
        {
            this.PopulationKilled = 0;
            this.FloodDamage = 0;
            this.StructureDamage = 0;
            this.Prepared = 0;
            this.Evacuated = 0;
        }

        public string LogText()
        {
            string logText = "";

            string struct_damage_text = $"<color=orange>+{this.StructureDamage:n0} Damage</color> ";
            string flood_damage_text = $"<color=blue>+{this.FloodDamage:n0} Flood</color> ";
            string killed_damage_text = $"<color=red>+{this.PopulationKilled:n0} Deaths</color>";

            // The long counters are compared against 1f, so a counter must be at least 2 to
            // appear. The name leads only when at least one section follows; otherwise nothing is
            // added. For example, StructureDamage 1500 with the rest 0 gives the name followed by
            // an orange "+1,500 Damage", where n0 adds group separators per the current culture.
            if (this.StructureDamage > 1f || this.FloodDamage > 1f || this.PopulationKilled > 1f)
            {
                logText = this.Name;
            }
            
            if (this.StructureDamage > 1f)
            {
                logText += struct_damage_text;
            }

            if(this.FloodDamage > 1f)
            {
                logText += flood_damage_text;
            }

            if(this.PopulationKilled > 1f)
            {
                logText += killed_damage_text;
            }

            return logText;
        }
    }
}
