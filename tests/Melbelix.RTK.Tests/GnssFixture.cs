using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Melbelix.RTK.Tests
{
    /// <summary>
    /// Writes RINEX 3 files of a made-up GPS constellation (circular orbits, broadcast ephemerides)
    /// and the L1 C/A pseudoranges a receiver at a known place would measure (no atmosphere).
    /// </summary>
    internal sealed class GnssFixture
    {
        const double Mu = 3.986005e14, We = 7.2921151467e-5, C = 299792458.0;
        public static readonly DateTime T0 = new DateTime(2024, 3, 10, 12, 0, 0);
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public sealed class Sat { public string Id; public double Omega0, M0, Af0; }

        public readonly List<Sat> Sats = new List<Sat>();
        readonly double _sqrtA = 5153.7, _i0 = 55 * Math.PI / 180;
        readonly double _toe = Sow(T0);

        static double Sow(DateTime t) => ((t - new DateTime(1980, 1, 6)).TotalSeconds % 604800 + 604800) % 604800;

        /// <summary>The first 8 satellites of a 12x12 grid of orbit planes and phases that are above 20° at <paramref name="site"/>.</summary>
        public GnssFixture(double[] site)
        {
            int k = 0;
            for (int p = 0; p < 12 && Sats.Count < 8; p++)
                for (int m = 0; m < 12 && Sats.Count < 8; m++)
                {
                    var s = new Sat { Id = "G" + (++k).ToString("D2"), Omega0 = p * Math.PI / 6, M0 = m * Math.PI / 6 + p * 0.2, Af0 = 1e-5 * (k % 7 + 1) };
                    if (Elevation(s, _toe, site) > 20 && Elevation(s, _toe + 120, site) > 20) Sats.Add(s);
                }
        }

        double[] Position(Sat s, double t)
        {
            double a = _sqrtA * _sqrtA, tk = t - _toe;
            double u = s.M0 + Math.Sqrt(Mu / (a * a * a)) * tk;
            double xp = a * Math.Cos(u), yp = a * Math.Sin(u);
            double om = s.Omega0 - We * tk - We * _toe;
            return new[] { xp * Math.Cos(om) - yp * Math.Cos(_i0) * Math.Sin(om), xp * Math.Sin(om) + yp * Math.Cos(_i0) * Math.Cos(om), yp * Math.Sin(_i0) };
        }

        double Elevation(Sat s, double t, double[] r)
        {
            var p = Position(s, t);
            double dx = p[0] - r[0], dy = p[1] - r[1], dz = p[2] - r[2];
            double n = Math.Sqrt(r[0] * r[0] + r[1] * r[1] + r[2] * r[2]);
            double up = (dx * r[0] + dy * r[1] + dz * r[2]) / n / Math.Sqrt(dx * dx + dy * dy + dz * dz);
            return Math.Asin(up) * 180 / Math.PI;
        }

        /// <summary>Pseudorange of <paramref name="s"/> at receiver-clock time t (SOW) for a receiver at r with clock offset dtr (s).</summary>
        double Pseudorange(Sat s, double t, double[] r, double dtr)
        {
            double T = t - dtr, tau = T - 0.075, rho = 0;
            for (int i = 0; i < 8; i++)
            {
                var p = Position(s, tau);
                double a = We * (T - tau);
                double x = Math.Cos(a) * p[0] + Math.Sin(a) * p[1], y = -Math.Sin(a) * p[0] + Math.Cos(a) * p[1];
                rho = Math.Sqrt((x - r[0]) * (x - r[0]) + (y - r[1]) * (y - r[1]) + (p[2] - r[2]) * (p[2] - r[2]));
                tau = T - rho / C;
            }
            return rho + C * dtr - C * s.Af0;
        }

        public static double[] Ecef(double latDeg, double lonDeg, double h)
        {
            double f = 1 / 298.257223563, e2 = f * (2 - f), a = 6378137.0;
            double lat = latDeg * Math.PI / 180, lon = lonDeg * Math.PI / 180;
            double n = a / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
            return new[] { (n + h) * Math.Cos(lat) * Math.Cos(lon), (n + h) * Math.Cos(lat) * Math.Sin(lon), (n * (1 - e2) + h) * Math.Sin(lat) };
        }

        static string Label(string content, string label) => content.PadRight(60) + label;

        static string D19(double v) => (v < 0 ? "" : " ") + v.ToString("0.000000000000E+00", Inv);

        public void WriteNav(string path)
        {
            var sb = new StringBuilder();
            sb.AppendLine(Label($"{3.04,9:F2}".Replace(',', '.') + new string(' ', 11) + "N: GNSS NAV DATA    G: GPS", "RINEX VERSION / TYPE"));
            sb.AppendLine(Label("", "END OF HEADER"));
            foreach (var s in Sats)
            {
                sb.AppendLine($"{s.Id} {T0:yyyy MM dd HH mm ss}" + D19(s.Af0) + D19(0) + D19(0));
                string Row(params double[] v) => "    " + string.Concat(v.Select(D19));
                sb.AppendLine(Row(1, 0, 0, s.M0));
                sb.AppendLine(Row(0, 0, 0, _sqrtA));
                sb.AppendLine(Row(_toe, 0, s.Omega0, 0));
                sb.AppendLine(Row(_i0, 0, 0, 0));
                sb.AppendLine(Row(0, 1, 2304, 0));
                sb.AppendLine(Row(2, 0, 0, 1));
                sb.AppendLine(Row(_toe, 4));
            }
            File.WriteAllText(path, sb.ToString());
        }

        /// <summary>Observation file of <paramref name="epochs"/> epochs at 1 s; position(i) gives the receiver's ECEF at epoch i.</summary>
        public void WriteObs(string path, int epochs, Func<int, double[]> position, double dtr, double[] headerPosition)
        {
            var sb = new StringBuilder();
            sb.AppendLine(Label("     3.04" + new string(' ', 11) + "OBSERVATION DATA    M", "RINEX VERSION / TYPE"));
            if (headerPosition != null)
                sb.AppendLine(Label(string.Format(Inv, "{0,14:F4}{1,14:F4}{2,14:F4}", headerPosition[0], headerPosition[1], headerPosition[2]), "APPROX POSITION XYZ"));
            sb.AppendLine(Label("G    1 C1C", "SYS / # / OBS TYPES"));
            sb.AppendLine(Label("", "END OF HEADER"));
            for (int i = 0; i < epochs; i++)
            {
                var t = T0.AddSeconds(i);
                sb.AppendLine($"> {t:yyyy MM dd HH mm}{t.Second + 0.0,11:F7}  0{Sats.Count,3}".Replace(',', '.'));
                foreach (var s in Sats)
                    sb.AppendLine(s.Id + string.Format(Inv, "{0,14:F3}  ", Pseudorange(s, Sow(t), position(i), dtr)));
            }
            File.WriteAllText(path, sb.ToString());
        }

        public static string TempDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "rtktest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }
    }
}
