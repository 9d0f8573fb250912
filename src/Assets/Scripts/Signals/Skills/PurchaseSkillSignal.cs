/*
 * Signal carrying a BaseSkill reference, so any skill subclass can be passed.
 */
using Assets.Scripts.Scriptable.Skills;

namespace Assets.Scripts.Signals.Skills
{
    public class PurchaseSkillSignal
    {
        public BaseSkill Skill { get; }

        public PurchaseSkillSignal(BaseSkill skill)
        {
            this.Skill = skill;
        }
    }
}
