/*
 * Starts the ANTextMainFrm editor in one of three modes, chosen by the first command-line
 * argument, after setting an Italian culture with six-digit number formatting. In template mode
 * the arguments carry a template path, a table XML string and a parameter XML string. GetElements
 * parses these into a DataSet and two name-keyed hashtables, one of field text and one of ANImage
 * entries, then merges in files from the per-user application data folder. Parsing errors are
 * written to a log file and shown in a message box.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

namespace BeldaLio
{
    static class Program
    {
        public static string m_csFileTmp = @"c:\pippo.doc";
        public static bool m_bIsSaveOption = false;

        /// <summary>
        /// Every read builds the path under the user's roaming application data folder and creates
        /// the folder if it is missing, so callers can write into it without checking.
        /// </summary>
        public static string LocalFolderPath
        {
            get
            {
                string csFolderLocal = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Analist Group";
                if (!Directory.Exists(csFolderLocal))
                    Directory.CreateDirectory(csFolderLocal);
                return csFolderLocal;
            }
        }

        /// <summary>
        /// The old log is deleted first, so the file only ever holds the text of the most recent
        /// call, not a history.
        /// </summary>
        public static void CreateFileLog(string csText)
        {
            string csFileLog = LocalFolderPath + @"\beldalio_log.txt";
            if (File.Exists(csFileLog))
                File.Delete(csFileLog);
            StreamWriter cWriter = new StreamWriter(csFileLog);
            cWriter.Write(csText);
            cWriter.Flush();
            cWriter.Close();
        }


        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main(string[] Args)
        {
            SetCurrentCulture();
            // A first argument of "M"/"m" or "S" selects a mode. Any other value is taken as a
            // template path by GetElements. With no arguments, the form opens on an empty template
            // with null data.
            if (Args.Length > 0)
            {
                if (Args[0] == "M" || Args[0] == "m")
                {
                    string csFileName = "";
                    if (Args.Length > 1)
                        csFileName = Args[1];
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // The user settings are saved only after Run returns, that is, after the main
                    // form has closed, in every branch.
                    Application.Run(new ANTextMainFrm(csFileName));
                    BeldaLio.Properties.Settings.Default.Save();
                    return;
                }
                // Save mode: the form runs fully transparent (Opacity 0), and m_bIsSaveOption is
                // set before it is built so the form can read it. A third argument replaces the
                // default output path in m_csFileTmp. Unlike "M", only an upper-case "S" matches.
                if (Args[0] == "S")
                {
                    string csFileName = "";
                    if (Args.Length > 1)
                        csFileName = Args[1];
                    if (Args.Length > 2)
                        m_csFileTmp = Args[2];

                    m_bIsSaveOption = true;
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    ANTextMainFrm cFrm = new ANTextMainFrm(csFileName);
                    cFrm.Opacity = 0;
                    Application.Run(cFrm);
                    BeldaLio.Properties.Settings.Default.Save();
                    return;
                }
                string csTemplate;
                DataSet cDataSet;
                Hashtable cFields;
                Hashtable cImages;
                List<TemplateParams> cTemplates;
                GetElements(Args, out csTemplate, out cDataSet, out cFields, out cImages, out cTemplates);
                Application.EnableVisualStyles();
                Application.Run(new ANTextMainFrm("Black", csTemplate, cFields, cImages, cDataSet, cTemplates));
                BeldaLio.Properties.Settings.Default.Save();
            }
            else
            {
                Application.EnableVisualStyles();
                Application.Run(new ANTextMainFrm("Black", "", null, null, null, null));
                BeldaLio.Properties.Settings.Default.Save();
            }
        }

        private static void SetCurrentCulture()
        {
            // The UI culture stays plain it-IT. Only CurrentCulture is replaced below by a
            // customised copy.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("it-IT");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("it-IT");
            // Passing false ignores user overrides from the control panel, so the separators are
            // exactly those set next. NumberDecimalDigits 6 makes default "N" formatting show six
            // decimals, e.g. 1234.5 becomes "1.234,500000".
            System.Globalization.CultureInfo cCInfo = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name, false);
            cCInfo.NumberFormat.NumberDecimalSeparator = ",";
            cCInfo.NumberFormat.NumberGroupSeparator = ".";
            cCInfo.NumberFormat.NumberDecimalDigits = 6;
            System.Threading.Thread.CurrentThread.CurrentCulture = cCInfo;
        }

        /// <summary>
        /// All outputs are created before the try, so callers always get non-null objects even when
        /// parsing fails partway. Whatever was filled before an exception is kept.
        /// </summary>
        private static void GetElements(string[] Args, out string csTemplate, out DataSet cDataSet, out Hashtable cFields,
                                        out Hashtable cImages, out List<TemplateParams> cTemplates)
        {
            cDataSet = new DataSet();
            cFields = new Hashtable();
            cImages = new Hashtable();
            cTemplates = new List<TemplateParams>();
            csTemplate = "";
            try
            {
                csTemplate = @"C:\Sviluppo\Norrimex\Norrimex\bin\Debug\Template\ANLibXYZTemplate.txd";
                if (Args.Length > 0)
                    csTemplate = Args[0];

                // The second argument is table data as an XML string, read directly into the
                // DataSet. The Tables.xml file loaded below adds to the same DataSet.
                if (Args.Length > 1)
                {
                    string csXML = Args[1];
                    TextReader cReader = new StringReader(csXML);
                    cDataSet.ReadXml(cReader);
                }
                // The third argument is parameter XML holding NAME and IMAGE elements. This
                // overload also adds the @DELROW$ field.
                if (Args.Length > 2)
                {
                    string csXML = Args[2];
                    TextReader cReader = new StringReader(csXML);
                    ReadParameters(cReader, out cFields, out cImages);
                }

                string csFolder = LocalFolderPath + "\\BeldaLio";
                string csXMLFileNameTables = csFolder + @"\Tables.xml";
                if (File.Exists(csXMLFileNameTables))
                    using (Stream cStream = File.OpenRead(csXMLFileNameTables)) cDataSet.ReadXml(cStream);
                csXMLFileNameTables = csFolder + @"\values.xml";
                // If values.xml exists, both hashtables are replaced with new ones read from it,
                // not merged. Anything parsed from the third argument, including @DELROW$, is then
                // discarded.
                if (File.Exists(csXMLFileNameTables))
                    ReadParameters(csXMLFileNameTables, out cFields, out cImages);
                // The per-template DOC entries come from the same values.xml. ReadTemplatesParams
                // returns an empty list when that file is absent.
                ReadTemplatesParams(csXMLFileNameTables, out cTemplates);
            }
            catch (Exception ex)
            {
                CreateFileLog(ex.Message);
                MessageBox.Show(ex.Message);
            }
        }

        private static void ReadTemplatesParams(string csFileName, out List<TemplateParams> cTemplates)
        {
            cTemplates = new List<TemplateParams>();
            if (!File.Exists(csFileName))
                return;
            XmlDocument cDoc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities referenced by the
            // file.
            cDoc.XmlResolver = null;
            using (Stream cStream = File.OpenRead(csFileName)) cDoc.Load(cStream);
            XmlNodeList cNodeList = cDoc.DocumentElement.SelectNodes("//ANLSXML/DOC");
            foreach (XmlNode cNodeTemplate in cNodeList)
            {
                Application.DoEvents();
                DataSet cDSTemplate = new DataSet();
                Hashtable cHTParams = new Hashtable();
                Hashtable cHTImages = new Hashtable();
                // Each DOC element must carry value, file and index attributes. If one is missing,
                // the indexer returns null and reading InnerText throws, which ends the whole
                // read.
                string csValue = cNodeTemplate.Attributes["value"].InnerText;
                string csFile = cNodeTemplate.Attributes["file"].InnerText;
                string csIndex = cNodeTemplate.Attributes["index"].InnerText;
                XmlNodeList cNodeListIn = cNodeTemplate.ChildNodes;
                foreach (XmlNode cNodeTemplateIn in cNodeListIn)
                {
                    // If a DOC has several params or images children, each call replaces the
                    // hashtable, so only the last one counts. Each TABLES child becomes its own
                    // DataTable.
                    if (cNodeTemplateIn.Name == "params")
                        ReadParameters(cNodeTemplateIn, out cHTParams);
                    else if (cNodeTemplateIn.Name == "TABLES")
                    {
                        DataTable cTable;
                        ReadTable(cNodeTemplateIn, out cTable);
                        // DataSet rejects two tables with the same name, so two TABLES children
                        // with the same value attribute throw here.
                        cDSTemplate.Tables.Add(cTable);
                    }
                    else if (cNodeTemplateIn.Name == "images")
                    {
                        ReadImages(cNodeTemplateIn, out cHTImages);
                    }
                }
                TemplateParams cTemp = new TemplateParams(csIndex, csValue, csFile, cHTParams, cHTImages, cDSTemplate);
                cTemplates.Add(cTemp);
            }
        }

        /// <summary>
        /// Each child cell gives a 1-based row attribute, a column name and its text. Columns
        /// appear in first-seen order, and rows are added as needed. For example, cells (row 1, col
        /// A), (row 1, col B) and (row 2, col A) give two rows and columns A and B. Row 2's B is
        /// never visited and stays DBNull.
        /// </summary>
        public static void ReadTable(XmlNode cNodeTable, out DataTable cTable)
        {
            cTable = new DataTable("");
            try
            {
                string csTableName = cNodeTable.Attributes["value"].InnerText;
                cTable = new DataTable(csTableName);
                XmlNodeList cCells = cNodeTable.ChildNodes;
                List<string> csRows = new List<string>();
                foreach (XmlNode cNodeCell in cCells)
                {
                    string csRow = cNodeCell.Attributes["row"].InnerText;
                    string csCol = cNodeCell.Attributes["col"].InnerText;
                    int nRow = Convert.ToInt32(csRow) - 1;
                    if (!cTable.Columns.Contains(csCol))
                        cTable.Columns.Add(csCol);
                    // A row is appended the first time a row label is seen. The loop below then
                    // pads the table until index nRow exists, so row labels that skip numbers
                    // still land at the right index.
                    if (!csRows.Contains(csRow))
                    {
                        cTable.Rows.Add(cTable.NewRow());
                        csRows.Add(csRow);
                    }
                    while (cTable.Rows.Count <= nRow)
                        cTable.Rows.Add(cTable.NewRow());
                    string csValue = cNodeCell.InnerText;
                    if (!string.IsNullOrEmpty(csValue))
                        cTable.Rows[nRow][csCol] = csValue;
                    // Only the visited cell is blanked: a cell with empty text becomes "" rather
                    // than DBNull.
                    if (cTable.Rows[nRow][csCol] == null || cTable.Rows[nRow][csCol] == DBNull.Value)
                        cTable.Rows[nRow][csCol] = "";
                }
            }
            catch (Exception ex)
            {
                CreateFileLog(ex.Message);
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// The key is each child's first attribute, whatever its name, and the value is its inner
        /// text. A later duplicate key is ignored.
        /// </summary>
        public static void ReadParameters(XmlNode cNodeParams, out Hashtable cFields)
        {
            cFields = new Hashtable();
            XmlNodeList cParams = cNodeParams.ChildNodes;
            foreach (XmlNode cParam in cParams)
            {
                string csValue = cParam.InnerText;
                string csName = cParam.Attributes[0].InnerText;
                if (!cFields.ContainsKey(csName))
                    cFields.Add(csName, csValue);
            }
            // @LANDSCAPE$ and @PORTRAIT$ always end up in the table, empty unless the node
            // supplied them.
            if (!cFields.ContainsKey("@LANDSCAPE$"))
                cFields.Add("@LANDSCAPE$", "");
            if (!cFields.ContainsKey("@PORTRAIT$"))
                cFields.Add("@PORTRAIT$", "");
        }

        public static void ReadImages(XmlNode cNodeParams, out Hashtable cFields)
        {
            cFields = new Hashtable();
            XmlNodeList cParams = cNodeParams.ChildNodes;
            foreach (XmlNode cParam in cParams)
            {
                bool bScaled = true;
                string csValue = cParam.InnerText;
                string csName = cParam.Attributes[0].InnerText;
                // Only a second attribute equal to "0" turns scaling off. A missing attribute or
                // any other value leaves the image scaled. Page break is always false for images
                // read here.
                if (cParam.Attributes.Count > 1)
                    if (cParam.Attributes[1].InnerText == "0")
                        bScaled = false;
                bool bPageBreak = false;
                ANImage cImage = new ANImage(csValue, bPageBreak);
                cImage.Scaled = bScaled;
                if (!cFields.ContainsKey(csName))
                    cFields.Add(csName, cImage);
            }
        }

        private static void ReadParameters(TextReader csXML, out Hashtable cFields, out Hashtable cImages)
        {
            cFields = new Hashtable();
            cImages = new Hashtable();
            XmlDocument cDoc = new XmlDocument();
            cDoc.XmlResolver = null;
            cDoc.Load(csXML);
            // The "//" path matches NAME children of any ANLSXML element in the document, not only
            // the root.
            XmlNodeList cNodeList = cDoc.DocumentElement.SelectNodes("//ANLSXML/NAME");
            foreach (XmlNode cNode in cNodeList)
            {
                string csValue = cNode.InnerText;
                string csName = cNode.Attributes[0].InnerText;
                if (!cFields.ContainsKey(csName))
                    cFields.Add(csName, csValue);
            }
            // Add, unlike the guarded adds above, throws if a NAME element already used the
            // @DELROW$ key. The file overload below does not add this key.
            cFields.Add("@DELROW$", "");
            cNodeList = cDoc.DocumentElement.SelectNodes("//ANLSXML/IMAGE");
            foreach (XmlNode cNode in cNodeList)
            {
                string csValue = cNode.InnerText;
                string csName = cNode.Attributes[0].InnerText;
                bool bScaled = true;
                if (cNode.Attributes.Count > 1)
                    if (cNode.Attributes[1].InnerText == "0")
                        bScaled = false;
                // As with fields, the first IMAGE with a given name wins, and later duplicates are
                // skipped.
                if (!cImages.ContainsKey(csName))
                {
                    ANImage cImage = new ANImage(csValue, false);
                    cImage.Scaled = bScaled;
                    cImages.Add(csName, cImage);
                }
            }
        }

        private static void ReadParameters(string csFileName, out Hashtable cFields, out Hashtable cImages)
        {
            cFields = new Hashtable();
            cImages = new Hashtable();
            XmlDocument cDoc = new XmlDocument();
            cDoc.XmlResolver = null;
            // The stream is closed as soon as loading ends, so values.xml is not held open while
            // ReadTemplatesParams reopens it.
            using (Stream cStream = File.OpenRead(csFileName)) cDoc.Load(cStream);
            XmlNodeList cNodeList = cDoc.DocumentElement.SelectNodes("//ANLSXML/NAME");
            foreach (XmlNode cNode in cNodeList)
            {
                string csValue = cNode.InnerText;
                string csName = cNode.Attributes[0].InnerText;
                if (!cFields.ContainsKey(csName))
                    cFields.Add(csName, csValue);
            }

            cNodeList = cDoc.DocumentElement.SelectNodes("//ANLSXML/IMAGE");
            foreach (XmlNode cNode in cNodeList)
            {
                string csValue = cNode.InnerText;
                string csName = cNode.Attributes[0].InnerText;
                bool bScaled = true;
                if (cNode.Attributes.Count > 1)
                    if (cNode.Attributes[1].InnerText == "0")
                        bScaled = false;

                if (!cImages.ContainsKey(csName))
                {
                    ANImage cImage = new ANImage(csValue, false);
                    cImage.Scaled = bScaled;
                    cImages.Add(csName, cImage);
                }
            }
        }
    }
}
