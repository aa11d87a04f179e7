using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // Dialog, finestre strumenti e schede della palette di ZenriTra aperte dal loro lavoro (voce o nodo della palette,
    // comando): un timer trova la finestra aperta, ne imposta i controlli e preme OK; il test guarda il risultato.
    [Collection("AcadHost")]
    public class PaletteTabDialogTests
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

        private static void Click(Control cOwner, string csName)
        {
            object o = Field<object>(cOwner, csName);
            if (o is ToolStripMenuItem cItem) cItem.PerformClick();
            // OnClick anche per i pulsanti di una scheda non in vista (PerformClick li ignora)
            else typeof(Button).GetMethod("OnClick", Any).Invoke(o, new object[] { EventArgs.Empty });
        }

        // Testo delle risorse del plug-in (classe interna).
        private static string Res(string csKey) =>
            (string)typeof(Program).Assembly.GetType("ZenriTra.Properties.AnpCustomResource").GetProperty(csKey, Any).GetValue(null);

        // Doppio clic su un nodo del tree della palette.
        private static void DoubleClickNode(AnpPaletteMainUc cPalette, string csNode)
        {
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = cTree.Nodes.Find(csNode, true).Single();
            typeof(Control).GetMethod("OnDoubleClick", Any).Invoke(cTree, new object[] { EventArgs.Empty });
        }

        // La finestra dei file di Mono (Apri / Salva) che il lavoro apre: un timer a parte scrive il nome del file e
        // conferma; il Drive la lascia stare. Dispose ferma il timer.
        internal sealed class FileChooser : IDisposable
        {
            private static readonly Type s_tForm = typeof(CommonDialog).GetNestedType("DialogForm", Any);
            private readonly Timer m_cTimer = new Timer { Interval = 100 };
            public int Shown;

            public FileChooser(string csFile)
            {
                Nested.Add(s_tForm);
                Scientific.Tests.MonoFileDialog.StartInEmptyFolder();
                m_cTimer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && s_tForm.IsInstanceOfType(f)).ToArray())
                    {
                        Shown++;
                        Scientific.Tests.MonoFileDialog.Answer(f, csFile);
                    }
                };
                m_cTimer.Start();
            }

            public void Dispose()
            {
                m_cTimer.Dispose();
                Nested.Remove(s_tForm);
            }
        }

        // Terreno di quattro facce 3D (z = x / 2) su un layer e il modello che lo raccoglie.
        private static void Terrain(string csLayer, string csModel)
        {
            AnpLayerMng.Create(csLayer, out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, x / 2);
            foreach (Face f in new[] {
                new Face(P(0, 0), P(5, 0), P(5, 10), true, true, true, true), new Face(P(0, 0), P(5, 10), P(0, 10), true, true, true, true),
                new Face(P(5, 0), P(10, 0), P(10, 10), true, true, true, true), new Face(P(5, 0), P(10, 10), P(5, 10), true, true, true, true) })
            {
                f.Layer = csLayer;
                Add(f);
            }
            Assert.True(AnpModelMng.CreateModel(csModel, csLayer));
        }

        private static ObjectId Square(double d0, double d1, string csLayer = "0")
        {
            var cPoly = new Polyline { Closed = true, Layer = csLayer };
            foreach (var p in new[] { new Point2d(d0, d0), new Point2d(d1, d0), new Point2d(d1, d1), new Point2d(d0, d1) })
                cPoly.AddVertexAt(cPoly.NumberOfVertices, p, 0, 0, 0);
            return Add(cPoly);
        }

        // Nessuna dialog da guidare: le finestre che il lavoro apre (messaggi) si chiudono; ne restituisce i testi.
        private sealed class NoDialog : Form { }

        private static List<string> Only(Action fnJob)
        {
            int n = Messages.Count;
            Drive<NoDialog>(fnJob, d => { }, null, false);
            return Messages.Skip(n).ToList();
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
        public void CreateSection_proposes_the_first_free_name_and_stores_the_standard_section()
        {
            AnpPaletteMainUc cPalette = Session("all\n5,0\n");
            AnpLayerMng.Create("SEZ_TIPO", out ObjectId _);
            Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)) { Layer = "SEZ_TIPO" });
            Add(new Line(new Point3d(10, 0, 0), new Point3d(12, -1, 0)) { Layer = "SEZ_TIPO" });
            string csProposed = null;

            Drive<AnpAssemblyCreateDlg>(() => Click(cPalette, "m_mnuCreateSection"), d =>
            {
                csProposed = Field<TextBox>(d, "m_txtName").Text;
                Click(d, "m_btnSelEntities");
                Click(d, "m_btnSelPoint");
            });

            Assert.Equal("Sezione Tipo 1", csProposed);
            Program.AnpDocument.Database.LoadAssembliesFromDb(out List<AnpAssembly> cAssemblies);
            AnpAssembly cAssembly = Assert.Single(cAssemblies);
            Assert.Equal("Sezione Tipo 1", cAssembly.Name);
            Assert.Equal("SEZ_TIPO", cAssembly.LayerName);
        }

        [Fact]
        public void VolumeHorizontal_computes_the_volume_of_the_model_against_the_level_inside_the_border()
        {
            AnpPaletteMainUc cPalette = Session("");
            Terrain("TERRENO", "Rilievo");
            ObjectId cBorder = Square(0, 10);
            CommandHost.Input = new StringReader(cBorder.Handle + "\n");
            Messages.Clear();
            string[] aRows = null;
            Nested.Add(typeof(ZenriTra.Dialogs.Spianamenti.AnpSpVolumiHorizDlgShowDlg));
            try
            {
                Drive<AnpSpVolumiHorizDlg>(() => Click(cPalette, "m_mnuVolumeHorizontal"), d =>
                {
                    Assert.Equal("Rilievo", ((AnpModel)Field<ComboBox>(d, "m_cmbModelli").SelectedItem).Name);
                    Field<NumericUpDown>(d, "m_numQuota").Value = 1;
                    Click(d, "m_btnSelPoly");
                    // OK fuori dal tick: apre la finestra dei risultati, guidata da un Drive annidato
                    d.BeginInvoke((Action)(() => Drive<ZenriTra.Dialogs.Spianamenti.AnpSpVolumiHorizDlgShowDlg>(() => Click(d, "m_btnOk"),
                        r => aRows = new[] { Field<Label>(r, "m_lblRow1").Text, Field<Label>(r, "m_lblRow2").Text }, "m_btnOK")));
                }, null);
            }
            finally { Nested.Clear(); }

            // i volumi sono calcolati sul terreno dentro il bordo (10 x 10) e mostrati; i layer dei volumi preparati
            Assert.Empty(Messages);
            Assert.Equal("Area 2D: 100", aRows[1]);
            // terreno z = x / 2 sul piano a quota 1: scavo 160 (x da 2 a 10), riporto 10 (x da 0 a 2)
            var cRow = System.Text.RegularExpressions.Regex.Match(aRows[0], "^" + Res("msgVolumeScavo2") + " (\\S+) +" + Res("msgVolumeRiporto2") + " (\\S+)$");
            Assert.True(cRow.Success, aRows[0]);
            Assert.InRange(double.Parse(cRow.Groups[1].Value), -160.05, -159.95);
            Assert.InRange(double.Parse(cRow.Groups[2].Value), 9.95, 10.05);
            Assert.True(AnpLayerMng.Exist(AnpCommon.LayerVolumi + "_VOLUME1_STERRO"));
        }

        [Fact]
        public void SurfaceFromProfile_takes_the_design_line_given_to_the_profile_and_projects_it()
        {
            AnpPaletteMainUc cPalette = Session("");
            Terrain("TERRENO", "Rilievo");
            var cAxis = new Polyline();
            cAxis.AddVertexAt(0, new Point2d(1, 5), 0, 0, 0);
            cAxis.AddVertexAt(1, new Point2d(9, 5), 0, 0, 0);
            ObjectId cAxisId = Add(cAxis);
            ObjectId cBorder = Square(0, 10);
            // il profilo del terreno lungo l'asse, fatto dal suo comando
            CommandHost.Input = new StringReader(cAxisId.Handle + "\n100,100\n");
            Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Click(d, "m_cBtnSelPolyLine");
                if (!d.IsDisposed && d.Visible) d.Close();
            }, null);
            Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
            AnpProfile cProfile = Assert.Single(cProfiles);

            // la linea di progetto disegnata nel profilo (X 100..108 lungo l'asse, Y 100 alla quota 0.5): piana a quota 2.5,
            // data al profilo dalla voce "profilo di progetto" del suo nodo, scelta nella dialog
            var cDesign = new Polyline();
            cDesign.AddVertexAt(0, new Point2d(100, 102), 0, 0, 0);
            cDesign.AddVertexAt(1, new Point2d(108, 102), 0, 0, 0);
            ObjectId cDesignId = Add(cDesign);
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            Func<TreeNodeCollection, IEnumerable<TreeNode>> fnAll = null;
            fnAll = c => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(fnAll(n.Nodes)));
            cTree.SelectedNode = fnAll(cTree.Nodes).First(n => n.Tag is AnpProfile);
            CommandHost.Input = new StringReader(cDesignId.Handle + "\n");
            Drive<AnpProfileProjProprDlg>(() => Click(cPalette, "m_MnuInsProfileProj"), d =>
            {
                Click(d, "m_cBtnSelPolyLine");
                if (!d.IsDisposed && d.Visible) d.Close();
            }, null);

            // il profilo riletto dal disegno ha la sua linea di progetto e il suo disegno rifatto
            Program.AnpDocument.Database.LoadProfilesFromDb(out cProfiles);
            AnpProfile cRead = Assert.Single(cProfiles);
            Assert.Equal(cDesignId, cRead.PolylineProjId);
            Assert.False(cRead.PolylineProfileId.IsNull || cRead.PolylineProfileId.IsErased);

            CommandHost.Input = new StringReader(cBorder.Handle + "\n");
            string csModel = null;
            Exception cError = null;
            Messages.Clear();

            Drive<AnpSpDrawProfileSurfProjDlg>(() => Click(cPalette, "m_mnuCreaSpFromProfile"), d =>
            {
                Assert.Equal(cProfile.Name, Field<ComboBox>(d, "m_cmbProfile").Text);
                csModel = Field<TextBox>(d, "m_txtModel").Text;
                Click(d, "m_btnSelPoly");
                // OK fuori dal tick, così le finestre che il calcolo apre (messaggi) si chiudono
                d.BeginInvoke((Action)(() => { try { Click(d, "m_btnOk"); } catch (Exception ex) { cError = ex.InnerException; } finally { if (!d.IsDisposed && d.Visible) d.Close(); } }));
            }, null);

            // la linea di progetto passa il controllo del lavoro (nessun "Errore nessun polilinea progetto") e si proietta
            // sul tracciato: la sua spezzata di campionamento (AnpPolylineMng.SplitPoly2DArray) mette a 0 l'Elevation
            // dell'AcadPolyline COM e la rilegge come Polyline2d
            Assert.Equal("PROGETTO_" + cProfile.Name.ToUpper(), csModel);
            Assert.Empty(Messages);
            Assert.Null(cError);
            // la superficie di progetto: modello PROGETTO_<PROFILO> sui due layer del lavoro; le facce (sul layer interno, nessun
            // terreno fuori dal bordo per l'_EXT) coprono il bordo 10 x 10 e i vertici interni stanno alla quota di progetto 2.5
            string csLayer = "ANP_" + csModel;
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            AnpModel cModel = Assert.Single(cModels, m => m.Name == csModel);
            Assert.Equal(new[] { csLayer, csLayer + "_EXT" }, cModel.Layers.Select(l => l.Name));
            List<Face> cFaces = ModelSpace<Face>().Where(f => f.Layer.StartsWith(csLayer)).ToList();
            Assert.Equal(12, cFaces.Count);
            Assert.All(cFaces, f => Assert.Equal(csLayer, f.Layer));
            Assert.Equal(100, cFaces.Sum(f =>
            {
                Point3d a = f.GetVertexAt(0), b = f.GetVertexAt(1), c = f.GetVertexAt(2);
                return Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2;
            }), 6);
            Assert.All(cFaces.SelectMany(f => Enumerable.Range(0, 3).Select(k => f.GetVertexAt((short)k))).Where(p => p.X > 0.01 && p.X < 9.99 && p.Y > 0.01 && p.Y < 9.99),
                p => Assert.Equal(2.5, p.Z, 6));
        }

        [Fact]
        public void SimplifyPolyline_adds_the_3d_polyline_without_its_collinear_vertices()
        {
            AnpPaletteMainUc cPalette = Session("");
            var aPoints = new[] { new Point3d(0, 0, 0), new Point3d(1, 1, 1), new Point3d(2, 2, 2), new Point3d(4, 2, 2) };
            ObjectId cId = Add(new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(aPoints), false));
            CommandHost.Input = new StringReader(cId.Handle + "\n");
            Click(cPalette, "mnuSimplyPolyline");

            // (1,1,1) sta sulla retta dei suoi vicini: la polilinea nuova ha gli altri tre vertici, l'originale resta
            Polyline3d cNew = ModelSpace<Polyline3d>().Single(p => p.ObjectId != cId);
            using (Transaction tr = cNew.Database.TransactionManager.StartTransaction())
                Assert.Equal(new[] { aPoints[0], aPoints[2], aPoints[3] }, cNew.Cast<ObjectId>().Select(id => ((PolylineVertex3d)tr.GetObject(id, OpenMode.ForRead)).Position));
            Assert.Contains("polyline simplified correctly!", CommandHost.Output.ToString());
        }

        [Fact]
        public void ImportObj_draws_the_faces_of_the_obj_file_scaled_as_chosen_in_the_dialog()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csObj = Path.Combine(Path.GetTempPath(), "zenritra_obj_" + Guid.NewGuid().ToString("N") + ".obj");
            File.WriteAllLines(csObj, new[] { "v 0 0 0", "v 1 0 0", "v 1 0 1", "v 0 0 1", "f 1 2 3", "f 1 3 4" });
            try
            {
                using (var cChooser = new FileChooser(csObj))
                {
                    Drive<ZenriTra.Dialogs.Superfici.AnpSurfaceImportObjDlg>(() => Click(cPalette, "m_mnuImportObj"), d =>
                    {
                        Field<NumericUpDown>(d, "m_numScale").Value = 2;
                        Field<CheckBox>(d, "m_chkCenterToZero").Checked = false;
                    });
                    Assert.Equal(1, cChooser.Shown);
                }
                // le due facce del file, sul layer che porta il suo nome, con le coordinate raddoppiate
                List<Face> cFaces = ModelSpace<Face>();
                Assert.Equal(2, cFaces.Count);
                Assert.All(cFaces, f => Assert.StartsWith(Path.GetFileNameWithoutExtension(csObj), f.Layer));
                double[] aCoords = cFaces.SelectMany(f => Enumerable.Range(0, 3).Select(k => f.GetVertexAt((short)k)))
                    .SelectMany(p => new[] { p.X, p.Y, p.Z }).Select(c => Math.Round(Math.Abs(c), 9)).Distinct().OrderBy(c => c).ToArray();
                Assert.Equal(new double[] { 0, 2 }, aCoords);
            }
            finally { File.Delete(csObj); }
        }

        [Fact]
        public void InfraProTools_opens_from_its_node_and_its_report_lists_the_sampled_hot_spots_by_zone()
        {
            AnpPaletteMainUc cPalette = Session("");
            ObjectId cCircle = Add(new Circle(new Point3d(3, 3, 0), Vector3d.ZAxis, 0.5));
            Program.AnpDocument.Database.SetXData(cCircle, "INFRAPRO", "REFLECTANCE_ZONE", "A");
            Program.AnpDocument.Database.SetXData(cCircle, "INFRAPRO", "REFLECTANCE_HOTSPOT", 45.5.ToString());
            ObjectId cText = Add(new DBText { TextString = "ID[1] 38.00°", Position = new Point3d(8, 8, 0) });
            Program.AnpDocument.Database.SetXData(cText, "INFRAPRO", "CLASSIFY", "Hot spot");
            string[] aZones = null;
            string csNote = null;

            // la finestra strumenti (con il grafico dell'istogramma che Mono ha) si apre dal nodo del tree
            DoubleClickNode(cPalette, "Node_InfraPro_Tools");
            Dialogs.InfraPro.CAnpInfraProToolsDlg cTools = Program.g_cIPToolsDlg;
            try
            {
                Assert.True(cTools.Visible);
                Drive<Dialogs.InfraPro.CAnpInfraProReportHotspotDlg>(() => Click(cTools, "m_buttonClassifyRep"), d =>
                {
                    aZones = Field<TreeView>(d, "m_treeZone").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    csNote = Field<TextBox>(d, "m_txtNote").Text;
                    d.Close();
                }, null);
                Assert.True(cTools.Visible);
            }
            finally { cTools.Hide(); }

            Assert.Equal(new[] { "Zone A - 1 Hotspot sampled" }, aZones);
            Assert.Equal("Solar Panel Farm divide in 1 Zone. \n1 Hot Spot sampled.\nSampled n°1 others anomalies.", csNote);
        }

        [Fact]
        public void RenderTools_opens_from_its_node_and_its_xml_button_exports_the_chosen_model_surface()
        {
            AnpPaletteMainUc cPalette = Session("");
            Terrain("TERRENO", "Rilievo");
            string csXml = Path.Combine(Path.GetTempPath(), "zenritra_render_" + Guid.NewGuid().ToString("N") + ".xml");
            DoubleClickNode(cPalette, "Node_OneRender");
            Dialogs.CAnRenderToolsDlg cTools = Program.g_cIPRenderToolsDlg;
            try
            {
                Assert.True(cTools.Visible);
                using (var cChooser = new FileChooser(csXml))
                {
                    Drive<AnOneRenderExportDlg>(() => Click(cTools, "m_btnExportXml"), d =>
                        Assert.Equal("Rilievo", Field<ComboBox>(d, "m_cmbModel").Text));
                    Assert.Equal(1, cChooser.Shown);
                }
                // la superficie TIN del layer del modello: i sei vertici del terreno e le sue quattro facce
                var cXml = new System.Xml.XmlDocument();
                cXml.Load(csXml);
                Assert.Equal("TERRENO", ((System.Xml.XmlElement)cXml.SelectSingleNode("/LandXML/Surface")).GetAttribute("name"));
                Assert.Equal(6, cXml.SelectNodes("//Pnts/P").Count);
                Assert.Contains("10.00 10.00 5.00", cXml.SelectNodes("//Pnts/P").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
                Assert.Equal(4, cXml.SelectNodes("//Faces/F").Count);
            }
            finally
            {
                cTools.Hide();
                File.Delete(csXml);
            }
        }

        [Fact]
        public void CloudTab_imports_the_points_of_the_chosen_file_then_meets_the_missing_converter_and_inserts_a_cloud()
        {
            Session("");
            Assert.True(CommandHost.Execute("ANPCLOUD"));
            AnpPaletteCloudUc cCloud = Program.CloudPalette;
            string csName = "zenritra_nuvola_" + Guid.NewGuid().ToString("N");
            string csIn = Path.Combine(Path.GetTempPath(), csName + ".xyz");
            string csCut = Path.Combine(Path.GetTempPath(), csName + "_cut.xyz");
            File.WriteAllLines(csIn, new[] { "x y z", "0 0 1", "1,0,2", "nessun punto", "2 0 3 255" });
            AnpCloudPointsMng.LastError = "";
            try
            {
                // "Import": il file scelto, copiato con i soli punti e convertito in RCP da RCPCreator, che qui manca
                using (var cChooser = new FileChooser(csIn))
                {
                    Assert.Empty(Only(() => Click(cCloud, "m_btnImportClouds")));
                    Assert.Equal(1, cChooser.Shown);
                }
                Assert.Equal(new[] { "0 0 1", "1 0 2", "2 0 3 255" }, File.ReadAllLines(csCut));
                Assert.StartsWith("Converter not found: ", AnpCloudPointsMng.LastError);
                Assert.Empty(ModelSpace<PointCloudEx>());

                // "Insert": il file e il punto dati al prompt, la nuvola collegata lì
                CommandHost.Input = new StringReader(csIn + "\n4,5,6\n");
                Click(cCloud, "m_btnInsertCloud");
                PointCloudEx cPc = Assert.Single(ModelSpace<PointCloudEx>());
                Assert.Equal(csIn, cPc.ActiveFileName);
                Assert.Equal(new Point3d(4, 5, 6), cPc.Location);
            }
            finally
            {
                File.Delete(csIn);
                File.Delete(csCut);
            }
        }

        [Fact]
        public void CadastralSearch_opens_from_the_cadastre_menu_as_the_one_tool_window_program_keeps()
        {
            AnpPaletteMainUc cPalette = Session("");
            Click(cPalette, "m_mnuWmsCatasto");
            Dialogs.Gml.GmlSearchDlg cSearch = Program.g_cCadastralSearchDlg;
            try
            {
                Assert.True(cSearch.Visible);
                Assert.Equal(150, cSearch.Width);
                cSearch.Hide();
                Click(cPalette, "m_mnuWmsCatasto");
                Assert.Same(cSearch, Program.g_cCadastralSearchDlg);
                Assert.True(cSearch.Visible);
            }
            finally { cSearch.Hide(); }
        }

        [Fact]
        public void HelpTab_manual_link_meets_the_missing_browser_on_its_own_error_path()
        {
            Session("");
            Assert.True(CommandHost.Execute("ANPINFO"));
            var cHelp = (AnpPaletteHelpUc)typeof(Program).GetField("m_cHelpPalette", Any).GetValue(null);
            LinkLabel cLink = Field<LinkLabel>(cHelp, "m_linkManual");

            List<string> cShown = Only(() => typeof(LinkLabel).GetMethod("OnLinkClicked", Any).Invoke(cLink, new object[] { new LinkLabelLinkClickedEventArgs(null) }));

            Assert.Contains(cShown, m => m.StartsWith("Problems opening link: http://www.manuals.example/"));
        }
    }
}
