/*
 * Drives periodic reporting of one AreaDamage. The Zenject pool's Reinitialize calls Init, which
 * stores the area and a despawn callback and starts an interval timer; each Tick forwards to that
 * timer, which calls OnTimer. When an interval finds damage, a signal carrying the same AreaDamage
 * object is fired and then the object's counters are reset. When an interval finds no damage, the
 * despawn callback runs instead.
 */
using System;

using Assets.Scripts.Signals.Game;

using UnityEngine;

using Zenject;

namespace Assets.Scripts.PlayerGame
{
    public class AreaDamageInterval : ITickable
    {
        public class Pool : MemoryPool<AreaDamage, Action, AreaDamageInterval>
        {
            protected override void OnCreated(AreaDamageInterval item) { }
            protected override void OnDestroyed(AreaDamageInterval item) { }
            protected override void OnSpawned(AreaDamageInterval item) { }
            protected override void OnDespawned(AreaDamageInterval item) { }
            protected override void Reinitialize(AreaDamage areaDamage, Action onDespawned, AreaDamageInterval item)
            {
                item.Init(areaDamage, onDespawned);
            }
        }
        
        public int Id;
        private readonly SignalBus _signalBus;
        
        private AreaDamage _areaDamageReference;
        private ThreadIntervalTimer _timer;
        private Action _despawnedCallback;

        public AreaDamageInterval(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public void Init(AreaDamage ad, Action despawnedCallback)
        {
            _areaDamageReference = ad;
            _despawnedCallback = despawnedCallback;
            this.Id = ad.Id;

            // Tick must not run before Init, because _timer is only created here. Each respawn
            // replaces the timer.
            _timer = new ThreadIntervalTimer(OnTimer, Consts.cityScoreDamageInterval);

            Debug.Log("Area Damage Timer Created for " + _areaDamageReference.Name);
        }

        public void OnTimer()
        {
            // Only deaths, flood damage or structure damage keep the timer alive. Prepared or
            // evacuated counts alone lead to despawn.
            if (!_areaDamageReference.HasDamage)
            {
                Debug.Log("Area Damage Timer Destroyed for " + _areaDamageReference.Name);
                _despawnedCallback.Invoke();
                return;
            }

            // The signal holds a reference, not a copy, and Reset follows at once, so handlers
            // that read the values later see zeroed counters.
            _signalBus.Fire(new AreaDamageSignal(_areaDamageReference));
            _areaDamageReference.Reset();
        }

        public void Tick()
        {
            _timer.Tick();
        }
    }
}
