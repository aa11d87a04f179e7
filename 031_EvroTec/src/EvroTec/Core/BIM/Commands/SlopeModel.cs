using System;
using System.Linq;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Describes a planar slope built from three control points.
    /// </summary>
    public sealed class SlopeModel
    {
        /// <summary>Panel thickness.</summary>
        public double Thickness { get; set; }

        /// <summary>First reference control point.</summary>
        public Point3d CtrlPt1 { get; set; }

        /// <summary>Second control point — extends the plane in one direction.</summary>
        public Point3d CtrlPt2 { get; set; }

        /// <summary>Third control point — extends the plane in the second direction.</summary>
        public Point3d CtrlPt3 { get; set; }

        /// <summary>
        /// Returns the Z coordinate of the slope plane at world position (<paramref name="x"/>, <paramref name="y"/>).
        /// Uses the plane normal computed from the three control points.
        /// Falls back to average Z when the plane normal has no Z component.
        /// </summary>
        public double GetZ(double x, double y)
        {
            // GetZ, IsValid and SlopeDegrees each rebuild the same normal from the current points,
            // so they stay consistent after any control point changes.
            var a = this.CtrlPt2 - this.CtrlPt1;
            var b = this.CtrlPt3 - this.CtrlPt1;
            var normal = a.CrossProduct(b);

            // A normal with no vertical part means a vertical or degenerate plane, where dividing
            // by normal.Z would blow up.
            if (Math.Abs(normal.Z) < 1e-10)
            {
                // Collinear or nearly-flat-in-XY: return average Z of control points
                return (this.CtrlPt1.Z + this.CtrlPt2.Z + this.CtrlPt3.Z) / 3.0;
            }

            // Plane equation: normal · (P - CtrlPt1) = 0
            // => Z = CtrlPt1.Z - (normal.X*(x-CtrlPt1.X) + normal.Y*(y-CtrlPt1.Y)) / normal.Z
            return this.CtrlPt1.Z
                   - (normal.X * (x - this.CtrlPt1.X) + normal.Y * (y - this.CtrlPt1.Y)) / normal.Z;
        }

        /// <summary>
        /// Returns <c>true</c> when the three control points are not collinear
        /// (i.e. they define a valid plane).
        /// </summary>
        public bool IsValid()
        {
            var a = this.CtrlPt2 - this.CtrlPt1;
            var b = this.CtrlPt3 - this.CtrlPt1;
            var normal = a.CrossProduct(b);
            // This threshold is on the raw cross product, so it scales with the square of point
            // spacing; points 0.001 apart give a length near 1e-6 and count as invalid.
            return normal.Length > 1e-6;
        }

        /// <summary>
        /// Computes the slope angle in degrees between the plane normal and the
        /// Z (vertical) axis.  0 = perfectly horizontal; 90 = perfectly vertical.
        /// </summary>
        public double SlopeDegrees()
        {
            var a = this.CtrlPt2 - this.CtrlPt1;
            var b = this.CtrlPt3 - this.CtrlPt1;
            var normal = a.CrossProduct(b);

            // Collinear or coincident points give a zero normal that cannot be normalised, so they
            // report a horizontal slope.
            if (normal.Length < 1e-10)
                return 0.0;

            normal = normal.GetNormal();
            // The sign of the normal depends on the winding of the three points, so the absolute
            // value keeps the angle between 0 and 90 degrees for either order.
            double dot = Math.Abs(normal.Z); // dot product with (0,0,1)
            // Clamping keeps Acos inside its domain when rounding leaves the unit component
            // slightly above 1, which would otherwise give NaN.
            dot = Math.Max(0.0, Math.Min(1.0, dot));
            return Math.Acos(dot) * 180.0 / Math.PI;
        }
    }
}
