/*
 * Payload-free signal; subscribers respond to the type alone.
 */
namespace Assets.Scripts.Signals.Skills
{
    public class SkillTreeUIToggleSignal
    {
    }
}
