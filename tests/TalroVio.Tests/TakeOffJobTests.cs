using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AnTakeOffData;
using ANTarTreeCtrl;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Newtonsoft.Json;
using Xunit;

namespace TalroVio.Tests
{
    /// <summary>The take-off palettes' jobs (ANPTAKEOFF) on a drawing of the test's own.</summary>
    [Collection("AcadHost")]
    public class TakeOffJobTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;

        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Any).GetValue(owner);

        /// <summary>The polyline drawn by Start.</summary>
        private ObjectId pl;

        /// <summary>
        /// The measures palette (tab "Misure") after ANPTAKEOFF on a new drawing holding the polyline (drawn once the
        /// plug-in is loaded, so the drawing's activation hooks its reactors).
        /// </summary>
        private PaletteSet.AnpPaletteEdpUc Start(params Point2d[] polyline)
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            CommandHost.Load(typeof(TalroVio.Program).Assembly);
            if (polyline.Length > 0)
            {
                var p = new Polyline();
                for (int i = 0; i < polyline.Length; i++) p.AddVertexAt(i, polyline[i], 0, 0, 0);
                pl = Session.Add(p, null);
            }
            Session.Type("ANPTAKEOFF");
            return (PaletteSet.AnpPaletteEdpUc)typeof(TalroVio.Program).GetField("EdpPalette", Any).GetValue(null);
        }

        /// <summary>A new entry of the price list in the current node, focused with its measure in the column given.</summary>
        private static MovItem AddEntry(PaletteSet.AnpPaletteEdpUc edp, string column)
        {
            edp.AddMov(new TarVoice { ID = 3, Voice = 1, Code = "D.01", Descr = "Cordolo", UM = "m", Price = 1 });
            edp.SelectLast();
            var measures = Field<DevExpress.XtraGrid.Views.Grid.GridView>(Field<ANCompMovModule>(edp, "anCompMovModule"), "MisGridView");
            measures.FocusedRowHandle = 0;
            measures.FocusedColumn = measures.Columns[column];
            return edp.PrjManager.CurWbs.MovItems.Last();
        }

        /// <summary>A click on a button of a palette's module, as the user makes it (the button's own Click).</summary>
        private static void Click(Control module, string button) =>
            typeof(Control).GetMethod("OnClick", Any).Invoke(Field<Button>(module, button), new object[] { EventArgs.Empty });

        private static Control Measures(PaletteSet.AnpPaletteEdpUc edp) => Field<ANCompMovModule>(edp, "anCompMovModule");

        private static void Stretch(ObjectId id, int vertex, Point2d to)
        {
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
            {
                ((Polyline)tr.GetObject(id, OpenMode.ForWrite)).SetPointAt(vertex, to);
                tr.Commit();
            }
        }

        [Fact]
        public void AReopenedTkoKeepsItsMeasuresFollowingTheirPolyline()
        {
            PaletteSet.AnpPaletteEdpUc edp = Start(new Point2d(0, 0), new Point2d(10, 0));

            // A project saved as .tko (as the WBS palette's Save writes it) with a length measured on the polyline.
            var saved = new WbsManager();
            saved.CreateNewWbsPrj();
            MisItem mis = saved.AttachMis(new TarVoice { ID = 4, Voice = 1, Code = "E.01", Descr = "Cavo", UM = "m", Price = 1 });
            mis.SetValue(2, "10.00");
            mis.SetObject(2, null, EntModeCalc.Length, pl.Handle.ToString());
            mis.Calc();
            string dir = Path.Combine(Path.GetTempPath(), "talrovio_" + Guid.NewGuid().ToString("N"));
            string tko = Path.Combine(Directory.CreateDirectory(dir).FullName, "cantiere.tko");
            File.WriteAllText(tko, JsonConvert.SerializeObject(saved, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Serialize, PreserveReferencesHandling = PreserveReferencesHandling.Objects }));

            // WBS palette, menu "Apri", file type TakeOff (*.tko).
            var wbs = (ANWbsModule)TalroVio.Program.WbsPalette.Controls.Find("WbsModule", true).Single();
            Session.WithDialogs(() => Field<ToolStripMenuItem>(wbs, "apriToolStripMenuItem").PerformClick(), f =>
            {
                var fd = (FileDialog)f.GetType().GetField("owner", Any).GetValue(f);
                ((ComboBox)typeof(FileDialog).GetField("fileTypeComboBox", Any).GetValue(fd)).SelectedIndex = 1;
                Session.AnswerFile(tko)(f);
            });
            Directory.Delete(dir, true);

            MisItem loaded = edp.PrjManager.WbsItems.SelectMany(w => w.MovItems).Single().Measures.Single();
            Assert.NotSame(mis, loaded);
            // The node picked in the WBS tree shows its entries in the measures palette.
            var tree = (DevExpress.XtraTreeList.TreeList)wbs.Controls.Find("LavTree", true).Single();
            tree.FocusedNode = tree.Nodes.Single();
            Stretch(pl, 1, new Point2d(15, 0));
            Assert.Equal(15, loaded.Qta, 6);
        }

        [Fact]
        public void TheBlockButtonLinksTheMeasureToTheInsertedBlockAndCountsItsReferences()
        {
            PaletteSet.AnpPaletteEdpUc edp = Start();
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = "Pozzetto" };
                bt.Add(def);
                tr.AddNewlyCreatedDBObject(def, true);
                def.AppendEntity(new Circle(Point3d.Origin, Vector3d.ZAxis, 0.5));
                tr.Commit();
            }
            MovItem mov = AddEntry(edp, "PU");

            // Block: the symbols palette takes the measure; the symbol chosen (its preview, which needs the DWG read,
            // shown as the palette would) is added twice.
            Click(Measures(edp), "BtnBlock");
            var dwgs = (PaletteSet.AnpPaletteDwgsUc)typeof(TalroVio.Program).GetField("DwgsPalette", Any).GetValue(null);
            var symbols = Field<ANSymbolModule>(dwgs, "anSymbolModule");
            symbols.ShowPreview(new Bitmap(16, 16), Path.Combine(Path.GetTempPath(), "Pozzetto.dwg"));
            foreach (string at in new[] { "5,5", "8,8" })
            {
                CommandHost.Input = new StringReader(at + "\n");
                Click(symbols, "BtnAdd");
            }

            Assert.Equal("2", mov.Measures[0].PU);
            Assert.Equal(2, mov.Qta, 6);
        }

        [Fact]
        public void AnUndoneEraseOfABlockReferenceGivesBackItsCount()
        {
            PaletteSet.AnpPaletteEdpUc edp = Start();
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = "Pozzetto" };
                bt.Add(def);
                tr.AddNewlyCreatedDBObject(def, true);
                def.AppendEntity(new Circle(Point3d.Origin, Vector3d.ZAxis, 0.5));
                tr.Commit();
            }
            MovItem mov = AddEntry(edp, "PU");
            Click(Measures(edp), "BtnBlock");
            var dwgs = (PaletteSet.AnpPaletteDwgsUc)typeof(TalroVio.Program).GetField("DwgsPalette", Any).GetValue(null);
            var symbols = Field<ANSymbolModule>(dwgs, "anSymbolModule");
            symbols.ShowPreview(new Bitmap(16, 16), Path.Combine(Path.GetTempPath(), "Pozzetto.dwg"));
            foreach (string at in new[] { "5,5", "8,8" })
            {
                CommandHost.Input = new StringReader(at + "\n");
                Click(symbols, "BtnAdd");
            }

            // ERASE of one reference, then UNDO, which un-erases it.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                ObjectId reference = ms.Cast<ObjectId>().First(id => tr.GetObject(id, OpenMode.ForRead) is BlockReference);
                tr.GetObject(reference, OpenMode.ForWrite).Erase();
                Assert.Equal(1, mov.Qta, 6);
                tr.GetObject(reference, OpenMode.ForWrite, true).Erase(false);
                tr.Commit();
            }

            Assert.Equal("2", mov.Measures[0].PU);
            Assert.Equal(2, mov.Qta, 6);
        }

        [Fact]
        public void TheLengthButtonMeasuresThePickedEntity()
        {
            PaletteSet.AnpPaletteEdpUc edp = Start(new Point2d(0, 0), new Point2d(3, 0), new Point2d(3, 4));
            MovItem mov = AddEntry(edp, "LU");

            CommandHost.Input = new StringReader(pl.Handle.ToString() + "\n");
            Click(Measures(edp), "BtnLen");

            Assert.Equal("7.00", mov.Measures[0].LU);
            Assert.Equal(7, mov.Qta, 6);
        }

        [Fact]
        public void ALengthTakenWithTheButtonFollowsItsPolylineOnceTheProjectIsReadBackFromTheDrawing()
        {
            PaletteSet.AnpPaletteEdpUc edp = Start(new Point2d(0, 0), new Point2d(10, 0));
            AddEntry(edp, "LU");
            CommandHost.Input = new StringReader(pl.Handle.ToString() + "\n");
            Click(Measures(edp), "BtnLen");

            // The project is stored in the drawing; going to another drawing and back reads it again from there. The
            // other drawing is named apart: the stand-in numbers new drawings from 1 again after a session's reset, while
            // the plug-in's DocumentDestroyed handler opens the first one during that reset.
            Assert.True(AnpDatabase.WbsStoreNOD(edp.PrjManager));
            var docs = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            var drawing = docs.MdiActiveDocument;
            var other = docs.Add(null);
            typeof(Autodesk.AutoCAD.ApplicationServices.Document).GetProperty("Name").SetValue(other, "Altro.dwg");
            docs.MdiActiveDocument = other;
            docs.MdiActiveDocument = drawing;

            MisItem loaded = edp.PrjManager.WbsItems.SelectMany(w => w.MovItems).Single().Measures.Single();
            Stretch(pl, 1, new Point2d(15, 0));
            Assert.Equal(15, loaded.Qta, 6);
        }

        [Fact]
        public void ACellLinkedToAnEntityShowsTheEntityHighlightedWithItsReport()
        {
            PaletteSet.AnpPaletteEdpUc edp = Start(new Point2d(0, 0), new Point2d(3, 0), new Point2d(3, 4));
            AddEntry(edp, "LU");
            CommandHost.Input = new StringReader(pl.Handle.ToString() + "\n");
            Click(Measures(edp), "BtnLen");
            var measures = Field<DevExpress.XtraGrid.Views.Grid.GridView>(Measures(edp), "MisGridView");
            var tm = Autodesk.AutoCAD.GraphicsInterface.TransientManager.CurrentTransientManager;
            Func<Polyline[]> shown = () => ((System.Collections.Generic.List<(Autodesk.AutoCAD.GraphicsInterface.Drawable, Autodesk.AutoCAD.GraphicsInterface.TransientDrawingMode, int)>)tm.GetType().GetField("transients", Any).GetValue(tm)).Select(t => t.Item1).OfType<Polyline>().Where(p => p.Length == 7).ToArray();
            Polyline[] whileOpen = null;

            // The click on the measured cell opens the entity's report instead of an editor.
            bool editing = true;
            var seen = Session.WithDialogs(() => editing = measures.ShowEditor(), f => { whileOpen = shown(); f.Close(); });

            Assert.False(editing);
            Assert.Equal("AtkReportEntDlg", seen.Single().Split(':')[0]);
            Assert.Equal(1, whileOpen.Single().ColorIndex);
            Assert.Empty(shown());
        }

        [Fact]
        public void TheReportButtonOpensTheReportOfTheEntryWithTheAreaPicked()
        {
            PaletteSet.AnpPaletteEdpUc edp = Start();
            AddEntry(edp, "LU");
            Size picture = Size.Empty;

            CommandHost.Input = new StringReader("0,0\n100,50\n");
            var seen = Session.WithDialogs(() => Click(Measures(edp), "BtnReport"), f =>
            {
                picture = ((PictureBox)f.Controls.Find("MainPictureBox", true).Single()).Image.Size;
                f.Close();
            });

            Assert.Equal("AtkReportEntDlg", seen.Single().Split(':')[0]);
            Assert.Equal(new Size(100, 50), picture);
        }
    }
}
