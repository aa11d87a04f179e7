using System;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace ZenriTra.Dialogs.Solid
{
    /// <summary>
    /// Two vectors are equal when they are parallel, in the same or the opposite direction.
    /// </summary>
    class VectorComparer : IEqualityComparer<Vector3d>
    {
        public bool Equals(Vector3d a, Vector3d b)
        {
            // Check if they are parallel (same or opposite direction)
            return a.GetNormal().IsParallelTo(b.GetNormal());
        }

        public int GetHashCode(Vector3d v)
        {
            // Hash codes must be equal for equal objects.
            // Simple hash ignoring direction: use absolute components of the normalized vector
            var n = v.GetNormal();
            // Absolute components give v and -v the same hash.
            return Math.Abs(n.X).GetHashCode() ^ Math.Abs(n.Y).GetHashCode() ^ Math.Abs(n.Z).GetHashCode();
        }
    }
}
