/*
 * Common editor data for every skill: a name, a description, up to two prerequisite skills, two
 * icons and a cost, plus an empty virtual Apply.
 */
using UnityEngine;

namespace Assets.Scripts.Scriptable.Skills
{
    public class BaseSkill : ScriptableObject
    {
        public string skillName;
        public string description;
        public BaseSkill dependsOn;
        public BaseSkill dependsOn2;
        public Sprite icon;
        public Sprite icongs;
        public int cost;


        public virtual void Apply() { }
    }
}
