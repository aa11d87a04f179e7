using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per verificare le uguaglianze
    /// </summary>
    public class AnpPointXYZToComparer : IEqualityComparer<AnpPoint>
    {
        /// <summary>
        /// Shared instance; the comparer holds no state, so one object serves every caller.
        /// </summary>
        public static readonly AnpPointXYZToComparer Instance = new AnpPointXYZToComparer();
        public bool Equals(AnpPoint b1, AnpPoint b2)
        {
            // Points match only when X, Y and Z are bit-for-bit equal, with no tolerance.
            if (b1.Point.X == b2.Point.X)
            {
                if (b1.Point.Y == b2.Point.Y)
                {
                    if (b1.Point.Z == b2.Point.Z)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public int GetHashCode(AnpPoint bx)
        {
            // Only X, Y and Z enter the hash, matching Equals, so equal points share a bucket.
            return bx.Point.X.GetHashCode() ^ (bx.Point.Y.GetHashCode() * 397) ^ (bx.Point.Z.GetHashCode() * 7919);
        }
    }
}
