using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using BeldaLio;
using Xunit;

namespace BeldaLio.Tests
{
    /// <summary>
    /// The callers (017, 019, 046, 053) write Tables.xml and values.xml into the BeldaLio folder of
    /// the local folder and start BeldaLio.exe with a template; these tests do the same.
    /// </summary>
    public class BeldaLioTests : IDisposable
    {
        static readonly Type s_program = typeof(ANTextMainFrm).Assembly.GetType("BeldaLio.Program");
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "beldalio_" + Guid.NewGuid().ToString("N"));
        readonly string m_oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public BeldaLioTests()
        {
            Directory.CreateDirectory(m_dir);
            // The local folder (%APPDATA%) under Mono follows XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_dir, "config"));
            Directory.CreateDirectory(Path.Combine(m_dir, "config"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_oldConfig);
            try { Directory.Delete(m_dir, true); } catch { }
        }

        // The same path strings the callers and Program build.
        static string BeldaLioFolder => (string)s_program.GetProperty("LocalFolderPath").GetValue(null) + "\\BeldaLio";

        const string Template = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}
\pard\qc{\b Report superfici}\par
\pard Totale: @Totale$ mq\par
\pard Da cancellare @DELROW$
\par
\trowd\cellx2000\cellx4000\cellx6000
\pard\intbl{\b Nome}\cell{\b Area}\cell{\b Note}\cell\row
\trowd\cellx2000\cellx4000\cellx6000
\pard\intbl @Table1$\cell\cell nessuna\cell\row
\pard Seconda tabella\par
\trowd\cellx3000\cellx6000
\pard\intbl @Table2$\cell\cell\row
\pard Allegato: @ALLEGATO$\par
\pard Fine\par}";

        string Write(string name, string text)
        {
            string path = Path.Combine(m_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        void WriteHandover(string valuesXml)
        {
            Directory.CreateDirectory(BeldaLioFolder);
            var ds = new DataSet();
            var t1 = new DataTable("@Table1$");
            t1.Columns.Add("Nome"); t1.Columns.Add("Area"); t1.Columns.Add("Note"); t1.Columns.Add("Extra");
            t1.Rows.Add("F1", "10,5", "ok", "x");
            t1.Rows.Add("F2", "21", "", "x");
            t1.Rows.Add("F3", "31,5", "ok", "x");
            ds.Tables.Add(t1);
            ds.Tables.Add(new DataTable("@Table2$_DELTABLE"));
            ds.Tables[1].Columns.Add("A");
            ds.Tables[1].Rows.Add("ignored");
            ds.WriteXml(BeldaLioFolder + "\\Tables.xml");
            File.WriteAllText(BeldaLioFolder + "\\values.xml", valuesXml);
        }

        static TXTextControl.TextControl FillTemplate(string template)
        {
            object[] args = { new[] { template }, null, null, null, null, null };
            s_program.GetMethod("GetElements", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            var frm = new ANTextMainFrm("Black", (string)args[1], (Hashtable)args[3], (Hashtable)args[4], (DataSet)args[2], (List<TemplateParams>)args[5]);
            frm.Show();
            return frm.TextControl;
        }

        [Fact]
        public void Template_IsFilledFromTablesXmlAndValuesXml()
        {
            string annex = Write("annex.rtf", @"{\rtf1\ansi \pard Allegato @NUM$ di @NOME$\par}");
            WriteHandover("<?xml version=\"1.0\" encoding=\"utf-8\"?><ANLSXML>" +
                          "<NAME value=\"@Totale$\">31,500</NAME><NAME value=\"@Totale$\">doppio</NAME>" +
                          "<NAME value=\"@DELROW$\">@DELROW$</NAME>" +
                          "<DOC value=\"@ALLEGATO$\" file=\"" + annex + "\" index=\"1\"><params><P name=\"@NUM$\">1</P><P name=\"@NOME$\">Rossi</P></params></DOC>" +
                          "</ANLSXML>");
            string template = Write("report.txd", Template);

            var tx = FillTemplate(template);
            try
            {
                string text = tx.Text;
                // First value of a name wins; @DELROW$ removes its marker and the line end after it.
                Assert.Contains("Totale: 31,500 mq\nDa cancellare \nNome\tArea\tNote\n", text);
                Assert.DoesNotContain("@", text);
                // The template's DOC marker is replaced by the annex, whose own placeholders are filled.
                Assert.Contains("Allegato: Allegato 1 di Rossi", text);

                // _DELTABLE removed the second table; the first got one row per data row.
                Assert.Equal(1, tx.Tables.Count);
                tx.Find("F1", 0, TXTextControl.FindOptions.NoMessageBox);
                var table = tx.Tables.GetItem();
                Assert.Equal(4, table.Rows.Count);
                Assert.Equal(3, table.Columns.Count);
                string[,] expected = { { "Nome", "Area", "Note" }, { "F1", "10,5", "ok" }, { "F2", "21", "" }, { "F3", "31,5", "ok" } };
                for (int r = 1; r <= 4; r++)
                    for (int c = 1; c <= 3; c++)
                        Assert.Equal(expected[r - 1, c - 1], table.Cells.GetItem(r, c).Text);
            }
            finally { tx.FindForm().Close(); }
        }

        [Fact]
        public void SilentMode_JoinsTheBatchDocumentsAndSavesTheResult()
        {
            string a = Write("a.rtf", @"{\rtf1\ansi \pard Cliente @CLIENTE$\par
\trowd\cellx3000\cellx6000
\pard\intbl @RIGHE$\cell\cell\row
\pard\par}");
            string b = Write("b.rtf", @"{\rtf1\ansi \pard Firma @FIRMA$\par}");
            string batch = Write("batch.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><ANLSXML>" +
                "<DOC value=\"" + a + "\" pagebreak=\"0\"><params><P name=\"@CLIENTE$\">Bianchi</P></params>" +
                "<TABLES value=\"@RIGHE$\"><C row=\"1\" col=\"X\">uno</C><C row=\"1\" col=\"Y\">1</C><C row=\"2\" col=\"X\">due</C><C row=\"2\" col=\"Y\">2</C></TABLES></DOC>" +
                "<DOC value=\"" + b + "\" pagebreak=\"1\"><params><P name=\"@FIRMA$\">Verdi</P></params></DOC></ANLSXML>");
            string output = Path.Combine(m_dir, "out.doc");

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeldaLio.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" S \"" + batch + "\" \"" + output + "\"") { UseShellExecute = false, RedirectStandardError = true };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(m_dir, "config");
            using (var p = Process.Start(psi))
            {
                Assert.True(p.WaitForExit(60000), "BeldaLio did not finish");
                Assert.True(p.ExitCode == 0, p.StandardError.ReadToEnd());
            }

            var tx = new TXTextControl.TextControl();
            tx.Load(output, TXTextControl.StreamType.MSWord);
            Assert.Equal("Cliente Bianchi\nuno\t1\ndue\t2\n\n\fFirma Verdi\n", tx.Text);
            Assert.Equal(1, tx.Tables.Count);
        }

        [Fact]
        public void ValuesReaders_PadRowsKeepFirstNamesAndReadImageScaling()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<r><TABLES value=\"T\"><C row=\"1\" col=\"B\">b</C><C row=\"1\" col=\"B\"></C><C row=\"3\" col=\"A\">c</C></TABLES>" +
                        "<params><P n=\"@X$\">1</P><P n=\"@X$\">2</P><P n=\"@LANDSCAPE$\">L</P></params>" +
                        "<images><I n=\"@I1$\">a.png</I><I n=\"@I2$\" s=\"0\">b.png</I></images></r>");

            object[] t = { doc.DocumentElement.ChildNodes[0], null };
            s_program.GetMethod("ReadTable").Invoke(null, t);
            var table = (DataTable)t[1];
            Assert.Equal("T", table.TableName);
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("c", table.Rows[2]["A"]);
            // An empty cell keeps the value already set.
            Assert.Equal("b", table.Rows[0]["B"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["A"]);

            object[] p = { doc.DocumentElement.ChildNodes[1], null };
            s_program.GetMethod("ReadParameters", new[] { typeof(XmlNode), typeof(Hashtable).MakeByRefType() }).Invoke(null, p);
            var fields = (Hashtable)p[1];
            Assert.Equal("1", fields["@X$"]);
            Assert.Equal("L", fields["@LANDSCAPE$"]);
            Assert.Equal("", fields["@PORTRAIT$"]);

            object[] i = { doc.DocumentElement.ChildNodes[2], null };
            s_program.GetMethod("ReadImages").Invoke(null, i);
            var images = (Hashtable)i[1];
            Assert.Equal(2, images.Count);
            var scaled = images["@I1$"];
            var plain = images["@I2$"];
            Assert.True((bool)scaled.GetType().GetProperty("Scaled").GetValue(scaled));
            Assert.False((bool)plain.GetType().GetProperty("Scaled").GetValue(plain));
        }
    }
}
