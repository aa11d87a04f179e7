using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AnJobs;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Core.Workflow;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// More jobs of the libretto, the proposta and the tools, called as the program calls them after their (WPF) dialogs:
    /// GallaTra's wizard engine after 053's start, the prints through BeldaLio, the proposta's Fabbricato and Accorpa,
    /// the Pregeo extract and the orthophoto conversion, InterTAF from 053 and the KML of Google Earth.
    /// </summary>
    [Collection("AcadHost")]
    public class LinkedPartsJobsTests : IDisposable
    {
        private readonly string m_csHome = Path.Combine(Path.GetTempPath(), "norrimex_jobs2_" + Guid.NewGuid().ToString("N"));
        private readonly string m_csOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string m_csOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public LinkedPartsJobsTests()
        {
            // %APPDATA% and %LOCALAPPDATA% (the BeldaLio hand-over, the TAF archive) under Mono follow these.
            Directory.CreateDirectory(m_csHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_csHome, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_csHome, "data"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_csOldConfig);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_csOldData);
            try { Directory.Delete(m_csHome, true); } catch { }
        }

        private static List<Entity> ModelSpace()
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        /// <summary>The pid of the program started with that executable (its command line read in /proc), or 0.</summary>
        internal static int StartedProcess(string csExe, out string[] cArgs)
        {
            cArgs = null;
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                foreach (string csDir in Directory.GetDirectories("/proc"))
                {
                    string[] cCmd;
                    try { cCmd = File.ReadAllText(Path.Combine(csDir, "cmdline")).Split('\0'); } catch { continue; }
                    int n = Array.IndexOf(cCmd, csExe);
                    if (n >= 0 && int.TryParse(Path.GetFileName(csDir), out int nPid))
                    {
                        cArgs = cCmd.Skip(n + 1).Where(a => a.Length > 0).ToArray();
                        return nPid;
                    }
                }
            return 0;
        }

        /// <summary>The text BeldaLio makes of the template with the hand-over folder's tables and values (cells by tabs).</summary>
        private static string BeldaLioText(string csTemplate)
        {
            Assert.True(File.Exists(csTemplate), csTemplate);
            Assembly cBeldaLio = Assembly.LoadFrom(Path.Combine(AnCommon.ExecutingAssemblyFolderPath, "BeldaLio", "BeldaLio.exe"));
            object[] cOut = { new[] { csTemplate }, null, null, null, null, null };
            cBeldaLio.GetType("BeldaLio.Program").GetMethod("GetElements", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, cOut);
            var cFrm = (Form)Activator.CreateInstance(cBeldaLio.GetType("BeldaLio.ANTextMainFrm"), "Black", cOut[1], cOut[3], cOut[4], cOut[2], cOut[5]);
            try
            {
                cFrm.Show();
                object cTx = cFrm.GetType().GetProperty("TextControl").GetValue(cFrm);
                return (string)cTx.GetType().GetProperty("Text").GetValue(cTx);
            }
            finally { cFrm.Close(); }
        }

        [Fact]
        public void WizardTakesTheLibrettosPointsAtItsSurveyStep()
        {
            // RICONFINAMENTO's wizard, started in the drawing where 053 has a libretto: its engine passes the survey step
            // with the libretto's computed points (UTM zone 32 N, WGS84) that 053 registered at its start.
            GoogleEarthTests.Libretto();
            var cWizard = new RiconfinamentoWizardEngine(new CasoRiconfinamento { Committente = "Rossi", Particelle = "12", Tipo = TipoRiconfinamento.FrazionamentoPost1988 });
            Assert.True(cWizard.VaiAlProssimoStep());
            Assert.True(cWizard.VaiAlProssimoStep());
            Assert.Equal(WizardStep.AbbinamentoPuntiComuni, cWizard.StepCorrente);
            Assert.Equal(new[] { "G1", "G2", "100", "101" }, cWizard.Caso.PuntiRilievo.Select(p => p.Id));
            PuntoRilievo g1 = cWizard.Caso.PuntiRilievo[0];
            Assert.Equal((500000.0, 4982950.4, SistemaCoordinate.Utm, (int?)32), (Math.Round(g1.X, 3), Math.Round(g1.Y, 3), g1.Sistema, g1.FusoUtm));
            Assert.Equal("spigolo", cWizard.Caso.PuntiRilievo[3].Descrizione);
        }

        [Fact]
        public void PrintCoordinateStartsBeldaLioThatFillsTheTemplate()
        {
            // AN2_PRINTCOORD: the computed points handed over as @Table1$, BeldaLio started on the template shipped with 053.
            EngineJobsTests.OpenLibretto();
            string csExe = AnCommon.ANTextWordPath;
            int nPid = 0;
            try
            {
                Assert.True(AnMenuController.PrintCoordinate());
                nPid = StartedProcess(csExe, out string[] cArgs);
                Assert.Equal(new[] { AnCommon.TemplateLibCoordPath }, cArgs);
                var cSet = new DataSet();
                cSet.ReadXml(AnCommon.BeldaLioTablesPath);
                Assert.Equal(new[] { "100|0.000|0.000", "101|0.000|50.000", "102|50.000|0.000" },
                    cSet.Tables["@Table1$"].Rows.Cast<DataRow>().Select(r => r["Nome"] + "|" + r["Est"] + "|" + r["Nord"]).OrderBy(s => s));

                string csText = BeldaLioText(cArgs[0]);
                Assert.Contains("Nome\tEst\tNord\tQuota\tCommento\n", csText);
                Assert.Contains("101\t0.000\t50.000\t0.000\t", csText);
                Assert.DoesNotContain("@", csText);
            }
            finally
            {
                if (nPid > 0)
                    try { Process.GetProcessById(nPid).Kill(); } catch { }
            }
        }

        [Fact]
        public void LibrettoTemplatesTakeTheStationsTableAndItsName()
        {
            // AN2_PRINTLIB (after its WPF dialog for the name) hands over the stations with their measures and the name and
            // date; the template is the slope-distance one or, with IsDislivello, the height-difference one.
            var cTable = new DataTable("@Table1$");
            foreach (string csCol in new[] { "Stazione", "HStazione", "CommentoSt", "Punto", "AngV", "AngO", "DistIncl", "HPrisma", "Commento" })
                cTable.Columns.Add(csCol);
            cTable.Rows.Add("100", "1.500", "stazione", "", "", "", "", "", "");
            cTable.Rows.Add("", "", "", "101", "100.000", "0.000", "50.000", "1.500", "spigolo");
            var cSet = new DataSet();
            cSet.Tables.Add(cTable);
            cSet.WriteXml(AnCommon.BeldaLioTablesPath);
            File.WriteAllText(AnCommon.BeldaLioValuesPath, "<ANLSXML><NAME value=\"@NOME$\">Rilievo Rossi</NAME><NAME value=\"@DATA$\">15/10/2024</NAME></ANLSXML>");

            foreach (string csTemplate in new[] { AnCommon.TemplateLibDistInclPath, AnCommon.TemplateLibDislivelloPath })
            {
                string csText = BeldaLioText(csTemplate);
                Assert.Contains("Libretto delle misure Rilievo Rossi\n15/10/2024\n", csText);
                Assert.Contains("100\t1.500\tstazione\t\t\t\t\t\t\n\t\t\t101\t100.000\t0.000\t50.000\t1.500\tspigolo", csText);
                Assert.DoesNotContain("@", csText);
            }
        }

        [Fact]
        public void DrawnLibrettoAndCoordinatesKeepThePointComments()
        {
            // AN2_PREGEOOPEN draws each point's comment on the COMMENTI layer; AN2_PRINTCOORD's table has it too.
            AnEngineMng cEngine = EngineJobsTests.OpenLibretto();
            cEngine.DrawLibretto(true, true, false);
            List<string> cComments = ModelSpace().OfType<DBText>().Where(t => t.Layer == Properties.Settings.Default.LayerCommenti).Select(t => t.TextString).ToList();
            Assert.Equal(new[] { "", "spigolo" }, cComments.OrderBy(s => s));
            cEngine.GetCoordinate(out List<AnGlobalPoint> cPoints);
            Assert.Equal("spigolo", cPoints.Single(p => p.Nome == "101").Commento);
        }

        [Fact]
        public void FabbricatoTurnsAParcelIntoABuildingAndBack()
        {
            // PROPOSTA palette, "Fabbricato": each pick toggles the parcel picked between parcel and building.
            AnEngineMng cEngine = EngineJobsTests.ParcelAndDividente();
            cEngine.ElaboraProposta();
            Func<int> fnType = () => { cEngine.GetPropostaAree(out List<AnGlobalArea> cAree); return cAree.Single(a => a.Name == "345$2").AnPolygon.Type; };
            CommandHost.Input = new StringReader("25,50\n");
            AnPregeoMng.TrasfInFabbricato();
            Assert.Equal((int)AnType.FABBR_SANA, fnType());
            CommandHost.Input = new StringReader("25,50\n");
            AnPregeoMng.TrasfInFabbricato();
            Assert.Equal((int)AnType.FOGLIO_SANA, fnType());
        }

        [Fact]
        public void AccorpaMergesTwoAdjacentParcels()
        {
            // PROPOSTA palette, "Accorpa": the two halves of parcel 345 picked one after the other become one parcel.
            AnEngineMng cEngine = EngineJobsTests.ParcelAndDividente();
            cEngine.ElaboraProposta();
            CommandHost.Input = new StringReader("25,50\n75,50\n");
            AnPregeoMng.Accorpa();
            cEngine.GetPropostaAree(out List<AnGlobalArea> cAree);
            AnGlobalArea cArea = Assert.Single(cAree);
            Assert.Equal(("345$2", "345", 10000.0), (cArea.Name, cArea.PartMadre, Math.Round(cArea.AnPolygon.Area, 6)));
        }

        [Fact]
        public void PregeoExtractLoadsFromItsWindowsPath()
        {
            // "Carica estratto" (after its WPF list of Pregeo's ESTRATTI): the .emp beside the chosen image.
            string csOldPregeo = Properties.Settings.Default.PathPregeo;
            try
            {
                Properties.Settings.Default.PathPregeo = m_csHome;
                Directory.CreateDirectory(Path.Combine(m_csHome, "ESTRATTI"));
                File.WriteAllBytes(Path.Combine(m_csHome, "ESTRATTI", "F12.png"), new byte[0]);
                File.WriteAllText(Path.Combine(m_csHome, "ESTRATTI", "F12.emp"), "7|5|E1|E2|E3|E4|E1|E|2|345|0|||\n");
                EngineJobsTests.NewEngine();
                Assert.True(AnPregeoMng.LoadEstratto(AnPregeoMng.GetEstrattiFromPregeo().Single()));
                Assert.True(Program.EngineMng.GetEstratto(out List<AnObject> cPolys));
                Assert.Equal("345", ((AnPolygon)Assert.Single(cPolys)).Particella);
            }
            finally
            {
                Properties.Settings.Default.PathPregeo = csOldPregeo;
            }
        }

        [Fact]
        public void OrthophotoIsConvertedFromItsWindowsPath()
        {
            // The orthophoto dialog (WPF) copies the image to name_1 beside it and converts it back through GDAL.
            string csImage = Path.Combine(m_csHome, "orto.tif");
            using (var cBmp = new System.Drawing.Bitmap(4, 2))
                cBmp.Save(csImage, System.Drawing.Imaging.ImageFormat.Tiff);
            string csTmp = Path.GetDirectoryName(csImage) + "\\" + Path.GetFileNameWithoutExtension(csImage) + "_1" + Path.GetExtension(csImage);
            File.Copy(csImage, csTmp, true);
            Assert.Equal(0, AnGdalNet.AnGdalNet.CreateCopy(csTmp, csImage, 1, null));
        }

        [Fact]
        public void InterTafFromNorrimexListsProvincesAndFindsTheTafPoints()
        {
            // AN2_INTERTAF opens InterTAF on the provinces it ships; "Carica fiduciali" (ITF_LPF) finds the libretto's
            // points in the .taf of their province.
            int nProvince = 0;
            var cTimer = new System.Windows.Forms.Timer { Interval = 50 };
            cTimer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.OfType<InterTAF.ItfMainFrm>().FirstOrDefault();
                if (f == null || !f.Visible) return;
                cTimer.Stop();
                nProvince = ((ComboBox)f.Controls.Find("m_cmbProvince", true).Single()).Items.Count;
                f.Close();
            };
            cTimer.Start();
            AnTAFMng.StartInterTAF(IntPtr.Zero);
            Assert.Equal(107, nProvince);

            string csTaf = InterTAF.ItfTAFManagement.TAFFilePath("Roma");
            Directory.CreateDirectory(csTaf.Substring(0, csTaf.LastIndexOf('\\')));
            File.WriteAllLines(csTaf, new[] { "PF05/0020/H501|7|PF05 chiodo|caposaldo|4641000.00|2311000.00|30.25" });
            var cPoints = new ObservableCollection<AnGlobalPF> { new AnGlobalPF("PF05/0020/H501") };
            AnTAFMng.StartInterTAF(ref cPoints, IntPtr.Zero, false);
            Assert.Equal((4641000.0, 2311000.0), (cPoints[0].Nord, cPoints[0].Est));
        }

        [Fact]
        public void KmlLineTakesTheColourOfItsLayer()
        {
            // "Esporta KMZ"/"Visualizza in Google Earth" after their dialog: a line drawn ByLayer on a layer of colour 3.
            AnEngineMng cEngine = GoogleEarthTests.Libretto();
            cEngine.GetCoord("G1", out double gx, out double gy, out _, out _);
            Program.LayerMng.Create("STRADE", 3, out long nLayerId);
            Program.PromptMng.AddLine(gx, gy, 0, gx, gy + 50, 0, "STRADE", 256, "", out long nLineId);
            MethodInfo cExport = typeof(AnWgs84CoordMng).GetMethod("EsportaFileXmlLibretto", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.True((bool)cExport.Invoke(null, new object[] { true, true }));
            var cDoc = new System.Xml.XmlDocument();
            cDoc.Load(AnCommon.GETmpFilePath);
            Assert.Contains("<color>ff00ff00</color><width>", cDoc.SelectSingleNode("/root/OtherEntities").InnerText);
        }
    }
}
