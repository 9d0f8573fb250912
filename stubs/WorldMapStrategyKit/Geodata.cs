// Stand-in for WorldMapStrategyKit's geodata: parser of the stand-in's own text format and the named regions it holds.
//
// Format (UTF-8 text, one record a line; blank lines and lines starting with '#' are skipped; '.' decimals):
//   countries:  NAME|POLYGON[|POLYGON...]
//   provinces:  NAME|COUNTRY|POLYGON[|POLYGON...]
//   cities:     NAME|COUNTRY|PROVINCE|X,Y|POPULATION          (PROVINCE may be empty)
//   attributes: COUNTRY|KEY=VALUE[;KEY=VALUE...]
// POLYGON = X1,Y1;X2,Y2;X3,Y3;...  (3 or more points, closed implicitly), in WMSK 2D map coordinates:
//   x = longitude / 360, y = latitude / 180, so the whole map spans -0.5..0.5 on both axes.
// A point lies in a region when it lies inside any of the region's polygons (even-odd rule).
// uniqueId of a country, province or city is its index in its file (first record = 0).
// Example (countries): Jamaica|-0.21769,0.10167;-0.21639,0.10278;-0.21361,0.10250;-0.21167,0.10000;-0.21333,0.09944;
//   -0.21444,0.09833;-0.21611,0.09917;-0.21750,0.10111   (one line; wrapped here)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace WorldMapStrategyKit
{
    public abstract class Region
    {
        public string name;
        public int uniqueId;
        public Vector2 center;
        public Rect regionsRect2D;
        internal List<Vector2[]> polygons = new List<Vector2[]>();

        internal void SetPolygons(IEnumerable<string> fields)
        {
            polygons = fields.Select(Geodata.ParsePolygon).ToList();
            var all = polygons.SelectMany(p => p).ToList();
            if (all.Count == 0) return;
            float xMin = all.Min(p => p.x), xMax = all.Max(p => p.x), yMin = all.Min(p => p.y), yMax = all.Max(p => p.y);
            regionsRect2D = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
            center = regionsRect2D.center;
        }

        public bool Contains(Vector2 p) => polygons.Any(poly => Geodata.InPolygon(poly, p));
    }

    public class Country : Region
    {
        public JSONObject attrib = new JSONObject();
    }

    public class Province : Region
    {
        public string countryName;
    }

    public class City
    {
        internal WMSK map;
        public string name;
        public string countryName;
        public string province;
        public int uniqueId;
        public int population;
        public Vector2 unity2DLocation;
        public int countryIndex => map.GetCountryIndex(countryName);
    }

    // Country attributes: HasField(key), this[key] and ToString() of a value, as the scripts read them.
    public class JSONObject
    {
        private readonly Dictionary<string, JSONObject> _fields = new Dictionary<string, JSONObject>();
        private readonly string _value;

        public JSONObject() { }
        public JSONObject(string value) { _value = value; }

        public bool HasField(string key) => _fields.ContainsKey(key);
        public JSONObject this[string key]
        {
            get => _fields.TryGetValue(key, out var v) ? v : null;
            set => _fields[key] = value;
        }
        public override string ToString() => _value ?? "{" + string.Join(",", _fields.Select(f => $"\"{f.Key}\":\"{f.Value}\"")) + "}";
    }

    internal static class Geodata
    {
        private static IEnumerable<string[]> Records(string text) =>
            (text ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split('|'));

        private static float F(string s) => float.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);

        internal static Vector2 ParsePoint(string s)
        {
            var xy = s.Split(',');
            if (xy.Length != 2) throw new FormatException($"WMSK geodata: bad point '{s}'");
            return new Vector2(F(xy[0]), F(xy[1]));
        }

        internal static Vector2[] ParsePolygon(string s)
        {
            var points = s.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(ParsePoint).ToArray();
            if (points.Length < 3) throw new FormatException($"WMSK geodata: a polygon needs 3 points: '{s}'");
            return points;
        }

        internal static bool InPolygon(Vector2[] poly, Vector2 p)
        {
            var inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y) &&
                    p.x < poly[j].x + (poly[i].x - poly[j].x) * (p.y - poly[j].y) / (poly[i].y - poly[j].y))
                    inside = !inside;
            }
            return inside;
        }

        internal static List<Country> ParseCountries(string text) => Records(text).Select((r, i) =>
        {
            var c = new Country { name = r[0].Trim(), uniqueId = i };
            c.SetPolygons(r.Skip(1));
            return c;
        }).ToList();

        internal static List<Province> ParseProvinces(string text) => Records(text).Select((r, i) =>
        {
            if (r.Length < 3) throw new FormatException($"WMSK geodata: province '{r[0]}' needs NAME|COUNTRY|POLYGON");
            var p = new Province { name = r[0].Trim(), countryName = r[1].Trim(), uniqueId = i };
            p.SetPolygons(r.Skip(2));
            return p;
        }).ToList();

        internal static List<City> ParseCities(string text, WMSK map) => Records(text).Select((r, i) =>
        {
            if (r.Length != 5) throw new FormatException($"WMSK geodata: city '{r[0]}' needs NAME|COUNTRY|PROVINCE|X,Y|POPULATION");
            return new City
            {
                map = map, name = r[0].Trim(), countryName = r[1].Trim(), province = r[2].Trim(), uniqueId = i,
                unity2DLocation = ParsePoint(r[3]), population = int.Parse(r[4].Trim(), CultureInfo.InvariantCulture)
            };
        }).ToList();

        internal static Dictionary<string, JSONObject> ParseAttributes(string text)
        {
            var result = new Dictionary<string, JSONObject>();
            foreach (var r in Records(text))
            {
                var attrib = new JSONObject();
                foreach (var pair in r.Skip(1).SelectMany(f => f.Split(';', StringSplitOptions.RemoveEmptyEntries)))
                {
                    var kv = pair.Split('=', 2);
                    attrib[kv[0].Trim()] = new JSONObject(kv.Length > 1 ? kv[1].Trim() : "");
                }
                result[r[0].Trim()] = attrib;
            }
            return result;
        }
    }
}
