/*
 * Passes Start, Tick and Stop to four workers in a fixed order: hurricane path, active area, city
 * warning, then area. Stop runs in the reverse order, area first and hurricane path last. Callers
 * have to drive these three calls themselves.
 */
using Assets.Scripts.Workers;

namespace Assets.Scripts.Managers
{
	public class WorkerManager
	{
		public WorkerManager(AreaWorker areaWorker, CityWarnWorker cityWarnWorker, HurricanePathWorker hurricanePathWorker, ActiveAreaWorker activeAreaWorker)
		{
			this._areaWorker = areaWorker;
			this._cityWarnWorker = cityWarnWorker;
			this._hurricanePathWorker = hurricanePathWorker;
			this._activeAreaWorker = activeAreaWorker;
		}

		public void Tick()
		{
			this._hurricanePathWorker.Tick();
			this._activeAreaWorker.Tick();
			this._cityWarnWorker.Tick();
			this._areaWorker.Tick();
		}

		public void Start()
		{
			this._hurricanePathWorker.Start();
			this._activeAreaWorker.Start();
			this._cityWarnWorker.Start();
			this._areaWorker.Start();
		}

		public void Stop()
		{
			this._areaWorker.Stop();
			this._cityWarnWorker.Stop();
			this._activeAreaWorker.Stop();
			this._hurricanePathWorker.Stop();
		}

		private readonly AreaWorker _areaWorker;

		private readonly CityWarnWorker _cityWarnWorker;

		private readonly HurricanePathWorker _hurricanePathWorker;

		private readonly ActiveAreaWorker _activeAreaWorker;
	}
}
