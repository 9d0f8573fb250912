/*
 * A quest asset made in the editor, holding an id, type, strength cap, reward skill points,
 * completion flag and goals. When historicalSpawn is set, SpawnManager looks up a historical spawn
 * by this asset's Object name.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.Scriptable.Quests
{
    [CreateAssetMenu(fileName = "Quest", menuName = "Quest/New Quest")]
    public class Quest : ScriptableObject
    {
        public int id;
        public QuestType type;
        public int maxstrength;

        public string questName;
        public int skillPoints;
        public bool completed;
        public List<Goal> goals;
        [HideInInspector] public int pageNumber;

        public bool historicalSpawn;
        public virtual void Apply() { }
    }
}
