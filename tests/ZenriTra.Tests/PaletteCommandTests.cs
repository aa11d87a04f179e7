using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Autodesk.AutoCAD.Windows;
using Xunit;

// Il plug-in che ANPLUGIN carica nelle prove: questo stesso assembly, con la sua applicazione di estensione.
[assembly: Autodesk.AutoCAD.Runtime.ExtensionApplication(typeof(ZenriTra.Tests.PluginProbe))]

namespace ZenriTra.Tests
{
    /// <summary>Applicazione di estensione del plug-in caricato da ANPLUGIN: conta le sue inizializzazioni.</summary>
    public class PluginProbe : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        public static int Initialized;
        public void Initialize() { Initialized++; }
        public void Terminate() { }
    }

    // Comandi della palette e dei suoi strumenti digitati nell'host sostitutivo: schede, guida, icona hover, plug-in,
    // logout, Google, render, vettorizzatore, Matterport e i clic sui nodi dell'albero.
    [Collection("AcadHost")]
    public class PaletteCommandTests
    {
        private static readonly BindingFlags Private = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;

        private static StringWriter Start(Action<Database> fnDraw = null)
        {
            var output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = output;
            CommandHost.Reset();
            fnDraw?.Invoke(CommandHost.ActiveDocument.Database);
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            // Il primo ANPPALETTE dopo il caricamento attende l'Idle di avvio: il secondo apre la palette.
            CommandHost.Execute("ANPPALETTE");
            CommandHost.Execute("ANPPALETTE");
            return output;
        }

        private static string Res(string csKey) =>
            new ResourceManager("ZenriTra.Properties.AnpCustomResource", typeof(Program).Assembly).GetString(csKey);

        /// <summary>Testo di un form mostrato: il messaggio per le MessageBox, altrimenti il titolo.</summary>
        private static string TextOf(Form cForm)
        {
            FieldInfo f = cForm.GetType().GetField("msgbox_text", Private);
            return f != null ? (string)f.GetValue(cForm) : cForm.Text;
        }

        /// <summary>Campo privato dell'oggetto, dichiarato nella sua classe o in una classe base.</summary>
        private static T Field<T>(object o, string csName)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(csName, Private | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, csName);
        }

        /// <summary>
        /// Esegue fnAct; ogni form modale che apre passa una volta a fnAnswer (che imposta i controlli e preme OK),
        /// poi, se resta aperto, viene chiuso. Restituisce i form mostrati, in ordine.
        /// </summary>
        private static List<Form> WithDialogs(Action fnAct, Action<Form> fnAnswer = null)
        {
            var cShown = new List<Form>();
            var cErrors = new List<Exception>();
            System.Threading.ThreadExceptionEventHandler fnError = (s, e) => cErrors.Add(e.Exception);
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Scientific.Tests.MonoFileDialog.StartInEmptyFolder();
            Application.ThreadException += fnError;
            try
            {
                using (var cTimer = new Timer { Interval = 100 })
                {
                    var cTries = new Dictionary<Form, int>();
                    cTimer.Tick += (s, e) =>
                    {
                        foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                        {
                            if (!cForm.Visible || !cForm.Modal) continue;
                            if (!cShown.Contains(cForm))
                            {
                                cShown.Add(cForm);
                                // la risposta gira fuori dal tick: può aprire altri form modali
                                if (fnAnswer != null)
                                    cForm.BeginInvoke((Action)(() => { try { fnAnswer(cForm); } catch (Exception ex) { cErrors.Add(ex); } }));
                                continue;
                            }
                            cTries[cForm] = cTries.TryGetValue(cForm, out int n) ? n + 1 : 1;
                            if (n < 5) cForm.Close(); else cForm.Hide();
                        }
                    };
                    cTimer.Start();
                    fnAct();
                    cTimer.Stop();
                }
            }
            finally { Application.ThreadException -= fnError; }
            Exception cOther = cErrors.FirstOrDefault(e => !(e is EntryPointNotFoundException || e is DllNotFoundException));
            if (cOther != null) throw new InvalidOperationException("Error in the message loop: " + cOther, cOther);
            return cShown;
        }

        /// <summary>Preme il pulsante del form con quel nome.</summary>
        private static void Click(Form cForm, string csButton) => ((Button)cForm.Controls.Find(csButton, true).Single()).PerformClick();

        private static void Add(Database db, Entity cEnt)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ms.AppendEntity(cEnt);
                tr.AddNewlyCreatedDBObject(cEnt, true);
                tr.Commit();
            }
        }

        private static List<Entity> Entities()
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        private static List<AnpModel> Models()
        {
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            return cModels;
        }

        private static void AddLayer(Database db, string csName)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                var cLayer = new LayerTableRecord { Name = csName };
                lt.Add(cLayer);
                tr.AddNewlyCreatedDBObject(cLayer, true);
                tr.Commit();
            }
        }

        [Theory]
        [InlineData("ANPPALETTE", "Melbelix Project")]
        [InlineData("PROJECT", "Melbelix Project")]
        [InlineData("ANPCLOUD", "Melbelix Cloud")]
        [InlineData("ANPINFO", "Melbelix SuperDOC")]
        public void The_palette_commands_show_the_palette_on_their_tab(string csCommand, string csTab)
        {
            Start();
            var cSet = (Autodesk.AutoCAD.Windows.PaletteSet)typeof(Program).GetField("m_cPaletteSet", Private).GetValue(null);
            cSet.Visible = false;
            string csActivated = null;
            EventHandler<PaletteActivatedEventArgs> fnActivated = (s, e) => csActivated = e.Activated.Name;
            cSet.PaletteActivated += fnActivated;
            try
            {
                Assert.True(CommandHost.Execute(csCommand));
            }
            finally { cSet.PaletteActivated -= fnActivated; }

            Assert.True(cSet.Visible);
            Assert.Equal(csTab, csActivated);
            Assert.Equal(new[] { "Melbelix Project", "Melbelix Cloud", "Melbelix SuperDOC", "Informazioni" }, cSet.Select(p => p.Name));
            // l'albero del progetto è costruito con i suoi nodi
            TreeView cTree = Field<TreeView>(Program.MainPalette, "m_TreeViewMenu");
            Assert.Equal("Node_ZenriTra", cTree.Nodes[0].Name);
            Assert.NotNull(cTree.Nodes[0].Nodes["Node_Config"]);
        }

        [Fact]
        public void ClickAnalistIcon_reads_the_click_and_opens_nothing_when_no_entity_is_hovered()
        {
            StringWriter output = Start();
            CommandHost.Input = new StringReader("0,0\n");
            List<Form> cShown = WithDialogs(() => CommandHost.Execute("CLICK_ANALIST_ICON"));

            Assert.Contains("Clicca sull", output.ToString());
            Assert.Empty(cShown);
            Assert.Null(CommandHost.ReadAnswer());
        }

        [Fact]
        public void Anplugin_loads_the_chosen_plugin_and_initializes_its_application()
        {
            StringWriter output = Start();
            string csPlugin = typeof(PluginProbe).Assembly.Location;
            int nBefore = PluginProbe.Initialized;
            List<Form> cShown = WithDialogs(() => CommandHost.Execute("ANPLUGIN"), f => Scientific.Tests.MonoFileDialog.Answer(f, csPlugin));

            Assert.Single(cShown);
            Assert.Equal(nBefore + 1, PluginProbe.Initialized);
            Assert.Contains("\nZenriTra.Tests", output.ToString());
            Assert.Equal(Path.GetDirectoryName(csPlugin), Program.MainPalette.CurAssemblyPath);
        }

        [Fact]
        public void The_logout_form_is_refused_by_the_licence_service_and_the_licence_stays()
        {
            // SOLDADOR_LOGOUT apre il form solo con una licenza registrata: la prova comincia dal form, come lo
            // costruisce il comando, con il numero di serie dell'attivazione nel registro
            const string csSerialKey = "SOFTWARE\\Melbelix Group\\Serial\\CurrentVersion";
            const string csProgramKey = "Software\\Melbelix Group\\Norrimex027\\CurrentVersion";
            Start();
            // senza una licenza registrata il comando non apre nulla
            Assert.Empty(WithDialogs(() => CommandHost.Execute("SOLDADOR_LOGOUT")));
            object oQOut = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(csProgramKey)?.GetValue("QOut");
            object oSerial;
            using (Microsoft.Win32.RegistryKey cKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(csSerialKey))
            {
                oSerial = cKey.GetValue("QSerial");
                cKey.SetValue("QSerial", "TEST-SERIAL-0001");
            }
            try
            {
                var cFrm = new ValsaRix.Dialogs.License.AnpLogoutFrm("5991", "Melbelix 2027", "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch27\\DataInst", csProgramKey, false, false, false);
                var cMessages = new List<string>();
                List<Form> cShown = WithDialogs(() => cFrm.ShowDialog(), f =>
                {
                    if (f == cFrm)
                    {
                        Field<CheckBox>(cFrm, "m_chkConfirm").Checked = true;
                        Field<Button>(cFrm, "m_btnLogout").PerformClick();
                    }
                    else cMessages.Add(TextOf(f));
                });

                Assert.Equal(new[] { "Logout non riuscito" }, cMessages);
                Assert.False(cFrm.Valid);
                Assert.Equal("", Field<TextBox>(cFrm, "m_txtTransferCode").Text);
                Assert.Equal(oQOut, Microsoft.Win32.Registry.CurrentUser.OpenSubKey(csProgramKey)?.GetValue("QOut"));
            }
            finally
            {
                using (Microsoft.Win32.RegistryKey cKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(csSerialKey))
                {
                    if (oSerial == null) cKey.DeleteValue("QSerial"); else cKey.SetValue("QSerial", oSerial);
                }
            }
        }

        [Fact]
        public void Anpgoogle_opens_the_Google_Earth_import_dialog()
        {
            // la pagina di Google Earth (geApp.htm e il plug-in del browser) qui non c'è: il dialogo si apre, e
            // chiuso senza importare lascia il disegno com'era
            Start();
            List<Form> cShown = WithDialogs(() => CommandHost.Execute("ANPGOOGLE"));

            Assert.IsType<AnpGoogleEarthImpDlg>(Assert.Single(cShown));
            Assert.Empty(Entities());
        }

        [Fact]
        public void Anpguida_asks_for_the_manual_address_and_says_when_no_browser_opens_it()
        {
            // nessun browser in questo sistema: GoToUrl lo dice con l'indirizzo del manuale
            Start();
            List<Form> cShown = WithDialogs(() => CommandHost.Execute("ANPGUIDA"));

            Assert.StartsWith("Problems opening link: http://www.manuals.example/Download/Melbelix/Manuali/Manuale_Project.pdf", TextOf(Assert.Single(cShown)));
        }

        [Fact]
        public void Oneray_makes_the_terrain_model_asks_what_to_export_and_stops_where_OneRay_is_missing()
        {
            Start(db =>
            {
                AddLayer(db, "TERRENO");
                Add(db, new Line(new Point3d(0, 0, 5), new Point3d(10, 0, 6)) { Layer = "TERRENO" });
            });
            var cMessages = new List<string>();
            List<Form> cShown = WithDialogs(() => CommandHost.Execute("ONERAY"), f =>
            {
                if (f is AnpModelDlg)
                {
                    // nessun modello nel disegno: il comando lo fa creare, sul layer del terreno
                    foreach (ListViewItem cItem in Field<ListView>(f, "m_cLVLayers").Items) cItem.Checked = cItem.Text == "TERRENO";
                    Click(f, "m_btnOk");
                }
                else if (f is AnOneRenderExportDlg)
                {
                    Assert.Equal(Models()[0].Name, Field<ComboBox>(f, "m_cmbModel").Text);
                    Click(f, "m_btnOk");
                }
                else cMessages.Add(TextOf(f));
            });

            Assert.Equal(new[] { typeof(AnpModelDlg), typeof(AnOneRenderExportDlg) }, cShown.Take(2).Select(f => f.GetType()));
            AnpModel cModel = Assert.Single(Models());
            Assert.Equal(new[] { "TERRENO" }, cModel.Layers.Select(l => l.Name));
            // OneRay.exe non è installato (App Paths): il comando lo dice e non esporta
            Assert.Equal(new[] { Res("msgOneRayNotFind") }, cMessages);
            Assert.False(File.Exists(AnpCommon.OneRenderDwgFilePath));
        }

        [Fact]
        public void Provec_starts_the_vectorizer_on_the_drawing_image_and_stops_where_its_converter_is_missing()
        {
            string csDir = Path.Combine(Path.GetTempPath(), "zenritra-provec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            string csImage = Path.Combine(csDir, "pianta.bmp");
            using (var cBmp = new System.Drawing.Bitmap(40, 30))
                cBmp.Save(csImage, System.Drawing.Imaging.ImageFormat.Bmp);
            try
            {
                StringWriter output = Start(db => Add(db, new RasterImage
                {
                    Path = csImage,
                    Orientation = new CoordinateSystem3d(new Point3d(100, 200, 0), new Vector3d(40, 0, 0), new Vector3d(0, 30, 0)),
                }));
                List<Form> cShown = WithDialogs(() => CommandHost.Execute("PROVEC"));

                // l'unica immagine del disegno va al vettorizzatore, che per prima cosa le fa il bordo con ImageMagick:
                // qui il programma non c'è, il comando lo scrive e non apre la finestra né inserisce il blocco
                string csLog = output.ToString();
                Assert.Contains("ImageMagick", csLog);
                Assert.Contains("magick.exe", csLog);
                Assert.Contains(csImage, csLog);
                Assert.Empty(cShown);
                Assert.DoesNotContain(Entities(), e => e is BlockReference);
                Assert.False(AnpLayerMng.Exist("PRJ_VECT"));
            }
            finally
            {
                Directory.Delete(csDir, true);
            }
        }

        [Fact]
        public void An4_opens_the_throw_solid_tools_with_their_polygon_model_and_layers()
        {
            Start();
            Assert.True(CommandHost.Execute("an4"));

            Form cDlg = Application.OpenForms.Cast<Form>().OfType<ZenriTra.Dialogs.MelbelixPlus.AnpMtpThrowSolidDlg>().Single();
            try
            {
                Assert.True(cDlg.Visible);
                Assert.True(AnpLayerMng.Exist("ANP_POLYGON"));
                Assert.True(AnpLayerMng.Exist("ANP_SOLID"));
                Assert.Equal("ANP_POLYGON", Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CLAYER"));
                AnpModel cModel = Assert.Single(Models(), m => m.Name == "ANP_POLYGONS");
                Assert.Equal(new[] { "ANP_POLYGON" }, cModel.Layers.Select(l => l.Name));
            }
            finally { cDlg.Hide(); }
        }

        [Fact]
        public void Clicking_the_tree_nodes_starts_what_each_node_names()
        {
            Start();
            TreeView cTree = Field<TreeView>(Program.MainPalette, "m_TreeViewMenu");
            MethodInfo fnDoubleClick = typeof(Control).GetMethod("OnDoubleClick", Private);
            List<Form> DoubleClick(string csNode)
            {
                cTree.SelectedNode = cTree.Nodes.Find(csNode, true).Single();
                return WithDialogs(() => fnDoubleClick.Invoke(cTree, new object[] { EventArgs.Empty }));
            }

            Assert.IsType<AnpConfigDlg>(Assert.Single(DoubleClick("Node_Config")));
            Assert.IsType<AnpModelDlg>(Assert.Single(DoubleClick("Node_Models")));
            Assert.IsType<AnpGoogleEarthImpDlg>(Assert.Single(DoubleClick("Node_GoogleEarth")));
            Assert.Empty(DoubleClick("Node_OneRender"));
            Assert.True(Program.g_cIPRenderToolsDlg.Visible);
            Program.g_cIPRenderToolsDlg.Hide();

            // il clic destro su un nodo apre il suo menu, con le sole voci di quel nodo
            TreeNode cModels = cTree.Nodes.Find("Node_Models", true).Single();
            System.Drawing.Rectangle rcNode = cModels.Bounds;
            typeof(Control).GetMethod("OnMouseUp", Private).Invoke(cTree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, rcNode.X + 2, rcNode.Y + 2, 0) });
            var cMenu = Field<ContextMenuStrip>(Program.MainPalette, "m_MenuTree");
            try
            {
                Assert.Same(cModels, cTree.SelectedNode);
                Assert.True(cMenu.Visible);
                Assert.Equal(new[] { "m_MnuCreaModel", "m_mnuInportGoogle", "abacoToolStripMenuItem" },
                             cMenu.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Name));
            }
            finally { cMenu.Close(); }
        }
    }
}
