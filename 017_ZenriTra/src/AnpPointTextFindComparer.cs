using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per verificare le uguaglianze
    /// </summary>
    public class AnpPointTextFindComparer : IEqualityComparer<AnpPoint>
    {
        /// <summary>
        /// Shared instance; the comparer itself holds no fields.
        /// </summary>
        public static readonly AnpPointTextFindComparer Instance = new AnpPointTextFindComparer();
        public bool Equals(AnpPoint b1, AnpPoint b2)
        {
            // The match radius is 1 drawing unit in 3D, much looser than the 0.01 comparer.
            if (b1.Point.DistanceTo(b2.Point) <= 1)
            {
                // Equality has a side effect: on a match the first point takes the second point's
                // name.
                b1.Name = b2.Name;
                return true;
            }

            return false;
        }

        public int GetHashCode(AnpPoint bx)
        {
            // Points within the match radius must share a bucket, so the hash is constant.
            return 0;
        }
    }
}
