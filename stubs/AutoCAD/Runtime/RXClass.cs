// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Runtime class of a host object, mapped onto the .NET type of the stand-in.</summary>
    public partial class RXClass : RXObject
    {
        private static readonly Dictionary<Type, RXClass> Classes = new Dictionary<Type, RXClass>();
        private static readonly Dictionary<string, string> DxfNames = new Dictionary<string, string>
        {
            ["Line"] = "LINE", ["Circle"] = "CIRCLE", ["Arc"] = "ARC", ["Polyline"] = "LWPOLYLINE", ["Polyline2d"] = "POLYLINE",
            ["Polyline3d"] = "POLYLINE", ["DBPoint"] = "POINT", ["DBText"] = "TEXT", ["MText"] = "MTEXT", ["BlockReference"] = "INSERT",
            ["Face"] = "3DFACE", ["Spline"] = "SPLINE", ["Ellipse"] = "ELLIPSE", ["Hatch"] = "HATCH", ["Solid3d"] = "3DSOLID",
            ["Region"] = "REGION", ["RasterImage"] = "IMAGE", ["PointCloudEx"] = "ACDBPOINTCLOUDEX", ["Table"] = "ACAD_TABLE",
            ["PolyFaceMesh"] = "POLYLINE", ["AttributeReference"] = "ATTRIB", ["AttributeDefinition"] = "ATTDEF", ["Leader"] = "LEADER",
            ["MLeader"] = "MULTILEADER", ["RotatedDimension"] = "DIMENSION", ["SubDMesh"] = "MESH", ["Xrecord"] = "XRECORD",
            ["DBDictionary"] = "DICTIONARY", ["Group"] = "GROUP", ["LayerTableRecord"] = "LAYER", ["BlockTableRecord"] = "BLOCK_RECORD",
        };

        private readonly Type type;

        public RXClass() { }
        private RXClass(Type type) { this.type = type; }

        public static RXClass GetClass(Type type)
        {
            lock (Classes)
            {
                if (!Classes.TryGetValue(type, out RXClass c)) Classes[type] = c = new RXClass(type);
                return c;
            }
        }

        /// <summary>The class name, e.g. AcDbLine; the 2d/3d classes put the dimension first (Polyline2d is AcDb2dPolyline, Solid3d AcDb3dSolid).</summary>
        public virtual string Name => type == null ? "" : (type.Namespace != null && type.Namespace.StartsWith("Autodesk") ? "AcDb" + DimensionFirst(type.Name) : type.Name);
        private static string DimensionFirst(string n) => n.EndsWith("2d") || n.EndsWith("3d") ? n.Substring(n.Length - 2) + n.Substring(0, n.Length - 2) : n;
        public virtual string DxfName => type != null && DxfNames.TryGetValue(type.Name, out string n) ? n : (type?.Name.ToUpperInvariant() ?? "");
        public virtual RXClass MyParent => type?.BaseType == null ? null : GetClass(type.BaseType);
        public virtual bool IsDerivedFrom(RXClass other) => type != null && other?.type != null && other.type.IsAssignableFrom(type);
        internal Type StandInType => type;
        public override string ToString() => Name;
    }
}
