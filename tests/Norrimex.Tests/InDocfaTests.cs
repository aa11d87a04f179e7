using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using AnJobs;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The InDocfa palette's DC_* jobs, called as Commands.InDocfa calls them after building the (WPF) palette set: on a
    /// drawing with a sheet outline tagged as DC_B1 tags it and room outlines on the layers DC_CP_* draw on.
    /// </summary>
    [Collection("AcadHost")]
    public class InDocfaTests : IDisposable
    {
        private readonly string m_csHome = Path.Combine(Path.GetTempPath(), "norrimex_indocfa_" + Guid.NewGuid().ToString("N"));
        private readonly string m_csOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public InDocfaTests()
        {
            // %APPDATA% (where DC_B4 writes its XML) under Mono follows this.
            Directory.CreateDirectory(m_csHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_csHome);
            EngineJobsTests.NewEngine();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_csOldConfig);
            try { Directory.Delete(m_csHome, true); } catch { }
        }

        /// <summary>A closed w by h rectangle from (x, y) on that layer, typed (AN_POLY_TYPE) when nType is given.</summary>
        private static long Outline(string csLayer, double x, double y, double w, double h, int nType = 0)
        {
            Program.LayerMng.Create(csLayer, 1, out long nLayerId);
            var cPoints = new List<AnPoint3d> { new AnPoint3d(x, y, 0), new AnPoint3d(x + w, y, 0), new AnPoint3d(x + w, y + h, 0), new AnPoint3d(x, y + h, 0) };
            Assert.True(Program.PromptMng.AddPolyline(cPoints, csLayer, true, out double dArea, out long nId));
            if (nType > 0)
                Program.Database.SetXData(nId, AnCommon.AppXDataName, AnInDocfaMng.TAG_POLYTYPE, nType.ToString());
            return nId;
        }

        private static void Scheda(string csName, double x)
        {
            long nId = Outline("CARTIGLIO", x, 0, 100, 100);
            Program.Database.SetXData(nId, AnCommon.AppXDataName, AnInDocfaMng.TAG_SCHEDA, csName);
        }

        /// <summary>DC_B4; gives each DOC of the XML it writes (the template, and the parameters by name), BeldaLio's arguments.</summary>
        private static List<(string Template, Dictionary<string, string> Params)> DatiMetrici(out string[] cArgs)
        {
            AnInDocfaMng.DatiMetrici();
            int nPid = LinkedPartsJobsTests.StartedProcess(AnCommon.ANTextWordPath, out cArgs);
            if (nPid > 0)
                try { Process.GetProcessById(nPid).Kill(); } catch { }
            return XDocument.Load(AnCommon.InDocfaXmlDatiMetriciPath).Root.Elements("DOC").Select(d => ((string)d.Attribute("value"),
                d.Element("params").Elements("NAME").ToDictionary(n => (string)n.Attribute("value"), n => n.Value))).ToList();
        }

        [Fact]
        public void DatiMetriciOpensBeldaLioOnTheShippedTemplatesFilled()
        {
            // DC_B4 on a sheet with a main room (A) and a main C room (A1): BeldaLio, started on the XML, opens the AB and
            // the C template and fills every parameter.
            Scheda("Sub1", 0);
            Outline(AnInDocfaMng.LayerDocfaPoligoniA, 10, 10, 4, 5, 1);
            Outline(AnInDocfaMng.LayerDocfaPoligoniA1, 30, 10, 5, 6, 10);
            var cDocs = DatiMetrici(out string[] cArgs);
            Assert.Equal(new[] { "M", AnCommon.InDocfaXmlDatiMetriciPath }, cArgs);
            Assert.Equal(new[] { AnCommon.InDocfaABPath, AnCommon.InDocfaCPath }, cDocs.Select(d => d.Template));
            Assert.All(cDocs, d => Assert.True(File.Exists(d.Template), d.Template));

            Assembly cBeldaLio = Assembly.LoadFrom(Path.Combine(AnCommon.ExecutingAssemblyFolderPath, "BeldaLio", "BeldaLio.exe"));
            var cFrm = (Form)Activator.CreateInstance(cBeldaLio.GetType("BeldaLio.ANTextMainFrm"), cArgs[1]);
            try
            {
                cFrm.Show();
                object cTx = cFrm.GetType().GetProperty("TextControl").GetValue(cFrm);
                string csText = (string)cTx.GetType().GetProperty("Text").GetValue(cTx);
                Assert.Contains("Scheda Sub1\n", csText);
                Assert.Contains("Vani principali, superficie: 20.00\n", csText);
                Assert.Contains("Locali principali, superficie utile: 30.00\n", csText);
                Assert.DoesNotContain("@", csText);
            }
            finally { cFrm.Close(); }
        }

        [Fact]
        public void InfoVaniTypesTheRoomPickedAmongItsLayersTypes()
        {
            // DC_VANI: a pick inside a room on layer A (in a larger room on layer A) tells the smaller one, offers the three
            // types of layer A and writes the one chosen; DC_B4 then counts it as that type.
            Scheda("Sub1", 0);
            Outline(AnInDocfaMng.LayerDocfaPoligoniA, 5, 5, 50, 50);
            long nRoom = Outline(AnInDocfaMng.LayerDocfaPoligoniA, 10, 10, 4, 5);
            var cOutput = new StringWriter();
            CommandHost.Output = cOutput;
            CommandHost.Input = new StringReader("12,12\n3\n");
            AnInDocfaMng.InfoVani();
            string csLog = cOutput.ToString();
            Assert.Contains("A = Vani Principali e Acc. Diretti - Superficie: 20\n", csLog);
            Assert.Contains("\n3 = AB Accessori Diretti: corridoi, ripostigli, ...", csLog);
            Assert.DoesNotContain("\n10 = ", csLog);
            Assert.True(Program.Database.GetXData(nRoom, AnCommon.AppXDataName, AnInDocfaMng.TAG_POLYTYPE, out string csType));
            Assert.Equal("3", csType);
            var cParams = Assert.Single(DatiMetrici(out _)).Params;
            Assert.Equal(("20.00", "1"), (cParams["@SUP_DIRETTI2$"], cParams["@NUM_DIRETTI2$"]));
        }

        [Fact]
        public void InfoVaniTypesARoomThatCarriesAHyperlink()
        {
            // DC_VANI on a room outline with a hyperlink, which AutoCAD keeps as XData of its application PE_URL: the type
            // chosen is written in the plug-in's own XData, where it is read back.
            Scheda("Sub1", 0);
            long nRoom = Outline(AnInDocfaMng.LayerDocfaPoligoniA, 10, 10, 4, 5);
            Database cDb = CommandHost.ActiveDocument.Database;
            using (Transaction tr = cDb.TransactionManager.StartTransaction())
            {
                var cRegApps = (RegAppTable)tr.GetObject(cDb.RegAppTableId, OpenMode.ForWrite);
                var cPeUrl = new RegAppTableRecord { Name = "PE_URL" };
                cRegApps.Add(cPeUrl);
                tr.AddNewlyCreatedDBObject(cPeUrl, true);
                tr.GetObject(new ObjectId(new IntPtr(nRoom)), OpenMode.ForWrite).XData =
                    new ResultBuffer(new TypedValue(1001, "PE_URL"), new TypedValue(1000, "http://www.example.com/vano"));
                tr.Commit();
            }
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("12,12\n3\n");
            AnInDocfaMng.InfoVani();
            Assert.True(Program.Database.GetXData(nRoom, AnCommon.AppXDataName, AnInDocfaMng.TAG_POLYTYPE, out string csType));
            Assert.Equal("3", csType);
        }

        [Fact]
        public void DatiMetriciSumsDependenciesAndOpenAreas()
        {
            // DC_B4: a sheet with only the C dependencies and open area, another with the AB ones.
            Scheda("C1", 0);
            Outline(AnInDocfaMng.LayerDocfaPoligoniD, 10, 10, 10, 2, 14);
            Outline(AnInDocfaMng.LayerDocfaPoligoniE, 30, 10, 5, 2, 15);
            Outline(AnInDocfaMng.LayerDocfaPoligoniF, 50, 10, 10, 3, 16);
            Scheda("AB1", 200);
            Outline(AnInDocfaMng.LayerDocfaPoligoniD, 210, 10, 4, 5, 6);
            Outline(AnInDocfaMng.LayerDocfaPoligoniE, 230, 10, 2, 5, 7);
            Outline(AnInDocfaMng.LayerDocfaPoligoniF, 250, 10, 10, 4, 8);
            Outline(AnInDocfaMng.LayerDocfaPoligoniF, 270, 10, 5, 2, 9);
            var cDocs = DatiMetrici(out _);
            var cC = cDocs.Single(d => d.Params["@NOME_SCHEDA$"] == "C1");
            Assert.Equal(AnCommon.InDocfaCPath, cC.Template);
            Assert.Equal(("20.00", "10.00", "30.00"), (cC.Params["@ESCL_LORDA$"], cC.Params["@ESCL_NON_LORDA$"], cC.Params["@SCOP_ESCL_LORDA$"]));
            var cAB = cDocs.Single(d => d.Params["@NOME_SCHEDA$"] == "AB1");
            Assert.Equal(AnCommon.InDocfaABPath, cAB.Template);
            Assert.Equal(("20.00", "10.00", "40.00", "10.00", "50.00"), (cAB.Params["@SUP_ESCL$"], cAB.Params["@SUP_ESCL_NON$"],
                cAB.Params["@SUP_SCOP1$"], cAB.Params["@SUP_SCOP2$"], cAB.Params["@SUP_SCOP_TOT$"]));
        }
    }
}
