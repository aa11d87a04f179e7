using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Microsoft.Data.Sqlite;
using Xunit;

namespace DorbeVan.Tests
{
    /// <summary>The palette's jobs on a drawing of the test's own: DORBEVAN typed in the host, then its buttons.</summary>
    public class DorbeVanJobTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>The palette of DORBEVAN over the linked test database, on the drawing of the session.</summary>
        private static SgPaletteMainUc Palette()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Load(typeof(Program).Assembly);
            Session.Type("DORBEVAN");
            return Program.m_cMainPalette;
        }

        /// <summary>
        /// Category Pali and a closed polyline (0,0)-(10,0)-(10,5) with its record (DorbeVanTests' own helper), as a new
        /// record leaves them: of typology 1 ("Palo"), and the hatch layer made.
        /// </summary>
        private static ObjectId StoreRecordForNewPolyline()
        {
            var id = (ObjectId)typeof(DorbeVanTests).GetMethod("StoreRecordForNewPolyline", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.True(Program.GetDBLayer.ExecuteQuery("INSERT INTO TblTipologia (TblTipologia_csName, TblTipologia_csTblName) VALUES ('Palo', 'Pali'); UPDATE Pali SET Pali_nIdTipologia = 1;"), Program.GetDBLayer.CsErrorStatus);
            new SgLayerMng().Create(SgCommon.SgLayerTratteggi, true, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 3), out ObjectId layer);
            return id;
        }

        /// <summary>
        /// Saves the record form open (SgNewRecordDlg) with the material changed; what the save throws is kept in
        /// saveError (the form is then closed, as the user would).
        /// </summary>
        private Action<Form> SaveRecordAs(string material) => f =>
        {
            f.Controls.Find("m_cFlowPanel", true).Single().Controls.Cast<SgTextBoxUc>().Single(t => t.CsFieldName == "csMateriale").m_cTxtValue.Text = material;
            saveError = Record.Exception(() => Find<Button>(f, "m_cBtnSave").PerformClick());
            if (f.Visible) f.Close();
        };

        private Exception saveError;

        /// <summary>The category's "Ricerca" item: the search window of Pali, searched for all records.</summary>
        private static SgQuerySearchDlg SearchAll(SgPaletteMainUc palette)
        {
            // The list selects once it has its window (the palette's are made when the palette is shown).
            Assert.NotEqual(IntPtr.Zero, palette.m_cLwCategories.Handle);
            palette.m_cLwCategories.Items.Cast<ListViewItem>().Single(i => i.Text == "Pali").Selected = true;
            var menu = (ContextMenuStrip)typeof(SgPaletteMainUc).GetField("contextMenuStrip1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(palette);
            Assert.Empty(Session.WithDialogs(() => menu.Items.Cast<ToolStripItem>().Single(i => i.Name == "ricercaToolStripMenuItem").PerformClick()));
            SgQuerySearchDlg search = Application.OpenForms.OfType<SgQuerySearchDlg>().Single();
            Find<Button>(search, "m_cBtnSearch").PerformClick();
            return search;
        }

        private static List<SgFieldValue> RecordOf(ObjectId id)
        {
            Assert.True(SgSQLSupport.GetFieldLstFromHandle("Pali", id.Handle.Value, out List<SgFieldValue> values), SgSQLSupport.CsErrorStatus);
            return values;
        }

        /// <summary>Two reference points in survey coordinates, as "Seleziona punto" leaves them: circles with their WGS84 position.</summary>
        private static readonly (string n, double x, double y, double lat, double lon)[] points =
            { (n: "1", x: 1512000.0, y: 5034000.0, lat: 45.5, lon: 11.5), (n: "2", x: 1513000.0, y: 5035000.0, lat: 45.509, lon: 11.5128) };

        /// <summary>
        /// On a fresh drawing, the reference points and what draw adds, exported by the palette's "Esporta KMZ" into a
        /// folder of the test; returns the KMZ's doc.kml.
        /// </summary>
        private static string ExportKmz(Action draw)
        {
            CommandHost.Reset();
            SgPaletteMainUc palette = Palette();
            foreach (var p in points)
            {
                ObjectId id = Session.Add(new Circle(new Point3d(p.x, p.y, 0), Vector3d.ZAxis, 1), SgCommon.SgLayerCoords);
                Program.Document.Database.SetXData(id, SgCommon.AppXDataName, "SG_PUNTO", p.n);
                Program.Document.Database.SetXData(id, SgCommon.AppXDataName, "SG_LATITUDINE", p.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Program.Document.Database.SetXData(id, SgCommon.AppXDataName, "SG_LONGITUDINE", p.lon.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            draw();
            string dir = Path.Combine(Path.GetTempPath(), "dorbevan_kmz_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The save window opens in the (empty) folder of the test: Mono's file window, listing a folder of
                // pictures, can hang as it closes while it still makes their thumbnails.
                ((SaveFileDialog)typeof(SgPaletteMainUc).GetField("saveKmlDlg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(palette)).InitialDirectory = dir;

                // The KMZ is written, then handed to the program that opens it (Google Earth), which is not here.
                Exception opened = Record.Exception(() => Session.WithDialogs(() => Find<Button>(palette, "m_cBtnExportKmz").PerformClick(), Session.AnswerFile(Path.Combine(dir, "rilievo"))));
                string kmz = Directory.GetFiles(dir, "*.kmz").Single();
                Assert.True(opened == null || opened is System.ComponentModel.Win32Exception, opened?.ToString());

                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(kmz))
                using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("doc.kml"))))
                    return reader.ReadToEnd();
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void KmzExportInSurveyCoordinatesPutsTheReferencePointsAtTheirLatitudeAndLongitude()
        {
            using (new TestDatabase())
            {
                string kml = ExportKmz(() => Session.Add(new Line(new Point3d(points[0].x, points[0].y, 0), new Point3d(points[1].x, points[1].y, 0)), "STRADE"));
                Match line = Regex.Match(kml, @"<name>line_[^<]*</name>.*?<coordinates>\s*([^<]*?)\s*</coordinates>", RegexOptions.Singleline);
                Assert.True(line.Success, kml);
                double[][] lonLat = line.Groups[1].Value.Split(' ').Select(c => c.Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();
                // The line starts on reference point 1: exactly its latitude and longitude; it ends near point 2.
                Assert.Equal(points[0].lon, lonLat[0][0], 7);
                Assert.Equal(points[0].lat, lonLat[0][1], 7);
                Assert.Equal(points[1].lon, lonLat[1][0], 3);
                Assert.Equal(points[1].lat, lonLat[1][1], 3);
            }
        }

        [Fact]
        public void KmzExportOfADrawingWithAPolylineWritesWellFormedKml()
        {
            using (new TestDatabase())
            {
                // An open polyline on a layer of its own.
                string kml = ExportKmz(() =>
                {
                    var pl = new Polyline();
                    pl.AddVertexAt(0, new Point2d(points[0].x, points[0].y), 0, 0, 0);
                    pl.AddVertexAt(1, new Point2d(points[0].x + 500, points[0].y), 0, 0, 0);
                    pl.AddVertexAt(2, new Point2d(points[1].x, points[1].y), 0, 0, 0);
                    Session.Add(pl, "CONFINI");
                });

                // The document parses as XML, and the polyline is a line placemark in its layer's folder.
                XNamespace k = "http://www.opengis.net/kml/2.2";
                XDocument doc = XDocument.Parse(kml);
                XElement polyline = doc.Descendants(k + "Placemark").Single(p => ((string)p.Element(k + "name")).StartsWith("polyline_"));
                Assert.NotNull(polyline.Element(k + "LineString"));
                Assert.Equal("CONFINI", (string)polyline.Parent.Element(k + "name"));
            }
        }

        [Fact]
        public void ModifyObjectDataSavesTheRecordAndHatchesTheObject()
        {
            using (new TestDatabase())
            {
                ObjectId plId = StoreRecordForNewPolyline();
                SgPaletteMainUc palette = Palette();

                // "Modifica dati oggetto": the object picked, its record form saved with a new material.
                CommandHost.Input = new StringReader(plId.Handle.ToString() + "\n");
                List<string> seen = Session.WithDialogs(() => Find<Button>(palette, "m_cBtnModify").PerformClick(), SaveRecordAs("Legno"));

                Assert.Equal(new[] { "SgNewRecordDlg" }, seen.Select(s => s.Split(':')[0]).ToArray());
                Assert.Null(saveError);
                Assert.Contains(RecordOf(plId), v => v.CsValue == "Legno");
                // After saving, the object takes the record's colour and hatch (kept in its XData).
                Assert.True(Program.Document.Database.GetXData(plId, SgCommon.AppXDataName, SgCommon.SgHatchParam, out string hatch) && hatch.Length > 0);
            }
        }

        [Fact]
        public void ModifyObjectDataFindsAnObjectWhoseNativePointerLiesAbove4Gb()
        {
            using (new TestDatabase())
            {
                ObjectId plId = StoreRecordForNewPolyline();
                // In a 64-bit AutoCAD the picked object's native pointer (OldIdPtr) can lie above 32 bits.
                plId.Open(OpenMode.ForRead).UnmanagedObject = new IntPtr(0x123456780L);
                SgPaletteMainUc palette = Palette();

                CommandHost.Input = new StringReader(plId.Handle.ToString() + "\n");
                List<string> seen = Session.WithDialogs(() => Find<Button>(palette, "m_cBtnModify").PerformClick(), SaveRecordAs("Legno"));

                Assert.Equal(new[] { "SgNewRecordDlg" }, seen.Select(s => s.Split(':')[0]).ToArray());
                Assert.Null(saveError);
                Assert.Contains(RecordOf(plId), v => v.CsValue == "Legno");
            }
        }

        [Fact]
        public void AnInsertedRasterImageIsGivenBackByItsWholeNativePointer()
        {
            Palette();
            string png = Path.Combine(Path.GetTempPath(), "h89_" + Guid.NewGuid().ToString("N") + ".png");
            using (var bmp = new System.Drawing.Bitmap(4, 2)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            // In a 64-bit AutoCAD the new image's native pointer (its COM ObjectID) can lie above 32 bits.
            CommandHost.ActiveDocument.Database.ObjectAppended += (s, e) => { if (e.DBObject is RasterImage) e.DBObject.UnmanagedObject = new IntPtr(0x123456780L); };
            try
            {
                Assert.Equal(0x123456780L, SgPromptMng.InsertRasterImage(png, new SgPoint3d(), "", 10, 0));
            }
            finally { File.Delete(png); }
        }

        [Fact]
        public void AnEditedRecordIsFoundAgainBySearchAndByTheNextEdit()
        {
            using (new TestDatabase())
            {
                ObjectId plId = StoreRecordForNewPolyline();
                // The record is found again by its whole native pointer, even above 32 bits.
                plId.Open(OpenMode.ForRead).UnmanagedObject = new IntPtr(0x123456780L);
                SgPaletteMainUc palette = Palette();

                // "Modifica dati polilinea": a point inside the polyline picks it.
                CommandHost.Input = new StringReader("5,2\n");
                Session.WithDialogs(() => Find<Button>(palette, "m_cBtnModifyPoly").PerformClick(), SaveRecordAs("Acciaio"));
                Assert.Null(saveError);

                Assert.Contains(RecordOf(plId), v => v.CsValue == "Acciaio");
                SgQuerySearchDlg search = SearchAll(palette);
                try { Assert.Equal("1", Find<Label>(search, "m_cLblRows").Text); }
                finally { search.Close(); }
            }
        }

        [Fact]
        public void DorbevanInfoShowsThePartsName()
        {
            using (new TestDatabase())
            {
                CommandHost.Reset();
                Palette();
                Session.Type("DORBEVANINFO");
                var help = (SgPaletteHelpUc)typeof(Program).GetField("m_cHelpPalette", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal("DorbeVan", Find<Label>(help, "label1").Text);
            }
        }

        [Fact]
        public void ClosingTheCategoryListExportsTheCategoryStructureToTheSystemDatabase()
        {
            using (new TestDatabase())
            {
                StoreRecordForNewPolyline();
                SgPaletteMainUc palette = Palette();

                // "Gestione" -> "Gestione categorie" (no administrator yet: one is made) -> the list, closed at once.
                List<string> seen = Session.WithDialogs(() => Find<Button>(palette, "m_cBtnGest").PerformClick(),
                    admin => admin.BeginInvoke((Action)(() => { Find<Button>(admin, "m_cBtnCategories").PerformClick(); admin.Close(); })),
                    list => list.BeginInvoke((Action)list.Close));

                Assert.False(seen.Any(s => s.StartsWith("MessageBoxForm")), string.Join(" | ", seen));
                Assert.Equal(new[] { "SgAdminMngDlg", "SgCategorieMngDlg" }, seen.Select(s => s.Split(':')[0]).ToArray());
                string system = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "Databases", "database.db3");
                using (var con = new SqliteConnection("Data Source=" + system + ";Mode=ReadOnly"))
                {
                    con.Open();
                    var cmd = con.CreateCommand();
                    // The categories with their fields and no records; no users.
                    cmd.CommandText = "SELECT (SELECT COUNT(*) FROM Pali), (SELECT COUNT(*) FROM TblUsers), (SELECT COUNT(*) FROM pragma_table_info('Pali') WHERE name LIKE 'Pali_csMateriale%')";
                    using (var r = cmd.ExecuteReader())
                    {
                        Assert.True(r.Read());
                        Assert.Equal(new long[] { 0, 0, 1 }, new[] { r.GetInt64(0), r.GetInt64(1), r.GetInt64(2) });
                    }
                }
                SqliteConnection.ClearAllPools();

                // The administrator's session the list opened is closed again ("Disconnetti", answered Yes).
                Session.WithDialogs(SgSessionMng.Disconnect, box => box.DialogResult = DialogResult.Yes);
                Assert.Equal(0u, SgSessionMng.nIDCurrentUser);
            }
        }

        [Fact]
        public void AWrongPairForAnotherUserKeepsTheLoginOpenWhileSomeoneIsLoggedIn()
        {
            using (new TestDatabase())
            {
                Assert.Equal(SgSQLSupport.eSqlSuppResult.TRUE, SgSQLSupport.SetUser(new SgUserStructure(0, "admin", "amministra", (uint)SgSessionMng.eGrade.CAN_ADMIN)));
                Assert.Equal(SgSQLSupport.eSqlSuppResult.TRUE, SgSQLSupport.SetUser(new SgUserStructure(0, "mario", "segreta1", (uint)SgSessionMng.eGrade.CAN_EDIT)));
                Session.WithDialogs(SgSessionMng.Disconnect, box => box.DialogResult = DialogResult.Yes);
                SgPaletteMainUc palette = Palette();

                // The login's pair typed and OK pressed; a login left open after OK is closed ("Annulla").
                var leftOpen = new List<string>();
                Action<Form> login(string user, string pass) => f => f.BeginInvoke((Action)(() =>
                {
                    Find<TextBox>(f, "m_cTxtUser").Text = user;
                    Find<TextBox>(f, "m_cTxtPasswd").Text = pass;
                    Find<Button>(f, "m_cBtnOK").PerformClick();
                    if (f.DialogResult == DialogResult.None) { leftOpen.Add(user); Find<Button>(f, "m_cBtnCancel").PerformClick(); }
                }));
                // "Gestione" -> "Gestione categorie": mario logs in (his grade is refused), then asks again and types admin's name with a wrong password.
                List<string> seen = Session.WithDialogs(() => Find<Button>(palette, "m_cBtnGest").PerformClick(),
                    admin => admin.BeginInvoke((Action)(() => { Find<Button>(admin, "m_cBtnCategories").PerformClick(); Find<Button>(admin, "m_cBtnCategories").PerformClick(); admin.Close(); })),
                    login("mario", "segreta1"), box => box.Close(), login("admin", "sbagliata"));

                Assert.Equal(new[] { "admin" }, leftOpen.ToArray());
                Assert.Contains("Utente o password non validi", seen[4]);
                Assert.Equal("mario", SgSessionMng.CsUsername);
                Session.WithDialogs(SgSessionMng.Disconnect, box => box.DialogResult = DialogResult.Yes);
            }
        }

        [Fact]
        public void ASearchRowPickedZoomsOnItsObject()
        {
            using (new TestDatabase())
            {
                StoreRecordForNewPolyline();
                SgPaletteMainUc palette = Palette();

                // The search window of the category, a search for all, then its row picked.
                SgQuerySearchDlg search = SearchAll(palette);
                try
                {
                    var grid = Find<DataGridView>(search, "m_cDatagridView");
                    grid.ClearSelection();
                    grid.Rows[0].Selected = true;

                    Assert.Equal("Posizione: x:0 y:0", Find<Label>(search, "m_cLblErr").Text);
                    ViewTableRecord view = CommandHost.ActiveDocument.Editor.GetCurrentView();
                    Assert.Equal(new Point2d(0, 0), view.CenterPoint);
                    Assert.Equal(10, view.Width, 6);
                }
                finally { search.Close(); }
            }
        }
    }
}
