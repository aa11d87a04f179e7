using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using System.Collections;

namespace ZenriTra
{
    public class Point3dDistanceToComparer : IEqualityComparer<Point3d>
    {
        public static Point3dDistanceToComparer Instance = new Point3dDistanceToComparer();
        public bool Equals(Point3d b1, Point3d b2)
        {
            // Inclusive 0.01 tolerance is not transitive: A~B and B~C do not imply A~C, so
            // deduplication results depend on input order.
            if (b1.DistanceTo(b2) <= 0.01)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every point lands in one bucket, so hashed lookups compare linearly.
        /// </summary>
        public int GetHashCode(Point3d bx)
        {
            // Points within tolerance must share a hash code, so a constant is used.
            int hCode = 0;
            return hCode;

        }
    }
}
