/*
 * Builds and queries the game's map areas. LoadMap picks a JSON area file by scenario, and the
 * global-warming scenario also swaps the WMSK map's geodata first. GenerateMapDataFromFile turns
 * each record into a PlayerArea with its cities, stored in Areas under the area name. Position
 * lookups ask the WMSK map for the country and province under a world point and match those names
 * against Areas. GenerateMapDataFile goes the other way, deriving area and city records from the
 * WMSK city list and writing them as JSON, while a GameResetSignal clears and reloads everything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Map
{
    public class MapManager
    {
        /// <summary>
        /// Keyed by area name, which is a country name or a province name depending on how the area
        /// file was built.
        /// </summary>
        public Dictionary<string, PlayerArea> Areas = new Dictionary<string, PlayerArea>();
        private readonly PlayerArea.Factory _playerAreaFactory;
        private readonly MapHelper _mapHelper;
        /// <summary>
        /// Countries whose cities GenerateMapDataFile groups by province; cities of every other
        /// country are grouped under the whole country.
        /// </summary>
        private readonly List<string> _countriesToUseProvinces  = new List<string> { "United States of America", "Cuba", "Mexico", "Brazil", "Venezuela", "Guyana", "Colombia" };
        private List<AreaFileData> _areas;
        /// <summary>
        /// Static, and reassigned from WMSK.instance each time a MapManager is constructed.
        /// </summary>
        private static WorldMapStrategyKit.WMSK _map;

        public MapManager(SignalBus signalBus, PlayerArea.Factory playerAreaFactory, MapHelper mapHelper)
        {
           
            _playerAreaFactory = playerAreaFactory;
            _mapHelper = mapHelper;
            _map = WorldMapStrategyKit.WMSK.instance;

            signalBus.Subscribe<GameResetSignal>(Reset);
        }

        public void Reset()
        {
            // Cleared here and again inside GenerateMapDataFromFile before areas are re-added.
            Areas.Clear();
            LoadMap();
        }

        public void LoadMap()
        {
            if (PlayerGameData.CurrentGameScenarioIsGlobalWarming())
            {
                var countriesFile = Resources.Load<TextAsset>("Maps/GlobalWarming/countries110");
                var provincesFile = Resources.Load<TextAsset>("Maps/GlobalWarming/provinces10");
                var citiesFile = Resources.Load<TextAsset>("Maps/GlobalWarming/cities10");
                var attribFile = Resources.Load<TextAsset>("Maps/GlobalWarming/countriesAttrib");

                // Geodata and attributes are replaced and the map redrawn before the area list is
                // read, so later position lookups see the global-warming shapes.
                _map.earthStyle = WorldMapStrategyKit.EARTH_STYLE.NaturalScenicPlusGlobalWarming;
                _map.SetCountryGeoData(countriesFile.text);
                _map.SetProvincesGeoData(provincesFile.text);
                _map.SetCityGeoData(citiesFile.text);
                _map.SetCountriesAttributes(attribFile.text);
                _map.Redraw();
                
                var areasFile = Resources.Load<TextAsset>("Maps/GlobalWarming/GlobalWarming");
                _areas = JsonConvert.DeserializeObject<List<AreaFileData>>(areasFile.text);
            }
            else
            {
                var areasFile = Resources.Load<TextAsset>("Maps/Realistic/Realistic");
                _areas = JsonConvert.DeserializeObject<List<AreaFileData>>(areasFile.text);
            }

          GenerateMapDataFromFile();
        }

        public PlayerCity FindPlayerCity(int id)
        {
            // Linear scan over all areas; the first area holding the id wins, and null comes back
            // when none does.
            foreach (var playerArea in Areas.Values.Where(playerArea => playerArea.Cities.ContainsKey(id)))
            {
                return playerArea.Cities[id];
            }

            return null;
        }

        public PlayerArea GetCurrentArea(Vector3 position)
        {
            var countryName = GetCountryByWorldPosition(position);
            var provinceName = GetProvinceByWorldPosition(position);
            // Country is tried before province. With an area file built by GenerateMapDataFile, a
            // country in the province list is keyed by its provinces, so e.g. a point in Mexico
            // misses the country check and matches its province name; null means neither name is a
            // key.
            if (Areas.ContainsKey(countryName))
            {
                return Areas[countryName];
            }
            if (Areas.ContainsKey(provinceName))
            {
                return Areas[provinceName];
            }

            return null;
        }

        public string GetCountryByWorldPosition(Vector3 position)
        {
            var map2Dpos = _map.WorldToMap2DPosition(position);
            var ctry = _map.GetCountry(map2Dpos);

            // A point outside every country returns an empty name instead of null.
            if (ctry != null)
            {
               return ctry.name;
            }

            return "";
        }

        public string GetProvinceByWorldPosition(Vector3 position)
        {
            var map2Dpos = _map.WorldToMap2DPosition(position);
            var prov = _map.GetProvince(map2Dpos);

            if (prov != null)
            {
                return prov.name;
            }

            return "";
        }

        private void GenerateMapDataFromFile()
        {
            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();
            // Clearing first lets this run again on reset; Dictionary.Add throws if two records
            // share a Name.
            Areas.Clear();

            foreach (var areaFileData in _areas)
            {
                var area = _playerAreaFactory.Create(areaFileData);
                
                Areas.Add(area.Name, area);

                foreach (var cityFileData in  areaFileData.Cities)
                {
                    area.AddPlayerCity(cityFileData);
                }
            }
            watch.Stop();
            Debug.Log($"time to load data {watch.ElapsedMilliseconds}");
        }

        private void GenerateMapDataFile()
        {
            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            Areas.Clear();

            var cityCount = 0;
            var errors = 0;
            var minGdp = int.MaxValue;
            var maxGdp = 0;
            var totalGdp = 0;
            var provinceCount = 0;
            var minHeight = float.MaxValue;
            var maxHeight = 0f;
            var totalHeight = 0f;

            var areas = new List<AreaFileData>();

            // Walks every city on the WMSK map and files it under a province or country record,
            // creating records on first sight; the result is serialized to areas.json in the
            // working directory.
            foreach (var city in _map.cities)
            {
                var ctry = _map.GetCountry(city.countryIndex);
                var province = _map.GetProvince(city.province, ctry.name);

                // Fallback per-capita GDP when the country's attributes lack a gdp field;
                // otherwise the value has its quotes stripped and is parsed as an int.
                var gdp = 1000;

                if (!ctry.attrib.HasField("gdp"))
                {
                  Debug.LogFormat("no gdp for country {0}", ctry.name);
                }
                else
                {
                    gdp = Convert.ToInt32(ctry.attrib["gdp"].ToString().Replace("\"", ""));
                }

                var countryPos = _map.Map2DToWorldPosition(ctry.center, 0);

                if (province == null)
                {
                    // Cities whose province can't be resolved are counted as errors and left out
                    // of the output.
                    Debug.LogError("could not find country or province for city " + city.name + " that " +
                                   "claims province " + city.province);
                    errors++;
                }
                else
                {
                    var provPos = _map.Map2DToWorldPosition(province.center, 0);

                    var mapAreaKey = province.name;
                    var uniqueId = province.uniqueId;
                    var areaType = PlayerAreaType.Province;
                    var position = provPos;
                    var rect = MapRectToWorldRect(province.regionsRect2D);

                    // Outside the province list, the country replaces the province as key, id,
                    // type, centre and bounding rect.
                    if (_countriesToUseProvinces.Exists(p => p == ctry.name) == false)
                    {
                        mapAreaKey = ctry.name;
                        uniqueId = ctry.uniqueId;
                        areaType = PlayerAreaType.Country;
                        position = countryPos;
                        rect = MapRectToWorldRect(ctry.regionsRect2D);
                    }

                    // The first city seen in an area creates its record, so the area's
                    // PerCapitaGDP comes from that city's country.
                    if (!areas.Exists(x => x.Name == mapAreaKey))
                    {
                        var newArea = new AreaFileData
                        {
                            Id = uniqueId,
                            Name = mapAreaKey,
                            PerCapitaGDP = gdp,
                            Position = new Position2
                            {
                                X = position.x,
                                Y = position.y
                            },
                            AreaType = areaType,
                            AreaRect = new AreaRect
                            {
                                Position = new Position2
                                {
                                    X = rect.position.x,
                                    Y= rect.position.y
                                },
                                Size = new Position2
                                {
                                    X = rect.size.x,
                                    Y = rect.size.y
                                }
                            },
                            Country = ctry.name,
                            Cities = new List<CityFileData>()
                        };

                        areas.Add(newArea);

                        totalGdp += gdp;
                        provinceCount++;
                    }

                    var area = areas.Single(x => x.Name == mapAreaKey);
                    var maxPerCapita = Consts.maxGDP;
                    var pGdp = maxPerCapita - area.PerCapitaGDP;
                    // Share of the maximum GDP, floored at 0.35 and capped at 1: e.g. an area at
                    // 20% of Consts.maxGDP gets 0.35, so its structure health is 35000 rather than
                    // 20000.
                    var perCapitaPercent = area.PerCapitaGDP / maxPerCapita;
                    perCapitaPercent = Mathf.Clamp(perCapitaPercent, .35f, 1);

                    var pGdpScale = (pGdp > 0 ? pGdp / maxPerCapita : 0);

                    // Sampled height times ten is both stored on the city and compared to
                    // Consts.minFloodHeight.
                    var height = _mapHelper.CalculateHeight(city.unity2DLocation) * 10;

                    // A city id already in the area is not added twice, though its height and GDP
                    // still feed the running min/max and height total.
                    if (!area.Cities.Exists(x => x.Id == city.uniqueId))
                    {
                        var pos = _map.Map2DToWorldPosition(city.unity2DLocation, 0);

                        // Only cities at or below Consts.minFloodHeight get flood health;
                        // structure health is 100000 scaled by the clamped GDP share.
                        var cityFileData = new CityFileData
                        {
                            Id = city.uniqueId,
                            Name = city.name,
                            Population = city.population,
                            Position = new Position2
                            {
                                X = pos.x,
                                Y = pos.y
                            },
                            Height = height,
                            TotalFloodHealth = height <= Consts.minFloodHeight ? (long)(100000 * perCapitaPercent) : 0,
                            TotalStructureHealth = (long) (100000 * perCapitaPercent),
                        };

                        area.Cities.Add(cityFileData);

                        cityCount++;
                    }

                    if (height < minHeight)
                    {
                        minHeight = height;
                    }
                    if (height > maxHeight)
                    {
                        maxHeight = height;
                    }

                    totalHeight += height;

                    if (gdp > maxGdp)
                    {
                        maxGdp = gdp;
                    }

                    if (gdp < minGdp)
                    {
                        minGdp = gdp;
                    }
                }
            }
            watch.Stop();
            Debug.Log($"time to load data {watch.ElapsedMilliseconds}");
            Debug.LogFormat("cities: {0} areas: {1}", cityCount, provinceCount);

            var json = JsonConvert.SerializeObject(areas);
            // File.WriteAllText overwrites any existing areas.json.
            File.WriteAllText("areas.json", json);
        }

        private Rect MapRectToWorldRect(Rect mapRect)
        {
            // Position goes through the map's 2D-to-world conversion, while size is scaled by 400
            // horizontally and 200 vertically: e.g. a 0.1 × 0.05 map rect becomes 40 × 10.
            var pos = _map.Map2DToWorldPosition(mapRect.position, 0);
            var size = new Vector2(mapRect.size.x * 400, mapRect.size.y * 200);
            return new Rect(pos, size);
        }

        private void WriteCityStats(int countries, int provinces, int cities, int errors, int minGdp, int maxGdp, int avgGdp, float minHeight, float maxHeight, float avgHeight)
        {
            // Opened with append false, so each call replaces cityStats.txt with ten key=value
            // lines.
            TextWriter tw = new StreamWriter("Assets/Resources/cityStats.txt", false);
            tw.WriteLine($"countries={countries}");
            tw.WriteLine($"provinces={provinces}");
            tw.WriteLine($"cities={cities}");
            tw.WriteLine($"errors={errors}");
            tw.WriteLine($"minGDP={minGdp}");
            tw.WriteLine($"maxGDP={maxGdp}");
            tw.WriteLine($"avgGDP={avgGdp}");
            tw.WriteLine($"minHeight={minHeight}");
            tw.WriteLine($"maxHeight={maxHeight}");
            tw.WriteLine($"avgHeight={avgHeight}");
            tw.Close();

        }

        private void WriteCityDataToFile(PlayerCity city)
        {
            // Opened with append true, so each call adds one tag-style city block to the end of
            // test.txt.
            TextWriter tw = new StreamWriter("Assets/Resources/test.txt", true);
            tw.WriteLine($"<city id={city.Id}>");
            tw.WriteLine("\t<name value=" + city.Name + "/>");
            tw.WriteLine($"\t<height value={city.Height}/>"); 
            tw.WriteLine($"</city>\n");
            tw.Close();
        }
    }

    /// <summary>
    /// Plain X/Y float pair used for positions and sizes in the serialized area and city records.
    /// </summary>
    public class Position2
    {
        public float X;
        public float Y;
    }
}
