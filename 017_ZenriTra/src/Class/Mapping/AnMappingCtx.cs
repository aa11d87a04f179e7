/*
 * Holds settings for a mapping step: output path, layer name, a token string and a colour filter.
 * It also holds a serializable pair of points, P1A and P1B, marked for Newtonsoft.Json.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using Autodesk.AutoCAD.DatabaseServices;
using AcException = Autodesk.AutoCAD.Runtime.Exception;
using ADb = Autodesk.AutoCAD.DatabaseServices;

using Newtonsoft.Json;


namespace ZenriTra.Class.Mapping
{
    public class AnMappingCtx
    {
        public string OutPath { get; set; }
        public string LayerName { get; set; }
        public string TokenFab { get; set; }
        public int ColorFilter { get; set; }
    }


    /// <summary>
    /// Both points carry JsonProperty and the class is marked Serializable.
    /// </summary>
    [Serializable]
    public class AnMapGeorefClass
    {
        [JsonProperty]
        public Point3d P1A { get; set; }
        [JsonProperty]
        public Point3d P1B { get; set; }
    }

}
