using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AnalistTools.BreakAtIntersections;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using ZenriTra;
using ZenriTra.Class.FreeFem;
using ZenriTra.Class.Gis;

namespace ZenriTra.Tests
{
    // Logica di volumi, layout InfraPro, STL, GeoJSON, FreeFem, spezzature.
    public class SupportLogicTests
    {
        [Fact]
        public void Volume_by_average_end_areas_from_the_base()
        {
            // Base 100 m2 a quota 0, livelli 64 m2 a 1 m e 16 m2 a 2 m: (100+64)/2 + (64+16)/2 = 122
            var cLevels = new List<(double, double)> { (2, 16), (0, 100), (1, 64) };
            Assert.Equal(122, AnpCurLivMngr.VolumeFromLevels(0, cLevels), 9);
            // Scavo sotto la base: conta il dislivello assoluto
            Assert.Equal(82, AnpCurLivMngr.VolumeFromLevels(0, new List<(double, double)> { (0, 100), (-1, 64) }), 9);
        }

        [Fact]
        public void InfraPro_layout_keeps_only_blocks_inside_the_border()
        {
            var cBorder = new List<Point2d> { new Point2d(0, 0), new Point2d(10, 0), new Point2d(10, 4), new Point2d(0, 4) };
            // Origine lungo il lato basso; blocchi 2 x 1, spazio 1, file a 0.5 e 2.5
            List<Point2d> cPlaces = AnpInfraProMng.Layout(cBorder, new Point2d(0, 0), new Point2d(10, 0), 0.5, 2, 1, 2, 1);
            Assert.Equal(6, cPlaces.Count);
            Assert.Contains(cPlaces, p => p.IsEqualTo(new Point2d(0, 0.5)));
            Assert.Contains(cPlaces, p => p.IsEqualTo(new Point2d(6, 2.5)));
            Assert.DoesNotContain(cPlaces, p => p.Y > 3);
        }

        [Fact]
        public void Stl_reader_reads_ascii_and_binary_files()
        {
            string csAscii = Path.GetTempFileName();
            File.WriteAllText(csAscii, "solid t\nfacet normal 0 0 1\nouter loop\nvertex 0 0 0\nvertex 1 0 0\nvertex 0 1 0.5\nendloop\nendfacet\nendsolid t\n");
            var aTri = new STL_Tools.STLReader(csAscii).ReadFile();
            Assert.Single(aTri);
            Assert.Equal(0.5f, aTri[0].vert3.Z);

            string csBin = Path.GetTempFileName();
            using (var w = new BinaryWriter(File.Create(csBin)))
            {
                w.Write(new byte[80]);
                w.Write(1u);
                foreach (float f in new float[] { 0, 0, 1, 0, 0, 0, 2, 0, 0, 0, 3, 4 }) w.Write(f);
                w.Write((ushort)0);
            }
            aTri = new STL_Tools.STLReader(csBin).ReadFile();
            Assert.Single(aTri);
            Assert.Equal(2f, aTri[0].vert2.X);
            Assert.Equal(4f, aTri[0].vert3.Z);
        }

        [Fact]
        public void GeoJson_loader_and_geometry_entities()
        {
            string csFile = Path.GetTempFileName();
            File.WriteAllText(csFile, "{\"type\":\"FeatureCollection\",\"features\":[{\"type\":\"Feature\",\"properties\":{\"RiskClass\":\"R3\"}," +
                "\"geometry\":{\"type\":\"Polygon\",\"coordinates\":[[[0,0],[4,0],[4,3],[0,0]]]}}]}");
            GeoJsonRoot cRoot = GeoJsonModelLoader.Load(csFile);
            GeoJsonFeature cFeature = cRoot.Features.Single();
            Assert.Equal("GEOJSON_R3", GeoJsonInteractiveImporter.LayerName(cFeature, "RiskClass"));
            Assert.Equal("GEOJSON", GeoJsonInteractiveImporter.LayerName(cFeature, null));
            var cPoly = (Autodesk.AutoCAD.DatabaseServices.Polyline)GeoJsonInteractiveImporter.BuildEntities(cFeature.Geometry).Single();
            // L'anello chiuso non ripete il primo punto
            Assert.Equal(3, cPoly.NumberOfVertices);
            Assert.True(cPoly.Closed);

            // Una geometria sola è letta come una collezione di un elemento
            File.WriteAllText(csFile, "{\"type\":\"Point\",\"coordinates\":[1,2,3]}");
            Assert.Single(GeoJsonModelLoader.Load(csFile).Features);
        }

        [Fact]
        public void FreeFem_mesh_is_read_and_lines_become_borders()
        {
            string csFile = Path.GetTempFileName();
            File.WriteAllText(csFile, "4 2 4\n0 0 1\n1 0 1\n1 1 1\n0 1 1\n1 2 3 0\n1 3 4 0\n1 2 1\n2 3 1\n3 4 1\n4 1 1\n");
            AnFreeFemModeler.ReadMsh(csFile);
            Assert.Equal(4, AnFreeFemModeler.Vertices.Count);
            Assert.Equal(new[] { 0, 2, 3 }, AnFreeFemModeler.Triangles[1]);
            Assert.Equal(4, AnFreeFemModeler.Edges.Count);

            string csEdp = AnFreeFemModeler.BuildBorders(new[] { new List<Point2d> { new Point2d(0, 0), new Point2d(2, 0), new Point2d(2, 1) } });
            Assert.Contains("border b1(t=0,1){x=0+(2)*t; y=0+(0)*t; label=1;}", csEdp);
            Assert.Contains("mesh Th = buildmesh(b1(2) + b2(1));", csEdp);
        }

        [Fact]
        public void Break_points_are_the_crossings_with_other_curves_only()
        {
            var cCurves = new List<List<(Point3d, Point3d)>>
            {
                new List<(Point3d, Point3d)> { (new Point3d(0, 0, 0), new Point3d(10, 0, 0)) },
                new List<(Point3d, Point3d)> { (new Point3d(5, -5, 0), new Point3d(5, 5, 0)) },
                // Tocca la prima nel suo estremo: la prima si spezza, questa no
                new List<(Point3d, Point3d)> { (new Point3d(8, 0, 0), new Point3d(8, 3, 0)) }
            };
            List<List<Point3d>> cBreaks = BreakCommands.FindBreakPoints(cCurves);
            Assert.Equal(2, cBreaks[0].Count);
            Assert.Single(cBreaks[1]);
            Assert.True(cBreaks[1][0].IsEqualTo(new Point3d(5, 0, 0)));
            Assert.Empty(cBreaks[2]);
        }

        [Fact]
        public void Color_blend_multiply_is_normalised_and_clamped()
        {
            Assert.Equal(255, AnColorCalculator.Calculate(255, 255, AnColorCalculator.ColorCalculationType.Multiply));
            Assert.Equal(64, AnColorCalculator.Calculate(128, 128, AnColorCalculator.ColorCalculationType.Multiply));
            Assert.Equal(255, AnColorCalculator.Calculate(200, 100, AnColorCalculator.ColorCalculationType.Add));
            Assert.Equal(0, AnColorCalculator.Calculate(100, 200, AnColorCalculator.ColorCalculationType.SubtractLeft));
        }

        [Fact]
        public void TakeOff_template_entries_coded_FE_become_facade_techniques()
        {
            var cMng = new AnTakeOffData.WbsManager();
            cMng.CreateNewWbsPrj();
            cMng.CurWbs.MovItems.Add(new AnTakeOffData.MovItem(10) { SubCat = "FE", Wbs = cMng.CurWbs });
            cMng.CurWbs.MovItems.Add(new AnTakeOffData.MovItem(11) { Cat = "XX", Wbs = cMng.CurWbs });
            cMng.TechniquesProcess();
            var cTech = Assert.Single(cMng.TechniqueItems);
            Assert.IsType<AnTakeOffData.TechniqueFacadeFE>(cTech);
            Assert.Equal("LWPOLYLINE", cTech.ObjectReq());
            Assert.Equal(10, cTech.Mov.ID);

            // AttachMis: una riga di misura nella voce del nodo corrente, creata la prima volta
            var cVoice = new AnTakeOffData.TarVoice { Code = "B.02", Price = 3 };
            AnTakeOffData.MisItem cMis1 = cMng.AttachMis(cVoice);
            AnTakeOffData.MisItem cMis2 = cMng.AttachMis(cVoice);
            Assert.Same(cMis1.MovItem, cMis2.MovItem);
            Assert.Equal(2, cMis1.MovItem.Measures.Count);
            Assert.Single(cMng.EDP);
        }
    }
}
