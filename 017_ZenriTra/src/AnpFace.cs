/*
 * Stores one triangle as three AutoCAD 3D points, kept in the order given.
 */
using Autodesk.AutoCAD.Geometry;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Windows.Media.Media3D;

namespace ZenriTra
{
    public class AnpFace
    {
        /// <summary>
        /// Public mutable fields, so any corner can be replaced after construction.
        /// </summary>
        public Point3d v1, v2, v3;

        public AnpFace(Point3d p1, Point3d p2, Point3d p3)
        {
            v1 = p1;
            v2 = p2;
            v3 = p3;
        }
    }
}
