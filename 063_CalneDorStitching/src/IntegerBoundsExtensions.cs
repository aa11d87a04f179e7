using System;
using CalneDor.Base;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Adapts IntegerBounds containment tests to accept a Point.
    /// </summary>
    public static class IntegerBoundsExtensions
    {
        /// <summary>Determines whether the bounds contain a specified point. </summary>
        /// <param name="bounds">The bounds to test. </param>
        /// <param name="point">The point to test. </param>
        /// <returns>True if the point is contained by the bounds; otherwise, false. </returns>
        public static bool Contains(this IntegerBounds bounds, Point point)
        {
            // Uses the bounds' own coordinate overload, so edge handling follows that method.
            return bounds.Contains(point.X, point.Y);
        }
    }
}
