/*
 * Plain data for one map area as loaded from map data: its identity, country, economic figure,
 * placement, bounding rectangle, area type and its cities.
 */
using System.Collections.Generic;
using Assets.Scripts.PlayerGame;

namespace Assets.Scripts.Map
{
    public class AreaFileData
    {
        public int Id;
        public string Name;
        public string Country;
        public float PerCapitaGDP;
        public Position2 Position;
        public PlayerAreaType AreaType;
        public AreaRect AreaRect;
        public List<CityFileData> Cities;
    }
}
