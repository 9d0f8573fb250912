/*
 * Keeps the player's persistent save (skill points, purchased skills, completed quests and in-app
 * purchases) as one PlayerData object. The object is loaded once in the constructor and written
 * back whole, AES-encrypted through ES3, after each change it tracks. Signals drive most of the
 * changes: point grants add points, a finished reward video adds 5, and purchase requests spend
 * points, and each of these fires SkillPointChangeSignal. The constructor also loads the realistic
 * and global warming quest lists from Resources, and CompletedAllQuests checks them against the
 * completed quest ids.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.IAP;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.PlayerSave;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Managers
{
	public class PlayerDataManager
	{
		public int SkillPoints
		{
			get
			{
				return this.Data.SkillPoints;
			}
		}

		public List<string> PurchasedSkills
		{
			get
			{
				return this.Data.PurchasedSkills;
			}
		}

		public PlayerDataManager(SignalBus signalBus)
		{
			// Save and Load both pass these settings, so the file can only be read back with the
			// same encryption settings.
			this._settings = new ES3Settings(ES3.EncryptionType.AES, "ENCRYPTION_KEY_PLACEHOLDER");
			this._signalBus = signalBus;
			// Data is loaded before any handler is registered, so no handler sees it unset.
			this.Load();
			this._signalBus.Subscribe<SkillPointIncreaseSignal>(delegate(SkillPointIncreaseSignal signal)
			{
				this.IncreaseSkillPoints((int)signal.Amount);
			});
            _signalBus.Subscribe<RewardVideoCompletedSignal>(delegate ()
            {
                this.IncreaseSkillPoints(5);
            });
            // Zenject fires signals synchronously. A successful purchase fires PurchaseSkillSignal
            // again from inside PurchaseSkill, which re-enters this handler; by then the skill is
            // owned, so PurchaseSkill returns false and the loop ends.
            this._signalBus.Subscribe<PurchaseSkillSignal>(delegate(PurchaseSkillSignal signal)
			{
				if (this.PurchaseSkill(signal.Skill))
				{
					this._signalBus.Fire(new SkillPointChangeSignal(this.SkillPoints));
				}
			});
			// Category 1 is loaded first and categories 2 to 5 are appended, so the list is
			// ordered by category and then by id within each folder.
			this._realisticQuests = (from x in Resources.LoadAll<Quest>("Quests/Realistic/Cat1")
			orderby x.id
			select x).ToList<Quest>();
			for (int i = 2; i <= 5; i++)
			{
				this._realisticQuests.AddRange(from x in Resources.LoadAll<Quest>(string.Format("Quests/Realistic/Cat{0}", i))
				orderby x.id
				select x);
			}
			this._globalWarmingQuests.AddRange(from x in Resources.LoadAll<Quest>("Quests/GlobalWarming/Page1")
			orderby x.id
			select x);
		}

		public bool CompletedAllQuests(GameScenario scenario)
		{
			// The freeplay variants always count as complete. Realistic and GlobalWarming need
			// every loaded quest id to be completed, so an empty quest list also counts as
			// complete. Any other scenario value returns false.
			return scenario == GameScenario.Freeplay || scenario == GameScenario.RealisticFreeplay || scenario == GameScenario.GlobalWarmingFreeplay || (scenario == GameScenario.Realistic && this._realisticQuests.All((Quest x) => this.QuestCompleted(x.id))) || (scenario == GameScenario.GlobalWarming && this._globalWarmingQuests.All((Quest x) => this.QuestCompleted(x.id)));
		}

		public void UpdateSoundSettings(float music, float sound)
		{
			// These go to PlayerPrefs, not to the encrypted save.
			PlayerPrefs.SetFloat(Consts.playerPrefMusicVolume, music);
			PlayerPrefs.SetFloat(Consts.playerPrefSoundVolume, sound);
		}

		public bool HasSkill(BaseSkill skill)
		{
			// Ownership is recorded by asset name, so renaming a skill asset drops ownership of
			// it.
			return skill != null && this.Data.PurchasedSkills.Contains(skill.name);
		}

		public bool CanPurchaseSkill(BaseSkill skill)
		{
			// Example: with 10 points, a skill costing 10 can be bought if it is not already
			// owned.
			return skill != null && this.Data.SkillPoints >= skill.cost && !this.HasSkill(skill);
		}

		public bool HasNonConsumableItem(IAPItem item)
		{
			return this.Data.PurchasedNonConsumableItems.Exists((IAPPurchasedItem x) => x.Item == item);
		}

		public void SaveNonConsumableItem(IAPPurchasedItem item)
		{
			if (this.Data.PurchasedNonConsumableItems.Exists((IAPPurchasedItem x) => x.Item == item.Item))
			{
				return;
			}
			this.Data.PurchasedNonConsumableItems.Add(item);
			this.Save();
		}

		public void SaveConsumableItem(IAPPurchasedItem item)
		{
			// Consumables are deduplicated by transaction id, unlike non-consumables, which are
			// deduplicated by item; repeat buys of one item are all kept, but a replayed
			// transaction is not.
			if (this.Data.PurchasedConsumableItems.Exists((IAPPurchasedItem x) => x.TransactionID == item.TransactionID))
			{
				return;
			}
			this.Data.PurchasedConsumableItems.Add(item);
			this.Save();
		}

		public bool QuestCompleted(int questId)
		{
			return this.Data.CompletedQuests.Contains(questId);
		}

		/// <summary>
		/// Saves before notifying, so listeners that read the total see the stored value.
		/// </summary>
		private void IncreaseSkillPoints(int points)
		{
			this.Data.SkillPoints += points;
			this.Save();
			this._signalBus.Fire(new SkillPointChangeSignal(this.Data.SkillPoints));
		}

		/// <summary>
		/// Points are granted only on the first completion of a quest, and unlike a grant, no
		/// SkillPointChangeSignal is fired here.
		/// </summary>
		public void CompleteQuest(Quest quest)
		{
			if (this.Data.CompletedQuests.Exists((int x) => x == quest.id))
			{
				return;
			}
			this.Data.CompletedQuests.Add(quest.id);
			this.Data.SkillPoints += quest.skillPoints;
			this.Save();
		}

		private void Save()
		{
            ES3.Save<PlayerData>("player-save-2.0.0", this.Data, this._settings);
		}

		private void Load()
		{
            // If the key is missing, a fresh PlayerData is used until the next Save writes it.
            this.Data = ES3.Load("player-save-2.0.0", new PlayerData(), this._settings);
		}

		private bool PurchaseSkill(BaseSkill skill)
		{
			if (!this.CanPurchaseSkill(skill))
			{
				return false;
			}
			// The name is recorded and the points deducted before the signals fire, so listeners
			// already see the skill as owned and the new total.
			this.Data.PurchasedSkills.Add(skill.name);
			this.Data.SkillPoints -= skill.cost;
			this._signalBus.Fire(new PurchaseSkillSignal(skill));
			this._signalBus.Fire(new SkillPointChangeSignal(this.Data.SkillPoints));
			this.Save();
			return true;
		}

		private const string PlayerDataSaveGameName = "player-save-2.0.0";

		private readonly SignalBus _signalBus;

		private PlayerData Data;

		private readonly List<Quest> _realisticQuests = new List<Quest>();

		private readonly List<Quest> _globalWarmingQuests = new List<Quest>();

		private ES3Settings _settings;
	}
}
