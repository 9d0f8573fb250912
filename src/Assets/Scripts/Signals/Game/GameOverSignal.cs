/*
 * Empty marker signal; only its type distinguishes it for subscribers.
 */
namespace Assets.Scripts.Signals.Game
{
    public class GameOverSignal
    { 
    }
}
