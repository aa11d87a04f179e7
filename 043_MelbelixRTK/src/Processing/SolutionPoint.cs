using System;
using System.Globalization;

namespace Melbelix.RTK.Processing
{
    /// <summary>One epoch of a solution file (RTKLIB .pos layout, latitude/longitude/height).</summary>
    public class SolutionPoint
    {
        public DateTime Time { get; set; }            // UTC
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Height { get; set; }
        public FixQuality FixQuality { get; set; }
        public int Satellites { get; set; }
        public double Sdn { get; set; }
        public double Sde { get; set; }
        public double Sdu { get; set; }
        public double Sdne { get; set; }
        public double Sdeu { get; set; }
        public double Sdun { get; set; }
        public double Age { get; set; }
        public double Ratio { get; set; }

        /// <summary>The point as a line of the solution file, under the header
        /// "%  UTC  latitude(deg) longitude(deg)  height(m)   Q  ns   sdn(m) ... age(s)  ratio".</summary>
        public string SolutionLine => string.Format(CultureInfo.InvariantCulture,
            "{0:yyyy/MM/dd HH:mm:ss.fff} {1,14:F9} {2,14:F9} {3,10:F4} {4,3} {5,3} {6,8:F4} {7,8:F4} {8,8:F4} {9,8:F4} {10,8:F4} {11,8:F4} {12,6:F2} {13,6:F1}",
            Time, Latitude, Longitude, Height, (int)FixQuality, Satellites, Sdn, Sde, Sdu, Sdne, Sdeu, Sdun, Age, Ratio);

        /// <summary>Reads a solution line; null for comments, blank or malformed lines.</summary>
        public static SolutionPoint Parse(string line)
        {
            if (string.IsNullOrWhiteSpace(line) || line.TrimStart().StartsWith("%")) return null;
            var f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length < 7) return null;
            var inv = CultureInfo.InvariantCulture;
            if (!DateTime.TryParseExact(f[0] + " " + f[1], new[] { "yyyy/MM/dd HH:mm:ss.fff", "yyyy/MM/dd HH:mm:ss" }, inv, DateTimeStyles.None, out var t))
                return null;
            double D(int i) => i < f.Length ? double.Parse(f[i], inv) : 0;
            return new SolutionPoint
            {
                Time = t, Latitude = D(2), Longitude = D(3), Height = D(4),
                FixQuality = (FixQuality)int.Parse(f[5], inv), Satellites = int.Parse(f[6], inv),
                Sdn = D(7), Sde = D(8), Sdu = D(9), Sdne = D(10), Sdeu = D(11), Sdun = D(12), Age = D(13), Ratio = D(14),
            };
        }
    }
}
