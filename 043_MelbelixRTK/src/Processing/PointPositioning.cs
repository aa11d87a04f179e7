using System;
using System.Collections.Generic;

namespace Melbelix.RTK.Processing
{
    /// <summary>Position of one epoch: ECEF, satellites used, ENU standard deviations (RTKLIB sign
    /// convention for the covariances), quality and age of the differential data.</summary>
    public class PositionFix
    {
        public DateTime Time;
        public double X, Y, Z, ClockBias;
        public int Satellites;
        public double Sdn, Sde, Sdu, Sdne, Sdeu, Sdun;
        public FixQuality Quality;
        public double Age;
    }

    /// <summary>
    /// Code positioning with GPS L1 C/A pseudoranges and broadcast ephemerides: single point (with
    /// troposphere and Klobuchar ionosphere models) or differential against a base of known position.
    /// Iterated least squares on position and receiver clock, 10° elevation mask.
    /// </summary>
    public static class PointPositioning
    {
        public const double C = 299792458.0;
        public static double ElevationMaskDeg = 10;

        /// <summary>Pseudorange corrections of a base epoch: (geometric range − satellite clock) − measured range.</summary>
        public static Dictionary<string, double> BaseCorrections(RinexEpoch baseEpoch, RinexNavFile nav, double[] basePos)
        {
            var corr = new Dictionary<string, double>();
            foreach (var kv in baseEpoch.Pseudoranges)
            {
                var s = SatelliteAt(nav, kv.Key, baseEpoch.Time, kv.Value, basePos);
                if (s == null) continue;
                var (x, y, z, dt) = s.Value;
                double rho = Math.Sqrt((x - basePos[0]) * (x - basePos[0]) + (y - basePos[1]) * (y - basePos[1]) + (z - basePos[2]) * (z - basePos[2]));
                corr[kv.Key] = rho - C * dt - kv.Value;
            }
            return corr;
        }

        /// <summary>Solves one epoch; null with fewer than 4 usable satellites or no convergence.
        /// With <paramref name="corrections"/> the solution is differential (DGPS).</summary>
        public static PositionFix Solve(RinexEpoch ep, RinexNavFile nav, double[] start = null, Dictionary<string, double> corrections = null, double age = 0)
        {
            double[] x = { start?[0] ?? 0, start?[1] ?? 0, start?[2] ?? 0, 0 };
            var H = new List<double[]>();
            var v = new List<double>();
            bool converged = false;
            for (int iter = 0; iter < 12; iter++)
            {
                H.Clear(); v.Clear();
                bool known = Math.Sqrt(x[0] * x[0] + x[1] * x[1] + x[2] * x[2]) > 6.0e6;
                (double Lat, double Lon, double H) llh = known ? GeoUtils.EcefToGeodetic(x[0], x[1], x[2]) : (0, 0, 0);
                foreach (var kv in ep.Pseudoranges)
                {
                    double obs = kv.Value;
                    if (corrections != null)
                    {
                        if (!corrections.TryGetValue(kv.Key, out double c)) continue;
                        obs += c;
                    }
                    var s = SatelliteAt(nav, kv.Key, ep.Time, kv.Value, known ? x : null);
                    if (s == null) continue;
                    var (sx, sy, sz, dts) = s.Value;
                    double dx = sx - x[0], dy = sy - x[1], dz = sz - x[2];
                    double rho = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                    double model = rho + x[3] - C * dts;
                    if (known)
                    {
                        var (e, n, u) = GeoUtils.EcefToEnu(dx, dy, dz, llh.Lat, llh.Lon);
                        double el = Math.Atan2(u, Math.Sqrt(e * e + n * n));
                        if (el < ElevationMaskDeg * Math.PI / 180) continue;
                        if (corrections == null)
                            model += Troposphere(llh.H, el) + Klobuchar(nav, llh.Lat, llh.Lon, Math.Atan2(e, n), el, GpsTime.SecondsOfWeek(ep.Time));
                    }
                    H.Add(new[] { -dx / rho, -dy / rho, -dz / rho, 1.0 });
                    v.Add(obs - model);
                }
                if (H.Count < 4) return null;
                var N = new double[4, 4];
                var b = new double[4];
                for (int i = 0; i < H.Count; i++)
                    for (int r = 0; r < 4; r++)
                    {
                        b[r] += H[i][r] * v[i];
                        for (int c = 0; c < 4; c++) N[r, c] += H[i][r] * H[i][c];
                    }
                var Q = Invert4(N);
                if (Q == null) return null;
                double norm = 0;
                for (int r = 0; r < 4; r++)
                {
                    double d = 0;
                    for (int c = 0; c < 4; c++) d += Q[r, c] * b[c];
                    x[r] += d;
                    if (r < 3) norm += d * d;
                }
                if (Math.Sqrt(norm) < 1e-4) { converged = true; break; }
            }
            if (!converged) return null;

            // a posteriori unit variance from the last residuals (zero with exactly 4 satellites)
            double rss = 0;
            for (int i = 0; i < v.Count; i++) rss += v[i] * v[i];
            double s0 = H.Count > 4 ? rss / (H.Count - 4) : 0;
            var Nf = new double[4, 4];
            foreach (var h in H) for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) Nf[r, c] += h[r] * h[c];
            var Qx = Invert4(Nf);
            var geo = GeoUtils.EcefToGeodetic(x[0], x[1], x[2]);
            var fix = new PositionFix
            {
                Time = ep.Time, X = x[0], Y = x[1], Z = x[2], ClockBias = x[3] / C, Satellites = H.Count,
                Quality = corrections != null ? FixQuality.DGPS : FixQuality.Single, Age = age,
            };
            // covariance rotated into east, north, up
            double lat = geo.Lat * Math.PI / 180, lon = geo.Lon * Math.PI / 180;
            double[,] R =
            {
                { -Math.Sin(lon), Math.Cos(lon), 0 },
                { -Math.Sin(lat) * Math.Cos(lon), -Math.Sin(lat) * Math.Sin(lon), Math.Cos(lat) },
                { Math.Cos(lat) * Math.Cos(lon), Math.Cos(lat) * Math.Sin(lon), Math.Sin(lat) },
            };
            var Qe = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < 3; k++) for (int l = 0; l < 3; l++) sum += R[i, k] * Qx[k, l] * R[j, l];
                    Qe[i, j] = sum * s0;
                }
            double Sd(double q) => Math.Sign(q) * Math.Sqrt(Math.Abs(q));
            fix.Sde = Math.Sqrt(Math.Max(0, Qe[0, 0])); fix.Sdn = Math.Sqrt(Math.Max(0, Qe[1, 1])); fix.Sdu = Math.Sqrt(Math.Max(0, Qe[2, 2]));
            fix.Sdne = Sd(Qe[1, 0]); fix.Sdeu = Sd(Qe[0, 2]); fix.Sdun = Sd(Qe[2, 1]);
            return fix;
        }

        /// <summary>Satellite position at transmission, in the ECEF frame of the reception time, and its clock (s).</summary>
        static (double X, double Y, double Z, double Dt)? SatelliteAt(RinexNavFile nav, string sat, DateTime rxTime, double pr, double[] rx)
        {
            var e = nav.Select(sat, rxTime);
            if (e == null) return null;
            // transmission time by the satellite clock, then by GPS time
            double tSat = GpsTime.SecondsOfWeek(rxTime) - pr / C;
            var s = e.At(tSat);
            s = e.At(tSat - s.Dt);
            // Earth rotation during the signal's flight
            double range = rx != null ? Math.Sqrt((s.X - rx[0]) * (s.X - rx[0]) + (s.Y - rx[1]) * (s.Y - rx[1]) + (s.Z - rx[2]) * (s.Z - rx[2])) : pr;
            double a = GpsEphemeris.OmegaE * range / C;
            return (Math.Cos(a) * s.X + Math.Sin(a) * s.Y, -Math.Sin(a) * s.X + Math.Cos(a) * s.Y, s.Z, s.Dt);
        }

        /// <summary>Slant tropospheric delay (m) at height h (m) and elevation el (rad).</summary>
        static double Troposphere(double h, double el)
        {
            if (h < -500 || h > 10000) return 0;
            return 2.47 * Math.Exp(-1.33e-4 * h) / (Math.Sin(el) + 0.0121);
        }

        /// <summary>Klobuchar L1 ionospheric delay (m); zero without the broadcast coefficients.</summary>
        static double Klobuchar(RinexNavFile nav, double latDeg, double lonDeg, double az, double el, double tow)
        {
            if (nav.IonAlpha == null || nav.IonBeta == null) return 0;
            double e = el / Math.PI, phiU = latDeg / 180, lamU = lonDeg / 180;   // semicircles
            double psi = 0.0137 / (e + 0.11) - 0.022;
            double phiI = Math.Max(-0.416, Math.Min(0.416, phiU + psi * Math.Cos(az)));
            double lamI = lamU + psi * Math.Sin(az) / Math.Cos(phiI * Math.PI);
            double phiM = phiI + 0.064 * Math.Cos((lamI - 1.617) * Math.PI);
            double t = ((43200 * lamI + tow) % 86400 + 86400) % 86400;
            double F = 1 + 16 * Math.Pow(0.53 - e, 3);
            double amp = 0, per = 0;
            for (int i = 0; i < 4; i++) { amp += nav.IonAlpha[i] * Math.Pow(phiM, i); per += nav.IonBeta[i] * Math.Pow(phiM, i); }
            amp = Math.Max(0, amp); per = Math.Max(72000, per);
            double x = 2 * Math.PI * (t - 50400) / per;
            double delay = Math.Abs(x) < 1.57 ? F * (5e-9 + amp * (1 - x * x / 2 + x * x * x * x / 24)) : F * 5e-9;
            return C * delay;
        }

        static double[,] Invert4(double[,] m)
        {
            var a = new double[4, 8];
            for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = m[i, j]; a[i, 4 + i] = 1; }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-12) return null;
                for (int j = 0; j < 8; j++) { double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
                double d = a[c, c];
                for (int j = 0; j < 8; j++) a[c, j] /= d;
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c];
                    for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
                }
            }
            var inv = new double[4, 4];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) inv[i, j] = a[i, 4 + j];
            return inv;
        }
    }
}
