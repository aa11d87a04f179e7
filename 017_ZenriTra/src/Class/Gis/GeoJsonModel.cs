using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenriTra.Class.Gis
{
    /// <summary>
    /// A GeoJSON document: a FeatureCollection (or a single Feature / bare geometry, read as a
    /// collection of one).
    /// </summary>
    public class GeoJsonRoot
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("features")]
        public List<GeoJsonFeature> Features { get; set; } = new List<GeoJsonFeature>();
    }

    /// <summary>
    /// A feature: its geometry and its properties.
    /// </summary>
    public class GeoJsonFeature
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("geometry")]
        public GeoJsonGeometry Geometry { get; set; }

        [JsonProperty("properties")]
        public JObject Properties { get; set; }
    }

    /// <summary>
    /// A geometry: its type (Point, LineString, Polygon, Multi..., GeometryCollection) and its
    /// coordinates as nested arrays.
    /// </summary>
    public class GeoJsonGeometry
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("coordinates")]
        public JToken Coordinates { get; set; }

        [JsonProperty("geometries")]
        public List<GeoJsonGeometry> Geometries { get; set; }
    }

    /// <summary>
    /// Reads a GeoJSON file into the model.
    /// </summary>
    public static class GeoJsonModelLoader
    {
        public static GeoJsonRoot Load(string csPath)
        {
            JObject cJson = JObject.Parse(File.ReadAllText(csPath));
            string csType = (string)cJson["type"];
            if (csType == "FeatureCollection")
                return cJson.ToObject<GeoJsonRoot>();

            var cRoot = new GeoJsonRoot { Type = "FeatureCollection", Name = Path.GetFileNameWithoutExtension(csPath) };
            if (csType == "Feature")
                cRoot.Features.Add(cJson.ToObject<GeoJsonFeature>());
            else
                cRoot.Features.Add(new GeoJsonFeature { Type = "Feature", Geometry = cJson.ToObject<GeoJsonGeometry>() });
            return cRoot;
        }
    }
}
