using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per verificare le uguaglianze
    /// </summary>
    public class AnpPointDistMinComparer : IEqualityComparer<AnpPoint>
    {
        /// <summary>
        /// Must be set before use; left at zero, the strict "&lt;" makes every comparison false.
        /// </summary>
        public double m_dDiffQuota;
        public double m_dDistMin;

        /// <summary>
        /// Z uses its own tolerance, and X and Y are each checked against m_dDistMin, so the match
        /// region is a box, not a circle.
        /// </summary>
        public bool Equals(AnpPoint cP, AnpPoint cP2) { 
            if (Math.Abs(cP.Point.Z - cP2.Point.Z) < m_dDiffQuota)
            {
                if (Math.Abs(cP.Point.X - cP2.Point.X) < m_dDistMin)
                {
                    if (Math.Abs(cP.Point.Y - cP2.Point.Y) < m_dDistMin)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public int GetHashCode(AnpPoint bx)
        {
            // A constant hash makes hashed lookups compare every pair with Equals, tolerance box included.
            return 0;
        }
    }
}
