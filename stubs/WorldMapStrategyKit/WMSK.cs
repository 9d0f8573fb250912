// Stand-in for WorldMapStrategyKit's WMSK map: named countries/provinces/cities, point lookups and world <-> map positions.
// Map coordinates span -0.5..0.5 (x = longitude/360, y = latitude/180). The map object's transform places the map in
// the world: world = transform.position + map * transform.localScale (per axis; no rotation, the map sits at the root).
// Geodata load lazily from countries.txt, provinces.txt, cities.txt, countriesAttrib.txt in the output's WMSK/ (or
// WorldMapStrategyKit/Geodata/) until Set*GeoData / SetCountriesAttributes replace them (same format, see Geodata.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace WorldMapStrategyKit
{
    public enum EARTH_STYLE { Natural, NaturalScenicPlusGlobalWarming }

    public class WMSK : MonoBehaviour
    {
        // Where the build copies stubs/WorldMapStrategyKit/Geodata (WMSK/ as the csproj intends; the folder's own path otherwise).
        private static readonly string[] DefaultFolders = { "WMSK", Path.Combine("WorldMapStrategyKit", "Geodata") };
        private static WMSK _instance;
        private List<Country> _countries;
        private List<Province> _provinces;
        private List<City> _cities;
        private Dictionary<string, JSONObject> _attributes;

        public EARTH_STYLE earthStyle = EARTH_STYLE.Natural;

        public static WMSK instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<WMSK>();
                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance == null) _instance = this;
        }

        public Country[] countries => Countries.ToArray();
        public Province[] provinces => Provinces.ToArray();
        public List<City> cities => _cities ??= Geodata.ParseCities(ReadDefault("cities.txt"), this);

        private List<Country> Countries
        {
            get
            {
                if (_countries == null) SetCountryGeoData(ReadDefault("countries.txt"));
                return _countries;
            }
        }

        private List<Province> Provinces => _provinces ??= Geodata.ParseProvinces(ReadDefault("provinces.txt"));

        public void SetCountryGeoData(string data)
        {
            _countries = Geodata.ParseCountries(data);
            ApplyAttributes();
        }

        public void SetProvincesGeoData(string data) => _provinces = Geodata.ParseProvinces(data);

        public void SetCityGeoData(string data) => _cities = Geodata.ParseCities(data, this);

        public void SetCountriesAttributes(string data)
        {
            _attributes = Geodata.ParseAttributes(data);
            ApplyAttributes();
        }

        // Nothing is drawn; the geodata are already in place.
        public void Redraw() { }

        public Country GetCountry(Vector2 mapPosition) => Countries.FirstOrDefault(c => c.Contains(mapPosition));

        public Country GetCountry(int countryIndex) =>
            countryIndex >= 0 && countryIndex < Countries.Count ? Countries[countryIndex] : null;

        public int GetCountryIndex(string countryName) => Countries.FindIndex(c => c.name == countryName);

        public Province GetProvince(Vector2 mapPosition) => Provinces.FirstOrDefault(p => p.Contains(mapPosition));

        public Province GetProvince(string provinceName, string countryName) =>
            Provinces.FirstOrDefault(p => p.name == provinceName && p.countryName == countryName);

        public Vector2 WorldToMap2DPosition(Vector3 worldPosition)
        {
            Vector3 origin = transform.position, scale = transform.localScale;
            return new Vector2((worldPosition.x - origin.x) / scale.x, (worldPosition.y - origin.y) / scale.y);
        }

        // height (elevation above the map) does not move a point on this flat map.
        public Vector3 Map2DToWorldPosition(Vector2 position, float height)
        {
            Vector3 origin = transform.position, scale = transform.localScale;
            return new Vector3(origin.x + position.x * scale.x, origin.y + position.y * scale.y, origin.z);
        }

        private void ApplyAttributes()
        {
            if (_countries == null) return;
            _attributes ??= Geodata.ParseAttributes(ReadDefault("countriesAttrib.txt"));
            foreach (var c in _countries)
                c.attrib = _attributes.TryGetValue(c.name, out var a) ? a : new JSONObject();
        }

        private static string ReadDefault(string file)
        {
            foreach (var dir in DefaultFolders)
            {
                var path = Path.Combine(AppContext.BaseDirectory, dir, file);
                if (File.Exists(path)) return File.ReadAllText(path);
            }
            Debug.LogWarning($"WMSK: no default geodata {file} in {string.Join(" or ", DefaultFolders)}");
            return "";
        }
    }
}
