/*
 * Plain data holders. AnpPointsBag is a labelled XYZ point. AnpJsonEntityBag and AnpJsonEntity map
 * an "entities" JSON array of objects with "layerName" and "points" through Newtonsoft.Json
 * attributes.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.AnpManagement
{
    public class AnpPointsBag
    {
        public string Label { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }

    public class AnpJsonEntityBag
    {
        [Newtonsoft.Json.JsonProperty("entities")]
        public List<AnpJsonEntity> Entities { get; set; }
    }

    public class AnpJsonEntity
    {
        [Newtonsoft.Json.JsonProperty("layerName")]
        public string Layer { get; set; }

        [Newtonsoft.Json.JsonProperty("points")]
        public List<Point3d> Points { get; set; }
    }

    class AnpPointsCtx
    {
        public string Layer;
        /// <summary>
        /// Return starts at -1 until something assigns it.
        /// </summary>
        public int Return = -1;
    }
}
