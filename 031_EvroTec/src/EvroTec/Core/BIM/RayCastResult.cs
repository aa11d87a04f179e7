using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Concurrent;

namespace EvroTec.Core.BIM
{
    /// <summary>
    /// Result of a vertical ray cast against 3D solid geometry.
    /// Stores the maximum Z coordinates found by projecting a ray downwards.
    /// </summary>
    public readonly struct RayCastResult
    {
        /// <summary>The maximum Z coordinate hit on the solid top faces, or fallbackZ if no hit.</summary>
        public double ZMax { get; }

        /// <summary>True if geometry was successfully hit.</summary>
        public bool Hit { get; }

        /// <summary>The Handle of the solid that was hit.</summary>
        public Handle HitSolidHandle { get; }

        /// <summary>
        /// On a miss, ZMax holds the fallback Z, so callers must check Hit before treating ZMax as
        /// geometry.
        /// </summary>
        internal RayCastResult(double zMax, bool hit, Handle handle)
        {
            ZMax = zMax;
            Hit = hit;
            HitSolidHandle = handle;
        }

        /// <summary>Returns a miss result with the specified fallback Z.</summary>
        public static RayCastResult Miss(double fallbackZ) =>
            new RayCastResult(fallbackZ, false, default);

        /// <inheritdoc/>
        public override string ToString()
        {
            // The text labels values as millimetres, while the stored Z carries no unit of its
            // own.
            if (!Hit)
                return $"Miss (fallback Z={ZMax:F2}mm)";
            return $"Hit Z={ZMax:F2}mm [{HitSolidHandle}]";
        }
    }
}
