using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Melbelix.RTK.Processing
{
    /// <summary>One epoch of a RINEX observation file: GPS time and the code pseudorange (m) per satellite.</summary>
    public class RinexEpoch
    {
        public DateTime Time { get; set; }
        public Dictionary<string, double> Pseudoranges { get; } = new Dictionary<string, double>();
    }

    /// <summary>
    /// RINEX 3 observation file: header (version, approximate position, observation types) and the
    /// GPS L1 C/A pseudoranges (C1C, else C1) of every epoch.
    /// </summary>
    public class RinexObsFile
    {
        public string Path { get; private set; }
        public double Version { get; private set; }
        public double[] ApproxPosition { get; private set; }   // ECEF (m), null when absent or zero
        public List<RinexEpoch> Epochs { get; } = new List<RinexEpoch>();

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static bool IsRinexObs(string path) => HeaderType(path) == 'O';
        public static bool IsRinexNav(string path) => HeaderType(path) == 'N';

        /// <summary>File type letter of the "RINEX VERSION / TYPE" line, or '\0'.</summary>
        static char HeaderType(string path)
        {
            try
            {
                using (var r = new StreamReader(path))
                {
                    string line = r.ReadLine();
                    if (line == null || line.Length < 21 || !line.Contains("RINEX VERSION / TYPE")) return '\0';
                    return char.ToUpperInvariant(line[20]);
                }
            }
            catch (IOException) { return '\0'; }
        }

        public static RinexObsFile Load(string path)
        {
            var f = new RinexObsFile { Path = path };
            var types = new Dictionary<char, List<string>>();
            char contSys = ' ';
            using (var r = new StreamReader(path))
            {
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    string label = line.Length > 60 ? line.Substring(60).Trim() : "";
                    if (label == "RINEX VERSION / TYPE") f.Version = D(line, 0, 9);
                    else if (label == "APPROX POSITION XYZ")
                    {
                        var p = new[] { D(line, 0, 14), D(line, 14, 14), D(line, 28, 14) };
                        f.ApproxPosition = p.All(v => v == 0) ? null : p;
                    }
                    else if (label == "SYS / # / OBS TYPES")
                    {
                        // the first line names the system and the count; continuation lines start blank
                        if (line[0] != ' ') { contSys = line[0]; types[contSys] = new List<string>(); }
                        for (int c = 7; c + 3 <= Math.Min(line.Length, 58); c += 4)
                        {
                            string t = line.Substring(c, 3).Trim();
                            if (t.Length > 0) types[contSys].Add(t);
                        }
                    }
                    else if (label == "END OF HEADER") break;
                }
                if (f.Version < 3)
                    throw new InvalidDataException($"{System.IO.Path.GetFileName(path)}: RINEX {f.Version:F2} observation files are not supported (RINEX 3 is).");

                while ((line = r.ReadLine()) != null)
                {
                    if (line.Length < 35 || line[0] != '>') continue;
                    int flag = (int)D(line, 31, 1);
                    int n = (int)D(line, 32, 3);
                    var sats = new List<string>();
                    for (int i = 0; i < n; i++) sats.Add(r.ReadLine() ?? "");
                    if (flag > 1) continue;   // event records, not observations
                    double sec = D(line, 18, 11);
                    var ep = new RinexEpoch
                    {
                        Time = new DateTime((int)D(line, 2, 4), (int)D(line, 7, 2), (int)D(line, 10, 2), (int)D(line, 13, 2), (int)D(line, 16, 2), 0)
                            .AddTicks((long)Math.Round(sec * TimeSpan.TicksPerSecond))
                    };
                    foreach (var s in sats)
                    {
                        if (s.Length < 3 || s[0] != 'G' || !types.TryGetValue('G', out var gt)) continue;
                        int k = gt.IndexOf("C1C");
                        if (k < 0) k = gt.IndexOf("C1");
                        if (k < 0) continue;
                        int col = 3 + 16 * k;
                        if (s.Length < col + 14) continue;
                        double pr = D(s, col, 14);
                        if (pr > 1e7) ep.Pseudoranges[s.Substring(0, 3).Replace(' ', '0')] = pr;
                    }
                    f.Epochs.Add(ep);
                }
            }
            return f;
        }

        /// <summary>Writes a copy of this file whose APPROX POSITION XYZ is <paramref name="xyz"/>.</summary>
        public void WriteWithPosition(string outPath, double[] xyz)
        {
            var lines = File.ReadAllLines(Path).ToList();
            string pos = string.Format(Inv, "{0,14:F4}{1,14:F4}{2,14:F4}", xyz[0], xyz[1], xyz[2]).PadRight(60) + "APPROX POSITION XYZ";
            int i = lines.FindIndex(l => l.Length > 60 && l.Substring(60).Trim() == "APPROX POSITION XYZ");
            int end = lines.FindIndex(l => l.Length > 60 && l.Substring(60).Trim() == "END OF HEADER");
            if (i >= 0) lines[i] = pos;
            else lines.Insert(Math.Max(1, end), pos);
            File.WriteAllLines(outPath, lines);
        }

        internal static double D(string s, int start, int len)
        {
            if (start >= s.Length) return 0;
            string t = s.Substring(start, Math.Min(len, s.Length - start)).Trim().Replace('D', 'E').Replace('d', 'E');
            return t.Length == 0 ? 0 : double.Parse(t, NumberStyles.Float, Inv);
        }
    }

    /// <summary>GPS broadcast ephemeris (one navigation record).</summary>
    public class GpsEphemeris
    {
        public string Sat;
        public DateTime Toc;
        public double Af0, Af1, Af2;
        public double Iode, Crs, DeltaN, M0, Cuc, E, Cus, SqrtA, Toe, Cic, Omega0, Cis, I0, Crc, Omega, OmegaDot, Idot, Week, Health, Tgd;

        const double Mu = 3.986005e14;
        public const double OmegaE = 7.2921151467e-5;
        const double Frel = -4.442807633e-10;

        /// <summary>Satellite ECEF position (m) and clock offset (s) at GPS time <paramref name="t"/> (seconds of week).</summary>
        public (double X, double Y, double Z, double Dt) At(double t)
        {
            double a = SqrtA * SqrtA;
            double tk = Wrap(t - Toe);
            double n = Math.Sqrt(Mu / (a * a * a)) + DeltaN;
            double m = M0 + n * tk;
            double ek = m;
            for (int i = 0; i < 30; i++)
            {
                double next = m + E * Math.Sin(ek);
                if (Math.Abs(next - ek) < 1e-14) { ek = next; break; }
                ek = next;
            }
            double v = Math.Atan2(Math.Sqrt(1 - E * E) * Math.Sin(ek), Math.Cos(ek) - E);
            double phi = v + Omega;
            double s2 = Math.Sin(2 * phi), c2 = Math.Cos(2 * phi);
            double u = phi + Cus * s2 + Cuc * c2;
            double r = a * (1 - E * Math.Cos(ek)) + Crs * s2 + Crc * c2;
            double inc = I0 + Cis * s2 + Cic * c2 + Idot * tk;
            double xp = r * Math.Cos(u), yp = r * Math.Sin(u);
            double om = Omega0 + (OmegaDot - OmegaE) * tk - OmegaE * Toe;
            double x = xp * Math.Cos(om) - yp * Math.Cos(inc) * Math.Sin(om);
            double y = xp * Math.Sin(om) + yp * Math.Cos(inc) * Math.Cos(om);
            double z = yp * Math.Sin(inc);
            double dtc = Wrap(t - GpsTime.SecondsOfWeek(Toc));
            double dt = Af0 + Af1 * dtc + Af2 * dtc * dtc + Frel * E * SqrtA * Math.Sin(ek) - Tgd;
            return (x, y, z, dt);
        }

        static double Wrap(double dt) => dt > 302400 ? dt - 604800 : dt < -302400 ? dt + 604800 : dt;
    }

    /// <summary>RINEX 3 navigation file: the GPS ephemerides and the Klobuchar coefficients.</summary>
    public class RinexNavFile
    {
        public List<GpsEphemeris> Ephemerides { get; } = new List<GpsEphemeris>();
        public double[] IonAlpha { get; private set; }
        public double[] IonBeta { get; private set; }
        public int LeapSeconds { get; private set; } = 18;

        public static RinexNavFile Load(string path)
        {
            var f = new RinexNavFile();
            double version = 0;
            using (var r = new StreamReader(path))
            {
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    string label = line.Length > 60 ? line.Substring(60).Trim() : "";
                    if (label == "RINEX VERSION / TYPE") version = RinexObsFile.D(line, 0, 9);
                    else if (label == "IONOSPHERIC CORR" && line.StartsWith("GPSA")) f.IonAlpha = Four(line);
                    else if (label == "IONOSPHERIC CORR" && line.StartsWith("GPSB")) f.IonBeta = Four(line);
                    else if (label == "LEAP SECONDS") f.LeapSeconds = (int)RinexObsFile.D(line, 0, 6);
                    else if (label == "END OF HEADER") break;
                }
                if (version < 3)
                    throw new InvalidDataException($"{Path.GetFileName(path)}: RINEX {version:F2} navigation files are not supported (RINEX 3 is).");
                while ((line = r.ReadLine()) != null)
                {
                    if (line.Length < 23 || line[0] == ' ') continue;
                    // records of other systems have other lengths: GLONASS/SBAS 3 more lines, the others 7
                    int more = line[0] == 'R' || line[0] == 'S' ? 3 : 7;
                    var rec = new List<string> { line };
                    for (int i = 0; i < more; i++) rec.Add(r.ReadLine() ?? "");
                    if (line[0] != 'G') continue;
                    double V(int row, int k) => RinexObsFile.D(rec[row], row == 0 ? 23 + 19 * k : 4 + 19 * k, 19);
                    var e = new GpsEphemeris
                    {
                        Sat = line.Substring(0, 3).Replace(' ', '0'),
                        Toc = new DateTime((int)RinexObsFile.D(line, 4, 4), (int)RinexObsFile.D(line, 9, 2), (int)RinexObsFile.D(line, 12, 2),
                                           (int)RinexObsFile.D(line, 15, 2), (int)RinexObsFile.D(line, 18, 2), (int)RinexObsFile.D(line, 21, 2)),
                        Af0 = V(0, 0), Af1 = V(0, 1), Af2 = V(0, 2),
                        Iode = V(1, 0), Crs = V(1, 1), DeltaN = V(1, 2), M0 = V(1, 3),
                        Cuc = V(2, 0), E = V(2, 1), Cus = V(2, 2), SqrtA = V(2, 3),
                        Toe = V(3, 0), Cic = V(3, 1), Omega0 = V(3, 2), Cis = V(3, 3),
                        I0 = V(4, 0), Crc = V(4, 1), Omega = V(4, 2), OmegaDot = V(4, 3),
                        Idot = V(5, 0), Week = V(5, 2),
                        Health = V(6, 1), Tgd = V(6, 2),
                    };
                    f.Ephemerides.Add(e);
                }
            }
            return f;
        }

        internal void SetIonosphere(double[] alpha, double[] beta, int leapSeconds)
        {
            IonAlpha = alpha; IonBeta = beta; LeapSeconds = leapSeconds;
        }

        static double[] Four(string line) => new[] { RinexObsFile.D(line, 5, 12), RinexObsFile.D(line, 17, 12), RinexObsFile.D(line, 29, 12), RinexObsFile.D(line, 41, 12) };

        /// <summary>The healthy ephemeris of <paramref name="sat"/> whose Toc is nearest to <paramref name="time"/> (within 4 h), or null.</summary>
        public GpsEphemeris Select(string sat, DateTime time)
        {
            GpsEphemeris best = null;
            double bestDt = 4 * 3600;
            foreach (var e in Ephemerides)
            {
                if (e.Sat != sat || e.Health != 0) continue;
                double dt = Math.Abs((time - e.Toc).TotalSeconds);
                if (dt <= bestDt) { best = e; bestDt = dt; }
            }
            return best;
        }
    }

    public static class GpsTime
    {
        static readonly DateTime Epoch = new DateTime(1980, 1, 6);

        public static double SecondsOfWeek(DateTime t) => ((t - Epoch).TotalSeconds % 604800 + 604800) % 604800;
    }
}
