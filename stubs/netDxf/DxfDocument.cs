// Stand-in for netDxf.DxfDocument: collects entities and saves them as an AutoCAD R12 ASCII DXF
// (HEADER, TABLES with the layers used, ENTITIES).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Tables;

namespace netDxf
{
    public class DxfDocument
    {
        private readonly List<EntityObject> m_cEntities = new List<EntityObject>();

        public IList<EntityObject> Entities
        {
            get { return m_cEntities; }
        }

        public void AddEntity(EntityObject entity)
        {
            m_cEntities.Add(entity);
        }

        public bool Save(string file, DxfVersion version)
        {
            using (StreamWriter w = new StreamWriter(file, false, Encoding.ASCII))
            {
                w.NewLine = "\r\n";
                DxfWriter.Pair(w, 0, "SECTION");
                DxfWriter.Pair(w, 2, "HEADER");
                DxfWriter.Pair(w, 9, "$ACADVER");
                DxfWriter.Pair(w, 1, "AC1009");
                DxfWriter.Pair(w, 0, "ENDSEC");

                List<Layer> cLayers = new List<Layer> { Layer.Default };
                foreach (EntityObject e in m_cEntities)
                    if (!cLayers.Any(l => l.Name == e.Layer.Name))
                        cLayers.Add(e.Layer);
                DxfWriter.Pair(w, 0, "SECTION");
                DxfWriter.Pair(w, 2, "TABLES");
                DxfWriter.Pair(w, 0, "TABLE");
                DxfWriter.Pair(w, 2, "LAYER");
                DxfWriter.Pair(w, 70, cLayers.Count.ToString(CultureInfo.InvariantCulture));
                foreach (Layer l in cLayers)
                {
                    DxfWriter.Pair(w, 0, "LAYER");
                    DxfWriter.Pair(w, 2, l.Name);
                    DxfWriter.Pair(w, 70, "0");
                    DxfWriter.Pair(w, 62, l.Color.Index.ToString(CultureInfo.InvariantCulture));
                    DxfWriter.Pair(w, 6, "CONTINUOUS");
                }
                DxfWriter.Pair(w, 0, "ENDTAB");
                DxfWriter.Pair(w, 0, "ENDSEC");

                DxfWriter.Pair(w, 0, "SECTION");
                DxfWriter.Pair(w, 2, "ENTITIES");
                foreach (EntityObject e in m_cEntities)
                    e.Write(w);
                DxfWriter.Pair(w, 0, "ENDSEC");
                DxfWriter.Pair(w, 0, "EOF");
            }
            return true;
        }
    }

    internal static class DxfWriter
    {
        public static void Pair(TextWriter w, int nCode, string csValue)
        {
            w.WriteLine(nCode.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            w.WriteLine(csValue);
        }

        public static string Number(double d)
        {
            return d.ToString("0.0###############", CultureInfo.InvariantCulture);
        }

        // A float keeps about seven significant digits: decimal conversion writes just those.
        public static string Number(float f)
        {
            return Number((double)(decimal)f);
        }

        public static void Vector(TextWriter w, int nCode, Vector3f v)
        {
            Pair(w, nCode, Number(v.X));
            Pair(w, nCode + 10, Number(v.Y));
            Pair(w, nCode + 20, Number(v.Z));
        }
    }
}
