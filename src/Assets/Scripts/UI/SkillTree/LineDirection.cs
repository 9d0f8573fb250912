/*
 * Declares four line directions, numbered 0 to 3, starting from East.
 */
namespace Assets.Scripts.UI.SkillTree
{
    public enum LineDirection
    {
        East,
        West,
        North,
        South
    }
}
