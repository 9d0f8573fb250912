/*
 * Signal carrying a Quest reference plus a free-text reason, both read-only after construction.
 */
using Assets.Scripts.Scriptable.Quests;

namespace Assets.Scripts.Signals.Quests
{
    public class QuestFailedSignal
    {
        public Quest Quest { get; }
        public string Reason { get; }

        public QuestFailedSignal(Quest quest, string reason)
        {
            this.Quest = quest;
            this.Reason = reason;
        }
    }
}
