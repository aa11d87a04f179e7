using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static AnPregeoMngr.AnPregeoInterface;

namespace AnPregeoMngr.Tests
{
    public class AnPregeoInterfaceTests : IDisposable
    {
        readonly PregeoArchive m_cArch = new PregeoArchive();

        public void Dispose()
        {
            AnPregeoInterface.StatoLibretto = string.Empty;
            AnPregeoInterface.PregeoPath = string.Empty;
            m_cArch.Dispose();
        }

        static PregeoToken Token(string csProt, string csDat)
        {
            return new PregeoToken() { nAnno = 2024, csProtocollo = csProt, csNatura = "S", csLibretto = csDat, csNomeDat = csProt + ".dat" };
        }

        [Fact]
        public void Export_Salva_InsertsTheLibrettoThenUpdatesIt()
        {
            m_cArch.AddLibretto(41, "2023", "A100", "E", "S", "0|vecchio|");
            // elab.exe of the Pregeo folder can't be had: the save goes on without it.
            AnPregeoInterface.PregeoPath = Path.Combine(m_cArch.Dir, "PREGEO");
            using (AnPregeoInterface cPI = new AnPregeoInterface())
            {
                PregeoToken cPT = Token("B200", "0|primo|");
                Assert.Equal(AnPregeoStatus.Ok, cPI.ConnectToDb(m_cArch.DbPath, AnPregeoMode.Export, cPT));
                Assert.Equal(AnPregeoStatus.Ok, cPI.AddOrUpdateLibretto(true, false));

                Assert.Equal(42L, m_cArch.Scalar("SELECT IDLibretto FROM arch2 WHERE Protocollo = 'B200'"));
                Assert.Equal("I|N|N|0|primo|", m_cArch.Scalar("SELECT Stato || '|' || agg || '|' || EstrattoAssociato || '|' || dat FROM arch2 WHERE Protocollo = 'B200'"));

                // The same Anno/Protocollo/Natura again: the row is updated, not added.
                AnPregeoInterface.StatoLibretto = "E";
                cPT.csLibretto = "0|secondo|";
                cPT.csAgg = "AGG";
                Assert.Equal(AnPregeoStatus.Ok, cPI.AddOrUpdateLibretto(false, false));
                Assert.Equal(2L, m_cArch.Scalar("SELECT COUNT(*) FROM arch2"));
                Assert.Equal("E|AGG|4|0|secondo|", m_cArch.Scalar("SELECT Stato || '|' || agg || '|' || EstrattoAssociato || '|' || dat FROM arch2 WHERE Protocollo = 'B200'"));
            }
        }

        [Fact]
        public void ExistLibretto_FindsTheKeyOrGivesTheNextId()
        {
            using (AnPregeoInterface cPI = new AnPregeoInterface())
            {
                // An empty archive: MAX(IDLibretto) is NULL and the first libretto gets id 1.
                cPI.ConnectToDb(m_cArch.DbPath, AnPregeoMode.Export, Token("C300", ""));
                int nFirst;
                Assert.False(cPI.ExistLibretto(2024, "C300", "S", out nFirst));
                Assert.Equal(1, nFirst);
                Assert.False(cPI.ExistLibretto1(2024, "C300", "S", out nFirst));
                Assert.Equal(1, nFirst);
            }
            m_cArch.AddLibretto(7, "2024", "C300", "I", "S", "");
            m_cArch.AddLibretto(9, "2024", "C301", "I", "S", "");
            using (AnPregeoInterface cPI = new AnPregeoInterface())
            {
                cPI.ConnectToDb(m_cArch.DbPath, AnPregeoMode.Export, Token("C300", ""));
                int nID;
                Assert.True(cPI.ExistLibretto(2024, "C300", "S", out nID));
                Assert.Equal(1, nID);
                Assert.True(cPI.ExistLibretto1(2024, "C300", "S", out nID));
                Assert.Equal(7, nID);
                Assert.False(cPI.ExistLibretto(2024, "C300", "T", out nID));
                Assert.Equal(10, nID);
                // A quote in the protocol is escaped, not taken as SQL.
                Assert.False(cPI.ExistLibretto1(2024, "C3' OR '1'='1", "S", out nID));
                Assert.Equal(10, nID);
            }
        }

        [Fact]
        public void FillGrid_FiltersTheListAndGivesTheSelectedLibretto()
        {
            m_cArch.AddLibretto(1, "2023", "D100", "E", "S", "0|d100|");
            m_cArch.AddLibretto(2, "2024", "D200", "I", "S", "0|d200|");
            m_cArch.AddLibretto(3, "2024", "E200", "B", "S", "0|e200|");
            using (Form cForm = new Form())
            using (AnPregeoInterface cPI = new AnPregeoInterface())
            {
                cForm.Controls.Add(cPI);
                cForm.Show();
                cPI.ConnectToDb(m_cArch.DbPath, AnPregeoMode.Export, Token("X", ""));
                DataGridView cGrid = FindGrid(cPI);

                Assert.Equal(AnPregeoStatus.Ok, cPI.FillGrid(AnPregeoElab.Tutti));
                Assert.Equal(3, cGrid.Rows.Count);
                // Newest IDLibretto first.
                Assert.Equal("E200", cGrid.Rows[0].Cells[1].Value);

                cPI.CurAnno = "2024";
                cPI.CurProt = "D";
                Assert.Equal(AnPregeoStatus.Ok, cPI.FillGrid(AnPregeoElab.Inserito));
                Assert.Equal(1, cGrid.Rows.Count);

                cGrid.Rows[0].Selected = true;
                string csData = string.Empty;
                int nID = 0;
                Assert.Equal(AnPregeoStatus.Ok, cPI.GetDataFromField("dat", ref csData, ref nID));
                Assert.Equal("0|d200|", csData);
                Assert.Equal(2, nID);

                cPI.CurProt = "Z";
                cPI.FillGrid(AnPregeoElab.Tutti);
                Assert.Equal(0, cGrid.Rows.Count);
            }
        }

        static DataGridView FindGrid(Control cParent)
        {
            foreach (Control c in cParent.Controls)
            {
                if (c is DataGridView) return (DataGridView)c;
                DataGridView g = FindGrid(c);
                if (g != null) return g;
            }
            return null;
        }

        [Fact]
        public void GetCoord_WritesThePointsOfTheLibretto()
        {
            m_cArch.AddLibretto(5, "2024", "F100", "E", "S", "");
            m_cArch.Exec("INSERT INTO Punti VALUES (5, 'PF01', 100.5, 200.25, 10, 0.01, 0.02, 0.03, 0), (5, '12', 1, 2, 3, 0, 0, 0, 1), (6, 'X', 0, 0, 0, 0, 0, 0, 0)");
            string csOut = Path.Combine(m_cArch.Dir, "coordinate.dat");
            using (AnPregeoInterface cPI = new AnPregeoInterface())
            {
                cPI.ConnectToDb(m_cArch.DbPath, AnPregeoMode.Export, Token("F100", ""));
                Assert.Equal(AnPregeoStatus.Ok, cPI.GetCoord(5, csOut));
                string[] lines = File.ReadAllLines(csOut);
                Assert.Equal(2, lines.Length);
                Assert.Equal("PF01|100.5|200.25|10|0.01|0.02|0.03|0|", lines[0].Replace(',', '.'));
                Assert.StartsWith("12|1|2|3|", lines[1]);

                // No points: nothing is written.
                string csNone = Path.Combine(m_cArch.Dir, "none.dat");
                Assert.Equal(AnPregeoStatus.Ok, cPI.GetCoord(99, csNone));
                Assert.False(File.Exists(csNone));
                Assert.Equal(AnPregeoStatus.BadParam, cPI.GetCoord(5, string.Empty));
            }
        }

        [Fact]
        public void ConvertFileIntoString_JoinsLinesWithCrLf()
        {
            string csFile = Path.Combine(m_cArch.Dir, "libretto.dat");
            File.WriteAllText(csFile, "0|2024|B200|\n9|10|\n");
            string csData;
            Assert.Equal(AnPregeoStatus.Ok, AnPregeoInterface.ConvertFileIntoString(csFile, out csData));
            Assert.Equal("0|2024|B200|\r\n9|10|\r\n", csData);
            Assert.Equal(AnPregeoStatus.Ok, AnPregeoInterface.ConvertFileIntoString(Path.Combine(m_cArch.Dir, "manca.dat"), out csData));
            Assert.Equal("N", csData);
            Assert.Equal(AnPregeoStatus.BadParam, AnPregeoInterface.ConvertFileIntoString("", out csData));
        }

        [Fact]
        public void Import_LoadsTheSelectedLibrettoIntoTheDrawingPane()
        {
            // Import mode: the pane's CAD host and engine (analistjobs.dll's stand-in); pane 2 writes the selected
            // row's dat to CurDatFile and loads it.
            m_cArch.AddLibretto(7, "2024", "F100", "E", "S", "0|20240110|F100|A509|0012|00345|ROSSI|GEOMETRA|AV|\r\n1|100|1.5||\r\n2|101|0|100|50|1.5||\r\n");
            using (Form cForm = new Form())
            using (AnPregeoInterface cPI = new AnPregeoInterface())
            {
                cForm.Controls.Add(cPI);
                cForm.Show();
                Assert.Equal(AnPregeoStatus.Ok, cPI.ConnectToDb(m_cArch.DbPath, AnPregeoMode.Import, Token("X", "")));
                Assert.Equal(AnPregeoStatus.BadParam, cPI.DoStoreLib());
                Assert.Equal(AnPregeoStatus.Ok, cPI.FillGrid(AnPregeoElab.Tutti));
                FindGrid(cPI).Rows[0].Selected = true;
                string csDat = Path.Combine(m_cArch.Dir, "cur.dat");
                cPI.CurDatFile = csDat;
                Assert.Equal(AnPregeoStatus.Ok, cPI.DoStoreLib());
                Assert.StartsWith("0|20240110|F100|", File.ReadAllText(csDat));
            }
        }

        [Fact]
        public void Launchers_CheckParamsAndFailWithoutPregeo()
        {
            Assert.Equal(AnPregeoStatus.BadParam, AnPregeoLaunch.ProcessExec("2024", "", "S", m_cArch.Dir));
            Assert.Equal(AnPregeoStatus.BadParam, AnPregeoLaunch.ProcessExec("2024", "B200", "S", ""));
            Assert.Equal(AnPregeoStatus.Fail, AnPregeoLaunch.ProcessExec("2024", "B200", "S", Path.Combine(m_cArch.Dir, "PREGEO")));
            Assert.Equal(AnPregeoStatus.BadParam, AnPregeoLaunch1.ProcessExec("", m_cArch.Dir));
            Assert.Equal(AnPregeoStatus.Fail, AnPregeoLaunch1.ProcessExec("42", m_cArch.Dir));
        }
    }
}
