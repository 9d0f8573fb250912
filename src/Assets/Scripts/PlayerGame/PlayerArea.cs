/*
 * Builds a game-side area from loaded file data. It copies identity, position and bounds, derives
 * GDP-based scaling factors, and creates two AreaDamage records. Each added city raises population
 * and health totals in both records before the city is created through the injected factory and
 * stored by Id. Tick passes each call on to every city.
 */
using System.Collections.Generic;

using Assets.Scripts.Map;

using UnityEngine;

using Zenject;

namespace Assets.Scripts.PlayerGame
{
    public class PlayerArea
    {
        private readonly PlayerCity.Factory _playerCityFactory;

        public class Factory : PlaceholderFactory<AreaFileData, PlayerArea>{ }

        public int Id;
        public bool Active;
        public string Name = string.Empty;

        public string Country = string.Empty;
        public Vector3 Position = Vector3.zero;
        public float PerCapitaGdp;
        public float GdpDamageMagnitude;
        public float GdpMagnitudeMax;
        public float GdpMagnitude;

        public Dictionary<int, PlayerCity> Cities = new Dictionary<int, PlayerCity>();
        private readonly Dictionary<int, WorldMapStrategyKit.Province> _provinces = new Dictionary<int, WorldMapStrategyKit.Province>();

        public PlayerAreaType AreaType;
        public Rect AreaRect;

        public AreaDamage AreaDamage;
        public AreaDamage AreaDamageTotal;

        public PlayerArea(AreaFileData areaData, PlayerCity.Factory playerCityFactory)
        {
            _playerCityFactory = playerCityFactory;

            // With null data every field keeps its default and both AreaDamage records stay null,
            // so AddPlayerCity would then fail.
            if (areaData == null) { return; }

            this.Id = areaData.Id;
            this.Name = areaData.Name;
            this.Country = areaData.Country;
            this.PerCapitaGdp = areaData.PerCapitaGDP;
            this.Position = new Vector3(areaData.Position.X, areaData.Position.Y, 0);
            this.AreaType = areaData.AreaType;
            this.AreaRect = new Rect(areaData.AreaRect.Position.X, areaData.AreaRect.Position.Y, areaData.AreaRect.Size.X, areaData.AreaRect.Size.Y);

            // Worked example with per capita GDP at a quarter of Consts.maxGDP: the ratio 0.25 is
            // clamped up to 0.35 for GdpMagnitudeMax, proxy over the maximum gives GdpMagnitude
            // 0.75, and GdpDamageMagnitude becomes 0.25. At or above the maximum, GdpMagnitude is
            // 0, GdpDamageMagnitude is 1 and GdpMagnitudeMax is 1.
            var proxy = Consts.maxGDP - this.PerCapitaGdp;
            this.GdpMagnitudeMax = this.PerCapitaGdp / Consts.maxGDP;
            this.GdpMagnitudeMax = Mathf.Clamp(this.GdpMagnitudeMax, 0.35f, 1f);

            this.GdpMagnitude = proxy > 0 ? proxy / Consts.maxGDP : 0f;
            this.GdpDamageMagnitude = 1f - this.GdpMagnitude;

            // Two separate records share the same identity, and every city adds the same totals to
            // both.
            this.AreaDamage = new AreaDamage()
            {
                Id = areaData.Id,
                Position = new Vector3(areaData.Position.X, areaData.Position.Y),
                Name = areaData.Name
            };

            this.AreaDamageTotal = new AreaDamage()
            {
                Id = areaData.Id,
                Position = new Vector3(areaData.Position.X, areaData.Position.Y),
                Name = areaData.Name
            };
        }

        public void AddPlayerCity(CityFileData cityData)
        {
            this.AreaDamage.Population += cityData.Population;
            this.AreaDamage.TotalFloodHealth += cityData.TotalFloodHealth;
            this.AreaDamage.TotalStructureHealth += cityData.TotalStructureHealth;

            this.AreaDamageTotal.Population += cityData.Population;
            this.AreaDamageTotal.TotalFloodHealth += cityData.TotalFloodHealth;
            this.AreaDamageTotal.TotalStructureHealth += cityData.TotalStructureHealth;

            // Totals are added before the city is created, so if Add throws on a duplicate Id,
            // both records already include that city's figures.
            var city = _playerCityFactory.Create(this, cityData);
            this.Cities.Add(city.Id, city);
        }

        public void Tick()
        {
            foreach(var city in Cities.Values)
            {
                city.Tick();
            }
        }
    }
}
