/*
 * Signal carrying a long amount, fixed at construction and not validated.
 */
namespace Assets.Scripts.Signals.Skills
{
    public class SkillPointIncreaseSignal
    {
        public long Amount { get; }

        public SkillPointIncreaseSignal(long amount)
        {
            this.Amount = amount;
        }
    }
}
