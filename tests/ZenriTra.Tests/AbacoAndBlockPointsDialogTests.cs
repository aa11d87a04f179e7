using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // Dialog di ZenriTra il cui lavoro arriva a tabelle e attributi di blocco: l'abaco delle quantità disegna la sua
    // tabella, l'import dei punti da blocchi legge gli attributi del blocco scelto.
    [Collection("AcadHost")]
    public class AbacoAndBlockPointsDialogTests
    {
        // Sessione nuova con la palette caricata.
        private static AnpPaletteMainUc Session(string input)
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            CommandHost.Input = new StringReader(input);
            return Program.MainPalette;
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                var cList = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
                tr.Commit();
                return cList;
            }
        }

        [Fact]
        public void TakeOffAbaco_plots_the_table_of_the_quantities_by_layer()
        {
            AnpPaletteMainUc cPalette = Session("all\n10,20\n");
            AnpLayerMng.Create("PALI", out ObjectId _);
            AnpLayerMng.Create("RECINZIONE", out ObjectId _);
            Add(new DBPoint(new Point3d(1, 1, 0)) { Layer = "PALI" });
            Add(new DBPoint(new Point3d(2, 1, 0)) { Layer = "PALI" });
            var cFence = new Polyline { Layer = "RECINZIONE" };
            foreach (var p in new[] { new Point2d(0, 0), new Point2d(30, 0), new Point2d(30, 10) })
                cFence.AddVertexAt(cFence.NumberOfVertices, p, 0, 0, 0);
            Add(cFence);

            Drive<ZenriTra.Dialogs.TakeOff.AnTakeOffAbacoDlg>(() => Field<ToolStripMenuItem>(cPalette, "abacoToolStripMenuItem").PerformClick(), d =>
            {
                Field<Button>(d, "m_btnSelect").PerformClick();
                Field<Button>(d, "m_btnPlot").PerformClick();
            }, "m_btnCancel");

            // titolo, intestazione e una riga per layer; quattro colonne: layer, numero, lunghezza, area
            Table cT = Assert.Single(ModelSpace<Table>());
            Assert.Equal("ANP_ABAC_TABLE", cT.Layer);
            Assert.Equal((4, 4), (cT.NumRows, cT.NumColumns));
            string[] aRows = Enumerable.Range(0, cT.NumRows)
                .Select(r => string.Join("|", Enumerable.Range(0, cT.NumColumns).Select(c => cT.Cells[r, c].TextString))).ToArray();
            Assert.Equal(new[] { "Estimate tabella|||", "Layer|N|L|A", "PALI|2||", "RECINZIONE||" + 40.0.ToString("N2") + "|" }, aRows);
            // righe alte 15 e colonne larghe 24 dal punto indicato in giù: la prima riga dei dati parte 30 sotto
            Assert.Equal((15.0, 24.0), (cT.RowHeight(3), cT.ColumnWidth(3)));
            Assert.Equal(new Point3d(10, -10, 0), cT.Cells[2, 0].AttachmentPoint);
        }

        [Fact]
        public void AbacosTool_opens_the_abacus_of_the_table_double_clicked_in_its_tree()
        {
            Session("");
            // due abachi nel disegno, segnati come li segna "+": titolo, intestazione e, nel secondo, una riga descritta
            foreach (string csName in new[] { "Abaco A", "Abaco B" })
            {
                var cTable = new Table();
                cTable.InsertColumns(0, 10, 6);
                cTable.InsertRows(0, 5, csName == "Abaco B" ? 3 : 2);
                cTable.SetTextString(0, 0, csName);
                if (csName == "Abaco B") cTable.SetTextString(2, 5, "Muro nord");
                Program.AnpDocument.Database.SetXData(Add(cTable), AnpCommon.AppXDataName, "ANP_ABAC_NAME", csName);
            }

            var cTool = new ZenriTra.Dialogs.Abacos.CAnAbacosToolDlg();
            cTool.Show();
            try
            {
                TreeView cTree = Field<TreeView>(cTool, "AbacTreeCtl");
                Assert.Equal(new[] { "Abaco A", "Abaco B" }, cTree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
                cTree.SelectedNode = cTree.Nodes[1];
                string[] aDescr = null;
                Drive<ZenriTra.Dialogs.Abacos.CAnAbacosDlg>(() => typeof(Control).GetMethod("OnDoubleClick", Any).Invoke(cTree, new object[] { EventArgs.Empty }),
                    d => aDescr = Field<DataGridView>(d, "DataGridCtrl").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Descr"].Value).ToArray(), "BtnOK");

                // la dialog mostra le righe della tabella scelta, non della prima
                Assert.Equal(new[] { "Muro nord" }, aDescr);
            }
            finally { cTool.Close(); }
        }

        [Fact]
        public void Facade_drawn_as_an_old_style_polyline_deducts_the_window_inside_it()
        {
            Session("");
            // la facciata 10 x 6, polilinea 2D chiusa di vecchio tipo, con una finestra 2 x 1 dentro
            var cFacade = new Polyline2d(Poly2dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0),
                new Point3d(10, 6, 0), new Point3d(0, 6, 0) }), 0, true, 0, 0, null);
            Add(cFacade);
            var cWindow = new Polyline { Closed = true };
            foreach (var p in new[] { new Point2d(2, 2), new Point2d(4, 2), new Point2d(4, 3), new Point2d(2, 3) })
                cWindow.AddVertexAt(cWindow.NumberOfVertices, p, 0, 0, 0);
            Add(cWindow);
            var cCell = new ZenriTra.Class.AnAbacosTechCell { Descr = "Facciata sud",
                Technique = new AnTakeOffData.TechniqueFacadeFE { Mov = new AnTakeOffData.MovItem(1) } };

            cCell.ProcessTechnique(cFacade);

            // la facciata e, a detrarre, la finestra con le sue misure
            List<AnTakeOffData.MisItem> cMis = cCell.Technique.Mov.Measures;
            Assert.Equal(new[] { "Facciata sud", null, "A detrarre", "Apertura" }, cMis.Select(m => m.Descr));
            Assert.Equal((2.0.ToString("N2"), 1.0.ToString("N2")), (cMis[3].LA, cMis[3].AL));
        }

        [Fact]
        public void FramerLabel_inside_an_old_style_outline_clears_the_old_labels()
        {
            // il contorno scelto, polilinea 2D di vecchio tipo, e prefisso P
            Session("all\nP\n");
            Add(new Polyline2d(Poly2dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0),
                new Point3d(10, 6, 0), new Point3d(0, 6, 0) }), 0, true, 0, 0, null));
            Add(new DBText { Position = new Point3d(5, 3, 0), TextString = "P1" });
            Add(new DBText { Position = new Point3d(20, 3, 0), TextString = "P2" });

            using (var cDlg = new ZenriTra.Dialogs.Abacos.CAnFramerToolsDlg())
            {
                cDlg.Show();
                Field<Button>(cDlg, "BtnLabel").PerformClick();
                cDlg.Close();
            }

            // l'etichetta di una corsa precedente dentro il contorno è tolta, quella fuori resta
            Assert.Equal(new[] { "P2" }, ModelSpace<DBText>().Select(t => t.TextString));
        }

        [Fact]
        public void PointsFromBlocks_takes_the_attribute_tags_chosen_in_the_block_dialog_and_imports_the_points()
        {
            AnpPaletteMainUc cPalette = Session("");
            AnpLayerMng.Create("RILIEVO", out ObjectId _);
            // il blocco del rilievo con i suoi attributi, fatto da AnpBlockMng (AnpAttribute c'è anche in TalroVio: per riflessione)
            var cCreate = typeof(AnpBlockMng).GetMethod("CreateBlockReference");
            var aAttr = (System.Collections.IList)Activator.CreateInstance(cCreate.GetParameters()[3].ParameterType);
            Type tAttr = aAttr.GetType().GetGenericArguments()[0];
            foreach (var (csTag, csText, y) in new[] { ("NOME", "P1", 1.0), ("QUOTA", "105.5", 2.0), ("DESCR", "Spigolo", 3.0) })
                aAttr.Add(Activator.CreateInstance(tAttr, new Point3d(0, y, 0), csTag, csText, 0.5));
            var cBlock = (BlockReference)cCreate.Invoke(null, new object[] { "PUNTO_RIL", new Point3d(10, 20, 0), "RILIEVO", aAttr, null });
            Assert.NotNull(cBlock);
            AnpTransactionMng.StartTransaction();
            Assert.True(AnpModelMng.CreateModelTransaction("Rilievo", "RILIEVO"));
            AnpTransactionMng.StopTransaction();
            CommandHost.Input = new StringReader(cBlock.Handle.ToString() + "\n");
            string[] aTags = null, aFields = null;
            Messages.Clear();
            Exception cError = null;

            Nested.Add(typeof(AnpPointsAttrBlockDlg));
            try
            {
                Drive<AnpPointsImpBlocksDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuImportPointsFromBlocks").PerformClick(), d => d.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        Drive<AnpPointsAttrBlockDlg>(() => Call(d, "SelectAttributeFromBlock"), a =>
                        {
                            aTags = Field<ComboBox>(a, "m_cmbNome").Items.Cast<string>().ToArray();
                            Field<ComboBox>(a, "m_cmbNome").SelectedItem = "NOME";
                            Field<ComboBox>(a, "m_cmbQuota").SelectedItem = "QUOTA";
                            Field<ComboBox>(a, "m_cmbDescr").SelectedItem = "DESCR";
                        });
                        aFields = new[] { "m_txtAttrName", "m_txtAttrQuota", "m_txtAttrDescr" }.Select(f => Field<TextBox>(d, f).Text).ToArray();
                        Call(d, "m_btnOk_Click", null, null);
                    }
                    catch (Exception ex) { cError = ex; }
                    finally { if (!d.IsDisposed) d.Close(); }
                })), null);
            }
            finally { Nested.Clear(); }
            if (cError != null) throw new InvalidOperationException("Error in the dialog: " + cError, cError);

            // la dialog del blocco elenca gli attributi del blocco scelto (più la scelta vuota)
            Assert.Equal(new[] { "", "NOME", "QUOTA", "DESCR" }, aTags);
            Assert.Equal(new[] { "NOME", "QUOTA", "DESCR" }, aFields);
            // l'import legge gli attributi scelti: il punto prende nome e quota dal blocco
            Assert.Empty(Messages);
            DBPoint cPoint = Assert.Single(ModelSpace<DBPoint>());
            Assert.Equal(new Point3d(10, 20, 105.5), cPoint.Position);
            Assert.Equal(new[] { "105.5", "P1" }, ModelSpace<DBText>().Select(t => t.TextString).OrderBy(t => t).ToArray());
        }
    }
}
