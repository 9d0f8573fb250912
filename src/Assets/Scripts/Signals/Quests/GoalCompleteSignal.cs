/*
 * Signal carrying a Goal asset reference, read-only after construction.
 */
using Assets.Scripts.Scriptable.Quests;

namespace Assets.Scripts.Signals.Quests
{
    public class GoalCompleteSignal
    {
        public Goal Goal { get; }

        public GoalCompleteSignal(Goal goal)
        {
            this.Goal = goal;
        }
        
    }
}
