using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InterTAF.Tests
{
    public class InterTAFTests : IDisposable
    {
        private readonly string m_csHome = Path.Combine(Path.GetTempPath(), "itf-" + Guid.NewGuid().ToString("N"));
        private readonly string m_csBin = Path.GetDirectoryName(typeof(ItfMainFrm).Assembly.Location);

        public InterTAFTests()
        {
            // The user's data folder (TAF files, settings) goes to a temporary folder.
            Directory.CreateDirectory(m_csHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_csHome);
            File.WriteAllLines(Path.Combine(m_csBin, "Province.txt"), new[] { "RM|Roma", "RE|Reggio Emilia" });
            File.WriteAllLines(Path.Combine(m_csBin, "Comuni.txt"), new[] { "RM|H501|Roma", "RM|A062|Affile", "RE|H223|Reggio nell'Emilia" });
            string csTaf = ItfTAFManagement.TAFFilePath("Roma");
            Directory.CreateDirectory(csTaf.Substring(0, csTaf.LastIndexOf('\\')));
            File.WriteAllLines(csTaf, new[]
            {
                "PF01/0010/H501|12|PF01 spigolo fabbricato|caposaldo|4640000.00|2310000.00|21.50",
                "PF05/0010/H501|15|PF05 pilastro|caposaldo|4640030.00|2310040.00|22.00",
                "PF05/0020/H501|7|PF05 chiodo|caposaldo|4641000.00|2311000.00|30.25|52|4",
                "PF02/0003/A062|3|PF02 cippo|caposaldo|4650000.00|2330000.00|650.00",
                "riga non valida"
            });
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            File.Delete(Path.Combine(m_csBin, "Province.txt"));
            File.Delete(Path.Combine(m_csBin, "Comuni.txt"));
            Directory.Delete(m_csHome, true);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Melbelix Group\InterTAF", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\INTF1.00Inch", false);
        }

        /// <summary>Runs fnAct while a timer hands each newly opened form to fnOnForm.</summary>
        private static void WithModal(Action fnAct, Action<Form> fnOnForm)
        {
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            using (Timer cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += (s, e) =>
                {
                    foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                        if (cForm.Visible && !(cForm is ItfMainFrm))
                            fnOnForm(cForm);
                };
                cTimer.Start();
                fnAct();
                cTimer.Stop();
            }
        }

        /// <summary>Answers "No" to a question box, otherwise closes the form.</summary>
        private static void AnswerNo(Form cForm)
        {
            Button cNo = AllControls(cForm).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "No");
            if (cNo != null) cNo.PerformClick(); else cForm.Close();
        }

        private static IEnumerable<Control> AllControls(Control cParent)
        {
            foreach (Control c in cParent.Controls)
            {
                yield return c;
                foreach (Control k in AllControls(c))
                    yield return k;
            }
        }

        private static T Find<T>(Control cParent, string csName) where T : Control
        {
            Control[] cFound = cParent.Controls.Find(csName, true);
            Assert.True(cFound.Length == 1, csName + " found " + cFound.Length + " times");
            return (T)cFound[0];
        }

        [Fact]
        public void ProgramStopsAtTheLicenceCheck()
        {
            string csDialog = null;
            ItfMainFrm cBefore = Program.MainFrm;
            MethodInfo cMain = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            WithModal(() => cMain.Invoke(null, null), cForm => { csDialog = cForm.Text; cForm.Close(); });
            Assert.Equal("InterTaf", csDialog);
            Assert.Same(cBefore, Program.MainFrm);
        }

        [Fact]
        public void ProvinceSearchFiltersByComuneSheetAndPoint()
        {
            using (ItfMainFrm cFrm = new ItfMainFrm())
            {
                cFrm.Show();
                ItfTAFFindUc cUc = (ItfTAFFindUc)cFrm.CurrentView;
                ComboBox cProv = Find<ComboBox>(cUc, "m_cmbProvince");
                cProv.SelectedIndex = cProv.Items.Cast<ItfProvince>().ToList().FindIndex(p => p.Sigla == "RM");
                Find<Button>(cUc, "m_btnFind").PerformClick();
                Assert.Equal(4, cUc.TAFList.Count);
                Assert.Equal("4 Punti Fiduciali trovati", Find<Label>(cUc, "m_lblResult").Text);

                ComboBox cComuni = Find<ComboBox>(cUc, "m_cmbComuni");
                cComuni.SelectedValue = "H501";
                Assert.Equal(3, cUc.TAFSelectedList.Count);
                Assert.Equal(new[] { "Tutti", "0010", "0020" }, Find<ComboBox>(cUc, "m_cmbFogli").Items.Cast<string>());

                Find<ComboBox>(cUc, "m_cmbFogli").SelectedItem = "0010";
                Assert.Equal(new[] { "PF01/0010/H501", "PF05/0010/H501" }, cUc.TAFSelectedList.Select(t => t.Name));

                Find<TextBox>(cUc, "m_txtPFName").Text = "5";
                Assert.Equal("PF05/0010/H501", cUc.TAFSelectedList.Single().Name);
            }
        }

        [Fact]
        public void MissingProvinceFileIsNotDownloadedWhenDeclined()
        {
            using (ItfMainFrm cFrm = new ItfMainFrm())
            {
                cFrm.Show();
                ItfTAFFindUc cUc = (ItfTAFFindUc)cFrm.CurrentView;
                ComboBox cProv = Find<ComboBox>(cUc, "m_cmbProvince");
                cProv.SelectedIndex = cProv.Items.Cast<ItfProvince>().ToList().FindIndex(p => p.Sigla == "RE");
                string csQuestion = null;
                WithModal(() => Find<Button>(cUc, "m_btnFind").PerformClick(), cForm => { csQuestion = cForm.Text; AnswerNo(cForm); });
                Assert.NotNull(csQuestion);
                Assert.Empty(cUc.TAFList);
                Assert.False(Find<Panel>(cUc, "m_pnlSearch").Enabled);
                Assert.False(File.Exists(ItfTAFManagement.TAFFilePath("Reggio Emilia")));
            }
        }

        [Fact]
        public void FiducialsFromAListAreShownSelected()
        {
            string csList = Path.Combine(m_csHome, "elenco.txt");
            File.WriteAllLines(csList, new[] { "PF05/0020/H501", "PF02/0003/A062", "PF09/0001/Z999" });
            List<ItfTAF> cF, cD;
            List<string> cComm, cProv;
            new ItfTAFManagement().GetFiducialiFromFile(csList, out cF, out cD, out cComm, out cProv);
            Assert.Equal(4, cF.Count);
            Assert.Equal(new[] { "PF05/0020/H501", "PF02/0003/A062" }, cD.Select(t => t.Name));
            Assert.Equal(new[] { "H501", "A062" }, cComm);
            Assert.Equal(new[] { "ROMA" }, cProv);

            using (ItfMainFrm cFrm = new ItfMainFrm())
            {
                cFrm.Show();
                cFrm.ViewTAF(cF, cD, cComm, cProv);
                ItfTAFFindUc cUc = (ItfTAFFindUc)cFrm.CurrentView;
                Assert.Equal("Roma", ((ItfProvince)Find<ComboBox>(cUc, "m_cmbProvince").SelectedItem).Name);
                Assert.Equal(2, Find<ComboBox>(cUc, "m_cmbComuni").Items.Count);
                Assert.Equal(2, Find<DataGridView>(cUc, "m_dgTAF").Rows.Count);
                Assert.Equal("2 Punti Fiduciali trovati", Find<Label>(cUc, "m_lblResult").Text);
            }
        }

        [Fact]
        public void MutualDistancesAreReadAndComputed()
        {
            string csFile = Path.Combine(m_csHome, "misurate.txt");
            File.WriteAllLines(csFile, new[] { "PF01/0010/H501|PF05/0010/H501|50.02", "PF05/0010/H501|PF02/0003/A062|bad" });
            List<string> cComm;
            List<ItfDist> cDist;
            Assert.True(new ItfTAFManagement().GetMisurateFromFile(csFile, out cComm, out cDist));
            Assert.Equal(new[] { "H501" }, cComm);
            Assert.Equal(50.02, cDist.Single().DDist);

            using (ItfMainFrm cFrm = new ItfMainFrm())
            {
                cFrm.Show();
                cFrm.ViewMisurate(cComm, cDist);
                Assert.Single(((DataGridView)cFrm.CurrentView).Rows.Cast<DataGridViewRow>());

                List<ItfTAF> cTAF = new List<ItfTAF>
                {
                    new ItfTAF { Name = "PF01/0010/H501", DNord = 0, DEst = 0 },
                    new ItfTAF { Name = "PF05/0010/H501", DNord = 40, DEst = 30 }
                };
                cFrm.ViewMisurate("RM", "Roma", cTAF);
                DataGridView cGrid = (DataGridView)cFrm.CurrentView;
                Assert.Equal(50.0, ((List<ItfDist>)cGrid.DataSource).Single().DDist, 6);
            }
        }

        [Fact]
        public void MonographAddressNamesThePoint()
        {
            string csUrl;
            Assert.True(new ItfTAFManagement().GetMonografiaUrl(new ItfTAF { Name = "PF05/0010/H501" }, out csUrl));
            Assert.EndsWith("PF05%2F0010%2FH501", csUrl);
            Assert.False(new ItfTAFManagement().GetMonografiaUrl(new ItfTAF(), out csUrl));
        }

        /// <summary>Writes the exchange file (ANLSXML) as Melbelix does before it calls the InterTAF library.</summary>
        private void WriteAnlsXml(params string[] cNames)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_csHome);
            string csXml = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group\\Melbelix 2009\\anlstmp.xml";
            Directory.CreateDirectory(csXml.Substring(0, csXml.LastIndexOf('\\')));
            File.WriteAllLines(csXml, new[] { "<ANLSXML>" }.Concat(cNames).Concat(new[] { "</ANLSXML>" }));
        }

        [Fact]
        public void MelbelixPointsAreLookedUpInTheTAFFiles()
        {
            WriteAnlsXml("<NAME>PF05/0020/H501</NAME>", "<VALUE></VALUE>", "<NAME>PF09/0001/Z999</NAME>", "<VALUE></VALUE>");
            ItfTAF cPF = Assert.Single(Program.ITF_LPF(null, false));
            Assert.Equal("PF05/0020/H501", cPF.Name);
            Assert.Equal(new[] { 4641000.0, 2311000.0, 30.25 }, new[] { cPF.DNord, cPF.DEst, cPF.DQuota });
            Assert.Equal(new[] { 52, 4 }, new[] { cPF.NAttend, cPF.NAttAlt });
        }

        [Fact]
        public void MelbelixMeasuredDistancesAreShown()
        {
            WriteAnlsXml("<NAME value=\"" + 50.02.ToString() + "\">PF01/0010/H501$PF05/0010/H501</NAME>");
            List<ItfDist> cShown = null;
            using (Timer cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += (s, e) =>
                {
                    if (Program.MainFrm == null || !Program.MainFrm.Visible) return;
                    cShown = (List<ItfDist>)((DataGridView)Program.MainFrm.CurrentView).DataSource;
                    Program.MainFrm.Close();
                };
                cTimer.Start();
                Program.ITF_LMIS(null);
            }
            ItfDist cDist = Assert.Single(cShown);
            Assert.Equal(new[] { "PF01/0010/H501", "PF05/0010/H501" }, new[] { cDist.CsPF1, cDist.CsPF2 });
            Assert.Equal(50.02, cDist.DDist);
        }

        [Fact]
        public void SelectedPointsAreExportedToDxf()
        {
            string csDxf = Path.Combine(m_csHome, "elenco_fiduciali.dxf");
            using (ItfMainFrm cFrm = new ItfMainFrm())
            {
                cFrm.Show();
                ItfTAFFindUc cUc = (ItfTAFFindUc)cFrm.CurrentView;
                ComboBox cProv = Find<ComboBox>(cUc, "m_cmbProvince");
                cProv.SelectedIndex = cProv.Items.Cast<ItfProvince>().ToList().FindIndex(p => p.Sigla == "RM");
                Find<Button>(cUc, "m_btnFind").PerformClick();
                DataGridView cGrid = Find<DataGridView>(cUc, "m_dgTAF");
                cGrid.Rows[0].Selected = true;
                cGrid.Rows[1].Selected = true;

                // The save dialog: type the file name and press Save, as a user does.
                WithModal(() => cGrid.ContextMenuStrip.Items["esportaDxfToolStripMenuItem"].PerformClick(), cForm =>
                {
                    ComboBox cName = AllControls(cForm).OfType<ComboBox>().FirstOrDefault(c => c.Text == "elenco_fiduciali.dxf");
                    if (cName == null) { cForm.Close(); return; }
                    cName.Text = csDxf;
                    AllControls(cForm).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                });
            }

            string[] cLines = File.ReadAllLines(csDxf);
            Assert.Equal("EOF", cLines.Last());
            Assert.Equal(2, cLines.Count(l => l == "POINT"));
            Assert.Equal(4, cLines.Count(l => l == "TEXT"));
            Assert.Contains("PF01/0010/H501", cLines);
            Assert.Contains("PUNTI", cLines);
            // The first point at Est 2310000, Nord 4640000, Quota 21.5.
            int nPoint = Array.IndexOf(cLines, "POINT");
            Assert.Equal(new[] { "2310000.0", "4640000.0", "21.5" }, new[] { cLines[nPoint + 6], cLines[nPoint + 8], cLines[nPoint + 10] });
        }
            [Fact]
        public void PrintStartsBeldaLioWithTheSelectedPointsTable()
        {
            // %APPDATA% under Mono follows XDG_CONFIG_HOME; BeldaLio inherits it and reads the hand-over there.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_csHome, "config"));
            string csTemplate = Path.Combine(m_csBin, "ElencoPFTemplate.txd");
            File.WriteAllText(csTemplate, @"{\rtf1\ansi \pard Elenco PF\par
\trowd\cellx2000\cellx4000\cellx6000\cellx8000\cellx9000\cellx10000\cellx11000
\pard\intbl @Table1$\cell\cell\cell\cell\cell\cell\cell\row
\pard\par}");
            int nPid = 0;
            try
            {
                using (ItfMainFrm cFrm = new ItfMainFrm())
                {
                    cFrm.Show();
                    ItfTAFFindUc cUc = (ItfTAFFindUc)cFrm.CurrentView;
                    ComboBox cProv = Find<ComboBox>(cUc, "m_cmbProvince");
                    cProv.SelectedIndex = cProv.Items.Cast<ItfProvince>().ToList().FindIndex(p => p.Sigla == "RM");
                    Find<Button>(cUc, "m_btnFind").PerformClick();
                    DataGridView cGrid = Find<DataGridView>(cUc, "m_dgTAF");
                    cGrid.ClearSelection();
                    cGrid.Rows[0].Selected = true;
                    cGrid.Rows[1].Selected = true;
                    typeof(ItfTAFFindUc).GetMethod("m_LinkPrint_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(cUc, new object[] { null, null });
                }

                // The print job started BeldaLio.exe (beside InterTAF, where ItfCommon.ANTextWordPath looks) with the template.
                string[] cArgs = null;
                for (int i = 0; i < 100 && cArgs == null; i++, System.Threading.Thread.Sleep(100))
                    foreach (string csDir in Directory.GetDirectories("/proc"))
                    {
                        string[] cCmd;
                        try { cCmd = File.ReadAllText(Path.Combine(csDir, "cmdline")).Split('\0'); } catch { continue; }
                        int n = Array.FindIndex(cCmd, a => a == Path.Combine(m_csBin, "BeldaLio.exe"));
                        if (n >= 0 && int.TryParse(Path.GetFileName(csDir), out nPid))
                        {
                            cArgs = cCmd.Skip(n + 1).Where(a => a.Length > 0).ToArray();
                            break;
                        }
                    }
                Assert.True(cArgs != null, "BeldaLio was not started");
                Assert.Equal(new[] { csTemplate }, cArgs);
                System.Threading.Thread.Sleep(3000);
                Assert.False(System.Diagnostics.Process.GetProcessById(nPid).HasExited, "BeldaLio stopped");

                // What BeldaLio reads from those arguments and the hand-over folder: the selected points as @Table1$.
                Type cProgram = Assembly.LoadFrom(Path.Combine(m_csBin, "BeldaLio.exe")).GetType("BeldaLio.Program");
                object[] cOut = { cArgs, null, null, null, null, null };
                cProgram.GetMethod("GetElements", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, cOut);
                Assert.Equal(csTemplate, cOut[1]);
                System.Data.DataTable cTable = ((System.Data.DataSet)cOut[2]).Tables["@Table1$"];
                Assert.Equal(new[] { "PF01/0010/H501", "PF05/0010/H501" }, cTable.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["NomePF"]));
                Assert.Equal(Math.Round(4640000.00, 2).ToString(), cTable.Rows[0]["Nord"]);
                Assert.False(File.Exists(Path.Combine(m_csHome, "config") + @"\Analist Group\beldalio_log.txt"), "BeldaLio logged an error");
            }
            finally
            {
                if (nPid > 0)
                    try { System.Diagnostics.Process.GetProcessById(nPid).Kill(); } catch { }
                File.Delete(csTemplate);
            }
        }
    }
}
