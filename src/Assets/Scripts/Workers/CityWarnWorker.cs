/*
 * Finds which cities in active areas lie inside the predicted hurricane path polygon and keeps
 * pooled warning icons in step with that set. Work runs on the worker thread and fills the *Thread
 * lists with city ids and area names. Complete runs on the calling thread. It spawns icons for
 * newly warned cities and areas, despawns icons for those no longer inside, and then fetches the
 * latest path polygon from HurricanePathWorker for the next pass. Work does nothing until a path
 * with vertices has been fetched.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.UI.Map;
using UnityEngine;
using UnityEngine.Profiling;
using Zenject;

namespace Assets.Scripts.Workers
{
    public class CityWarnWorker : BaseWorker
    {
        private readonly WarnedAreaIcon.Pool _warnedAreaIconPool;
        private readonly WarnedCityIcon.Pool _warnedCityIconPool;
        private readonly HurricanePathWorker _hurricanePathWorker;
        private readonly MapManager _mapManager;
        private readonly ActiveAreaWorker _activeAreaWorker;
        
        /// <summary>
        /// This is the polygon list taken from HurricanePathWorker in Complete; Work only reads it.
        /// </summary>
        private List<Vector2> _pathVerticies;
        /// <summary>
        /// These are the calling thread's current warnings; each entry has a matching icon in the
        /// dictionaries below.
        /// </summary>
        private readonly List<int> _warnedCities = new List<int>();
        private readonly List<string> _warnedAreas = new List<string>();
        private readonly List<int> _warnedCitiesThread = new List<int>();
        private readonly List<string> _warnedAreasThread = new List<string>();
        private readonly Dictionary<int, WarnedCityIcon> _warnedCityIcons = new Dictionary<int, WarnedCityIcon>();
        private readonly Dictionary<string, WarnedAreaIcon> _warnedAreaIcons = new Dictionary<string, WarnedAreaIcon>();


        public CityWarnWorker(WarnedAreaIcon.Pool warnedAreaIconPool, WarnedCityIcon.Pool warnedCityIconPool, HurricanePathWorker hurricanePathWorker, MapManager mapManager, ActiveAreaWorker activeAreaWorker)
        {
            _warnedCityIconPool = warnedCityIconPool;
            _hurricanePathWorker = hurricanePathWorker;
            _mapManager = mapManager;
            _activeAreaWorker = activeAreaWorker;
            _warnedAreaIconPool = warnedAreaIconPool;
        }

        /// <summary>
        /// Reflects the warnings as of the last Complete, not the pass still in progress.
        /// </summary>
        public bool IsCityWarned(int cityId)
        {
            return _warnedCities.Contains(cityId);
        }
        
        protected override void Complete()
        {
            _pathVerticies = _hurricanePathWorker.PathVerticies;

            foreach (var id in _warnedCitiesThread)
            {
                if (!_warnedCities.Contains(id))
                    WarnCity(_mapManager.FindPlayerCity(id));
            }
            // ToList copies the difference, so removing from _warnedCities inside the loop does
            // not disturb the enumeration.
            foreach (var id in _warnedCities.Except(_warnedCitiesThread).ToList())
            {
                var icon = _warnedCityIcons[id];
                _warnedCityIconPool.Despawn(icon);
                _warnedCities.Remove(id);
                _warnedCityIcons.Remove(id);
            }
            foreach (var name in _warnedAreasThread)
            {
                if (!_warnedAreas.Contains(name))
                    WarnArea(_mapManager.Areas[name]);
            }
            foreach (var name in _warnedAreas.Except(_warnedAreasThread).ToList())
            {
                var icon = _warnedAreaIcons[name];
                _warnedAreaIconPool.Despawn(icon);
                _warnedAreas.Remove(name);
                _warnedAreaIcons.Remove(name);
            }
        }


        protected override void Work()
        {
            // Returning before the Clear calls leaves the previous results in place, so with no
            // path the warned set stays unchanged.
            if (_pathVerticies == null || _pathVerticies.Count <= 0) return;
            _warnedCitiesThread.Clear();
            _warnedAreasThread.Clear();
            foreach (var pa in _activeAreaWorker.ActiveAreas)
                foreach (var pc in pa.Cities.Values)
                {
                    // Tests the city's position against the outline built by HurricanePathWorker.
                    if (!Utility.IsPointInPolygon(pc.Position, _pathVerticies)) continue;
                    // A city already listed is skipped; an area is listed once, when the first of
                    // its cities is found inside the path.
                    if (_warnedCitiesThread.Contains(pc.Id))
                        continue;
                    _warnedCitiesThread.Add(pc.Id);
                    if (_warnedAreasThread.Contains(pa.Name))
                        continue;
                    _warnedAreasThread.Add(pa.Name);
                }
            Profiler.EndThreadProfiling();
        }

        private void WarnArea(PlayerArea area)
        {
            var areaIcon = _warnedAreaIconPool.Spawn(area);
            
            // The icon and the name are registered together, so Complete can later despawn the
            // icon by name.
            _warnedAreaIcons.Add(area.Name, areaIcon);
            _warnedAreas.Add(area.Name);
        }

        private void WarnCity(PlayerCity city)
        {

            var cityIcon = _warnedCityIconPool.Spawn(city);
            
            _warnedCityIcons.Add(city.Id, cityIcon);
            _warnedCities.Add(city.Id);
        }
    }
}
