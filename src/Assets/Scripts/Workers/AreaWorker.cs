/*
 * A background worker that ticks each active area on the worker thread. Back on the calling
 * thread, it turns damaged areas into pooled AreaDamageInterval timers keyed by the area damage
 * id. Work gathers candidates into _createDamageIntervals. Complete spawns timers for them,
 * despawns timers whose callback queued their id, ticks the remaining timers, and publishes the
 * count of cities inside the hurricane to GameStatManager. BaseWorker calls Complete only between
 * Work passes, so the worker thread's results are consumed after a pass has finished.
 */
using System.Collections.Generic;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using UnityEngine;
using UnityEngine.Profiling;
using Zenject;

namespace Assets.Scripts.Workers
{
    public class AreaWorker : BaseWorker
    {
        /// <summary>
        /// Holds the live timers by AreaDamage.Id; AddAreaDamage skips any id that already has one
        /// here.
        /// </summary>
        private readonly Dictionary<int, AreaDamageInterval> _intervalAreaDamageTimers = new Dictionary<int, AreaDamageInterval>();
        private readonly List<AreaDamage> _createDamageIntervals = new List<AreaDamage>();
        private readonly List<int> _removeDamageIntervals = new List<int>();
        private readonly MapManager _mapManager;
        private readonly ActiveAreaWorker _activeAreaWorker;
        private readonly AreaDamageInterval.Pool _areaDamageIntervalPool;
        private readonly Managers.GameStatManager _gameStatManager;
        private long _citiesWithinHurricane;

        public AreaWorker(MapManager mapManager, ActiveAreaWorker activeAreaWorker, AreaDamageInterval.Pool areaDamageIntervalPool, Managers.GameStatManager gameStatManager)
        {
            _mapManager = mapManager;
            _activeAreaWorker = activeAreaWorker;
            _areaDamageIntervalPool = areaDamageIntervalPool;
            _gameStatManager = gameStatManager;
        }

        protected override void Complete()
        {
            _gameStatManager.CitiesWithinHurricane = _citiesWithinHurricane;
            
            foreach (var ad in _createDamageIntervals)
            {
                // The timer's callback only queues its id, so the dictionary is not modified while
                // its values are being ticked below; the id is despawned by the removal loop of
                // this Complete or the next one.
                var timer = _areaDamageIntervalPool.Spawn(ad, () => { _removeDamageIntervals.Add(ad.Id);});
                _intervalAreaDamageTimers.Add(ad.Id, timer);
            }
            _createDamageIntervals.Clear();

            foreach (var id in _removeDamageIntervals)
            {
                _areaDamageIntervalPool.Despawn(_intervalAreaDamageTimers[id]);
                _intervalAreaDamageTimers.Remove(id);
            }
            _removeDamageIntervals.Clear();

            foreach (var timer in _intervalAreaDamageTimers.Values)
                timer.Tick();
        }


        protected override void Work()
        {
            // The total is reset each pass and then summed from each active area's own count,
            // which is zeroed before pa.Tick recomputes it.
            _citiesWithinHurricane = 0;
            foreach (var pa in _activeAreaWorker.ActiveAreas)
            {
                pa.AreaDamageTotal.CitiesWithinHurricane = 0;
                pa.Tick();
                AddAreaDamage(pa.AreaDamage);
                _citiesWithinHurricane += pa.AreaDamageTotal.CitiesWithinHurricane;
            }
            Profiler.EndThreadProfiling();
        }

        public void AddAreaDamage(AreaDamage ad)
        {
            // Areas with no damage, and areas that already have a running timer, are ignored.
            if (!ad.HasAnyDamage) return;
            if (_intervalAreaDamageTimers.ContainsKey(ad.Id))
                return;
            
            _createDamageIntervals.Add(ad);
        }

        /// <summary>
        /// Draws the rectangle outline of each inactive area in red with Debug.DrawLine, for
        /// inspection in the editor.
        /// </summary>
        private void DebugAreas()
        {
            foreach (var pa in _mapManager.Areas.Values)
            {
                if (pa.Active) continue;
                var vert1 = new Vector3(pa.AreaRect.xMin, pa.AreaRect.yMax);
                var vert2 = new Vector3(pa.AreaRect.xMax, pa.AreaRect.yMax);
                var vert3 = new Vector3(pa.AreaRect.xMin, pa.AreaRect.yMin);
                var vert4 = new Vector3(pa.AreaRect.xMax, pa.AreaRect.yMin);

                Debug.DrawLine(vert1, vert2, Color.red);
                Debug.DrawLine(vert2, vert4, Color.red);
                Debug.DrawLine(vert4, vert3, Color.red);
                Debug.DrawLine(vert3, vert1, Color.red);
            }
        }
    }
}
