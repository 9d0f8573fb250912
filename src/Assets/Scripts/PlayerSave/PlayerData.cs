/*
 * Plain player progress container holding skill points, completed quest ids, purchased skill names
 * and bought store items, with every list starting empty rather than null.
 */
using System.Collections.Generic;

using Assets.Scripts.IAP;


namespace Assets.Scripts.PlayerSave
{
    public class PlayerData
    {
        public int SkillPoints;
        public List<int> CompletedQuests = new List<int>();
        public List<string> PurchasedSkills = new List<string>();
        public List<IAPPurchasedItem> PurchasedNonConsumableItems = new List<IAPPurchasedItem>();
        public List<IAPPurchasedItem> PurchasedConsumableItems = new List<IAPPurchasedItem>();
    }
}
