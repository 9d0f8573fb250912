/*
 * Gathers every loaded AbilitySkill, StrengthSkill and CapacitySkill asset, and rebuilds
 * PlayerSkillAggregate from the player's purchased skill names. The rebuild runs at construction
 * and again whenever skill points change or a skill is purchased. The manager also counts the
 * upgrades the player can buy right now.
 */
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Managers
{
	public class SkillsManager
	{
		public SkillsManager(SignalBus signalBus, PlayerDataManager playerDataManager)
		{
			this._playerDataManager = playerDataManager;
			// FindObjectsOfTypeAll returns only the assets loaded at this moment, and the lists
			// stay fixed after construction.
			this._abilities = Resources.FindObjectsOfTypeAll<AbilitySkill>().ToList<AbilitySkill>();
			this._strength = Resources.FindObjectsOfTypeAll<StrengthSkill>().ToList<StrengthSkill>();
			this._capacity = Resources.FindObjectsOfTypeAll<CapacitySkill>().ToList<CapacitySkill>();
			this._allUpgrades.AddRange(this._abilities);
			this._allUpgrades.AddRange(this._strength);
			this._allUpgrades.AddRange(this._capacity);
			// Each signal triggers a full rebuild from the current purchases, so repeated signals
			// give the same result.
			signalBus.Subscribe<SkillPointChangeSignal>(this.GenerateSkillAggregate);
			signalBus.Subscribe<PurchaseSkillSignal>(this.GenerateSkillAggregate);
			this.GenerateSkillAggregate();
		}

		/// <summary>
		/// Counts skills that are both affordable and not yet owned. Example: with 12 points and
		/// unowned skills costing 5, 10 and 15, the count is 2.
		/// </summary>
		public int NumberOfUpgradesCanBePurchased()
		{
			int skillsPoints = this._playerDataManager.SkillPoints;
			int count = 0;
			this._allUpgrades.ForEach(delegate(BaseSkill x)
			{
				if (skillsPoints >= x.cost && this._playerDataManager.CanPurchaseSkill(x))
				{
					count++;
				}
			});
			return count;
		}

		/// <summary>
		/// The Set calls mark which skills are purchased by name. The totals add up the cost of
		/// every skill whether it is owned or not, and they are only logged. Example: ability costs
		/// 5 and 10, strength 3 and capacity 2 log TotalPoints 20.
		/// </summary>
		public void GenerateSkillAggregate()
		{
			this.SkillsAggregate.SetAbilities(this._abilities, this._playerDataManager.PurchasedSkills);
			this.SkillsAggregate.SetStrengths(this._strength, this._playerDataManager.PurchasedSkills);
			this.SkillsAggregate.SetCapacity(this._capacity, this._playerDataManager.PurchasedSkills);
			int totalAbilityPoints = 0;
			int totalCapacityPoints = 0;
			int totalStrengthPoints = 0;
			this._abilities.ForEach(delegate(AbilitySkill x)
			{
				totalAbilityPoints += x.cost;
			});
			this._strength.ForEach(delegate(StrengthSkill x)
			{
				totalStrengthPoints += x.cost;
			});
			this._capacity.ForEach(delegate(CapacitySkill x)
			{
				totalCapacityPoints += x.cost;
			});
			int totalPoints = totalAbilityPoints + totalCapacityPoints + totalStrengthPoints;
			UnityEngine.Debug.Log(string.Format("TotalPoints {0} Capacity {1} Strength {2} Ability {3}", totalPoints, totalCapacityPoints, totalStrengthPoints, totalAbilityPoints));
        }

		private readonly PlayerDataManager _playerDataManager;

		private readonly List<AbilitySkill> _abilities;

		private readonly List<StrengthSkill> _strength;

		private readonly List<CapacitySkill> _capacity;

		/// <summary>
		/// One instance, refilled on every rebuild, so holders of this reference see updates.
		/// </summary>
		public PlayerSkillAggregate SkillsAggregate = new PlayerSkillAggregate();

		private readonly List<BaseSkill> _allUpgrades = new List<BaseSkill>();
	}
}
