/*
 * Pairs a geometric point with a database point entity. Both are left at their default values.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
    public class AnLocalPoint
    {
        public Point3d      Point;
        public DBPoint      DBPoint;

        public AnLocalPoint()
        {
        }
    }
}
