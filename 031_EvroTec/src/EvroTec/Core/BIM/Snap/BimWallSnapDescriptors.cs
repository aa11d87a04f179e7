using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Snap
{
    /// <summary>
    /// Risultato dello snap BIM per il disegno interattivo della muratura.
    /// </summary>
    public readonly struct BimSnapResult
    {
        public BimSnapType Type { get; }
        public Point3d SnappedPoint { get; }
        public BimWallProxy? TargetWall { get; }
        /// <summary>
        /// IsActive is the only test callers need: None carries Point3d.Origin and a null wall, so
        /// SnappedPoint must not be read when it is false.
        /// </summary>
        public bool IsActive => Type != BimSnapType.None;

        public BimSnapResult(BimSnapType type, Point3d snapped, BimWallProxy? target)
        {
            Type = type;
            SnappedPoint = snapped;
            TargetWall = target;
        }

        public static readonly BimSnapResult None =
            new BimSnapResult(BimSnapType.None, Point3d.Origin, null);
    }

    /// <summary>
    /// Proxy leggero usato dal motore di snap: conserva
    /// clone della curva asse e spessore dalla WallNode.
    /// Nessuna riferimento al DB dopo la transazione.
    /// </summary>
    public sealed class BimWallProxy : IDisposable
    {
        public Curve  Axis      { get; }
        public double Thickness { get; }

        /// <summary>
        /// Takes ownership of the curve passed in; Dispose frees it, so the caller must not dispose
        /// it or use it after this proxy is disposed.
        /// </summary>
        public BimWallProxy(Curve axisClone, double thickness)
        {
            Axis      = axisClone;
            Thickness = thickness;
        }

        /// <summary>
        /// Disposing frees the axis curve, so a BimSnapResult whose TargetWall points here must not
        /// be used after the proxy list is disposed.
        /// </summary>
        public void Dispose() => Axis?.Dispose();
    }
}
