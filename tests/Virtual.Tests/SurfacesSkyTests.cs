using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Virtual.Tests
{
    /// <summary>
    /// The scene panel's dialogs (sky, tree path, forest, road stripe) opened as the panel opens them, on
    /// drawings that hold their XData "VIRTUAL".
    /// </summary>
    public class SurfacesSkyTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        private static void SetXData(ObjectId id, params string[] aKeyValues)
        {
            for (int i = 0; i < aKeyValues.Length; i += 2)
                Program.LandDocument.Database.SetXData(id, "VIRTUAL", aKeyValues[i], aKeyValues[i + 1]);
        }

        /// <summary>Opens the dialog modally; fnShown runs once it is on screen (then it is closed).</summary>
        private static List<Form> Open(Func<Form> fnNew, Action<Form> fnShown = null) => Modal.Run(() =>
        {
            Form cDlg = fnNew();
            if (fnShown != null) cDlg.Shown += (s, e) => fnShown(cDlg);
            cDlg.ShowDialog();
        });

        // Sky dialog on a drawing whose sky was saved with no time zone chosen (the dialog then stores
        // "GMT"): the user sets a place in the southern and western hemispheres and a time zone, and OK
        // stores them.
        [Fact]
        public void SkyDialog_OnASkySavedWithoutTimeZone_StoresASouthWesternPlaceAndItsTimeZone()
        {
            Drawing.New();
            var cBlock = Program.LandDocument.ActiveAcadDatabase.Blocks.Add(new double[3], "BLOCK_SKY");
            SetXData(new ObjectId(new IntPtr(cBlock.ObjectID)), "SKYDATETIMETYPE", "GMT");

            Open(() => new RensavikSkyDlg(), cDlg =>
            {
                var cZone = Modal.Field<ComboBox>(cDlg, "m_cmbTimeZone");
                cZone.SelectedIndex = cZone.FindStringExact("EST");
                Modal.Field<NumericUpDown>(cDlg, "m_numLatitude").Value = -33.45m;
                Modal.Field<NumericUpDown>(cDlg, "m_numLongitude").Value = -70.66m;
                Modal.Field<Button>(cDlg, "button1").PerformClick();
            });

            Assert.True(Program.LandDocument.Database.LoadSkyFromDb(out RensavikSky cSky));
            Assert.Equal(-33.45m, cSky.Latitude);
            Assert.Equal(-70.66m, cSky.Longitude);
            Assert.Equal(RensavikTimeZoneTypes.EST, cSky.TimeZone);
        }

        // Tree path drawn along a 3D polyline, opened again from the scene: the dialog shows its length.
        [Fact]
        public void PlantsPathDialog_OnA3DPolyline_OpensWithItsLength()
        {
            Drawing.New();
            ObjectId cPoly = Drawing.Polyline3d("RENSAVIK-PTH-Viale", new Point3d(0, 0, 0), new Point3d(3, 4, 0), new Point3d(3, 4, 12));
            SetXData(Drawing.LayerId("RENSAVIK-PTH-Viale"), "TREEPATH", "RENSAVIK-PTH-Viale", "TREEPATHN", "Viale");
            SetXData(cPoly, "TREEPATHPID", "RENSAVIK-PTH-Viale");
            Assert.True(Program.LandDocument.Database.LoadPlantsPathsFromDb(out List<RensavikPathTree> cPaths));
            RensavikPathTree cPath = Assert.Single(cPaths);

            string csLength = null;
            List<Form> cShown = Open(() => new RensavikPlantsPathDlg(ref cPath), cDlg => csLength = Modal.Field<Label>(cDlg, "m_lblLengthValue").Text);

            Assert.IsType<RensavikPlantsPathDlg>(Assert.Single(cShown));
            Assert.Equal("17", csLength);
        }

        // Recreating a forest when the tree block file (tree.dwg beside the plug-in) is missing: creation
        // stops and the trees already planted stay.
        [Fact]
        public void ForestDialog_RecreatedWithoutTheTreeFile_KeepsItsTrees()
        {
            Drawing.New();
            const string csLayer = "RENSAVIK-FRT-Bosco";
            var cOutline = new Polyline();
            cOutline.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
            cOutline.AddVertexAt(1, new Point2d(50, 0), 0, 0, 0);
            cOutline.AddVertexAt(2, new Point2d(50, 50), 0, 0, 0);
            cOutline.AddVertexAt(3, new Point2d(0, 50), 0, 0, 0);
            cOutline.Closed = true;
            SetXData(Drawing.Add(cOutline), "REGIONPID", csLayer);
            ObjectId cTree = Drawing.Block("tree01");
            Drawing.Add(new BlockReference(new Point3d(10, 10, 0), cTree), csLayer);
            Drawing.Add(new BlockReference(new Point3d(30, 30, 0), cTree), csLayer);
            SetXData(Drawing.LayerId(csLayer), "REGION", csLayer, "REGIONNAME", "Bosco", "REGIONNT", "2",
                "TREEFOREST", "C:\\Alberi\\pino.dwg;100");
            Assert.True(Program.LandDocument.Database.LoadRegionsFromDb(out List<RensavikRegion> cRegions));
            RensavikRegion cRegion = Assert.Single(cRegions);

            Open(() => new RensavikPlantsForestDlg(ref cRegion), cDlg => Modal.Field<Button>(cDlg, "m_btnPointInPoly").PerformClick());

            Assert.Equal(2, new RensavikLayerMngr().GetBlocksNumberFromLayer(csLayer, "tree01"));
        }

        // Road stripe whose stored width is out of the width box's range (0.01 to 10), opened from the
        // scene: the dialog opens with the box at its default.
        [Theory]
        [InlineData("12")]
        [InlineData("0.005")]
        public void StripDialog_WithAStoredWidthOutOfRange_Opens(string csWidth)
        {
            Drawing.New();
            Drawing.Face("RENSAVIK-STR-Linea", new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 0.2, 0));
            SetXData(Drawing.LayerId("RENSAVIK-STR-Linea"), "STRIPES", "RENSAVIK-STR-Linea", "STRIPESN", "Linea", "STRIPESW", csWidth);
            Assert.True(Program.LandDocument.Database.LoadStripesFromDb(out List<RensavikStrip> cStripes));
            RensavikStrip cStrip = Assert.Single(cStripes);

            decimal dWidth = 0;
            List<Form> cShown = Open(() => new RensavikStripDlg(ref cStrip), cDlg => dWidth = Modal.Field<NumericUpDown>(cDlg, "m_NumLineWidth").Value);

            Assert.IsType<RensavikStripDlg>(Assert.Single(cShown));
            Assert.Equal(0.12m, dWidth);
        }
    }
}
