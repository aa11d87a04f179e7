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

namespace ZenriTra.Tests
{
    // Altre dialog di ZenriTra aperte dal loro lavoro (voce della palette o comando): un timer trova la dialog aperta,
    // ne imposta i controlli e preme OK; il test guarda che il chiamante abbia ciò che chiede e il lavoro vada avanti.
    [Collection("AcadHost")]
    public class LidarAndSettingsDialogTests
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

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

        internal static T Field<T>(object o, string csName) where T : class
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(csName, Any | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, csName);
        }

        private static void Click(AnpPaletteMainUc cPalette, string csMenu) => Field<ToolStripMenuItem>(cPalette, csMenu).PerformClick();

        internal static object Call(object o, string csMethod, params object[] aArgs) =>
            o.GetType().GetMethod(csMethod, Any).Invoke(o, aArgs);

        // fnJob apre la dialog TForm: fill la riempie e si preme csOk (null: fill la chiude da sé); le altre finestre
        // nuove (messaggi) si chiudono e il loro testo va in Messages. Restituisce la dialog guidata (bMustShow
        // false: una finestra che il lavoro apre e chiude da sé, che il timer può non vedere).
        internal static TForm Drive<TForm>(Action fnJob, Action<TForm> fill, string csOk = "m_btnOk", bool bMustShow = true) where TForm : Form
        {
            TForm cDriven = null;
            var cErrors = new List<Exception>();
            System.Threading.ThreadExceptionEventHandler fnError = (s, e) => cErrors.Add(e.Exception);
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Application.ThreadException += fnError;
            try
            {
                using (var cTimer = new Timer { Interval = 100 })
                {
                    cTimer.Tick += (s, e) =>
                    {
                        foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                        {
                            if (!cForm.Visible || cForm == cDriven || !(cForm is TForm) && Nested.Any(t => t.IsInstanceOfType(cForm))) continue;
                            if (cForm is TForm cDlg && cDriven == null)
                            {
                                cDriven = cDlg;
                                try
                                {
                                    fill(cDlg);
                                    if (csOk != null) Field<Button>(cDlg, csOk).PerformClick();
                                }
                                catch (Exception ex) { cErrors.Add(ex); cDlg.Close(); }
                            }
                            else
                            {
                                FieldInfo f = cForm.GetType().GetField("msgbox_text", Any);
                                Messages.Add(f != null ? (string)f.GetValue(cForm) : cForm.Text);
                                cForm.Close();
                            }
                        }
                    };
                    cTimer.Start();
                    fnJob();
                    cTimer.Stop();
                }
            }
            finally { Application.ThreadException -= fnError; }
            Exception cOther = cErrors.FirstOrDefault(e => !(e is EntryPointNotFoundException || e is DllNotFoundException));
            if (cOther != null) throw new InvalidOperationException("Error while driving the dialog: " + cOther, cOther);
            Assert.True(cDriven != null || !bMustShow, typeof(TForm).Name + " not shown");
            return cDriven;
        }

        internal static readonly List<string> Messages = new List<string>();

        // Dialog aperte da un'altra dialog guidata e guidate da un Drive annidato: il Drive esterno le lascia stare.
        internal static readonly List<Type> Nested = new List<Type>();

        internal static ObjectId Add(Entity cEnt)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ObjectId id = ms.AppendEntity(cEnt);
                tr.AddNewlyCreatedDBObject(cEnt, true);
                tr.Commit();
                return id;
            }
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

        // Impostazione del plug-in (Properties.Settings.Default) letta o scritta (e salvata) per nome.
        internal static object Setting(string csName, object oValue = null)
        {
            Type t = typeof(Program).Assembly.GetType("ZenriTra.Properties.Settings");
            object oDefault = t.GetProperty("Default", Any).GetValue(null);
            if (oValue != null)
            {
                // salvata come la salvano le dialog, così un valore rimesso resta anche nel file utente
                t.GetProperty(csName, Any).SetValue(oDefault, oValue);
                t.GetMethod("Save").Invoke(oDefault, null);
            }
            return t.GetProperty(csName, Any).GetValue(oDefault);
        }

        [Fact]
        public void ConfigGoogleEarth_saves_the_key_and_the_elevation_choice_in_the_settings()
        {
            AnpPaletteMainUc cPalette = Session("");
            var csKey = (string)Setting("g_csGoogleKey");
            var bElev = (bool)Setting("g_bUseElevationGoogleService");
            try
            {
                Drive<ZenriTra.Dialogs.GoogleEarth.AnConfigGoogleEarth>(() => Click(cPalette, "m_mnuConfigGoogle"), d =>
                {
                    Assert.Equal(csKey ?? "", Field<TextBox>(d, "m_txtGoogleKey").Text);
                    Field<TextBox>(d, "m_txtGoogleKey").Text = "  chiave-prova ";
                    Field<CheckBox>(d, "m_chkElevation").Checked = !bElev;
                });
                Assert.Equal("chiave-prova", Setting("g_csGoogleKey"));
                Assert.Equal(!bElev, Setting("g_bUseElevationGoogleService"));
            }
            finally
            {
                Setting("g_csGoogleKey", csKey ?? "");
                Setting("g_bUseElevationGoogleService", bElev);
            }
        }

        [Fact]
        public void InfraProEditHotSpot_writes_the_label_text_and_class_chosen_in_the_dialog()
        {
            Session("");
            ObjectId cText = Add(new DBText { TextString = "ID 3 - 45.2 C", Position = new Point3d(1, 1, 0) });
            CommandHost.Input = new StringReader(cText.Handle.ToString() + "\n");
            string csProposed = null;

            // il pulsante "modifica punto termico" degli strumenti InfraPRO chiama questo lavoro
            Drive<ZenriTra.Dialogs.InfraPro.CAnpInfraProAskLeaderDlg>(ZenriTra.Class.Commands.CommandsInfraPRO.AnpInfraProEditHotSpot, d =>
            {
                csProposed = d.LeaderText;
                Field<TextBox>(d, "m_txtLeader").Text = "ID 3 - 47.0 C";
                Field<ComboBox>(d, "m_cmbClass").Text = "Hot spot";
            });

            Assert.Equal("ID 3 - 45.2 C", csProposed);
            Assert.Equal("ID 3 - 47.0 C", Assert.Single(ModelSpace<DBText>()).TextString);
            AnpTransactionMng.StartTransaction();
            Program.AnpDocument.Database.GetXDataTransaction(cText, "INFRAPRO", "CLASSIFY", out string csClass);
            AnpTransactionMng.StopTransaction();
            Assert.Equal("Hot spot", csClass);
        }
        [Fact]
        public void LasToObj_writes_the_mesh_of_the_cloud_chosen_in_the_dialog()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csCloud = Path.Combine(Path.GetTempPath(), "zenritra_nuvola_" + Guid.NewGuid().ToString("N") + ".xyz");
            File.WriteAllLines(csCloud, new[] { "0 0 10", "10 0 11", "10 10 12", "0 10 13", "5 5 14" });
            Messages.Clear();
            try
            {
                Drive<ZenriTra.Dialogs.Punti.AnpMeshPresetsDlg>(() => Click(cPalette, "m_mnuLasToObj"), d =>
                {
                    Field<TextBox>(d, "m_txtFile").Text = csCloud;
                    Field<ComboBox>(d, "m_cmbPreset").SelectedIndex = 2;
                });

                Assert.Equal(2, ZenriTra.Dialogs.Punti.AnpMeshPresetsDlg.Preset);
                // i punti diradati e triangolati: il quadrato con il centro fa 4 triangoli, nell'OBJ accanto alla nuvola
                string[] aObj = File.ReadAllLines(Path.ChangeExtension(csCloud, ".obj"));
                Assert.Equal(5, aObj.Count(l => l.StartsWith("v ")));
                Assert.Equal(4, aObj.Count(l => l.StartsWith("f ")));
            }
            finally { File.Delete(csCloud); File.Delete(Path.ChangeExtension(csCloud, ".obj")); }
        }
        [Fact]
        public void LidarComuni_lists_the_towns_of_the_folder_and_says_the_chosen_dwg_cannot_be_read()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csFolder = Path.Combine(Path.GetTempPath(), "zenritra_comuni_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csFolder);
            File.WriteAllText(Path.Combine(csFolder, "Bolzano.dwg"), "");
            File.WriteAllText(Path.Combine(csFolder, "Merano.dwg"), "");
            var csOld = (string)Setting("g_csFolderComuni");
            Setting("g_csFolderComuni", csFolder);
            Messages.Clear();
            string[] aTowns = null;
            try
            {
                var cDlg = Drive<AnpLidarComuniDlg>(() => Click(cPalette, "apriCartellaFilesComuniToolStripMenuItem"), d =>
                {
                    ListBox cList = Field<ListBox>(d, "m_lstComuni");
                    aTowns = cList.Items.Cast<string>().OrderBy(c => c).ToArray();
                    cList.SelectedItem = "Merano";
                    // OK fuori dal tick: apre il messaggio d'errore, che il timer chiude
                    d.BeginInvoke((Action)(() => { Field<Button>(d, "m_btnOk").PerformClick(); d.Close(); }));
                }, null);

                Assert.Equal(new[] { "Bolzano", "Merano" }, aTowns);
                Assert.Equal("Merano", cDlg.ComuneSel.Nome);
                // il dwg del comune lo legge solo AutoCAD: la dialog dice l'errore e resta aperta, niente blocco
                Assert.Contains(Messages, m => m.Contains("Merano.dwg"));
                Assert.Empty(ModelSpace<BlockReference>());
            }
            finally
            {
                Setting("g_csFolderComuni", csOld ?? "");
                Directory.Delete(csFolder, true);
            }
        }
        [Fact]
        public void ImportFilesComuni_lists_the_lidar_files_named_by_the_texts_inside_the_polygon_under_its_progress_bar()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csRoot = Path.Combine(Path.GetTempPath(), "zenritra_lidar_" + Guid.NewGuid().ToString("N"));
            string csComuni = csRoot + "_comuni";
            Directory.CreateDirectory(Path.Combine(csRoot, "sud"));
            Directory.CreateDirectory(csComuni);
            File.WriteAllText(Path.Combine(csRoot, "tav_A12.xyz"), "");
            File.WriteAllText(Path.Combine(csRoot, "tav_B7.xyz"), "");
            File.WriteAllText(Path.Combine(csRoot, "sud", "tav_A12_2.asc"), "");
            AnpLayerMng.Create("ROMA", out ObjectId _);
            var cPoly = new Polyline { Closed = true, Layer = "ROMA" };
            foreach (var p in new[] { new Point2d(0, 0), new Point2d(10, 0), new Point2d(10, 10), new Point2d(0, 10) })
                cPoly.AddVertexAt(cPoly.NumberOfVertices, p, 0, 0, 0);
            ObjectId cPolyId = Add(cPoly);
            Add(new DBText { TextString = "A12", Position = new Point3d(5, 5, 0) });
            Add(new DBText { TextString = "B7", Position = new Point3d(20, 5, 0) });
            var csOldLidar = (string)Setting("g_csFolderLidar");
            var csOldComuni = (string)Setting("g_csFolderComuni");
            Setting("g_csFolderLidar", csRoot);
            Setting("g_csFolderComuni", csComuni);
            string csOut = csComuni + "\\" + "ROMA";
            Messages.Clear();
            try
            {
                CommandHost.Input = new StringReader(cPolyId.Handle.ToString() + "\n");
                Drive<AnpProgressBar2>(() => Click(cPalette, "m_mnuImportFilesComuni"), d => { }, null, false);

                // la barra di avanzamento si apre e si chiude nel lavoro; alla fine il messaggio di riuscita
                Assert.Contains(Messages, m => m.EndsWith("ROMA"));
                Assert.Equal(new[] { Path.Combine(csRoot, "sud", "tav_A12_2.asc"), Path.Combine(csRoot, "tav_A12.xyz") },
                             File.ReadAllLines(csOut).OrderBy(f => f, StringComparer.Ordinal).ToArray());
            }
            finally
            {
                Setting("g_csFolderLidar", csOldLidar ?? "");
                Setting("g_csFolderComuni", csOldComuni ?? "");
                File.Delete(csOut);
                Directory.Delete(csRoot, true);
                Directory.Delete(csComuni, true);
            }
        }
        [Fact]
        public void CodesManager_shows_the_group_codes_deletes_the_chosen_one_and_saves_the_group_as_current()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csFile = AnpCommon.LocalFileCodeXML;
            string csOld = File.Exists(csFile) ? File.ReadAllText(csFile) : null;
            var csOldGroup = (string)Setting("g_csGruppoCodici");
            File.WriteAllText(csFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><CODES>" +
                "<CODE nome=\"AL\" gruppo=\"VERDE\" DwgBlock=\"ALBERO\">Albero</CODE>" +
                "<CODE nome=\"SI\" gruppo=\"VERDE\" DwgBlock=\"\">Siepe</CODE>" +
                "<CODE nome=\"PZ\" gruppo=\"RETI\" DwgBlock=\"\">Pozzetto</CODE></CODES>");
            string[] aCodes = null;
            try
            {
                Drive<AnpCodeCodesMngDlg>(() => Click(cPalette, "m_mnuGgestioneCodici"), d =>
                {
                    Field<ComboBox>(d, "m_cmbGroups").SelectedItem = "VERDE";
                    ListView cList = Field<ListView>(d, "m_lvCodes");
                    aCodes = cList.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray();
                    cList.Items[1].Selected = true;
                    Field<Button>(d, "m_btnDelCode").PerformClick();
                });

                Assert.Equal(new[] { "AL Albero ALBERO", "SI Siepe " }, aCodes);
                Assert.Equal("VERDE", Setting("g_csGruppoCodici"));
                var cXml = new System.Xml.XmlDocument();
                cXml.Load(csFile);
                Assert.Equal(new[] { "RETI PZ", "VERDE AL" }, cXml.SelectNodes("//CODES//CODE").Cast<System.Xml.XmlElement>()
                    .Select(c => c.GetAttribute("gruppo") + " " + c.GetAttribute("nome")).OrderBy(c => c).ToArray());
            }
            finally
            {
                Setting("g_csGruppoCodici", csOldGroup ?? "");
                if (csOld != null) File.WriteAllText(csFile, csOld); else File.Delete(csFile);
            }
        }
        [Fact]
        public void SelSpianAngle_gives_the_variable_angle_platform_the_stretch_and_angles_chosen_for_its_border()
        {
            AnpPaletteMainUc cPalette = Session("");
            var cBorder = new Polyline { Closed = true };
            foreach (var p in new[] { new Point2d(0, 0), new Point2d(30, 0), new Point2d(30, 20), new Point2d(0, 20) })
                cBorder.AddVertexAt(cBorder.NumberOfVertices, p, 0, 0, 0);
            ObjectId cBorderId = Add(cBorder);
            CommandHost.Input = new StringReader(cBorderId.Handle.ToString() + "\n");
            string[] aRows = null;
            AnpSelSpianAngleDlg cAngles = null;
            Exception cError = null;
            Nested.Add(typeof(AnpSelSpianAngleDlg));
            try
            {
                Drive<AnpSpianAngVblDlg>(() => Click(cPalette, "m_mnuCreaSpAngleVbl"), d => d.BeginInvoke((Action)(() =>
                {
                  try
                  {
                    Call(d, "SelectPolyline");
                    cAngles = Drive<AnpSelSpianAngleDlg>(() => Call(d, "m_btnInsRow_LinkClicked", null, null), a =>
                    {
                        Field<NumericUpDown>(a, "m_numProgEnd").Value = 40;
                        Field<NumericUpDown>(a, "m_numAngleSup").Value = 30;
                        Field<NumericUpDown>(a, "m_numAngleInf").Value = 45;
                    });
                    aRows = Field<ListView>(d, "m_cLVProgrAngle").Items.Cast<ListViewItem>()
                        .Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text))).ToArray();
                  }
                  catch (Exception ex) { cError = ex; }
                  finally { d.Close(); }
                })), null);
            }
            finally { Nested.Clear(); }
            if (cError != null) throw new InvalidOperationException("Error in the dialog: " + cError, cError);

            // il tratto parte da 0 e la fine può arrivare alla lunghezza del bordo (100)
            Assert.Equal(100, Field<NumericUpDown>(cAngles, "m_numProgEnd").Maximum);
            Assert.Equal(new[] { 0.ToString("f2") + " - " + 40.ToString("f2") + " 30 45" }, aRows);
        }
    }
}
