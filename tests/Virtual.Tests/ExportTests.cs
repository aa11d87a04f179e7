using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Virtual.Tests
{
    /// <summary>
    /// The logic behind the r3d commands' licence check, run on drawings made in the stand-in:
    /// the scene data is XData "VIRTUAL" in the drawing, and r3dNavigate writes it as XML.
    /// </summary>
    public class ExportTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        // r3dNavigate: the scene file holds the configuration, the target surface and the camera path.
        [Fact]
        public void Navigate_WritesTheSceneWithTargetSurfaceAndCameraPath()
        {
            Drawing.New();
            Drawing.Ground();
            Drawing.Camera("Cam1", new Point3d(1, 1, 5), new Point3d(4, 2, 5), new Point3d(8, 3, 6.5));
            Properties_TreeHeights(2.5m, 7m);

            XDocument cXml = Drawing.ExportScene(out bool bResult);

            Assert.True(bResult);
            Assert.Equal("2.5", (string)cXml.Root.Element("Configuration").Attribute("TreeRndHmin"));
            XElement cSurface = cXml.Root.Element("Surfaces").Elements("Surface").Single();
            Assert.Equal("TERRENO", (string)cSurface.Attribute("name"));
            Assert.Equal("TargetSurface", (string)cSurface.Attribute("Type"));
            XElement cCamera = cXml.Root.Element("Cameras").Elements("Camera").Single();
            Assert.Equal("Cam1", (string)cCamera.Attribute("Name"));
            Assert.Equal("1.8", (string)cCamera.Attribute("EyePos"));
            Assert.Equal("12", (string)cCamera.Attribute("Speed"));
            Assert.Equal(new[] { "1 1 5", "4 2 5", "8 3 6.5" }, cCamera.Element("Path").Elements("P").Select(p => p.Value).ToArray());
        }

        // r3dNavigate: a library block on a locked layer is only read, so it still goes into the scene.
        [Fact]
        public void Navigate_WritesABlockOnALockedLayer()
        {
            Database db = Drawing.New();
            Drawing.Ground();
            ObjectId cBlock = Drawing.Add(new BlockReference(new Point3d(5, 4, 50), Drawing.Block("Panchina")), "ARREDO");
            Program.LandDocument.Database.SetXData(cBlock, "VIRTUAL", "BLOCKGENERAL", "Panchina");
            Program.LandDocument.Database.SetXData(cBlock, "VIRTUAL", "BLOCKGENERALF", "Arredo");
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ((LayerTableRecord)tr.GetObject(Drawing.LayerId("ARREDO"), OpenMode.ForWrite)).IsLocked = true;
                tr.Commit();
            }

            XDocument cXml = Drawing.ExportScene(out bool bResult);

            Assert.True(bResult);
            XElement cInstance = cXml.Root.Element("Blocks").Elements("Block").Single().Elements("BlockInstance").Single();
            Assert.Equal("50", (string)cInstance.Attribute("Z"));
        }

        // r3dNavigate with two candidate surfaces and none chosen: no scene is written.
        [Fact]
        public void Navigate_WithoutATargetSurface_WritesNothing()
        {
            Drawing.New();
            Drawing.Face("TERRENO", new Point3d(0, 0, 1), new Point3d(10, 0, 2), new Point3d(0, 10, 3));
            Drawing.Camera("Cam1", new Point3d(1, 1, 5), new Point3d(4, 2, 5));

            XDocument cXml = Drawing.ExportScene(out bool bResult);

            Assert.False(bResult);
            Assert.Null(cXml);
        }

        // r3dSurface: layers holding faces or polylines are the candidate surfaces; a drawing with a
        // single one adopts it as the target, marking it in the drawing.
        [Fact]
        public void Surfaces_AreTheLayersWithFaces_AndASingleOneBecomesTheTarget()
        {
            Drawing.New();
            Drawing.Face("TERRENO", new Point3d(0, 0, 1), new Point3d(10, 0, 2), new Point3d(0, 10, 3));
            Drawing.Add(new Line(new Point3d(0, 0, 0), new Point3d(5, 5, 0)), "ASSI");
            RensavikDatabase cDb = Program.LandDocument.Database;

            Assert.False(cDb.LoadSurfacesFromDb());
            Assert.Equal(new[] { "TERRENO" }, cDb.Surfaces.Select(s => s.Name).ToArray());

            Assert.True(cDb.LoadSelectedSurfacesFromDb());
            Assert.Equal("TERRENO", cDb.TargetSurface.Name);
            Assert.True(cDb.GetXData(Drawing.LayerId("TERRENO"), "VIRTUAL", "SURFACETARGET", out string csTarget));
            Assert.Equal("TERRENO", csTarget);
        }

        // r3dScene / r3dPalette: the scene panel shows the drawing's target surface and cameras.
        [Fact]
        public void ScenePanel_ListsTheTargetSurfaceAndTheCameras()
        {
            Drawing.New();
            Drawing.Ground();
            Drawing.Camera("Cam1", new Point3d(1, 1, 5), new Point3d(4, 2, 5));

            Assert.Empty(Modal.Run(() => Program.UCScenaPanel.InizializeControl()));

            TreeView cTree = Program.UCScenaPanel.Controls.OfType<TreeView>().Single();
            List<string> cTexts = All(cTree.Nodes).Select(n => n.Text).ToList();
            Assert.Contains("TERRENO", cTexts);
            Assert.Contains("Cam1", cTexts);
        }

        // Building groups (scene panel, r3dNavigate): a group is a layer tagged BUILDINGSG, and its
        // buildings are the polylines whose PLBUILDINGSL names the group's layer.
        [Fact]
        public void BuildingGroups_CollectThePolylinesTaggedWithTheGroupLayer()
        {
            Drawing.New();
            Drawing.Add(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)), "EDIFICI");
            ObjectId cLayer = Drawing.LayerId("EDIFICI");
            RensavikDatabase cDb = Program.LandDocument.Database;
            cDb.SetXData(cLayer, "VIRTUAL", "BUILDINGSG", "Centro");
            cDb.SetXData(cLayer, "VIRTUAL", "BUILDINGSGLN", "RENSAVIK-BLD-CENTRO");
            cDb.SetXData(cLayer, "VIRTUAL", "BUILDINGSGH", "9.5");
            ObjectId cIn = Drawing.Add(Footprint(0), "IMPRONTE");
            ObjectId cOut = Drawing.Add(Footprint(20), "IMPRONTE");
            cDb.SetXData(cIn, "VIRTUAL", "PLBUILDINGSL", "RENSAVIK-BLD-CENTRO");
            cDb.SetXData(cOut, "VIRTUAL", "PLBUILDINGSL", "RENSAVIK-BLD-ALTRO");

            Assert.True(cDb.LoadBuildingsGroupsFromDb(out List<RensavikBuildsGroup> cGroups));

            RensavikBuildsGroup cGroup = Assert.Single(cGroups);
            Assert.Equal("Centro", cGroup.Name);
            Assert.Equal(9.5m, cGroup.Height);
            RensavikBuild cBuild = Assert.IsType<RensavikBuild>(Assert.Single(cGroup.Buildings));
            Assert.Equal(cIn, cBuild.ObjectId);
            Assert.Empty(Modal.Run(() => Program.UCScenaPanel.InizializeControl()));
            Assert.Contains("Centro", All(Program.UCScenaPanel.Controls.OfType<TreeView>().Single().Nodes).Select(n => n.Text));
        }

        // r3dCamera: the picked 3D polyline is copied as the camera path with a vertex every 3 m along it; here the
        // first segment (2 m) is shorter than the step.
        [Fact]
        public void CameraPath_PutsAVertexEveryThreeMetresAlongThePolyline()
        {
            Drawing.New();
            ObjectId id = Drawing.Polyline3d("CAMERE", new Point3d(0, 0, 5), new Point3d(2, 0, 5), new Point3d(8, 0, 5));
            using (Transaction tr = CommandHost.ActiveDocument.Database.TransactionManager.StartTransaction())
            {
                var cPoly = (Polyline3d)tr.GetObject(id, OpenMode.ForRead);
                var cPoints = (System.Collections.ArrayList)typeof(Program).Assembly.GetType("Virtual.RensavikPromptMng")
                    .GetMethod("CreateSplit3DPolyLine").Invoke(null, new object[] { cPoly, 3.0, "RENSAVIK-CMR-CAMERAS", true, false, null });
                Assert.Equal(new[] { 0.0, 3.0, 6.0, 8.0 }, cPoints.Cast<Point3d>().Select(p => Math.Round(p.X, 6)).ToArray());
            }
        }

        private static Polyline Footprint(double dX)
        {
            var cPoly = new Polyline();
            cPoly.AddVertexAt(0, new Point2d(dX, 0), 0, 0, 0);
            cPoly.AddVertexAt(1, new Point2d(dX + 10, 0), 0, 0, 0);
            cPoly.AddVertexAt(2, new Point2d(dX + 10, 8), 0, 0, 0);
            cPoly.Closed = true;
            return cPoly;
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection cNodes) =>
            cNodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        private static void Properties_TreeHeights(decimal nMin, decimal nMax)
        {
            var cSettings = (System.Configuration.ApplicationSettingsBase)typeof(Program).Assembly
                .GetType("Virtual.Properties.Settings").GetProperty("Default").GetValue(null);
            cSettings["g_nTreeRnd_Hmin"] = nMin;
            cSettings["g_nTreeRnd_Hmax"] = nMax;
        }
    }
}
