/*
 * A 2D point with a fix quality that is Single unless set.
 */
using Melbelix.RTK.Map.Primitives;
using Melbelix.RTK.Processing;

namespace Melbelix.RTK.Map.Entities
{ 
    public class PointEntity : Vector2D
    {
        #region Properties

        public FixQuality Fix { get; set; } = FixQuality.Single;

        #endregion
    }
}
