using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Scrive le entità 3D (triangoli con normali e coordinate di texture) come modello COLLADA 1.4.1 (.dae) per
    /// Google Earth: coordinate relative al punto di inserimento, un materiale per entità (colore o texture).
    /// </summary>
    public class ColladaWriter
    {
        private const string Ns = "http://www.collada.org/2005/11/COLLADASchema";
        private readonly List<AnpEntity> m_cEntities;
        private readonly SgPoint3d m_cInsPoint;

        public ColladaWriter(List<AnpEntity> cEntities, SgPoint3d cInsPoint)
        {
            m_cEntities = cEntities;
            m_cInsPoint = cInsPoint ?? new SgPoint3d();
        }

        private static string F(double d) { return d.ToString("0.######", CultureInfo.InvariantCulture); }

        public void Write(string csPath)
        {
            XmlWriterSettings cSettings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter w = XmlWriter.Create(csPath, cSettings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("COLLADA", Ns);
                w.WriteAttributeString("version", "1.4.1");
                w.WriteStartElement("asset", Ns);
                w.WriteStartElement("unit", Ns); w.WriteAttributeString("name", "meter"); w.WriteAttributeString("meter", "1"); w.WriteEndElement();
                w.WriteElementString("up_axis", Ns, "Z_UP");
                w.WriteEndElement();

                // Immagini delle texture.
                w.WriteStartElement("library_images", Ns);
                for (int i = 0; i < m_cEntities.Count; i++)
                {
                    if (string.IsNullOrEmpty(m_cEntities[i].TexturePath)) continue;
                    w.WriteStartElement("image", Ns); w.WriteAttributeString("id", "img" + i);
                    w.WriteElementString("init_from", Ns, "../images/" + Path.GetFileName(m_cEntities[i].TexturePath));
                    w.WriteEndElement();
                }
                w.WriteEndElement();

                // Effetti: texture o colore diffuso dell'indice AutoCAD.
                w.WriteStartElement("library_effects", Ns);
                for (int i = 0; i < m_cEntities.Count; i++)
                {
                    AnpEntity e = m_cEntities[i];
                    w.WriteStartElement("effect", Ns); w.WriteAttributeString("id", "eff" + i);
                    w.WriteStartElement("profile_COMMON", Ns);
                    bool bTexture = !string.IsNullOrEmpty(e.TexturePath);
                    if (bTexture)
                    {
                        w.WriteStartElement("newparam", Ns); w.WriteAttributeString("sid", "surf" + i);
                        w.WriteStartElement("surface", Ns); w.WriteAttributeString("type", "2D");
                        w.WriteElementString("init_from", Ns, "img" + i);
                        w.WriteEndElement(); w.WriteEndElement();
                        w.WriteStartElement("newparam", Ns); w.WriteAttributeString("sid", "samp" + i);
                        w.WriteStartElement("sampler2D", Ns);
                        w.WriteElementString("source", Ns, "surf" + i);
                        w.WriteEndElement(); w.WriteEndElement();
                    }
                    w.WriteStartElement("technique", Ns); w.WriteAttributeString("sid", "common");
                    w.WriteStartElement("lambert", Ns);
                    w.WriteStartElement("diffuse", Ns);
                    if (bTexture)
                    {
                        w.WriteStartElement("texture", Ns); w.WriteAttributeString("texture", "samp" + i); w.WriteAttributeString("texcoord", "UVSET0"); w.WriteEndElement();
                    }
                    else
                    {
                        int nIndex = e.ColorIndex <= 0 || e.ColorIndex > 255 ? 7 : e.ColorIndex;
                        System.Drawing.Color c = Color.FromColorIndex(ColorMethod.ByAci, (short)nIndex).ColorValue;
                        w.WriteElementString("color", Ns, F(c.R / 255.0) + " " + F(c.G / 255.0) + " " + F(c.B / 255.0) + " 1");
                    }
                    w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement();
                }
                w.WriteEndElement();

                w.WriteStartElement("library_materials", Ns);
                for (int i = 0; i < m_cEntities.Count; i++)
                {
                    w.WriteStartElement("material", Ns); w.WriteAttributeString("id", "mat" + i);
                    w.WriteStartElement("instance_effect", Ns); w.WriteAttributeString("url", "#eff" + i); w.WriteEndElement();
                    w.WriteEndElement();
                }
                w.WriteEndElement();

                // Geometrie: posizioni, normali, UV e triangoli (indici comuni ai tre).
                w.WriteStartElement("library_geometries", Ns);
                for (int i = 0; i < m_cEntities.Count; i++)
                {
                    AnpEntity e = m_cEntities[i];
                    List<Point3d> cPoints = e.Points ?? new List<Point3d>();
                    List<Vector3d> cNormals = e.Normals ?? new List<Vector3d>();
                    List<Vector2d> cUVs = e.UVs ?? new List<Vector2d>();
                    List<int> cIndexs = e.VertexIndex ?? new List<int>();
                    w.WriteStartElement("geometry", Ns); w.WriteAttributeString("id", "geo" + i);
                    w.WriteStartElement("mesh", Ns);
                    WriteSource(w, "geo" + i + "-pos", cPoints.SelectMany(p => new[] { p.X - m_cInsPoint.X, p.Y - m_cInsPoint.Y, p.Z - m_cInsPoint.Z }).ToList(), "X Y Z");
                    WriteSource(w, "geo" + i + "-nrm", cNormals.SelectMany(n => new[] { n.X, n.Y, n.Z }).ToList(), "X Y Z");
                    WriteSource(w, "geo" + i + "-uv", cUVs.SelectMany(t => new[] { t.X, t.Y }).ToList(), "S T");
                    w.WriteStartElement("vertices", Ns); w.WriteAttributeString("id", "geo" + i + "-vtx");
                    w.WriteStartElement("input", Ns); w.WriteAttributeString("semantic", "POSITION"); w.WriteAttributeString("source", "#geo" + i + "-pos"); w.WriteEndElement();
                    w.WriteEndElement();
                    w.WriteStartElement("triangles", Ns);
                    w.WriteAttributeString("material", "mat" + i);
                    w.WriteAttributeString("count", (cIndexs.Count / 3).ToString(CultureInfo.InvariantCulture));
                    WriteInput(w, "VERTEX", "#geo" + i + "-vtx", 0);
                    if (cNormals.Count == cPoints.Count && cNormals.Count > 0) WriteInput(w, "NORMAL", "#geo" + i + "-nrm", 0);
                    if (cUVs.Count == cPoints.Count && cUVs.Count > 0) WriteInput(w, "TEXCOORD", "#geo" + i + "-uv", 0);
                    w.WriteElementString("p", Ns, string.Join(" ", cIndexs.Take(cIndexs.Count / 3 * 3).Select(n => n.ToString(CultureInfo.InvariantCulture))));
                    w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement();
                }
                w.WriteEndElement();

                w.WriteStartElement("library_visual_scenes", Ns);
                w.WriteStartElement("visual_scene", Ns); w.WriteAttributeString("id", "scene");
                for (int i = 0; i < m_cEntities.Count; i++)
                {
                    w.WriteStartElement("node", Ns); w.WriteAttributeString("id", "node" + i); w.WriteAttributeString("name", m_cEntities[i].Name ?? ("node" + i));
                    w.WriteStartElement("instance_geometry", Ns); w.WriteAttributeString("url", "#geo" + i);
                    w.WriteStartElement("bind_material", Ns); w.WriteStartElement("technique_common", Ns);
                    w.WriteStartElement("instance_material", Ns); w.WriteAttributeString("symbol", "mat" + i); w.WriteAttributeString("target", "#mat" + i);
                    w.WriteStartElement("bind_vertex_input", Ns); w.WriteAttributeString("semantic", "UVSET0"); w.WriteAttributeString("input_semantic", "TEXCOORD"); w.WriteAttributeString("input_set", "0"); w.WriteEndElement();
                    w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement();
                }
                w.WriteEndElement(); w.WriteEndElement();
                w.WriteStartElement("scene", Ns);
                w.WriteStartElement("instance_visual_scene", Ns); w.WriteAttributeString("url", "#scene"); w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
            }
        }

        private static void WriteSource(XmlWriter w, string csId, List<double> cValues, string csParams)
        {
            string[] csNames = csParams.Split(' ');
            w.WriteStartElement("source", Ns); w.WriteAttributeString("id", csId);
            w.WriteStartElement("float_array", Ns); w.WriteAttributeString("id", csId + "-array"); w.WriteAttributeString("count", cValues.Count.ToString(CultureInfo.InvariantCulture));
            w.WriteString(string.Join(" ", cValues.Select(F)));
            w.WriteEndElement();
            w.WriteStartElement("technique_common", Ns);
            w.WriteStartElement("accessor", Ns); w.WriteAttributeString("source", "#" + csId + "-array");
            w.WriteAttributeString("count", (cValues.Count / csNames.Length).ToString(CultureInfo.InvariantCulture)); w.WriteAttributeString("stride", csNames.Length.ToString(CultureInfo.InvariantCulture));
            foreach (string csName in csNames) { w.WriteStartElement("param", Ns); w.WriteAttributeString("name", csName); w.WriteAttributeString("type", "float"); w.WriteEndElement(); }
            w.WriteEndElement(); w.WriteEndElement(); w.WriteEndElement();
        }

        private static void WriteInput(XmlWriter w, string csSemantic, string csSource, int nOffset)
        {
            w.WriteStartElement("input", Ns); w.WriteAttributeString("semantic", csSemantic); w.WriteAttributeString("source", csSource); w.WriteAttributeString("offset", nOffset.ToString(CultureInfo.InvariantCulture)); w.WriteEndElement();
        }
    }
}
