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
            // Parallelism is tested within a tolerance, so no hash built from the components matches Equals;
            // a constant hash puts all vectors in one bucket and leaves the decision to Equals.
            return 0;
        }
    }
}
