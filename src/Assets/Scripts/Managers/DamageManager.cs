/*
 * Turns area-damage events into on-screen score bubbles. Initialize subscribes to
 * AreaDamageSignal, and each signal whose result reports HasDamage spawns a pooled ScoreBubble at
 * the damage position, handed the whole result.
 */
using Zenject;

namespace Assets.Scripts.Managers
{
    using Signals.Game;
    using UI.Bubbles;

    public class DamageManager : IInitializable
    {
        private readonly SignalBus _signalBus;
        private readonly ScoreBubble.Pool _scoreBubblePool;

        public DamageManager(SignalBus signalBus, ScoreBubble.Pool scoreBubblePool)
        {
            _signalBus = signalBus;
            _scoreBubblePool = scoreBubblePool;
        }

        public void Initialize()
        {
            _signalBus.Subscribe<AreaDamageSignal>(signal =>
            {
                // Events without damage are dropped before reaching the pool.
                if (signal.AreaDamage.HasDamage)
                {
                    SpawnScoreBubble(signal.AreaDamage);
                }
            });
        }

        private void SpawnScoreBubble(PlayerGame.AreaDamage damageResult)
        {
            _scoreBubblePool.Spawn(damageResult.Position, damageResult);
        }
    }
}
