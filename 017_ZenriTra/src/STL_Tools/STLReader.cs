using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace STL_Tools
{
    /// <summary>
    /// Legge un file STL, binario o ASCII, nei triangoli (normale per vertice uguale alla
    /// normale della faccia).
    /// </summary>
    public class STLReader
    {
        private readonly string path;

        public STLReader(string filePath)
        {
            path = filePath;
        }

        public TriangleMesh[] ReadFile()
        {
            byte[] data = File.ReadAllBytes(path);
            return IsBinary(data) ? ReadBinary(data) : ReadAscii(Encoding.ASCII.GetString(data));
        }

        /// <summary>
        /// Binario quando la lunghezza corrisponde a 84 + 50 * numero di triangoli dell'intestazione
        /// (un file ASCII può cominciare anch'esso con "solid").
        /// </summary>
        private static bool IsBinary(byte[] data)
        {
            if (data.Length < 84)
                return false;
            uint count = BitConverter.ToUInt32(data, 80);
            return data.Length == 84L + 50L * count;
        }

        private static TriangleMesh[] ReadBinary(byte[] data)
        {
            int count = (int)BitConverter.ToUInt32(data, 80);
            var result = new TriangleMesh[count];
            int offset = 84;
            for (int i = 0; i < count; i++, offset += 50)
            {
                var t = new TriangleMesh();
                t.normal1 = t.normal2 = t.normal3 = ReadVector(data, offset);
                t.vert1 = ReadVector(data, offset + 12);
                t.vert2 = ReadVector(data, offset + 24);
                t.vert3 = ReadVector(data, offset + 36);
                result[i] = t;
            }
            return result;
        }

        private static Vector3 ReadVector(byte[] data, int offset)
        {
            return new Vector3(BitConverter.ToSingle(data, offset), BitConverter.ToSingle(data, offset + 4), BitConverter.ToSingle(data, offset + 8));
        }

        private static TriangleMesh[] ReadAscii(string text)
        {
            var result = new List<TriangleMesh>();
            TriangleMesh cur = null;
            int vertex = 0;
            foreach (string raw in text.Split('\n'))
            {
                string[] f = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0)
                    continue;
                if (f[0] == "facet" && f.Length >= 5 && f[1] == "normal")
                {
                    cur = new TriangleMesh();
                    cur.normal1 = cur.normal2 = cur.normal3 = Parse(f, 2);
                    vertex = 0;
                }
                else if (f[0] == "vertex" && f.Length >= 4 && cur != null)
                {
                    Vector3 v = Parse(f, 1);
                    if (vertex == 0) cur.vert1 = v;
                    else if (vertex == 1) cur.vert2 = v;
                    else if (vertex == 2) cur.vert3 = v;
                    vertex++;
                }
                else if (f[0] == "endfacet" && cur != null)
                {
                    result.Add(cur);
                    cur = null;
                }
            }
            return result.ToArray();
        }

        private static Vector3 Parse(string[] f, int i)
        {
            return new Vector3(float.Parse(f[i], CultureInfo.InvariantCulture), float.Parse(f[i + 1], CultureInfo.InvariantCulture), float.Parse(f[i + 2], CultureInfo.InvariantCulture));
        }
    }
}
