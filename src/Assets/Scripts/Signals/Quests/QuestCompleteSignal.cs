/*
 * Signal carrying a Quest asset reference, read-only once constructed.
 */
using Assets.Scripts.Scriptable.Quests;

namespace Assets.Scripts.Signals.Quests
{
    public class QuestCompleteSignal
    {
        public Quest Quest { get; }

        public QuestCompleteSignal(Quest quest)
        {
            this.Quest = quest;
        }
    }
}
