/*
 * Tracks which map areas need processing: an area counts as active while it has flood damage or
 * its rectangle overlaps the hurricane path bounds. Work recomputes every area's Active flag and
 * updates a dictionary keyed by area id, and Complete copies that dictionary's values into a new
 * public ActiveAreas list. ActiveAreas is replaced only in Complete, so between calls it holds the
 * set as of the last Complete.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using UnityEngine;
using UnityEngine.Profiling;

namespace Assets.Scripts.Workers
{
    public class ActiveAreaWorker : BaseWorker
    {
        private readonly MapManager _mapManager;
        private readonly HurricanePathWorker _hurricanePathWorker;

        public List<PlayerArea> ActiveAreas = new List<PlayerArea>();
        /// <summary>
        /// Keyed by PlayerArea.Id, so it holds one entry per id; Work edits it in place while
        /// ActiveAreas is only swapped for a new list.
        /// </summary>
        private readonly Dictionary<int, PlayerArea> _activeAreas = new Dictionary<int, PlayerArea>();
        private readonly Dictionary<int, PlayerArea> _areasNoLongerActive = new Dictionary<int, PlayerArea>();

        public ActiveAreaWorker(MapManager mapManager, HurricanePathWorker hurricanePathWorker)
        {
            _mapManager = mapManager;
            _hurricanePathWorker = hurricanePathWorker;
        }

        protected override void Complete()
        {
            ActiveAreas = _activeAreas.Values.ToList();
        }

        protected override void Work()
        {
            foreach (var pa in _mapManager.Areas.Values)
            {
                // Example: an area with no flood damage that the path bounds no longer overlap
                // turns inactive, even if it was active on the previous pass.
                pa.Active = pa.AreaDamageTotal.FloodDamage > 0 || _hurricanePathWorker.PathBounds.Overlaps(pa.AreaRect);

                AddActiveAreas(pa);
            }

            Profiler.EndThreadProfiling();
        }

        private void AddActiveAreas(PlayerArea pa) 
        {

            // Adds only untracked areas and removes only tracked ones, so repeated passes never
            // add a duplicate id or remove a missing one; an active area already tracked is left
            // as it is.
            var isNewArea = !_activeAreas.ContainsKey(pa.Id);

            if (pa.Active && isNewArea)
            {
                _activeAreas.Add(pa.Id, pa);
            }

            if (!pa.Active && !isNewArea)
            {
                _activeAreas.Remove(pa.Id);
            }
        }

        /// <summary>
        /// Draws each area rectangle from the last completed list as four green lines, with corners
        /// at z = 0.
        /// </summary>
        private void DebugAreas()
        {
            foreach(var area in ActiveAreas)
            {
                var topLeft = new Vector3(area.AreaRect.xMin, area.AreaRect.yMax);
                var topRight = new Vector3(area.AreaRect.xMax, area.AreaRect.yMax);
                var bottomLeft = new Vector3(area.AreaRect.xMin, area.AreaRect.yMin);
                var bottomRight = new Vector3(area.AreaRect.xMax, area.AreaRect.yMin);

                Debug.DrawLine(topLeft, topRight, Color.green);
                Debug.DrawLine(topRight, bottomRight, Color.green);
                Debug.DrawLine(bottomRight, bottomLeft, Color.green);
                Debug.DrawLine(bottomLeft, topLeft, Color.green);
            }
        }
    }
}
