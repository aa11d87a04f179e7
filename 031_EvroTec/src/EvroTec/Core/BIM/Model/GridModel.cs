/*
 * A grid axis is a segment between two 3D points with an id and a label. Its length, midpoint,
 * unit direction and text form are recomputed from the endpoints on every read.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Model
{
    public class GridModel
    {
        public const string TAG = "GRIGLIA";

        public int GridId { get; set; }
        public string Label { get; set; }
        public Point3d StartPoint { get; set; } = Point3d.Origin;
        public Point3d EndPoint { get; set; } = new Point3d(1, 0, 0);
        public GridModel() { }
        public GridModel(int id, Point3d start, Point3d end, string label = null)
        {
            GridId = id;
            StartPoint = start;
            EndPoint = end;
            // When no label is given, the id's text is used, e.g. id 3 gives label "3".
            Label = label ?? id.ToString();
        }

        /// <summary>Lunghezza corrente dell'asse [m].</summary>
        public double Length => StartPoint.DistanceTo(EndPoint);

        /// <summary>Punto medio — per posizionare etichette, marker, ecc.</summary>
        public Point3d Midpoint => new Point3d(
            (StartPoint.X + EndPoint.X) / 2.0,
            (StartPoint.Y + EndPoint.Y) / 2.0,
            (StartPoint.Z + EndPoint.Z) / 2.0);

        /// <summary>Direzione unitaria dell'asse (da Start verso End).</summary>
        public Vector3d Direction
        {
            get
            {
                // The negated test also catches a NaN length, and any segment of 1e-9 or shorter
                // returns the X axis instead of normalizing a zero vector.
                if (!(Length > 1e-9)) return Vector3d.XAxis;
                return (EndPoint - StartPoint).GetNormal();
            }
        }

        /// <summary>
        /// Only X and Y are printed, to three decimals, e.g. [3] "3"  (0.000,0.000) → (5.000,0.000)
        /// L=5.000.
        /// </summary>
        public override string ToString() =>
            $"[{GridId}] \"{Label}\"  " +
            $"({StartPoint.X:F3},{StartPoint.Y:F3}) → " +
            $"({EndPoint.X:F3},{EndPoint.Y:F3})  L={Length:F3}";
    }
}
