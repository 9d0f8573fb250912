/*
 * Predicts the hurricane's track and builds a closed outline polygon around it for other workers.
 * Complete runs on the calling thread. It publishes the last pass's results as fresh lists and a
 * bounds rect, then seeds the next pass from HurricaneManager's current position, velocity and
 * radius. Work steps the prediction Consts.predictionPathLength times, advancing 50 sub-steps each
 * time with the current turning direction. For each segment it adds points one radius to either
 * side of both ends. PathVerticies, PathLine and PathBounds are replaced only in Complete.
 */
using System.Collections.Generic;
using Assets.Scripts.Hurricane;
using UnityEngine;
using UnityEngine.Profiling;

namespace Assets.Scripts.Workers
{
    public class HurricanePathWorker : BaseWorker
    {
        private readonly HurricaneManager _hurricaneManager;
        private readonly TurningManager _turningManager;
        private readonly Texture2D _heightMapTexture;
        
        public List<Vector2> PathVerticies = new List<Vector2>();
        public List<Vector2> PathLine = new List<Vector2>();
        public Rect PathBounds = Rect.zero;

        /// <summary>
        /// Private buffers filled by Work; the public fields are copies of them made in Complete.
        /// </summary>
        private readonly List<Vector2> _pathVerticies = new List<Vector2>();
        private readonly List<Vector2> _lineRendererPositions = new List<Vector2>();
        private Vector2 _position = Vector2.zero;
        private Vector2 _size = Vector2.zero;
        private Rect _bounds = Rect.zero;
        private Vector2 _hPos = Vector2.zero;
        private Vector2 _lastPos = Vector2.zero;
        private Vector2 _predictVel = Vector2.zero;
        private Vector2 _finalVel = Vector2.zero;
        private Vector2 _lastPosLocal = Vector2.zero;
        private Vector2 _relPos = Vector2.zero;
        private readonly List<Vector2> _topVerts = new List<Vector2>();
        private readonly List<Vector2> _bottomVerts = new List<Vector2>();
        private Vector2 _max = Vector2.zero;
        private Vector2 _min = Vector2.zero;

        public HurricanePathWorker(HurricaneManager hurricaneManager, TurningManager turningManager)
        {
            _hurricaneManager = hurricaneManager;
            _turningManager = turningManager;
        }

        protected override void Complete()
        {
            // New list instances are created, so readers holding the previously published lists
            // are unaffected by the Clear calls below.
            PathVerticies = new List<Vector2>(_pathVerticies);
            PathLine = new List<Vector2>(_lineRendererPositions);
            PathBounds.Set(_bounds.x, _bounds.y, _bounds.width, _bounds.height);
            _lineRendererPositions.Clear();
            _pathVerticies.Clear();

            _predictVel = _hurricaneManager.velocity;
            _finalVel = Vector2.zero;
            _lastPos = _hurricaneManager.position;
            _hPos = _hurricaneManager.position;
            _lastPosLocal = Vector2.zero;
            _relPos = Vector2.zero;
            _position = Vector2.zero;
            _topVerts.Clear();
            _bottomVerts.Clear();
            _max = Vector2.zero;
            _min = Vector2.zero;

            // Pulls the starting point back one radius against the direction of travel, so the
            // first slice of the outline begins behind the storm. For example, with radius 2 and
            // velocity (3,0), _lastPos moves from (10,0) to (8,0).
            var moveAmount = _hurricaneManager.velocity.normalized * _hurricaneManager.radius;
            
            _lastPos -= moveAmount;
            _lastPosLocal -= moveAmount;
        }

        protected override void Work()
        {
            for (var i = 0; i < Consts.predictionPathLength; i++)
            {
                // Each recorded point lies 50 steps of Consts.timeStep after the previous one;
                // PredictVelocity updates _predictVel in place through ref.
                for (var j = 0; j < 50; j++)
                {
                    _hurricaneManager.PredictVelocity(_turningManager.TurningDirection, ref _predictVel);
                    _finalVel.x = _predictVel.x;
                    _finalVel.y = _predictVel.y;

                    _hPos += _finalVel * Consts.timeStep;
                }

                _lineRendererPositions.Add(_hPos);

                var dir = _hPos - _lastPos;
                // perp is the unit normal of the segment from the previous point to the new one;
                // top and bot sit one radius to either side of it.
                var perp = Vector2.Perpendicular(dir.normalized);

                // _relPos traces the same path relative to the seeded start and is used only for
                // the min/max extent.
                _relPos += dir;

                var top = perp * _hurricaneManager.radius;
                var bot = perp * -_hurricaneManager.radius;
                var localTop = top;
                var localBot = bot;
                var lastLocalTop = _lastPosLocal + top;
                var lastLocalBot = _lastPosLocal + bot;
                var propTop = _relPos + localTop;
                var propBot = _relPos + localBot;

                // _min and _max are reset to zero in Complete and only ever widened, so the local
                // extent always includes the origin.
                FindMinMax(lastLocalTop, ref _min, ref _max);
                FindMinMax(lastLocalBot, ref _min, ref _max);
                FindMinMax(propTop, ref _min, ref _max);
                FindMinMax(propBot, ref _min, ref _max);

                // these are for the actual mesh
                top += _lastPos;
                bot += _lastPos;
                localTop += _hPos;
                localBot += _hPos;

                // Each slice adds four corners here and four vertices to the lists, so dividing by
                // the vertex count later gives the average of all vertices.
                _position.x += top.x + bot.x + localTop.x + localBot.x;
                _position.y += top.y + bot.y + localTop.y + localBot.y;

                // add side two to each list to get slices.
                _topVerts.Add(bot);
                _topVerts.Add(localBot);
                _bottomVerts.Add(top);
                _bottomVerts.Add(localTop);

                _lastPos = _hPos;
                _lastPosLocal = _relPos;
            }

            // Reversing the second side makes the combined list run out along one side and back
            // along the other, so the polygon forms a loop.
            _bottomVerts.Reverse();

            _pathVerticies.AddRange(_topVerts);
            _pathVerticies.AddRange(_bottomVerts);

            _size = _max - _min;
            // For example, 10 path points give 40 vertices to divide by.
            _position.x /= _pathVerticies.Count;
            _position.y /= _pathVerticies.Count;
            // The rect takes its size from the local extent but is centred on the averaged world
            // position through the center initializer.
            _bounds = new Rect(_position, _size)
            {
                center = _position
            };

            Profiler.EndThreadProfiling();
        }

        /// <summary>
        /// Widens min and max on each axis independently so that they include target.
        /// </summary>
        private void FindMinMax(Vector2 target, ref Vector2 min, ref Vector2 max)
        {
            if (target.x > max.x) max.x = target.x;
            if (target.y > max.y) max.y = target.y;
            if (target.x < min.x) min.x = target.x;
            if (target.y < min.y) min.y = target.y;
        }
        
        /// <summary>
        /// Performs the same widening, with each bound passed as a separate float.
        /// </summary>
        private void FindMinMax(Vector2 target, ref float xMax, ref float yMax, ref float xMin, ref float yMin)
        {
            if (target.x > xMax) xMax = target.x;
            if (target.y > yMax) yMax = target.y;
            if (target.x < xMin) xMin = target.x;
            if (target.y < yMin) yMin = target.y;
        }

        /// <summary>
        /// Draws the bounds rect and the published outline in red for inspection in the editor.
        /// </summary>
        private void DebugPath()
        {
            var vert1 = new Vector3(_bounds.xMin, _bounds.yMax);
            var vert2 = new Vector3(_bounds.xMax, _bounds.yMax);
            var vert3 = new Vector3(_bounds.xMin, _bounds.yMin);
            var vert4 = new Vector3(_bounds.xMax, _bounds.yMin);

            Debug.DrawLine(vert1, vert2, Color.red);
            Debug.DrawLine(vert2, vert4, Color.red);
            Debug.DrawLine(vert4, vert3, Color.red);
            Debug.DrawLine(vert3, vert1, Color.red);

            for (int i = 0; i < PathVerticies.Count - 1; i++)
            {
                Debug.DrawLine(PathVerticies[i], PathVerticies[i + 1], Color.red);
            }
        }
    }
}
