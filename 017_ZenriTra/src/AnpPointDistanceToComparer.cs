using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per verificare le uguaglianze
    /// </summary>
    public class AnpPointDistanceToComparer : IEqualityComparer<AnpPoint>
    {
        public static readonly AnpPointDistanceToComparer Instance = new AnpPointDistanceToComparer();
        public bool Equals(AnpPoint b1, AnpPoint b2)
        {
            // Points within 0.01 drawing units in 3D count as equal, e.g. (0,0,0) and
            // (0.006,0.008,0) at distance 0.01.
            if (b1.Point.DistanceTo(b2.Point)<=0.01)
            {
                return true;
            }

            return false;
        }

        public int GetHashCode(AnpPoint bx)
        {
            // A constant hash keeps hashed lookups consistent with the tolerance used by Equals,
            // since points within the tolerance can have different coordinates.
            return 0;
        }
    }
}
