/*
 * Simulates one city's part in a hurricane game, advanced by calling Tick once per step. A warned
 * city first updates its confusion slowdown, then spends supplies to prepare people, then
 * evacuates prepared people. Every city then takes structure and flood damage according to its
 * distance from the hurricane; this damage moves people into exposed pools that are killed over
 * time, and damage and kills raise the hurricane's strength while it is over water. Each step's
 * whole-unit changes are added to the city's PlayerArea counters and to the shared
 * GameStatManager, and PlayerSkillAggregate sums the purchased skill modifiers that scale these
 * rates.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Assets.Scripts.Hurricane;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.Workers;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.PlayerGame
{
    public class PlayerCity
    {
        public int Id;
        public string Name = string.Empty;
        public long Population;
        public Vector3 Position = Vector3.zero;
        public float Height;
        public float FloodIntensity;
        public float FloodIntensityMax;
        public bool InFloodZone;
        public readonly PlayerArea PlayerArea;
        public float PopulationKilled;
        public float PopulationFloodKilled;
        public float PopulationStructuralKilled;
        public float PopulationEvacuated;
        public float StartingHealth;
        public float StartingStructuralHealth;
        public float StructuralDamage;
        public float ExposedStructurePopulation;
        public float StartingFloodHealth;
        public float FloodDamage;    //current flood damage
        public float TotalFloodDamage; //total summed up flood damage
        public float ExposedFloodPopulation;
        public float Supplies;
        public float HordedSupplies;
        public float UsedSupplies;
        public float PreparedLevel;
        public float PreparedPopulation;
        /// <summary>
        /// The summed float damage is truncated to an int, so fractional damage is dropped.
        /// </summary>
        public int TotalDamage => (int)(this.StructuralDamage + this.FloodDamage);
        private const float FloodRecedeRate = 100f;
        private const float DefaultConfusionRate = 1f;
        /// <summary>
        /// Counts people who are not killed, not evacuated and not yet in the flood-exposed pool;
        /// DoFloodDamage moves a share of these into ExposedFloodPopulation. The float sum is
        /// truncated before it is subtracted.
        /// </summary>
        public long UnexposedFloodRemainingPopulation => this.Population - (long)(this.PopulationKilled + this.PopulationEvacuated + this.ExposedFloodPopulation);
        /// <summary>
        /// Counterpart for the structure-exposed pool; the two exposed pools are drawn separately
        /// from the same remaining population.
        /// </summary>
        public long UnexposedStructureRemainingPopulation => this.Population - (long)(this.PopulationKilled + this.PopulationEvacuated + this.ExposedStructurePopulation);
        public long RemainingPopulation => this.Population - (long)(this.PopulationKilled + this.PopulationEvacuated);
        /// <summary>
        /// Hoarded supplies count as spent here, so hoarding shrinks what DoPreparness can still
        /// use.
        /// </summary>
        public float RemainingSupplies => this.Supplies - (this.UsedSupplies + this.HordedSupplies);
        public float AllUsedSupplies => this.UsedSupplies + this.HordedSupplies;
        public float GdpMagnitude { get; set; }
        public float GdpMagnitudeMax { get; set; }
        public float GdpDamageMagnitude { get; set; }

        /// <summary>
        /// Speed multipliers for evacuation and preparation, kept between 0.01 and 1 by
        /// DoConfusion; 1 means no slowdown.
        /// </summary>
        public float _evacConfusionRate = DefaultConfusionRate;
        public float _prepareConfusionRate = DefaultConfusionRate;
        /// <summary>
        /// Confusion toggles on wall-clock time, so the interval is measured in real seconds,
        /// independent of Consts.timeStep.
        /// </summary>
        private DateTime _confusionStartTime = DateTime.UtcNow;
        private readonly float _confusionInterval = 2f;
        private bool _confusionActive;
        private readonly CityWarnWorker _cityWarnWorker;
        private readonly HurricaneManager _hurricaneManager;
        private readonly SkillsManager _skillsManager;
        private readonly GameStatManager _gameStatManager;
        /// <summary>
        /// Set at the start of every Tick; the Do* methods read it, so they depend on Tick having
        /// run first.
        /// </summary>
        private PlayerSkillAggregate _playerSkills;

        /// <summary>
        /// Zenject factory: callers pass the area and the city data, and the container supplies the
        /// remaining constructor arguments.
        /// </summary>
        public class Factory : PlaceholderFactory<PlayerArea, CityFileData, PlayerCity>
        {
        }

        /// <summary>
        /// Copies the file data into simulation fields and derives supplies and flood factors. With
        /// null cityData it returns right after storing the services, leaving PlayerArea unset and
        /// every city value at its default.
        /// </summary>
        public PlayerCity(PlayerArea playerArea, CityFileData cityData, 
            CityWarnWorker cityWarnWorker, 
            HurricaneManager hurricaneManager, 
            SkillsManager skillsManager, GameStatManager gameStatManager)
        {
            _cityWarnWorker = cityWarnWorker;
            _hurricaneManager = hurricaneManager;
            _skillsManager = skillsManager;
            _gameStatManager = gameStatManager;

            if (cityData == null)
                return;

            this.PlayerArea = playerArea;

            this.GdpMagnitude = playerArea.GdpMagnitude;
            this.GdpDamageMagnitude = playerArea.GdpDamageMagnitude;
            this.GdpMagnitudeMax = playerArea.GdpMagnitudeMax;

            this.Id = cityData.Id;
            this.Population = cityData.Population;
            this.Name = cityData.Name;
            // The 2D map position becomes a Vector3 with z 0, which DoDamage compares with the
            // hurricane position using a 3D distance.
            this.Position = new Vector3(cityData.Position.X, cityData.Position.Y, 0f);
            this.Height = cityData.Height;
            this.StartingStructuralHealth = cityData.TotalStructureHealth;
            this.StartingFloodHealth = cityData.TotalFloodHealth;
            // Starting supplies scale with the area's maximum GDP magnitude; for example, a
            // GdpMagnitudeMax of 1.5 gives 300.
            this.Supplies = 200f * this.GdpMagnitudeMax;
            this.InFloodZone = this.Height <= Consts.minFloodHeight;

            // Lower cities flood harder and higher ones drain faster: height 5 gives
            // FloodIntensityMax 4 and FloodIntensity 1. A height of 0 or below sets both to 0, so
            // DoFloodDamage then adds no flood damage and RecedeFloodDamage removes none.
            this.FloodIntensityMax = this.Height > 0 ? 5f - (this.Height / 5f) : 0;
            this.FloodIntensity = this.Height > 0 ? this.Height / 5f : 0;
            this.StartingHealth = this.StartingStructuralHealth + this.StartingFloodHealth;
        }

        /// <summary>
        /// Only warned cities prepare and evacuate, while damage runs every tick. Confusion runs
        /// first because it sets the rates the next two steps use. Preparation comes before
        /// evacuation because evacuation is driven by the PreparedPopulation and PreparedLevel just
        /// updated.
        /// </summary>
        public void Tick()
        {
            var cityIsWarned = _cityWarnWorker.IsCityWarned(this.Id);
            _playerSkills = _skillsManager.SkillsAggregate;
            if (cityIsWarned)
            {
                // Before and after values are truncated to whole people, so each tick reports only
                // whole people crossed while fractions carry on in the float fields. For example,
                // prepared going from 10.7 to 11.2 reports 1.
                var beforeTickPreparedPopulation = (long)this.PreparedPopulation;
                var beforeTickEvacuatingPopulation = (long)this.PopulationEvacuated;

                DoConfusion();
                DoPreparness();
                DoEvacuation();

                var preparedThisTick = (long)this.PreparedPopulation - beforeTickPreparedPopulation;
                var evacuatedThisTick = (long)this.PopulationEvacuated - beforeTickEvacuatingPopulation;

                this.PlayerArea.AreaDamage.Prepared += preparedThisTick;
                this.PlayerArea.AreaDamage.Evacuated += evacuatedThisTick;
                this.PlayerArea.AreaDamageTotal.Prepared += preparedThisTick;
                this.PlayerArea.AreaDamageTotal.Evacuated += evacuatedThisTick;

                _gameStatManager.Prepared += preparedThisTick;
                _gameStatManager.Evacuated += evacuatedThisTick;
            }

            DoDamage();
        }

        /// <summary>
        /// Applies this tick's damage and kills, then adds the deltas to the area's per-period and
        /// total counters and to the game stats. Starting values are captured as longs, so each
        /// delta is a truncated difference, as in Tick.
        /// </summary>
        private void DoDamage()
        {
            var totalStructuralDamage = (long)this.StructuralDamage;
            var totalFloodDamage = (long)this.TotalFloodDamage;
            var totalStructuralKilled = (long)this.PopulationStructuralKilled;
            var totalFloodKilled = (long)this.PopulationFloodKilled;

            var radius = _hurricaneManager.radius;
            var dist = Vector3.Distance(this.Position, _hurricaneManager.position);
            // Outside the radius no new damage is done, but the flood recedes and people still in
            // the flood-exposed pool keep dying, and those kills still feed hurricane growth. This
            // early return also skips CitiesWithinHurricane.
            if (dist > radius)
            {
                RecedeFloodDamage();

                var floodKills = DoFloodKills();
                DoHurricaneStrengthFlood(0f, floodKills);

                var floodKilledThisTick1 = (long)this.PopulationFloodKilled - totalFloodKilled;
                this.PlayerArea.AreaDamage.FloodKilled += floodKilledThisTick1;
                this.PlayerArea.AreaDamage.PopulationKilled += floodKilledThisTick1;
                this.PlayerArea.AreaDamageTotal.FloodKilled += floodKilledThisTick1;
                this.PlayerArea.AreaDamageTotal.PopulationKilled += floodKilledThisTick1;

                _gameStatManager.PopulationKilled += floodKilledThisTick1;
                return;
            }

            // Closeness to the eye runs from 0 at the edge to 1 at the centre. For example, radius
            // 10 and distance 4 give 0.6, and with strength 50 the strength at the city is 30.
            var calcStructDmg = radius - dist;
            float calcFloodDamage = 0;
            float structKills;
            calcStructDmg = Mathf.Clamp(calcStructDmg, 0, radius);
            calcStructDmg = calcStructDmg > 0 ? calcStructDmg / radius : 0;

            var hurricaneStrengthAtCity = calcStructDmg * _hurricaneManager.strength;
            
            // The landfall skill adds strength, scaled by the same closeness, only for cities in
            // the area GameStatManager reports as current.
            if (_gameStatManager.CurrentArea != null && _gameStatManager.CurrentArea.Id == PlayerArea.Id)
                hurricaneStrengthAtCity += calcStructDmg * _playerSkills.LandfallDamage;

            // calcStructDmg now holds the structure damage added this tick, which drives structure
            // kills and growth. Flood kills run after flood damage so that people newly exposed
            // this tick can already die in it.
            calcStructDmg = DoStructureDamage(hurricaneStrengthAtCity);
            calcFloodDamage = DoFloodDamage(hurricaneStrengthAtCity);
            structKills = DoStructKills(calcStructDmg);

            var floodKills1 = DoFloodKills();
            DoHurricaneStrengthFlood(calcFloodDamage, floodKills1);
            DoHurricaneStrengthStruct(calcStructDmg, structKills);

            var floodDamageThisTick = (long)this.TotalFloodDamage - totalFloodDamage;
            var structureDamageThisTick = (long)this.StructuralDamage - totalStructuralDamage;
            var floodKilledThisTick = (long)this.PopulationFloodKilled - totalFloodKilled;
            var structureKilledThisTick = (long)this.PopulationStructuralKilled - totalStructuralKilled;
            var totalPopulationKilledThisTick = floodKilledThisTick + structureKilledThisTick;

            this.PlayerArea.AreaDamage.StructureDamage += structureDamageThisTick; //using StructuralDamage loses data inbetween ticks
            this.PlayerArea.AreaDamage.FloodDamage += floodDamageThisTick; //using FloodDamage loses data inbetween ticks
            this.PlayerArea.AreaDamage.PopulationKilled += totalPopulationKilledThisTick;
            this.PlayerArea.AreaDamage.StructureKilled += structureKilledThisTick;
            this.PlayerArea.AreaDamage.FloodKilled += floodKilledThisTick;

            this.PlayerArea.AreaDamageTotal.StructureDamage += structureDamageThisTick; //using StructuralDamage loses data inbetween ticks
            this.PlayerArea.AreaDamageTotal.FloodDamage += floodDamageThisTick; //using FloodDamage loses data inbetween ticks
            this.PlayerArea.AreaDamageTotal.PopulationKilled += totalPopulationKilledThisTick;
            this.PlayerArea.AreaDamageTotal.StructureKilled += structureKilledThisTick;
            this.PlayerArea.AreaDamageTotal.FloodKilled += floodKilledThisTick;
            // Incremented on every tick the city is inside the radius, so it counts city-ticks
            // rather than distinct cities.
            this.PlayerArea.AreaDamageTotal.CitiesWithinHurricane++;

            _gameStatManager.FloodDamage += floodDamageThisTick;
            _gameStatManager.StructureDamage += structureDamageThisTick;
            _gameStatManager.PopulationKilled += totalPopulationKilledThisTick;
        }

        /// <summary>
        /// Grows hurricane strength from this tick's structure damage plus kills weighted by
        /// Consts.strengthGainedForKill, only while the hurricane is not over land. DamageGrowth
        /// multiplies the whole increase, so a DamageGrowth of 0 means no gain.
        /// </summary>
        private void DoHurricaneStrengthStruct(float calcStructDamage, float structKills)
        {
            if (_hurricaneManager.isOverLand)
                return;

            // strength increases by percentage of damage done
            var strengthGrowth = calcStructDamage;
            var strengthGrowthKill = structKills * Consts.strengthGainedForKill;
            var strengthIncrease = (strengthGrowth + strengthGrowthKill) * Consts.strengthGainedScale * _playerSkills.DamageGrowth;
            strengthIncrease *= _hurricaneManager.strengthScale;
            _hurricaneManager.strength += strengthIncrease * Consts.timeStep;
        }

        /// <summary>
        /// Flood counterpart with the same formula; outside the radius DoDamage passes 0 damage, so
        /// only flood kills count there.
        /// </summary>
        private void DoHurricaneStrengthFlood(float calcFloodDamage, float floodKills)
        {
            if (_hurricaneManager.isOverLand)
                return;

            // strength increases by percentage of damage done
            var strengthGrowth = calcFloodDamage;
            var strengthGrowthKill = floodKills * Consts.strengthGainedForKill;
            var strengthIncrease = (strengthGrowth + strengthGrowthKill) * Consts.strengthGainedScale * _playerSkills.DamageGrowth;
            strengthIncrease *= _hurricaneManager.strengthScale;
            _hurricaneManager.strength += strengthIncrease * Consts.timeStep;
        }

        /// <summary>
        /// Kills part of the flood-exposed pool in proportion to flood health lost, the fraction
        /// still alive, the death rate and the time step, capped by the exposed pool and by the
        /// remaining population. For example, 1000 exposed, half the flood health lost,
        /// GdpDamageMagnitude 1 and 10% already dead give 450 times floodKillRate, deathRate and
        /// timeStep. The guard also prevents division by a zero health or population. Returns the
        /// number killed.
        /// </summary>
        private float DoFloodKills()
        {
            if (this.StartingFloodHealth <= 0 || this.RemainingPopulation <= 0)
                return 0f;

            var startingPopulationKilled = this.PopulationKilled;
            var numberPopulation = 1 - (this.PopulationKilled / (float)Population);
            // This uses the current, receding FloodDamage rather than TotalFloodDamage, so kills
            // slow as the water drains.
            var calcStructureDmg = this.FloodDamage / this.StartingFloodHealth * this.GdpDamageMagnitude;
            var floodKilled = ExposedFloodPopulation * calcStructureDmg * Consts.floodKillRate * numberPopulation;
            floodKilled *= _hurricaneManager.deathRate;
            floodKilled *= Consts.timeStep;
            if (floodKilled > this.ExposedFloodPopulation)
                floodKilled = this.ExposedFloodPopulation;
            if (floodKilled > this.RemainingPopulation)
                floodKilled = this.RemainingPopulation;

            this.PopulationFloodKilled += floodKilled;
            this.PopulationKilled += floodKilled;
            this.ExposedFloodPopulation -= floodKilled;

            return this.PopulationKilled - startingPopulationKilled;
        }

        /// <summary>
        /// Structure counterpart of DoFloodKills, driven by the damage added this tick rather than
        /// a fraction of health, so kills stop once DoStructureDamage stops adding damage. The
        /// remaining-population guard also covers a zero Population before the division.
        /// </summary>
        private float DoStructKills(float calcStructDmg)
        {
            if (this.RemainingPopulation <= 0)
                return 0f;

            var startingPopulationKilled = this.PopulationKilled;
            var numberPopulation = 1 - (this.PopulationKilled / (float)Population);
            var calcSd = calcStructDmg * GdpDamageMagnitude;
            var killed = ExposedStructurePopulation * calcSd * Consts.structKillRate * numberPopulation;
            killed *= _hurricaneManager.deathRate;
            killed *= Consts.timeStep;
            if (killed > ExposedStructurePopulation)
                killed = ExposedStructurePopulation;
            if (killed > RemainingPopulation)
                killed = RemainingPopulation;
            ExposedStructurePopulation -= killed;
            PopulationStructuralKilled += killed;
            PopulationKilled += killed;

            return this.PopulationKilled - startingPopulationKilled;
        }

        /// <summary>
        /// The confusion phase flips every interval. While it is active, each rate is 1 plus its
        /// ability, clamped to 0.01 to 1, so only negative abilities slow things: -0.4 gives 0.6,
        /// while any positive value clamps to 1. While it is inactive, both rates are 1. This runs
        /// only for warned cities, and the first flip comes at least 2 seconds after construction.
        /// </summary>
        private void DoConfusion()
        {
            if ((DateTime.UtcNow - _confusionStartTime).TotalSeconds < _confusionInterval)
                return;

            _confusionActive = !_confusionActive;

            _evacConfusionRate = _confusionActive ? 1.0f + _playerSkills.evacuationRateConfusionAbility : DefaultConfusionRate;
            _prepareConfusionRate = _confusionActive ? 1.0f + _playerSkills.prepareRateConfusionAbility : DefaultConfusionRate;

            _prepareConfusionRate = Mathf.Clamp(_prepareConfusionRate, 0.01f, 1f);
            _evacConfusionRate = Mathf.Clamp(_evacConfusionRate, 0.01f, 1f);
            _confusionStartTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Spends supplies and turns the total spent into prepared people once the storm is strong
        /// enough. Returns this tick's change.
        /// </summary>
        private float DoPreparness()
        {
            // Effective category: hurricane category n counts as n + 2 (category 1 gives 3), a
            // tropical-storm category of 2 or more replaces it with its own value, and anything
            // weaker stays 0.
            var category = 0;
            if (_hurricaneManager.category >= 1)
                category = _hurricaneManager.category + 2;
            if (_hurricaneManager.tropicalStormCategory >= 2)
                category = _hurricaneManager.tropicalStormCategory;

            // hurricane level is named differently on tropical storm
            if (_hurricaneManager.category >= Consts.prepareHurricaneStrength || 
                _hurricaneManager.tropicalStormCategory >= 2)
            {
                // Supply use scales with the square of what is left, through ratio, so spending
                // slows as stocks drop. For example, Supplies 300 with 150 left, GdpMagnitudeMax
                // 1.5 and category 3 give 150 × 1.5 × 0.5 × 3 = 337.5 before Consts.supplyRate and
                // the time step.
                var ratio = RemainingSupplies / Supplies;

                // remaining supplies get used in damage here. 
                // this is the amount of supplies being used up
                var remainingSuppliesDamage = RemainingSupplies * GdpMagnitudeMax * ratio * category;

                var supplyDamage = remainingSuppliesDamage * Consts.supplyRate;
                var supplyRate = 1 + _playerSkills.supplyRateAbility;
                var calcSupplyDamage = supplyDamage * supplyRate;

                var supplyDamageMitigation = remainingSuppliesDamage * Consts.supplyRate * Consts.timeStep;
                var supplyMitigationAmount = calcSupplyDamage * Consts.timeStep;

                // With a positive supply skill, the unboosted amount is first moved into
                // HordedSupplies, capped at what is left. This lowers RemainingSupplies before the
                // boosted use below is capped.
                if (_playerSkills.supplyRateAbility > 0)
                {
                    if (RemainingSupplies < supplyDamageMitigation)
                        supplyDamageMitigation = RemainingSupplies;
                    HordedSupplies += supplyDamageMitigation;
                }

                if (supplyMitigationAmount > RemainingSupplies)
                    supplyMitigationAmount = RemainingSupplies;

                UsedSupplies += supplyMitigationAmount;

                var usedRatio = UsedSupplies / Supplies;
                // Preparation follows the cumulative UsedSupplies, squared through usedRatio, not
                // this tick's use, so prepared people keep growing each tick after supplies run
                // out, up to the Population cap.
                var preparedSupplyPopulation = UsedSupplies * GdpMagnitudeMax * usedRatio * category * Consts.prepareRate;

                var rate = 1 + _playerSkills.prepareRateAbility;
                var preparedChange = preparedSupplyPopulation * rate * _prepareConfusionRate * Consts.timeStep;

                PreparedPopulation += preparedChange;
                if (PreparedPopulation > Population)
                    PreparedPopulation = Population;
                PreparedLevel = PreparedPopulation / Population;
                return preparedChange;
            }

            return 0f;
        }

        /// <summary>
        /// Evacuation runs only when the hurricane category itself reaches
        /// Consts.evacHurricaneStrength; the tropical-storm category is ignored. The amount grows
        /// with PreparedPopulation times PreparedLevel, that is, with the square of preparedness,
        /// and is capped by the remaining population. PreparedPopulation is not reduced by
        /// evacuation.
        /// </summary>
        private float DoEvacuation()
        {
            if (_hurricaneManager.category >= Consts.evacHurricaneStrength)
            {
                var category = _hurricaneManager.category;
                var calcEvacuation = PreparedPopulation * PreparedLevel * GdpMagnitudeMax * category * Consts.evacRate;
                var evacuationRate = 1 + _playerSkills.evacuationRateAbility;
                var evacuated = calcEvacuation * evacuationRate * _evacConfusionRate * Consts.timeStep;
                if (evacuated > RemainingPopulation)
                    evacuated = RemainingPopulation;
                PopulationEvacuated += evacuated;
                return evacuated;
            }
            return 0f;
        }

        /// <summary>
        /// Adds structure damage that shrinks as health runs out, clamped to
        /// StartingStructuralHealth; a zero starting health returns at once. The fraction of health
        /// lost this tick moves the same fraction of unexposed people into the structure-exposed
        /// pool: with health 1000, damage going from 200 to 300 and 5000 unexposed, 500 become
        /// exposed. Returns the amount before clamping.
        /// </summary>
        private float DoStructureDamage(float hurricaneStrengthAtCity)
        {
            if (this.StructuralDamage >= this.StartingStructuralHealth)
                return 0f;

            var damage = this.StructuralDamage;
            var number = 1 - (this.StructuralDamage / this.StartingStructuralHealth);
            var calcHurricaneStrength = hurricaneStrengthAtCity * (Consts.structDamageRate + _playerSkills.StructureDamage) * number;
            calcHurricaneStrength *= Consts.timeStep;
            this.StructuralDamage += calcHurricaneStrength;
            this.StructuralDamage = Mathf.Clamp(this.StructuralDamage, 0, this.StartingStructuralHealth);
            var changedDamageNormalized = (this.StructuralDamage - damage) / StartingStructuralHealth;
            this.ExposedStructurePopulation += UnexposedStructureRemainingPopulation * changedDamageNormalized;
            return calcHurricaneStrength;
        }

        /// <summary>
        /// Flood damage is tracked twice: FloodDamage rises and recedes, while TotalFloodDamage
        /// only accumulates and stops further flooding at StartingFloodHealth even after the water
        /// drains. Only cities at or below Consts.minFloodHeight take flood damage, and exposure
        /// moves people as in DoStructureDamage but into the flood pool.
        /// </summary>
        private float DoFloodDamage(float hurricaneStrengthAtCity)
        {
            if (this.TotalFloodDamage >= this.StartingFloodHealth)
                return 0f;

            var done = 0f;
            if (this.Height <= Consts.minFloodHeight)
            {
                var damage = this.FloodDamage;
                var damageLeft = 1 - (this.TotalFloodDamage / this.StartingFloodHealth);
                var floodDamage = Consts.floodDamageRate + _playerSkills.FloodDamage;
                done = hurricaneStrengthAtCity * this.FloodIntensityMax * floodDamage * damageLeft;
                done *= Consts.timeStep;
                this.FloodDamage += done;
                this.TotalFloodDamage += done;
                this.FloodDamage = Mathf.Clamp(this.FloodDamage, 0, this.StartingFloodHealth);
                this.TotalFloodDamage = Mathf.Clamp(this.TotalFloodDamage, 0, this.StartingFloodHealth);

                var changedDamageNormalized = (this.FloodDamage - damage) / StartingFloodHealth;
                this.ExposedFloodPopulation += this.UnexposedFloodRemainingPopulation * changedDamageNormalized;
            }

            // When no flood damage was added, the water recedes instead. The early return above
            // skips this, so once TotalFloodDamage reaches StartingFloodHealth the water recedes
            // only while the city is outside the radius.
            if (done <= 0)
                RecedeFloodDamage();

            return done;
        }

        /// <summary>
        /// Lowers current flood damage by Consts.floodRecedeRate times FloodIntensity, boosted by
        /// the recede skill and scaled by the time step, never below 0. It removes the same
        /// fraction from the flood-exposed pool: damage falling from 100 to 75 cuts 800 exposed to
        /// 600. The opening guard avoids dividing by zero in percent.
        /// </summary>
        private void RecedeFloodDamage()
        {
            if (this.FloodDamage <= 0)
                return;

            var damage = this.FloodDamage;
            var floodRecedeRateUpgradeLog = Consts.floodRecedeRate;
            var rateDecreaseHeight = floodRecedeRateUpgradeLog * this.FloodIntensity;
            var floodRate = 1 + _playerSkills.floodRecedeRateAbility;

            rateDecreaseHeight *= floodRate;
            this.FloodDamage -= rateDecreaseHeight * Consts.timeStep;
            this.FloodDamage = Mathf.Clamp(this.FloodDamage, 0, float.MaxValue);

            var percent = (damage - this.FloodDamage) / damage;
            this.ExposedFloodPopulation -= this.ExposedFloodPopulation * percent;
            if (this.ExposedFloodPopulation <= 0)
                this.ExposedFloodPopulation = 0;
        }
    }

    /// <summary>
    /// Sums of purchased skill modifiers; PlayerCity reads the six abilities and the
    /// StructureDamage, FloodDamage, LandfallDamage and DamageGrowth strengths.
    /// </summary>
    public class PlayerSkillAggregate
    {
        public float supplyRateAbility;
        public float prepareRateAbility;
        public float floodRecedeRateAbility;
        public float evacuationRateAbility;
        public float prepareRateConfusionAbility;
        public float evacuationRateConfusionAbility;

        [Description("Turn Speed")]
        public int TurnSpeed;
        [Description("Turn Recovery Rate")]
        public float TurnRecoveryRate;
        [Description("Additional hurricane velocity")]
        public int HurricaneVelocity;
        [Description("How much water vapor consumption increases hurricane strength")]
        public float WaterVapor;
        [Description("How much traveling over water increases hurricane strength")]
        public float WaterStrength;
        public float LandStrength;
        [Description("Structure damage multiplier")]
        public float StructureDamage;
        [Description("Low lying area damage multiplier")]
        public float FloodDamage;
        [Description("Gust strength multiplier")]
        public float LandfallDamage;
        [Description("Growth rate of strength when over warm water zone multiplier")]
        public float DamageGrowth;

        /// <summary>
        /// Each Set method resets only its own group of fields, then adds the values of each
        /// catalogue skill whose name matches a purchased name. Unmatched names are skipped, a name
        /// listed twice is added twice, and if several skills share a name only the first counts.
        /// </summary>
        public void SetCapacity(System.Collections.Generic.List<Scriptable.Skills.CapacitySkill> skills, System.Collections.Generic.List<string> purchasedSkills)
        {
            this.TurnSpeed = 0;
            this.TurnRecoveryRate = 0f;
            this.HurricaneVelocity = 0;
            this.WaterVapor = 0f;
            this.WaterStrength = 0;
            this.LandStrength = 0f;
            foreach (var purchasedSkill in purchasedSkills)
            {
                var skill = skills.FirstOrDefault(x => x.name == purchasedSkill);
                if (skill == null)
                    continue;

                this.TurnSpeed += skill.TurnSpeed;
                this.TurnRecoveryRate += skill.TurnRecoveryRate;
                this.HurricaneVelocity += skill.HurricaneVelocity;
                this.WaterVapor += skill.WaterVapor;
                this.WaterStrength += skill.WaterStrength;
                this.LandStrength += skill.LandStrength;
            }
        }

        /// <summary>
        /// Same pattern for the strength multipliers; since they restart at 0, hurricane growth in
        /// PlayerCity is zero unless a matched skill supplies DamageGrowth.
        /// </summary>
        public void SetStrengths(System.Collections.Generic.List<Scriptable.Skills.StrengthSkill> skills, System.Collections.Generic.List<string> purchasedSkills)
        {
            this.StructureDamage = 0f;
            this.FloodDamage = 0f;
            this.LandfallDamage = 0f;
            this.DamageGrowth = 0f;

            foreach (var purchasedSkill in purchasedSkills)
            {
                var skill = skills.FirstOrDefault(x => x.name == purchasedSkill);
                if (skill == null)
                    continue;

                this.StructureDamage += skill.StructureDamage;
                this.FloodDamage += skill.FloodDamage;
                this.LandfallDamage += skill.LandfallDamage;
                this.DamageGrowth += skill.DamageGrowth;
            }
        }

        /// <summary>
        /// Same pattern for the ability rates, where catalogue field names differ from the
        /// aggregate's; for example, evacuationConfusionRate feeds evacuationRateConfusionAbility.
        /// </summary>
        public void SetAbilities(System.Collections.Generic.List<Scriptable.Skills.AbilitySkill> skills, System.Collections.Generic.List<string> purchasedSkills)
        {
            this.prepareRateConfusionAbility = 0f;
            evacuationRateConfusionAbility = 0f;
            evacuationRateAbility = 0f;
            floodRecedeRateAbility = 0f;
            prepareRateAbility = 0f;
            supplyRateAbility = 0f;

            foreach (var purchasedSkill in purchasedSkills)
            {
                var skill = skills.FirstOrDefault(x => x.name == purchasedSkill);
                if (skill == null)
                    continue;

                this.evacuationRateConfusionAbility += skill.evacuationConfusionRate;
                this.evacuationRateAbility += skill.evacuationRate;
                this.floodRecedeRateAbility += skill.floodRecedeRate;
                this.prepareRateConfusionAbility += skill.prepareConfusionRate;
                this.supplyRateAbility += skill.supplyRate;
                this.prepareRateAbility += skill.prepareRate;
            }
        }
    }
}
