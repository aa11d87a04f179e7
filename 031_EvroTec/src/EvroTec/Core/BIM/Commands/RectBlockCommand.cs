using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>The rectangle reading shared by the rect-block commands (RECT_ROWS, RECT_BLOCK_SPL).</summary>
    public static class RectBlockCommand
    {
        private const double ANGLE_TOL = 1e-6;

        /// <summary>
        /// Reads a closed lightweight polyline of four straight sides at right angles as a frame: origin at its
        /// first vertex, axis 0 along the first side (Width, Rotation), axis 1 along the last side back to the
        /// origin (Height), HeightSign +1 when axis 1 is counter-clockwise from axis 0.
        /// </summary>
        internal static bool TryReadRectFrame(Transaction tr, ObjectId id, out RectFrame frame, out string message)
        {
            frame = new RectFrame();
            message = "";
            if (id.IsNull || tr.GetObject(id, OpenMode.ForRead) is not Polyline pl)
            {
                message = "L'oggetto non è una polilinea.";
                return false;
            }
            int n = pl.NumberOfVertices;
            if (n == 5 && pl.GetPoint2dAt(0).GetDistanceTo(pl.GetPoint2dAt(4)) < 1e-9) n = 4;
            if (n != 4 || !(pl.Closed || pl.GetPoint2dAt(0).GetDistanceTo(pl.GetPoint2dAt(pl.NumberOfVertices - 1)) < 1e-9))
            {
                message = "La polilinea deve essere chiusa con 4 vertici.";
                return false;
            }
            var v = new Point2d[4];
            for (int i = 0; i < 4; i++)
            {
                if (Math.Abs(pl.GetBulgeAt(i)) > 1e-12) { message = "La polilinea ha lati ad arco."; return false; }
                v[i] = pl.GetPoint2dAt(i);
            }
            for (int i = 0; i < 4; i++)
            {
                Vector2d a = v[(i + 1) % 4] - v[i], b = v[(i + 3) % 4] - v[i];
                if (a.Length < 1e-9 || b.Length < 1e-9) { message = "La polilinea ha lati nulli."; return false; }
                if (Math.Abs(a.GetNormal().DotProduct(b.GetNormal())) > ANGLE_TOL) { message = "La polilinea non è un rettangolo."; return false; }
            }
            Vector2d ax0 = v[1] - v[0], ax1 = v[3] - v[0];
            frame.Origin = new Point3d(v[0].X, v[0].Y, pl.Elevation);
            frame.Width = ax0.Length;
            frame.Height = ax1.Length;
            frame.Rotation = Math.Atan2(ax0.Y, ax0.X);
            frame.HeightSign = ax0.X * ax1.Y - ax0.Y * ax1.X >= 0 ? 1 : -1;
            return true;
        }
    }
}
