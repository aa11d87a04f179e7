using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AnTakeOffData;
using ANTarTreeCtrl;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace TalroVio.Tests
{
    /// <summary>The plug-in's commands typed into the host stand-in, one session each.</summary>
    [Collection("AcadHost")]
    public class CommandTests
    {
        private static string Run(string script, System.Action<Database> draw = null)
        {
            var output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = output;
            CommandHost.Reset();
            if (draw != null) draw(CommandHost.ActiveDocument.Database);
            CommandHost.Load(typeof(TalroVio.Program).Assembly);
            CommandHost.Input = new StringReader(script);
            CommandHost.RunScript();
            return output.ToString();
        }

        private static T Field<T>(object owner, string name)
        {
            var flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            Type t = owner as Type ?? owner.GetType();
            return (T)t.GetField(name, flags).GetValue(owner is Type ? null : owner);
        }

        [Fact]
        public void AnpTakeoffShowsThePaletteWithANewProject()
        {
            string log = Run("ANPTAKEOFF\n");
            Assert.DoesNotContain("Error in ANPTAKEOFF", log);
            var tree = (DevExpress.XtraTreeList.TreeList)TalroVio.Program.WbsPalette.Controls.Find("LavTree", true).Single();
            Assert.Equal("Wbs", ((WbsItem)tree.GetDataRecordByNode(tree.Nodes.Single())).Name);
        }

        [Fact]
        public void AreaTakenFromAPickedPolylineFollowsItsChanges()
        {
            ObjectId id = ObjectId.Null;
            Run("ANPTAKEOFF\n", db =>
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    var pl = new Polyline();
                    pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
                    pl.AddVertexAt(1, new Point2d(10, 0), 0, 0, 0);
                    pl.AddVertexAt(2, new Point2d(10, 5), 0, 0, 0);
                    pl.AddVertexAt(3, new Point2d(0, 5), 0, 0, 0);
                    pl.Closed = true;
                    id = ms.AppendEntity(pl);
                    tr.AddNewlyCreatedDBObject(pl, true);
                    tr.Commit();
                }
            });
            var edp = Field<TalroVio.PaletteSet.AnpPaletteEdpUc>(typeof(TalroVio.Program), "EdpPalette");
            var module = Field<ANCompMovModule>(edp, "anCompMovModule");
            // As the main palette's AddVoice does: the item goes to the current node and is focused.
            edp.AddMov(new TarVoice { ID = 7, Voice = 1, Code = "B.02", Descr = "Massetto", UM = "m2", Price = 3 });
            edp.SelectLast();
            var measures = Field<DevExpress.XtraGrid.Views.Grid.GridView>(module, "MisGridView");
            measures.FocusedRowHandle = 0;
            measures.FocusedColumn = measures.Columns["LU"];

            // The Area button asks for the entity, as a user picks it.
            CommandHost.Input = new StringReader(id.Handle.ToString() + "\n");
            typeof(ANCompMovModule).GetMethod("BtnArea_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, new object[] { null, EventArgs.Empty });
            MovItem mov = edp.PrjManager.CurWbs.MovItems.Single();
            Assert.Equal(50, mov.Qta, 6);
            Assert.Equal(150, edp.PrjManager.Calc(), 6);

            // Stretching the polyline updates the linked measure through its reactor.
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
            {
                var pl = (Polyline)tr.GetObject(id, OpenMode.ForWrite);
                pl.SetPointAt(2, new Point2d(10, 8));
                pl.SetPointAt(3, new Point2d(0, 8));
                tr.Commit();
                Assert.True(edp.ObjectModified(pl));
            }
            Assert.Equal(80, mov.Qta, 6);
        }

        [Fact]
        public void DdcaaListsTheDimensionalConstraints()
        {
            string log = Run("DDCAA\n", db =>
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var net = (AssocNetwork)tr.GetObject(AssocNetwork.GetInstanceFromDatabase(db, true, ""), OpenMode.ForWrite);
                    var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                    ObjectId id = nod.SetAt("d1", new AssocVariable { Name = "d1", Expression = "2*d0" });
                    net.AddAction(id, true);
                    tr.Commit();
                }
            });
            Assert.Contains("d1 = 2*d0", log);
            Assert.Contains("Dimensional constraints: 1", log);
        }

        /// <summary>A line of a new drawing carrying the extended data groups given (each application registered).</summary>
        private static ObjectId LineWithXData(params TypedValue[] xdata)
        {
            ObjectId id = ObjectId.Null;
            Run("", db =>
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var apps = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite);
                    foreach (TypedValue app in xdata.Where(v => v.TypeCode == 1001))
                    {
                        var rec = new RegAppTableRecord { Name = (string)app.Value };
                        apps.Add(rec);
                        tr.AddNewlyCreatedDBObject(rec, true);
                    }
                    var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    var line = new Line(Point3d.Origin, new Point3d(10, 0, 0)) { XData = new ResultBuffer(xdata) };
                    id = ms.AppendEntity(line);
                    tr.AddNewlyCreatedDBObject(line, true);
                    tr.Commit();
                }
            });
            return id;
        }

        [Fact]
        public void AValueSetBesideAnotherApplicationsDataIsReadBack()
        {
            ObjectId id = LineWithXData(new TypedValue(1001, "ALTRA"), new TypedValue(1000, "strato"));
            var data = new AnpDatabase();

            Assert.True(data.SetXData(id, "ANP", "TIPO", "muro"));

            Assert.True(data.GetXData(id, "ANP", "TIPO", out string value));
            Assert.Equal("muro", value);
        }

        [Fact]
        public void AValueReplacedBeforeAnotherApplicationsDataStaysThisApplications()
        {
            ObjectId id = LineWithXData(new TypedValue(1001, "ANP"), new TypedValue(1000, "TIPO|muro"),
                new TypedValue(1001, "ALTRA"), new TypedValue(1000, "strato"));
            var data = new AnpDatabase();

            Assert.True(data.SetXData(id, "ANP", "TIPO", "pilastro"));

            Assert.True(data.GetXData(id, "ANP", "TIPO", out string value));
            Assert.Equal("pilastro", value);
        }

        [Fact]
        public void ProjectSavedInTheDrawingLoadsBackWhole()
        {
            Run("ANPTAKEOFF\n");
            var edp = Field<TalroVio.PaletteSet.AnpPaletteEdpUc>(typeof(TalroVio.Program), "EdpPalette");
            edp.AddMov(new TarVoice { ID = 9, Voice = 1, Code = "C.01", Descr = "Intonaco", UM = "m2", Price = 2 });
            MisItem mis = edp.PrjManager.CurWbs.MovItems.Single().Measures.Single();
            mis.SetValue(1, "3");
            mis.SetValue(2, "4.5");
            mis.Calc();

            Assert.True(AnpDatabase.WbsStoreNOD(edp.PrjManager));
            WbsManager loaded = AnpDatabase.WbsLoadNOD();
            Assert.Equal(27, loaded.Calc(), 6);
            MovItem mov = loaded.WbsItems[0].MovItems.Single();
            Assert.Same(loaded.WbsItems[0], mov.Wbs);
            Assert.Same(mov, mov.Measures[0].MovItem);
        }
    }
}
