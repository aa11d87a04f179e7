// Stand-in for GeographicLib.Geoid and GeographicLib.ConvertFlag: geoid heights read from a geoid grid in the
// PGM form GeographicLib publishes (16-bit big-endian samples, "# Offset" and "# Scale" header comments,
// rows from latitude 90 down to -90, columns from longitude 0 eastwards), interpolated bilinearly.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace GeographicLib
{
    public enum ConvertFlag
    {
        // height above the ellipsoid -> height above the geoid
        EllipsoidToGeoid = -1,
        None = 0,
        // height above the geoid -> height above the ellipsoid
        GeoidToEllipsoid = 1
    }

    public class Geoid
    {
        private readonly ushort[] m_aData;
        private readonly int m_nWidth, m_nHeight;
        private readonly double m_dOffset, m_dScale;

        // name: grid name (e.g. "EGM2008-1"); path: folder of the .pgm files; cubic and threadSafe are accepted,
        // the grid is always read whole and interpolated bilinearly.
        public Geoid(string name, string path, bool cubic, bool threadSafe)
        {
            string file = Path.Combine(path ?? "", name + ".pgm");
            using (var s = new BufferedStream(File.OpenRead(file)))
            {
                double offset = double.NaN, scale = double.NaN;
                var tokens = new System.Collections.Generic.List<string>();
                while (tokens.Count < 4)
                {
                    string tok = ReadToken(s, out string comment);
                    if (comment != null)
                    {
                        string[] p = comment.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (p.Length == 2 && p[0] == "Offset") offset = double.Parse(p[1], CultureInfo.InvariantCulture);
                        if (p.Length == 2 && p[0] == "Scale") scale = double.Parse(p[1], CultureInfo.InvariantCulture);
                        continue;
                    }
                    if (tok.Length == 0) throw new EndOfStreamException(file + " is truncated");
                    tokens.Add(tok);
                }
                if (tokens[0] != "P5" || tokens[3] != "65535" || double.IsNaN(offset) || double.IsNaN(scale))
                    throw new InvalidDataException(file + " is not a 16-bit PGM geoid grid with Offset and Scale");
                m_nWidth = int.Parse(tokens[1], CultureInfo.InvariantCulture);
                m_nHeight = int.Parse(tokens[2], CultureInfo.InvariantCulture);
                m_dOffset = offset;
                m_dScale = scale;
                m_aData = new ushort[m_nWidth * m_nHeight];
                for (int i = 0; i < m_aData.Length; i++)
                {
                    int hi = s.ReadByte(), lo = s.ReadByte();
                    if (lo < 0) throw new EndOfStreamException(file + " is truncated");
                    m_aData[i] = (ushort)((hi << 8) | lo);
                }
            }
        }

        // Geoid height N (metres) at the position.
        public double Height(double lat, double lon)
        {
            double fx = ((lon % 360 + 360) % 360) * m_nWidth / 360.0;
            double fy = (90 - lat) * (m_nHeight - 1) / 180.0;
            int x0 = (int)Math.Floor(fx), y0 = Math.Min((int)Math.Floor(fy), m_nHeight - 2);
            double dx = fx - x0, dy = fy - y0;
            double v00 = Sample(x0, y0), v10 = Sample(x0 + 1, y0), v01 = Sample(x0, y0 + 1), v11 = Sample(x0 + 1, y0 + 1);
            return (1 - dy) * ((1 - dx) * v00 + dx * v10) + dy * ((1 - dx) * v01 + dx * v11);
        }

        public double ConvertHeight(double lat, double lon, double h, ConvertFlag d)
        {
            return h + (int)d * Height(lat, lon);
        }

        private double Sample(int x, int y)
        {
            x = ((x % m_nWidth) + m_nWidth) % m_nWidth;
            return m_dOffset + m_dScale * m_aData[y * m_nWidth + x];
        }

        // Next header token, or (comment != null) the text of a "#" comment line.
        private static string ReadToken(Stream s, out string comment)
        {
            comment = null;
            var sb = new StringBuilder();
            int c;
            while ((c = s.ReadByte()) >= 0 && char.IsWhiteSpace((char)c)) { }
            if (c == '#')
            {
                var line = new StringBuilder();
                while ((c = s.ReadByte()) >= 0 && c != '\n') line.Append((char)c);
                comment = line.ToString().Trim();
                return null;
            }
            while (c >= 0 && !char.IsWhiteSpace((char)c)) { sb.Append((char)c); c = s.ReadByte(); }
            return sb.ToString();
        }
    }
}
