using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace MasterMap.Tests
{
    public class GeorefTests : IDisposable
    {
        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.OfType<AnpGeorefBaricentricaDlg>().ToList()) f.Close();
            CommandHost.Reset();
        }

        /// <summary>
        /// MASTERMAP: two pairs (extract point, surveyed POINT) picked through the dialog, then Georeferenzia: the
        /// extract (here a line on the image layer) is turned 90 degrees and moved onto the surveyed points.
        /// </summary>
        [Fact]
        public void MasterMap_PairsAndGeoref_MoveTheExtractOntoTheSurvey()
        {
            Drawing.Start();
            ObjectId line = Drawing.Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), "ANP_ESTRATTI_IMG");
            ObjectId s1 = Drawing.Add(new DBPoint(new Point3d(100, 200, 0)), "RILIEVO");
            ObjectId s2 = Drawing.Add(new DBPoint(new Point3d(100, 210, 0)), "RILIEVO");

            Drawing.Type("MASTERMAP");
            Form dlg = Dialog();
            Assert.NotNull(dlg);

            CommandHost.Input = new System.IO.StringReader("0,0\n" + s1.Handle + "\n10,0\n" + s2.Handle + "\n\n");
            Drawing.Control<Button>(dlg, "m_btnGetPoints").PerformClick();
            Assert.Equal(2, Drawing.Control<ListView>(dlg, "m_cLVPoints").Items.Count);

            Drawing.Control<Button>(dlg, "m_btnGeoref").PerformClick();

            Line moved = Drawing.Get<Line>(line);
            Assert.True(moved.StartPoint.DistanceTo(new Point3d(100, 200, 0)) < 1e-6, moved.StartPoint.ToString());
            Assert.True(moved.EndPoint.DistanceTo(new Point3d(100, 210, 0)) < 1e-6, moved.EndPoint.ToString());
            Assert.Equal("90", Drawing.Control<TextBox>(dlg, "m_txtAngolo").Text);
            Assert.Equal("1", Drawing.Control<TextBox>(dlg, "m_txtScala").Text);
            Assert.Equal("0", Drawing.Control<TextBox>(dlg, "m_txtScartoMedio").Text);
        }

        /// <summary>Reset unticks every pair: the extract goes back to where it was drawn.</summary>
        [Fact]
        public void Reset_BringsTheExtractBack()
        {
            Drawing.Start();
            ObjectId line = Drawing.Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), "ANP_ESTRATTI_IMG");
            ObjectId s1 = Drawing.Add(new DBPoint(new Point3d(50, 50, 0)), "RILIEVO");
            ObjectId s2 = Drawing.Add(new DBPoint(new Point3d(70, 50, 0)), "RILIEVO");
            Drawing.Type("MASTERMAP");
            Form dlg = Dialog();
            CommandHost.Input = new System.IO.StringReader("0,0\n" + s1.Handle + "\n10,0\n" + s2.Handle + "\n\n");
            Drawing.Control<Button>(dlg, "m_btnGetPoints").PerformClick();
            Drawing.Control<Button>(dlg, "m_btnGeoref").PerformClick();
            Assert.True(Drawing.Get<Line>(line).EndPoint.DistanceTo(new Point3d(70, 50, 0)) < 1e-6);

            Drawing.Control<Button>(dlg, "m_btnReset").PerformClick();

            Line back = Drawing.Get<Line>(line);
            Assert.True(back.StartPoint.DistanceTo(Point3d.Origin) < 1e-6, back.StartPoint.ToString());
            Assert.True(back.EndPoint.DistanceTo(new Point3d(10, 0, 0)) < 1e-6, back.EndPoint.ToString());
        }

        /// <summary>The pairs are kept in the drawing: the dialog opened again lists them.</summary>
        [Fact]
        public void Pairs_AreReadBackFromTheDrawing()
        {
            Drawing.Start();
            ObjectId s1 = Drawing.Add(new DBPoint(new Point3d(5, 5, 0)), "RILIEVO");
            Drawing.Type("MASTERMAP");
            CommandHost.Input = new System.IO.StringReader("1,1\n" + s1.Handle + "\n\n");
            Drawing.Control<Button>(Dialog(), "m_btnGetPoints").PerformClick();
            Dialog().Close();

            Drawing.Type("MASTERMAP");

            ListViewItem row = Assert.Single(Drawing.Control<ListView>(Dialog(), "m_cLVPoints").Items.Cast<ListViewItem>());
            Assert.Equal("1", row.Text);
            Assert.True(row.Checked);
            Assert.Equal(new[] { "1", "1.000", "1.000", "5.000", "5.000" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text.Replace(",", ".")));
        }

        /// <summary>The least-squares fit: a pure similarity is found exactly, whatever the number of pairs.</summary>
        [Fact]
        public void GetTransform_FindsRotationScaleAndShift()
        {
            var from = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(0, 10, 0) };
            Matrix3d truth = Matrix3d.Displacement(new Vector3d(5, -3, 0)) * Matrix3d.Rotation(Math.PI / 6, Vector3d.ZAxis, Point3d.Origin) * Matrix3d.Scaling(2, Point3d.Origin);
            var to = from.Select(p => p.TransformBy(truth)).ToList();

            Matrix3d m = AnGeorefImageMng.GetTransform(from, to, out double angle, out double scale);

            Assert.Equal(Math.PI / 6, angle, 9);
            Assert.Equal(2, scale, 9);
            for (int i = 0; i < 3; i++) Assert.True(from[i].TransformBy(m).DistanceTo(to[i]) < 1e-9);
            Assert.Equal(Matrix3d.Identity, AnGeorefImageMng.GetTransform(new List<Point3d>(), new List<Point3d>(), out angle, out scale));
        }

        private static AnpGeorefBaricentricaDlg Dialog() => Application.OpenForms.OfType<AnpGeorefBaricentricaDlg>().Single();

        /// <summary>MASTERMAPCONFIG: a new circle radius is saved and the circles of the pairs are redrawn with it.</summary>
        [Fact]
        public void MasterMapConfig_RedrawsTheCirclesWithTheNewRadius()
        {
            Drawing.Start();
            ObjectId s1 = Drawing.Add(new DBPoint(new Point3d(5, 5, 0)), "RILIEVO");
            Drawing.Type("MASTERMAP");
            CommandHost.Input = new System.IO.StringReader("1,1\n" + s1.Handle + "\n\n");
            Drawing.Control<Button>(Dialog(), "m_btnGetPoints").PerformClick();
            Dialog().Close();

            void SetRadius(decimal r) => Drawing.TypeWithDialogs(new[] { "MASTERMAPCONFIG" }, f =>
            {
                Drawing.Control<NumericUpDown>(f, "m_numRadiusCircle").Value = r;
                Drawing.Control<Button>(f, "m_cBtnOk").PerformClick();
            });
            SetRadius(5);
            try
            {
                var circles = new List<Circle>();
                Database db = CommandHost.ActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                    foreach (ObjectId id in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                        if (tr.GetObject(id, OpenMode.ForRead) is Circle c && !c.IsErased) circles.Add(c);
                Assert.Equal(2, circles.Count);
                Assert.All(circles, c => Assert.Equal(5.0, c.Radius, 9));
            }
            finally { SetRadius(3); }
        }

        [Fact]
        public void MasterMapInfo_ListsTheCommands()
        {
            var output = Drawing.Start();
            Drawing.Type("MASTERMAPINFO");
            Assert.Contains("MASTERMAPCONFIG", output.ToString());
        }

        /// <summary>
        /// Deleting a pair (context menu): answered No nothing changes; answered Yes the row leaves the list and the
        /// pair's circles go from the drawing.
        /// </summary>
        [Fact]
        public void DeletePair_AsksThenRemovesTheRowAndItsCircles()
        {
            Drawing.Start();
            ObjectId s1 = Drawing.Add(new DBPoint(new Point3d(5, 5, 0)), "RILIEVO");
            Drawing.Type("MASTERMAP");
            CommandHost.Input = new System.IO.StringReader("1,1\n" + s1.Handle + "\n\n");
            Drawing.Control<Button>(Dialog(), "m_btnGetPoints").PerformClick();
            var list = Drawing.Control<ListView>(Dialog(), "m_cLVPoints");
            list.Items[0].Selected = true;
            var delete = Drawing.Field<ToolStripMenuItem>(Dialog(), "m_mnuDelPoint");

            var asked = Drawing.WithDialogs(() => delete.PerformClick(), f => f.DialogResult = DialogResult.No);
            Assert.Single(asked);
            Assert.Single(list.Items);
            Assert.Equal(2, Circles());

            Drawing.WithDialogs(() => delete.PerformClick(), f => f.DialogResult = DialogResult.Yes);
            Assert.Empty(list.Items);
            Assert.Equal(0, Circles());
        }

        private static int Circles()
        {
            int n = 0;
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                foreach (ObjectId id in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                    if (tr.GetObject(id, OpenMode.ForRead) is Circle c && !c.IsErased) n++;
            return n;
        }

        /// <summary>Clearing a layer erases what lies on it, even when another entity of the space is on a locked layer.</summary>
        [Fact]
        public void ClearLayer_WithAnotherLayerLocked_ErasesTheLayer()
        {
            Drawing.Start();
            ObjectId line = Drawing.Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), "ANP_ESTRATTI_LINES");
            ObjectId s1 = Drawing.Add(new DBPoint(new Point3d(5, 5, 0)), "RILIEVO");
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                ((LayerTableRecord)tr.GetObject(lt["RILIEVO"], OpenMode.ForWrite)).IsLocked = true;
                tr.Commit();
            }

            bool bOk = false;
            Assert.Empty(Drawing.WithDialogs(() => bOk = AnpLayerMng.Clear("ANP_ESTRATTI_LINES", ObjectId.Null)));
            Assert.True(bOk);
            Assert.True(line.IsErased);
            Assert.False(s1.IsErased);
        }

        /// <summary>A layer still in use is not deleted; an empty one is.</summary>
        [Fact]
        public void DeleteLayer_KeepsALayerStillInUse()
        {
            Drawing.Start();
            ObjectId line = Drawing.Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), "ANP_ESTRATTI_LINES");
            ObjectId usedId, emptyId;
            AnpLayerMng.Create("ANP_ESTRATTI_LINES", out usedId);
            AnpLayerMng.Create("VUOTO", out emptyId);

            Assert.False(AnpLayerMng.DeleteLayer("ANP_ESTRATTI_LINES"));
            Assert.False(usedId.IsErased);
            Assert.Equal("ANP_ESTRATTI_LINES", Drawing.Get<Line>(line).Layer);

            Assert.True(AnpLayerMng.DeleteLayer("VUOTO"));
            Assert.True(emptyId.IsErased);
        }
    }
}
