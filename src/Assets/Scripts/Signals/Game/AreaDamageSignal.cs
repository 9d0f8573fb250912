/*
 * Signal carrying the AreaDamage object itself, not a snapshot, to its subscribers.
 */
using Assets.Scripts.PlayerGame;

namespace Assets.Scripts.Signals.Game
{
    public class AreaDamageSignal
    {
        public AreaDamage AreaDamage { get; }

        public AreaDamageSignal(AreaDamage areaDamage)
        {
            this.AreaDamage = areaDamage;
        }
    }
}
