using System.IO;
using System.Linq;
using AnTakeOffData;
using ANTarTreeCtrl;
using Xunit;

namespace ANTarTreeCtrl.Tests
{
    public class TakeOffTests
    {
        private static WbsManager ProjectWithOneEntry(out MovItem mov)
        {
            var prj = new WbsManager();
            prj.CreateNewWbsPrj();
            var module = new ANCompMovModule { PrjManager = prj };
            module.AddMov(prj, new TarVoice { ID = 5, Voice = 1, Code = "A.01", Descr = "Scavo", UM = "m3", Price = 10 });
            mov = prj.CurWbs.MovItems.Single();
            return prj;
        }

        [Fact]
        public void AddMovPutsTheItemInTheCurrentNodeAndMeasuresMakeTheTotal()
        {
            WbsManager prj = ProjectWithOneEntry(out MovItem mov);
            MisItem mis = mov.Measures.Single();
            mis.SetValue(1, "2");
            mis.SetValue(2, "3");
            Assert.Equal("2 x 3", mis.Calc());
            Assert.Equal(60, prj.Calc());
            Assert.Same(prj.EDP.Single(), mov.EdpVoice);
        }

        [Fact]
        public void QxmlExportReadsBackAndTkoJsonKeepsTheReferences()
        {
            WbsManager prj = ProjectWithOneEntry(out MovItem mov);
            mov.Measures[0].SetValue(1, "4");
            mov.Measures[0].Calc();
            string file = Path.Combine(Path.GetTempPath(), "h19_" + System.Guid.NewGuid() + ".qxml");
            Assert.True(Export.Save(prj, file, false), Export.LastError);
            var back = new WbsManager();
            Assert.True(new Import().ImportXml(back, file, false));
            File.Delete(file);
            Assert.Equal(40, back.Calc());

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(prj, new Newtonsoft.Json.JsonSerializerSettings { PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects });
            WbsManager loaded = WbsManager.LoadFromStream(json);
            Assert.Same(loaded.WbsItems[0], loaded.WbsItems[0].MovItems[0].Wbs);
            Assert.Equal(40, loaded.Calc());
        }

        [Fact]
        public void WbsModuleShowsTheTreeOfTheProject()
        {
            WbsManager prj = ProjectWithOneEntry(out _);
            prj.AddWbs(prj.CurWbs, "Fondazioni");
            var module = new ANWbsModule { PrjManager = prj };
            module.UpdateView();
            var tree = (DevExpress.XtraTreeList.TreeList)module.Controls.Find("LavTree", true).Single();
            Assert.Single(tree.Nodes);
            Assert.Equal("Fondazioni", ((WbsItem)tree.GetDataRecordByNode(tree.Nodes[0].Nodes[0])).Name);
        }

        [Fact]
        public void ReactorUpdateRaisesTheMeasureOfTheChangedObject()
        {
            WbsManager prj = ProjectWithOneEntry(out MovItem mov);
            var obj = new object();
            MisItem mis = mov.Measures[0];
            mis.SetObject(2, obj, EntModeCalc.Length, "1A");
            prj.AddReactor(new TakeOffReactorElem { EntDBObject = obj, EntMisItem = mis, ModeCalc = EntModeCalc.NoData });
            AcadEventArgs got = null;
            prj.UpdateFromReactor += (s, e) => got = e;
            Assert.True(prj.ReactorUpdate(obj));
            Assert.Equal(EntModeCalc.Length, got.ModeCalc);
            Assert.False(prj.ReactorUpdate(new object()));
        }
    
        [Fact]
        public void SymbolTreeKeepsEachDrawingUnderItsOwnFolderWhenTwoFoldersShareAName()
        {
            string root = Path.Combine(Path.GetTempPath(), "h93_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Idraulica", "Pozzetti"));
            Directory.CreateDirectory(Path.Combine(root, "Elettrica", "Pozzetti"));
            File.WriteAllText(Path.Combine(root, "Idraulica", "Pozzetti", "Caditoia.dwg"), "");
            File.WriteAllText(Path.Combine(root, "Elettrica", "Pozzetti", "Chiusino.dwg"), "");
            try
            {
                var module = new ANSymbolModule { SearchPattern = "dwg" };
                // The folder as the user picks it (InitControls and the folder button both build the tree so).
                typeof(ANSymbolModule).GetMethod("BuildDir", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(module, new object[] { root });
                var tree = (DevExpress.XtraTreeList.TreeList)module.Controls.Find("SymbolTree", true).Single();

                foreach (string[] at in new[] { new[] { "Caditoia", "Idraulica" }, new[] { "Chiusino", "Elettrica" } })
                {
                    DevExpress.XtraTreeList.Nodes.TreeListNode node = tree.FindNodeByFieldValue("FileName", at[0]);
                    Assert.Equal("Pozzetti", tree.GetNodeText(node.ParentNode));
                    Assert.Equal(at[1], tree.GetNodeText(node.ParentNode.ParentNode));
                }
            }
            finally { Directory.Delete(root, true); }
        }

        [Fact]
        public void ReportDialogShowsTheMeasuresOfTheEntry()
        {
            ProjectWithOneEntry(out MovItem mov);
            mov.Measures[0].Descr = "Tratto A";
            using (var dlg = new AtkReportEntDlg(new System.Drawing.Bitmap(8, 8), mov))
            {
                var view = (DevExpress.XtraGrid.Views.Grid.GridView)((DevExpress.XtraGrid.GridControl)dlg.Controls.Find("MisGridControl", true).Single()).MainView;
                Assert.Equal(1, view.RowCount);
                Assert.False(view.Columns["ID"].Visible);
                Assert.False(view.Columns["PD"].Visible);
                Assert.Equal("Tratto A", view.GetRowCellDisplayText(0, view.Columns["Descr"]));
            }
        }
    }
}
