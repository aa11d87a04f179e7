/*
 * Holds the points and display settings of a 3D polyline and builds a new simple Polyline3d from
 * them on request. The built entity is not added to any database, so the caller must append it.
 * Layer is used only when no override name is given, and ExtrusionHeight is not read by Polyline.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.AnpBase
{
    public class AnpPolyline
    {
        public Point3dCollection Points = new Point3dCollection();
        public bool Closed { get; set; }
        public Autodesk.AutoCAD.Colors.Color color { get; set; }
        public string Layer { get; set; }
        public double ExtrusionHeight { get; set; }

        public Autodesk.AutoCAD.DatabaseServices.Polyline3d Polyline(string csOverrideLayer = "")
        {
            Autodesk.AutoCAD.DatabaseServices.Polyline3d poly3d = new Autodesk.AutoCAD.DatabaseServices.Polyline3d(Autodesk.AutoCAD.DatabaseServices.Poly3dType.SimplePoly, Points, Closed);
            poly3d.SetDatabaseDefaults();
            if (!string.IsNullOrEmpty(csOverrideLayer))
            {
                poly3d.Layer = csOverrideLayer;
            }
            else
                if (!string.IsNullOrEmpty(Layer))
            {
                poly3d.Layer = Layer;
            }
            // The color is assigned after SetDatabaseDefaults, so it replaces the default color.
            poly3d.Color = color;
            return poly3d;
        }
    }
}
