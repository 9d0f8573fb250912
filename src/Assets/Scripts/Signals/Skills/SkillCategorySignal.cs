/*
 * Signal carrying one SkillPanel.SkillPanelType value, read-only after construction.
 */
using Assets.Scripts.UI.SkillTree;

namespace Assets.Scripts.Signals.Skills
{
    public class SkillCategorySignal
    {
        public SkillPanel.SkillPanelType SkillPanelType { get; }

        public SkillCategorySignal(SkillPanel.SkillPanelType type)
        {
            this.SkillPanelType = type;
        }
    }
}
