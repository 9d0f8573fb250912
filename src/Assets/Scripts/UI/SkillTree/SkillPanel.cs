/*
 * Skill tree tab that, each time it is enabled, clicks its default skill button so the description
 * pane and selection box show that skill.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SkillTree
{
    public class SkillPanel : MonoBehaviour
    {
        public enum SkillPanelType
        {
            Strength,
            Capacity,
            Ability
        }

        public SkillPanelType SkillType;
        public SkillButton DefaultSkillToSelect;

        private void OnEnable()
        {
            // Single throws unless exactly one child button's skillName matches the default
            // button's skillName.
            this.GetComponentsInChildren<SkillButton>().Single(p => p.Skill.skillName == DefaultSkillToSelect.Skill.skillName).GetComponent<Button>().onClick
                .Invoke();
        }
    }
}
