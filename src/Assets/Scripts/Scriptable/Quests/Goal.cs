/*
 * A quest goal made as a Unity asset. The inspector sets its type, two numeric values, a text
 * value and a completion flag. Hidden fields hold per-run tracking such as areas, countries and
 * provinces hit, damage and people totals, the target area and its indicator. Apply is an empty
 * virtual hook.
 */
using System.Collections.Generic;

using Assets.Scripts.PlayerGame;
using Assets.Scripts.UI.GameQuest;

using UnityEngine;

using Zenject;

namespace Assets.Scripts.Scriptable.Quests
{
    [CreateAssetMenu(fileName = "Goal", menuName = "Quest/New Goal")]
    public class Goal : ScriptableObject
    {
        /// <summary>
        /// This field hides the inherited Object.name, so goal.name reads this value rather than
        /// the asset's name.
        /// </summary>
        public string name;
        public GoalType type;
        public int value;
        public int value2;
        public string textValue;
        public bool completed;

        [HideInInspector] public Dictionary<int, string> areasHit = new Dictionary<int, string>();
        [HideInInspector] public Dictionary<string, string> countriesHit = new Dictionary<string, string>();
        [HideInInspector] public Dictionary<string, string> provincesHit = new Dictionary<string, string>();

        [HideInInspector] public PlayerArea goalArea;
        [HideInInspector] public long totalAreaDamage;
        [HideInInspector] public long totalAreaKills;
        [HideInInspector] public long totalAreaEvacuated;
        [HideInInspector] public long totalAreaPrepared;
        [HideInInspector] public long totalFloodDamage;
        [HideInInspector] public long totalStructureDamage;
        [HideInInspector] public AreaIndicatorController AreaIndicator;

        public virtual void Apply() { }
    }
}
