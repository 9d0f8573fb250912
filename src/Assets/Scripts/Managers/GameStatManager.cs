using System.Collections.Generic;
using Zenject;

namespace Assets.Scripts.Managers
{
    using Hurricane;
    using Signals.Game;
    using Map;

    public class GameStatManager
    {
        public PlayerGame.PlayerArea CurrentArea;
        public long PopulationKilled;
        public long FloodDamage;
        public long StructureDamage;
        public long Prepared;
        public long Evacuated;
        public long CitiesWithinHurricane;
        public List<string> LandfallCountries = new List<string>();
        public List<string> LandfallProvinces = new List<string>();
        private readonly MapManager _mapManager;
        private readonly HurricaneManager _hurricaneManager;

        public GameStatManager(SignalBus signalBus, MapManager mapManager, HurricaneManager hurricaneManager)
        {
            _mapManager = mapManager;
            _hurricaneManager = hurricaneManager;

            // A reset clears the landfall lists and damage totals so each new game starts counting
            // from zero.
            signalBus.Subscribe<GameResetSignal>(() =>
            {
                LandfallProvinces.Clear();
                LandfallCountries.Clear();

                PopulationKilled = 0;
                FloodDamage = 0;
                StructureDamage = 0;
                Prepared = 0;
                Evacuated = 0;
            });
        }

        public void Tick()
        {
            // The flag is recomputed from the count on every tick, so it follows the count rather
            // than keeping an earlier value.
            _hurricaneManager.CityWithinHurricane = CitiesWithinHurricane > 0;

            UpdateCurrentArea();
            UpdateCountryLandfall();
            UpdateProvinceLandfall();
        }

        private void UpdateCurrentArea()
        {
            CurrentArea = _mapManager.GetCurrentArea(_hurricaneManager.position);
        }

        private void UpdateCountryLandfall()
        {
            var countryName = _mapManager.GetCountryByWorldPosition(_hurricaneManager.position);
            // An empty name is skipped, so the landfall lists never hold empty entries.
            if (countryName.Length <= 0)
            {
                return;
            }

            // The Contains check keeps each country once, in the order it was first reached.
            if (!LandfallCountries.Contains(countryName))
            {
                LandfallCountries.Add(countryName);
            }
        }

        private void UpdateProvinceLandfall()
        {
            var provinceName = _mapManager.GetProvinceByWorldPosition(_hurricaneManager.position);
            if (provinceName.Length <= 0)
            {
                return;
            }

            // Each province is recorded only once, however many ticks the hurricane stays over it.
            if (!LandfallProvinces.Contains(provinceName))
            {
                LandfallProvinces.Add(provinceName);
            }
        }
    }
}
