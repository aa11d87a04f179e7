/*
 * A Vector3D with a MinimumZoomLevel, built from a point and a zoom value.
 */
using Melbelix.RTK.Map.Primitives;

namespace Melbelix.RTK.Map.Primitives
{
    public class Vertex : Vector3D
    {
        #region Attributes

        public int MinimumZoomLevel;

        #endregion

        #region Methods

        /// <summary>
        /// Reads X and Y from point; minZoom defaults to 0.
        /// </summary>
        public Vertex(Vector3D point, int minZoom = 0)
        {
            X = point.X;
            Y = point.Y;
            MinimumZoomLevel = minZoom;
        }

        #endregion
    }
}
