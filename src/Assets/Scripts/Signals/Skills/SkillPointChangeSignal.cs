/*
 * Signal carrying a long amount, set once; its sign is not checked.
 */
namespace Assets.Scripts.Signals.Skills
{
    public class SkillPointChangeSignal
    {
        public long Amount { get; }

        public SkillPointChangeSignal(long amount)
        {
            this.Amount = amount;
        }
    }
}
