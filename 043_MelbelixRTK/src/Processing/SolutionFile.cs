using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melbelix.RTK.Processing
{
    /// <summary>A solution (.pos) file and its epochs, keyed by the UTC time in ticks.</summary>
    public class SolutionFile
    {
        public const string Header = "%  UTC                  latitude(deg) longitude(deg)  height(m)   Q  ns   sdn(m)   sde(m)   sdu(m)  sdne(m)  sdeu(m)  sdun(m) age(s)  ratio";

        public string Path { get; set; }

        public Dictionary<long, SolutionPoint> Points { get; set; } = new Dictionary<long, SolutionPoint>();

        public static SolutionFile Load(string path)
        {
            var f = new SolutionFile { Path = path };
            foreach (var line in File.ReadLines(path))
            {
                var p = SolutionPoint.Parse(line);
                if (p != null) f.Points[p.Time.Ticks] = p;
            }
            return f;
        }

        /// <summary>Writes the points in time order, after the comment lines and the column header.</summary>
        public static void Write(string path, IEnumerable<SolutionPoint> points, IEnumerable<string> comments)
        {
            using (var w = new StreamWriter(path))
            {
                foreach (var c in comments) w.WriteLine("% " + c);
                w.WriteLine(Header);
                foreach (var p in points.OrderBy(p => p.Time)) w.WriteLine(p.SolutionLine);
            }
        }
    }
}
