using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Geometry
{
    /// <summary>
    /// Geometria di base dei muri: distanze delle facce dall'asse (giustificazione, strati,
    /// inversione) e parametri/punti "virtuali", cioè sul prolungamento della curva asse.
    /// </summary>
    public static class BimGeomUtils
    {
        /// <summary>
        /// Distanze delle due facce dall'asse lungo la normale sinistra. La giustificazione j va da 0 a 1:
        /// distL = −j·T, distR = (1−j)·T; j = 0.5 centra il muro (es. T = 0.30 → −0.15 / +0.15).
        /// </summary>
        public static void ComputeOffsets(double thickness, double justification, out double distL, out double distR)
        {
            distL = -justification * thickness;
            distR = (1.0 - justification) * thickness;
        }

        /// <summary>Specchia le facce rispetto all'asse (FlipNormal): (a, b) → (−b, −a).</summary>
        public static void FlipOffsets(ref double distL, ref double distR)
        {
            double a = distL;
            distL = -distR;
            distR = -a;
        }

        /// <summary>
        /// Facce di ogni strato, nell'ordine degli strati: (DistL, DistR) con DistL ≥ DistR lungo la
        /// normale sinistra. Lo strato 0 parte dalla faccia a +(1−j)·T e gli altri seguono verso −j·T;
        /// con flip il pacchetto si specchia sull'asse.
        /// </summary>
        public static List<(double DistL, double DistR)> ComputeLayerOffsets(IReadOnlyList<WallLayer> layers, double justification, bool flip)
        {
            var result = new List<(double DistL, double DistR)>(layers?.Count ?? 0);
            if (layers == null || layers.Count == 0) return result;

            double total = 0.0;
            foreach (var l in layers) total += l.Thickness;

            double top = (1.0 - justification) * total;
            foreach (var l in layers)
            {
                double dl = top, dr = top - l.Thickness;
                result.Add(flip ? (-dr, -dl) : (dl, dr));
                top = dr;
            }
            return result;
        }

        /// <summary>
        /// Punto al parametro dato, anche fuori dal dominio della curva: una linea si prolunga lungo la
        /// sua direzione, un arco lungo la circonferenza; le altre curve restano ai loro estremi.
        /// </summary>
        public static Point3d GetPointVirtual(Curve curve, double param)
        {
            if (curve is Line line)
            {
                Vector3d dir = line.EndPoint - line.StartPoint;
                double len = dir.Length;
                if (len < 1e-12) return line.StartPoint;
                return line.StartPoint + dir / len * (param - line.StartParam);
            }
            if (curve is Arc arc)
            {
                var x = new Vector3d(Math.Cos(param), Math.Sin(param), 0.0);
                return arc.Center + x * arc.Radius;
            }
            double p = Math.Max(curve.StartParam, Math.Min(curve.EndParam, param));
            return curve.GetPointAtParameter(p);
        }

        /// <summary>
        /// Parametro del punto più vicino sulla curva prolungata (linea infinita, circonferenza intera);
        /// per le altre curve il punto più vicino sulla curva stessa.
        /// </summary>
        public static double GetParamVirtual(Curve curve, Point3d point)
        {
            if (curve is Line line)
            {
                Vector3d dir = line.EndPoint - line.StartPoint;
                double len = dir.Length;
                if (len < 1e-12) return line.StartParam;
                return line.StartParam + (point - line.StartPoint).DotProduct(dir / len);
            }
            if (curve is Arc arc)
            {
                Vector3d v = point - arc.Center;
                double a = Math.Atan2(v.Y, v.X);
                // The angle is brought into [StartParam, StartParam + 2π) so that points on the arc
                // give its own parameters.
                while (a < arc.StartParam) a += 2.0 * Math.PI;
                while (a >= arc.StartParam + 2.0 * Math.PI) a -= 2.0 * Math.PI;
                return a;
            }
            return curve.GetParameterAtPoint(curve.GetClosestPointTo(point, false));
        }

        /// <summary>
        /// Come <see cref="GetParamVirtual"/>, ma per un arco il parametro oltre la fine viene portato
        /// sul lato più vicino (prima dell'inizio se il punto sta più vicino all'estremo iniziale).
        /// </summary>
        public static double GetParamVirtualEx(Curve curve, Point3d point)
        {
            double p = GetParamVirtual(curve, point);
            if (curve is Arc arc && p > arc.EndParam)
            {
                double overEnd = p - arc.EndParam;
                double beforeStart = arc.StartParam + 2.0 * Math.PI - p;
                if (beforeStart < overEnd) p -= 2.0 * Math.PI;
            }
            return p;
        }
    }
}
