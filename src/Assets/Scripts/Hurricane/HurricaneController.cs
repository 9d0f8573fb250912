/*
 * Draws the storm held by HurricaneManager. Each Update copies its position and radius onto this
 * transform and copies the predicted path from HurricanePathWorker into the LineRenderer. The
 * TrailRenderer stays off until GameReadySignal arrives, and HurricaneManager.Reset clears the
 * trail through the ResetTrail flag.
 */
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Workers;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Hurricane
{
	public class HurricaneController : MonoBehaviour
	{
		public bool ResetTrail;

		private SignalBus _signalBus;
		private TrailRenderer _trailRenderer;
		private HurricaneManager _hurricaneManager;
		private HurricanePathWorker _pathWorker;
		private LineRenderer _lineRenderer;

		[Inject]
		public void Init(SignalBus signalBus, HurricanePathWorker pathWorker, HurricaneManager hurricaneManager)
		{
			_signalBus = signalBus;
			_hurricaneManager = hurricaneManager;
			_pathWorker = pathWorker;

			_signalBus.Subscribe<GameReadySignal>(signal =>
			{
				Reset();
			});

			_trailRenderer = GetComponent<TrailRenderer>();
			_lineRenderer = GetComponent<LineRenderer>();
			_lineRenderer.positionCount = Consts.predictionPathLength;
			_trailRenderer.enabled = false;
		}

		public void Reset()
		{
			_trailRenderer.Clear();
			_trailRenderer.enabled = true;
		}

		public void Update()
		{
			// Scale follows radius, which HurricaneManager sets to half the strength. Strength 3
			// gives a 1.5 scale on x and y, while z stays 1.
			var scale = _hurricaneManager.radius;

			transform.position = _hurricaneManager.position;
			transform.localScale = new Vector3(scale, scale, 1);
			if (ResetTrail)
			{
				ResetTrail = false;
				_trailRenderer.Clear();
			}

			// PathLine may hold no more points than predictionPathLength, the count set in Init,
			// because SetPosition indexes from 0 upward.
			int i = 0;
			foreach (var pathLinePosition in _pathWorker.PathLine)
			{
				_lineRenderer.SetPosition(i, pathLinePosition);
				i += 1;
			}
		}
	}
}
