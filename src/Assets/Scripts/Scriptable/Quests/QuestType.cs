/*
 * Declares two quest types: Realistic is 0 and GlobalWarming is 1.
 */
namespace Assets.Scripts.Scriptable.Quests
{
    public enum QuestType
    {
        Realistic,
        GlobalWarming
    }
}
