/*
 * Carries no data; subscribers match on the signal type alone.
 */
namespace Assets.Scripts.Signals.Game
{
    public class GameFastForwardSignal
    {
    }
}
