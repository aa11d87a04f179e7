/*
 * Treats two points as equal when their X and Y match exactly, ignoring Z.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using System.Collections;

namespace ZenriTra
{
    public class Point3dXYToComparer : IEqualityComparer<Point3d>
    {
        public bool Equals(Point3d b1, Point3d b2)
        {
            if (b1.X - b2.X == 0 && b1.Y - b2.Y == 0 )
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(Point3d bx)
        {
            // Hashing only X and Y puts points such as (1,2,0) and (1,2,5), which Equals treats as
            // the same, under one hash code.
            int hCode = bx.X.GetHashCode() ^ bx.Y.GetHashCode();
            return hCode;
        }
    }
}
