/*
 * Signal carrying a BaseSkill reference, which may be any skill subclass.
 */
using Assets.Scripts.Scriptable.Skills;

namespace Assets.Scripts.Signals.Skills
{
    public class SkillButtonSignal
    {
        public BaseSkill Skill { get; }

        public SkillButtonSignal(BaseSkill skill)
        {
            Skill = skill;
        }
    }
}
