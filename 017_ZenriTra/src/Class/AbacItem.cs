/*
 * Holds the drawable parts of a sample: a base type with an empty Draw, an open contour built from
 * added points, and a window given by three points, each drawn through AnpPromptMng.DrawPolyline
 * after shifting by the offsets passed to Draw.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class
{
    /// <summary>
    /// Base class for generic abac items
    /// </summary>
    public class AbacItem
    {
        /// <summary>
        /// Does nothing by default, so items that do not override it draw nothing.
        /// </summary>
        public virtual void Draw(double dOfX, double dOfY)
        {
        }
    }

    /// <summary>
    /// Countour of the sample
    /// </summary>
    public class AbacContourItem : AbacItem
    {
        private List<Point3d> Points = new List<Point3d>();

        public void Add(Point3d cP)
        {
            Points.Add(cP);
        }

        public override void Draw(double dOfX, double dOfY)
        {
            const string csLayer = @"ABAC_OPEN";

            // Points are shifted by the offsets and drawn in the order they were added, on layer
            // ABAC_OPEN.
            AnpPromptMng.DrawPolyline(AnpPromptMng.MovePoints(Points, dOfX, dOfY, 0), csLayer, false);
        }
    }

    /// <summary>
    /// Window into the sample
    /// </summary>
    public class AbacWindowItem : AbacItem
    {
        public Point3d UpLeft;
        public Point3d Right;
        public Point3d Bottom;

        public double W
        {
            get
            {
                // W is the horizontal distance from UpLeft to Right; H is the vertical distance
                // from Bottom up to Right.
                return Right.X - UpLeft.X;
            }
        }

        public double H
        {
            get
            {
                return Right.Y - Bottom.Y;
            }
        }

        public override void Draw(double dOfX, double dOfY)
        {
            const string csLayer = @"ABAC_POLY";
            List<Point3d> cPoints = new List<Point3d>();

            // The fourth vertex sits at UpLeft.X, Bottom.Y, so the outline runs UpLeft, Right,
            // Bottom, then this point, on layer ABAC_POLY.
            Point3d cBotRight = new Point3d(UpLeft.X, Bottom.Y, 0);
            cPoints.Add(UpLeft);
            cPoints.Add(Right);
            cPoints.Add(Bottom);
            cPoints.Add(cBotRight);

            AnpPromptMng.DrawPolyline(AnpPromptMng.MovePoints(cPoints, dOfX, dOfY), csLayer, true);
        }
    }
}
