/*
 * Signal carrying a single integer speed, set once at construction.
 */
namespace Assets.Scripts.Signals.Hurricane
{
    public class HurricaneSpeedSignal
    {
        public int Speed { get; }

        public HurricaneSpeedSignal(int speed)
        {
            Speed = speed;
        }
    }
}
