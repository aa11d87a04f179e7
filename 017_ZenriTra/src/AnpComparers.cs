using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Uguaglianza di punti 3D entro la tolleranza globale di AutoCAD (per Distinct).
    /// </summary>
    public class Point3dComparer : IEqualityComparer<Point3d>
    {
        public bool Equals(Point3d a, Point3d b)
        {
            return a.IsEqualTo(b);
        }

        // Coordinate arrotondate alla tolleranza, così punti uguali hanno lo stesso hash
        public int GetHashCode(Point3d p)
        {
            double dTol = Tolerance.Global.EqualPoint;
            if (dTol <= 0) dTol = 1e-10;
            long x = (long)Math.Round(p.X / dTol), y = (long)Math.Round(p.Y / dTol), z = (long)Math.Round(p.Z / dTol);
            return (x * 397 ^ y * 31 ^ z).GetHashCode();
        }
    }

    /// <summary>
    /// Due AnpPoint sono uguali se rappresentano la stessa entità del disegno (ObjectId).
    /// </summary>
    public class AnpPointObjectIdToComparer : IEqualityComparer<AnpPoint>
    {
        public bool Equals(AnpPoint a, AnpPoint b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.ObjectId == b.ObjectId;
        }

        public int GetHashCode(AnpPoint p)
        {
            return p.ObjectId.GetHashCode();
        }
    }
}
