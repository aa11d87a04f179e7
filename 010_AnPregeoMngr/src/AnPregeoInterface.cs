/*
 * Keeps survey booklet records (rows of table arch2 in a SQLite file) in a WinForms control and
 * shows a selected record's drawing through the Analist engine. ConnectToDb must run first. It
 * stores the token and builds the connection. In Import mode it also creates the native host, CAD,
 * raster and engine handles that the load, paint and mouse code use. In Export mode it shows only
 * the save group. In Import mode the grid is refilled by FillGrid from the filter boxes and the
 * state button, and switching to the graphics pane writes the selected row's dat text to the
 * CurDatFile path, imports it and redraws. In Export mode Salva inserts or updates the token's
 * row, optionally launches the external step, then raises OwnerDoClose. The static fields are
 * shared by every instance.
 */
using AnJobs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using SQLiteConnection = Microsoft.Data.Sqlite.SqliteConnection;
using SQLiteCommand = Microsoft.Data.Sqlite.SqliteCommand;
using SQLiteException = Microsoft.Data.Sqlite.SqliteException;
using System.Windows.Forms.VisualStyles;
using System.Data;

namespace AnPregeoMngr
{
    public class AnPregeoInterface : UserControl
    {
        /// <summary>
        /// Result of the public operations: BadParam for an empty required argument, Fail for a
        /// failed query, file write or import, Ok otherwise.
        /// </summary>
        public enum AnPregeoStatus
        {
            Ok,
            Fail,
            BadParam
        }
        public enum AnPregeoMode
        {
            Import,
            Export
        }
        /// <summary>
        /// Grid filter; FillGrid maps Elab, Inserito and Errore to Stato values 'E', 'I' and 'B',
        /// and Tutti to no Stato condition.
        /// </summary>
        public enum AnPregeoElab
        {
            Tutti,
            Elab,
            Inserito,
            Errore
        }
        /// <summary>
        /// Native handles stay zero until AnPregeoCreateCad runs, which only the Import path of
        /// ConnectToDb calls; loading, painting and mouse handling assume they are set.
        /// </summary>
        private nuint m_hHost = 0;
        private nuint m_hRaster = 0;
        private nuint m_hEngine = 0;
        private nuint m_hCad = 0;
        private AnPoint2d m_cLastPoint = new AnPoint2d();

        /// <summary>
        /// Set by ConnectToDb; AddOrUpdateLibretto and m_btnSalva_Click read its fields, so
        /// ConnectToDb must run before either.
        /// </summary>
        private PregeoToken m_cPT;
        private AnCad m_Cad;
        private AnSurvey m_cSurvey;
        /// <summary>
        /// Last mouse position during a left-button drag; each MouseMove pans from here to the new
        /// point and then stores the new point.
        /// </summary>
        private int m_PanX;
        private int m_PanY;
        /// <summary>
        /// True from a left-button MouseDown until the matching MouseUp.
        /// </summary>
        private bool m_bPan;
        private AnPregeoMode m_cMode;
        private string m_csVer = " Analist PregeoMngr ver 15.1103 \r\n";
        /// <summary>
        /// Holds only the last SqliteException message from SelectQuery; other failures are shown
        /// in a message box instead.
        /// </summary>
        private string m_csError;
        /// <summary>
        /// Filter texts used by FillGrid, copied from the Anno and Protocollo boxes on every
        /// TextChanged.
        /// </summary>
        private string m_csCurAnno = string.Empty;
        private string m_csCurProt = string.Empty;
        /// <summary>
        /// Target path for DoStoreLib; while it is empty DoStoreLib returns BadParam and the
        /// graphics pane cannot be opened.
        /// </summary>
        private string m_csCurDatFile = string.Empty;
        private AnPregeoElab m_cCurElabStatus;
        /// <summary>
        /// Created but not opened by ConnectToDb; each operation opens and closes it, so it is
        /// normally closed between calls.
        /// </summary>
        private SQLiteConnection m_cSqlite;
        /// <summary>
        /// Exactly "E" makes AddOrUpdateLibretto store Stato 'E'; any other value, empty included,
        /// stores 'I'.
        /// </summary>
        private static string m_csStatoLibretto = string.Empty;
        /// <summary>
        /// Passed by m_btnSalva_Click as bInsertProposta, which adds the completion message and the
        /// second update to Stato 'E'.
        /// </summary>
        private static bool m_bExportProposta = false;
        /// <summary>
        /// Passed unchanged to AnPregeoLaunch.ProcessExec when the external step runs.
        /// </summary>
        private static string m_csPregeoPath = string.Empty;

        private IContainer components;
        private BindingSource tableArch2BindingSource;
        private GroupBox m_cGroup01;
        private Button m_btnApri;
        private Button m_btnDiagnostica;
        private Label m_lblProt;
        private TextBox m_csProt;
        private Label m_lblAnno;
        private TextBox m_csAnno;
        private Button m_btnElabStatus;
        private DataGridView m_cDataList;
        private DataGridViewTextBoxColumn annoDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn protocolloDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn statoDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn Diagnostici;
        private DataGridViewTextBoxColumn dat;
        private DataGridViewTextBoxColumn IDLibretto;
        private DataGridViewTextBoxColumn agg;
        private DataGridViewTextBoxColumn Column1;
        private PictureBox m_lbl02;
        private PictureBox m_lbl01;
        private Button m_btnPane02;
        private Button m_btnPane01;
        private GroupBox m_cGroup02;
        private PictureBox pictureBox1;
        private GroupBox m_cGroup03;
        private Button m_btnSalva;
        private Label m_lblProt2;
        private TextBox m_csProt2;
        private Label m_lblAnno2;
        private TextBox m_csAnno2;

        public static bool ExportProposta
        {
            set 
            {
                m_bExportProposta = value;
            }
        }
        public static string StatoLibretto
        {
            get
            {
                return m_csStatoLibretto;
            }
            set
            {
                m_csStatoLibretto = value;
            }
        }
        public static string PregeoPath
        {
            get
            {
                return m_csPregeoPath;
            }
            set
            {
                m_csPregeoPath = value;
            }
        }
        public string CurAnno
        {
            get
            {
                return m_csCurAnno;
            }
            set
            {
                m_csCurAnno = value;
            }
        }
        public string CurProt
        {
            get
            {
                return m_csCurProt;
            }
            set
            {
                m_csCurProt = value;
            }
        }
        /// <summary>
        /// Write-only; must be set before the graphics pane is requested, since DoStoreLib
        /// overwrites this file.
        /// </summary>
        public string CurDatFile
        {
            set
            {
                m_csCurDatFile = value;
            }
        }
        /// <summary>
        /// Reflects the filter last passed to FillGrid or cycled by the state button.
        /// </summary>
        public AnPregeoElab ElabStatus
        {
            get
            {
                return m_cCurElabStatus;
            }
        }
        public string Error
        {
            get
            {
                return m_csError;
            }
        }
        /// <summary>
        /// OwnerDoOpen is raised by the Apri button; OwnerDoClose only after Salva has stored the
        /// record successfully.
        /// </summary>
        public event EventHandler OwnerDoOpen;
        public event EventHandler OwnerDoClose;
        /// <summary>
        /// Groups 02 and 03 are moved onto group 01's position so the three panes overlap and
        /// visibility alone decides which one shows.
        /// </summary>
        public AnPregeoInterface()
        {
            this.InitializeComponent();
            m_cGroup02.Location = new Point(3, 60);
            m_cGroup03.Location = new Point(3, 60);
            m_cGroup02.Visible = false;
            m_cGroup03.Visible=false;
            m_cCurElabStatus = AnPregeoElab.Tutti;
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal in a concatenated
        /// query: d'Ar becomes d''Ar. Null is returned as null.
        /// </summary>
        private static string EscapeSql(string csValue)
        {
            return csValue == null ? null : csValue.Replace("'", "''");
        }
        /// <summary>
        /// The token is stored before the path check, so even a BadParam return replaces m_cPT. An
        /// empty path returns BadParam before any connection exists; a null path passes this check.
        /// </summary>
        public AnPregeoInterface.AnPregeoStatus ConnectToDb(string csPathFile,AnPregeoInterface.AnPregeoMode cMode,PregeoToken cPregeoToken)
        {
            m_cPT = cPregeoToken;
            if (csPathFile == string.Empty)
            {
                return AnPregeoInterface.AnPregeoStatus.BadParam;
            }
            m_cMode = cMode;
            // Import builds the CAD and engine. Export shows only the save group, with the token's
            // year and protocol in boxes that are disabled in InitializeComponent.
            if (m_cMode == AnPregeoMode.Import)
            {
                this.AnPregeoCreateCad();
            }
            else
            {
                m_cGroup03.Visible = true;
                m_cGroup01.Visible = false;
                m_cGroup02.Visible = false;
                m_btnPane01.Visible = false;
                m_lbl01.Visible = false;
                m_btnPane02.Visible = false;
                m_lbl02.Visible = false;
                m_csAnno2.Text = cPregeoToken.nAnno.ToString();
                m_csProt2.Text = cPregeoToken.csProtocollo;
            }
            m_cSqlite = new SQLiteConnection("Data Source=" + csPathFile);
            return AnPregeoInterface.AnPregeoStatus.Ok;
        }
        /// <summary>
        /// Writes one line per Punti row of the given IDLibretto as
        /// Punto|x|y|q|sqmx|sqmy|sqmz|anomalia| with a trailing pipe. string.Concat formats numbers
        /// with the current culture, so decimal separators follow it.
        /// </summary>
        public AnPregeoInterface.AnPregeoStatus GetCoord(int nIDLibretto,string csCoordFilePath)
        {
            try
            {
                if (csCoordFilePath == string.Empty)
                {
                    return AnPregeoInterface.AnPregeoStatus.BadParam;
                }
                DataTable dataTable = null;
                // The ID is an int, so it goes into the query unquoted and needs no escaping.
                string csQuery = "select * from Punti WHERE IDLibretto = " + Convert.ToInt32(nIDLibretto).ToString();
                if (this.SelectQuery(csQuery, ref dataTable) != AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    return AnPregeoInterface.AnPregeoStatus.Fail;
                }
                DataRowCollection rows = dataTable.Rows;
                // With no matching points the method returns Ok and leaves any existing file at
                // the path untouched.
                if (rows.Count == 0)
                {
                    return AnPregeoInterface.AnPregeoStatus.Ok;
                }
                // Creates or overwrites the file at the given path.
                StreamWriter streamWriter = new StreamWriter(csCoordFilePath);
                foreach (DataRow dataRow in rows)
                {
                    string value = string.Concat(new object[]
					{
						dataRow["Punto"],
						"|",
						dataRow["x"],
						"|",
						dataRow["y"],
						"|",
						dataRow["q"],
						"|",
						dataRow["sqmx"],
						"|",
						dataRow["sqmy"],
						"|",
						dataRow["sqmz"],
						"|",
						dataRow["anomalia"],
						"|"
					});
                    streamWriter.WriteLine(value);
                }
                streamWriter.Close();
                return AnPregeoInterface.AnPregeoStatus.Ok;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return AnPregeoInterface.AnPregeoStatus.Fail;
            }
        }
        /// <summary>
        /// Order matters: the CAD handle comes from the host, the raster from the CAD, and the
        /// survey from the engine. Each call adds one more wheel subscription, so a wheel notch
        /// zooms once per call made.
        /// </summary>
        public void AnPregeoCreateCad()
        {
            pictureBox1.MouseWheel += new MouseEventHandler(this.pictureBox1_MouseWheel);
            m_hHost = InitCad(out m_Cad, out m_hCad, pictureBox1);
            m_hRaster = Analist.CadGetRaster(m_hCad);
            Analist.GetVer();
            m_hEngine = Analist.EngineCreate();
            m_cSurvey = Analist.GetSurvey(m_hEngine);
        }
        /// <summary>
        /// Binds a new host to the canvas window handle and to SET1.SYM in the application start-up
        /// folder, then sizes the CAD to the canvas in pixels. The host handle is returned; the CAD
        /// handle and its wrapper come back through out parameters.
        /// </summary>
        private nuint InitCad(out AnCad cCad, out nuint hCad, PictureBox cCanvas)
        {
            string startupPath = Application.StartupPath;
            nuint hHost = Analist.HostCreate(cCanvas.Handle, startupPath + "\\SET1.SYM");
            hCad = Analist.HostGetCad(hHost);
            cCad = new AnCad(hCad);
            Analist.CadResize(hCad, cCanvas.Width, cCanvas.Height);
            return hHost;
        }
        /// <summary>
        /// A positive delta zooms by 1.1 and any other by 0.9, so one notch in and one out leave a
        /// factor of 0.99, not 1.0.
        /// </summary>
        private void pictureBox1_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                m_Cad.Zoom(1.1);
            }
            else
            {
                m_Cad.Zoom(0.9);
            }
            this.pictureBox1.Invalidate();
        }
        /// <summary>
        /// Returns true when any arch2 row has the same year, protocol and nature; nID then stays
        /// 1. Otherwise nID becomes MAX(IDLibretto)+1, for example 42 when the largest is 41, or 1
        /// when the table is empty. A failed first query is thrown, caught and shown, and returns
        /// false, so false can mean either absent or error.
        /// </summary>
        public bool ExistLibretto(int nAnno, string csProtocollo, string csNatura, out int nID)
        {
            nID = 1;
            try
            {
                AnPregeoInterface.AnPregeoStatus anPregeoStatus = AnPregeoInterface.AnPregeoStatus.Ok;
                // The year is compared as a quoted text literal, not as a number.
                string csQuery = "SELECT COUNT(*) FROM arch2 WHERE Anno = '" + nAnno.ToString()+"'";
                csQuery = csQuery + " AND Protocollo = '" + EscapeSql(csProtocollo)+"'";
                csQuery = csQuery + " AND Natura = '" + EscapeSql(csNatura) + "'";
                DataTable dataTable = new DataTable();
                anPregeoStatus = this.SelectQuery(csQuery, ref dataTable);
                if (anPregeoStatus != AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    throw new Exception("Custom Error: " + anPregeoStatus.ToString());
                }
                if (dataTable.Rows.Count > 0 && Convert.ToInt32(dataTable.Rows[0][0]) > 0)
                {
                    return true;
                }
                csQuery = "SELECT MAX(IDLibretto) FROM arch2";
                dataTable = new DataTable();
                anPregeoStatus = this.SelectQuery(csQuery, ref dataTable);
                if (anPregeoStatus != AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    return false;
                }
                // MAX over an empty table yields NULL, read as DBNull, which leaves nID at 1.
                if (dataTable.Rows.Count > 0 && dataTable.Rows[0][0] != DBNull.Value)
                {
                    nID = Convert.ToInt32(dataTable.Rows[0][0]) + 1;
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns true with nID set to the first matching row's IDLibretto when that ID is
        /// positive. A match with an ID of 0 or less falls through to MAX+1. A NULL ID in a match
        /// makes Convert.ToInt32 throw, which the catch turns into a message and false.
        /// </summary>
        public bool ExistLibretto1(int nAnno, string csProtocollo, string csNatura, out int nID)
        {
            nID = 1;
            try
            {
                AnPregeoInterface.AnPregeoStatus anPregeoStatus = AnPregeoInterface.AnPregeoStatus.Ok;
                string csQuery = "SELECT IDLibretto FROM arch2 WHERE Anno = '" + nAnno.ToString() + "'";
                csQuery = csQuery + " AND Protocollo = '" + EscapeSql(csProtocollo) + "'";
                csQuery = csQuery + " AND Natura = '" + EscapeSql(csNatura) + "'";
                DataTable dataTable = new DataTable();
                anPregeoStatus = this.SelectQuery(csQuery, ref dataTable);
                if (anPregeoStatus != AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    throw new Exception("Custom Error: " + anPregeoStatus.ToString());
                }
                if (dataTable.Rows.Count > 0)
                {
                    nID = Convert.ToInt32(dataTable.Rows[0][0]);
                    if (nID > 0) return true;
                }
                csQuery = "SELECT MAX(IDLibretto) FROM arch2";
                dataTable = new DataTable();
                anPregeoStatus = this.SelectQuery(csQuery, ref dataTable);
                if (anPregeoStatus != AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    return false;
                }
                if (dataTable.Rows.Count > 0 && dataTable.Rows[0][0] != DBNull.Value)
                {
                    nID = Convert.ToInt32(dataTable.Rows[0][0]) + 1;
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// All values come from m_cPT and the static fields. ExistLibretto picks an insert with a
        /// new ID or an update keyed by year, protocol and nature. Because ExistLibretto also
        /// returns false on a failed lookup, such a failure leads to the insert branch. Any
        /// exception closes the connection, shows the message and returns Fail.
        /// </summary>
        public AnPregeoInterface.AnPregeoStatus AddOrUpdateLibretto(bool bElab,bool bInsertProposta)
        {
            string csDat = m_cPT.csNomeDat;
            int nAnno = m_cPT.nAnno;
            string csProt = m_cPT.csProtocollo;
            string csNatura = m_cPT.csNatura;
            string csDatePregeo = m_cPT.csLibretto;
            string csAggiorna = m_cPT.csAgg;
            string csSurvey = m_cPT.csSur;
            
            string csStato = string.Empty;
            // The comparison is case-sensitive: "e" gives 'I'.
            if (m_csStatoLibretto != string.Empty)
            {
                if (m_csStatoLibretto.Equals("E"))
                {
                    csStato = "E";
                }
                else
                {
                    csStato = "I";
                }
            }
            else
            {
                csStato = "I";
            }

            string csEstrAssociato = "N";
            // A non-empty agg value sets EstrattoAssociato to "4" and is stored as is. An empty
            // one stores "N" in both columns.
            if (csAggiorna != string.Empty)
            {
                csEstrAssociato = "4";
            }
            else
            {
                csAggiorna = "N";
            }
            try
            {
                int nID = 0;
                if (!this.ExistLibretto(nAnno, csProt, csNatura, out nID))
                {
                    // Fields are not zero-padded: day 5, month 3, 9:07:04 gives "5/3/" then the
                    // year, then " 9:7:4".
                    string csDate = DateTime.Now.Day.ToString() + "/" + DateTime.Now.Month.ToString() + "/" + DateTime.Now.Year.ToString() + " " + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
                    // IDLibretto is written explicitly from ExistLibretto's MAX+1. Versw is the
                    // literal '1000', TipoLibretto and NatCalc are 0, and emp, Diagnostici and
                    // Poligonali are "N".
                    string csIns = "INSERT INTO arch2 (Anno, Protocollo, Stato, Natura, TipoLibretto, EstrattoAssociato, dat, NomeFileEstrattoEMP, NomeFileEstrattoPNG, EstMedia, emp, sur, agg, Diagnostici, Poligonali, Versw, Datae, QuotaMedia, Nomedat, IDLibretto, NatCalc)" +
                        " VALUES (@nAnno, @csProtocollo, @csStato, @csNatura, @csTipoLibretto, @csEstrattoAssociato, @csLibretto, @csNomeFileEstrattoEMP, @csNomeFileEstrattoPNG, @EstMedia, @csEmp, @csSur, @csAgg, @csDiagnostici, @csPoligonali, '1000', @csDataEntry, @QuotaMedia, @csNomeDat, @nID, @nNatCalc);";
                    // Opened only when closed; SelectQuery inside ExistLibretto has already closed
                    // it.
                    if (this.m_cSqlite.State == ConnectionState.Closed)
                    {
                        this.m_cSqlite.Open();
                    }
                    SQLiteCommand fconn = new SQLiteCommand(csIns, this.m_cSqlite);
                    fconn.Parameters.AddWithValue("@nAnno", nAnno);
                    fconn.Parameters.AddWithValue("@csProtocollo", csProt);
                    fconn.Parameters.AddWithValue("@csStato", csStato);
                    fconn.Parameters.AddWithValue("@csNatura", csNatura);
                    fconn.Parameters.AddWithValue("@csTipoLibretto", 0);
                    fconn.Parameters.AddWithValue("@csEstrattoAssociato", csEstrAssociato);
                    fconn.Parameters.AddWithValue("@csLibretto", csDatePregeo);
                    fconn.Parameters.AddWithValue("@csNomeFileEstrattoEMP", m_cPT.csNomeFileEstrattoEMP);
                    fconn.Parameters.AddWithValue("@csNomeFileEstrattoPNG", m_cPT.csNomeFileEstrattoPNG);
                    fconn.Parameters.AddWithValue("@EstMedia", m_cPT.EstMedia);
                    fconn.Parameters.AddWithValue("@csEmp", "N");
                    fconn.Parameters.AddWithValue("@csSur", csSurvey);
                    fconn.Parameters.AddWithValue("@csAgg", csAggiorna);
                    fconn.Parameters.AddWithValue("@csDiagnostici", "N");
                    fconn.Parameters.AddWithValue("@csPoligonali", "N");
                    fconn.Parameters.AddWithValue("@csDataEntry", csDate);
                    fconn.Parameters.AddWithValue("@QuotaMedia", m_cPT.QuotaMedia);
                    fconn.Parameters.AddWithValue("@csNomeDat", csDat);
                    fconn.Parameters.AddWithValue("@nID", nID);
                    fconn.Parameters.AddWithValue("@nNatCalc", 0);
                    fconn.ExecuteNonQuery();
                    if (this.m_cSqlite.State == ConnectionState.Open)
                    {
                        this.m_cSqlite.Close();
                    }
                }
                else
                {
                    // Rewrites the key columns with the same values they are matched on and
                    // updates every matching row. IDLibretto, Diagnostici, emp, Poligonali and the
                    // extract file names are left as they are.
                    string csIns = "UPDATE arch2 SET Anno = @Anno";
                    csIns += ", Nomedat = @NomeDat";
                    csIns += ", Protocollo = @Protocollo";
                    csIns += ", Natura = @Natura";
                    csIns += ", Stato = @Stato";
                    csIns += ", dat = @dat";
                    csIns += ", EstrattoAssociato = @EstrattoAssociato";
                    csIns += ", agg = @agg";
                    csIns += ", EstMedia = @EstMedia";
                    csIns += ", QuotaMedia = @QuotaMedia";
                    csIns += ", sur = @sur";
                    csIns += " WHERE Anno = @AnnoEx";
                    csIns += " AND Protocollo = @ProtocolloEx";
                    csIns += " AND Natura = @NaturaEx";
                    if (this.m_cSqlite.State == ConnectionState.Closed)
                    {
                        this.m_cSqlite.Open();
                    }
                    SQLiteCommand fconn = new SQLiteCommand(csIns, this.m_cSqlite);
                    fconn.Parameters.AddWithValue("@Anno", nAnno);
                    fconn.Parameters.AddWithValue("@NomeDat", csDat);
                    fconn.Parameters.AddWithValue("@Protocollo", csProt);
                    fconn.Parameters.AddWithValue("@Natura", csNatura);
                    fconn.Parameters.AddWithValue("@Stato", csStato);
                    fconn.Parameters.AddWithValue("@dat", csDatePregeo);
                    fconn.Parameters.AddWithValue("@EstrattoAssociato", csEstrAssociato);
                    fconn.Parameters.AddWithValue("@agg", csAggiorna);
                    fconn.Parameters.AddWithValue("@EstMedia", m_cPT.EstMedia);
                    fconn.Parameters.AddWithValue("@QuotaMedia", m_cPT.QuotaMedia);
                    fconn.Parameters.AddWithValue("@sur", csSurvey);
                    fconn.Parameters.AddWithValue("@AnnoEx", nAnno);
                    fconn.Parameters.AddWithValue("@ProtocolloEx", csProt);
                    fconn.Parameters.AddWithValue("@NaturaEx", csNatura);
                    fconn.ExecuteNonQuery();
                    if (this.m_cSqlite.State == ConnectionState.Open)
                    {
                        this.m_cSqlite.Close();
                    }
                }

                // The external step is started only after the row has been inserted or updated;
                // bInsertProposta alone is enough to start it.
                if (bElab || bInsertProposta)
                {
                    AnPregeoLaunch.ProcessExec(nAnno.ToString(), csProt, m_cPT.csNatura, PregeoPath);
                }

                // Repeats the same update with Stato forced to 'E', after the completion message.
                if (bInsertProposta)
                {
                    MessageBox.Show("Elaborazione completata");
                    csStato = "E";
                    string csIns = "UPDATE arch2 SET Anno = @Anno";
                    csIns += ", Nomedat = @NomeDat";
                    csIns += ", Protocollo = @Protocollo";
                    csIns += ", Natura = @Natura";
                    csIns += ", Stato = @Stato";
                    csIns += ", dat = @dat";
                    csIns += ", EstrattoAssociato = @EstrattoAssociato";
                    csIns += ", agg = @agg";
                    csIns += ", EstMedia = @EstMedia";
                    csIns += ", QuotaMedia = @QuotaMedia";
                    csIns += ", sur = @sur";
                    csIns += " WHERE Anno = @AnnoEx";
                    csIns += " AND Protocollo = @ProtocolloEx";
                    csIns += " AND Natura = @NaturaEx";
                    if (this.m_cSqlite.State == ConnectionState.Closed)
                    {
                        this.m_cSqlite.Open();
                    }
                    SQLiteCommand fconn = new SQLiteCommand(csIns, this.m_cSqlite);
                    fconn.Parameters.AddWithValue("@Anno", nAnno);
                    fconn.Parameters.AddWithValue("@NomeDat", csDat);
                    fconn.Parameters.AddWithValue("@Protocollo", csProt);
                    fconn.Parameters.AddWithValue("@Natura", csNatura);
                    fconn.Parameters.AddWithValue("@Stato", csStato);
                    fconn.Parameters.AddWithValue("@dat", csDatePregeo);
                    fconn.Parameters.AddWithValue("@EstrattoAssociato", csEstrAssociato);
                    fconn.Parameters.AddWithValue("@agg", csAggiorna);
                    fconn.Parameters.AddWithValue("@EstMedia", m_cPT.EstMedia);
                    fconn.Parameters.AddWithValue("@QuotaMedia", m_cPT.QuotaMedia);
                    fconn.Parameters.AddWithValue("@sur", csSurvey);
                    fconn.Parameters.AddWithValue("@AnnoEx", nAnno);
                    fconn.Parameters.AddWithValue("@ProtocolloEx", csProt);
                    fconn.Parameters.AddWithValue("@NaturaEx", csNatura);
                    fconn.ExecuteNonQuery();
                    if (this.m_cSqlite.State == ConnectionState.Open)
                    {
                        this.m_cSqlite.Close();
                    }
                }
                return AnPregeoInterface.AnPregeoStatus.Ok;
            }
            catch (Exception ex)
            {
                if (this.m_cSqlite.State == ConnectionState.Open)
                {
                    this.m_cSqlite.Close();
                }
                MessageBox.Show(ex.Message);
                return AnPregeoInterface.AnPregeoStatus.Fail;
            }
        }
        /// <summary>
        /// An empty query returns BadParam and leaves dt as given; otherwise dt is always replaced
        /// by a new table. Only SqliteException is caught and recorded in Error; any other
        /// exception propagates to the caller.
        /// </summary>
        public AnPregeoInterface.AnPregeoStatus SelectQuery(string csQuery,ref DataTable dt)
        {
            if (csQuery == string.Empty)
            {
                return AnPregeoInterface.AnPregeoStatus.BadParam;
            }
            dt=new DataTable();
            try
            {
                this.m_cSqlite.Open();
                SQLiteCommand sQLiteCommand = this.m_cSqlite.CreateCommand();
                sQLiteCommand.CommandText = csQuery;
                dt.Load(sQLiteCommand.ExecuteReader());
            }
            catch (SQLiteException ex)
            {
                if (this.m_cSqlite.State == ConnectionState.Open)
                {
                    this.m_cSqlite.Close();
                }
                this.m_csError = ex.Message;
                return AnPregeoInterface.AnPregeoStatus.Fail;
            }
            // Closed after every successful read, so callers that write must open the connection
            // again themselves.
            this.m_cSqlite.Close();
            return AnPregeoInterface.AnPregeoStatus.Ok;
        }
        /// <summary>
        /// Example: filter Elab, year "5" and protocol "12" give select * from arch2 WHERE Stato =
        /// 'E' AND Anno LIKE '5' AND Protocollo LIKE '12%' ORDER BY IDLibretto DESC. Anno has no
        /// wildcard, so it matches exactly unless the user types % or _, while Protocollo matches
        /// by prefix. On failure the grid keeps its previous rows.
        /// </summary>
        public AnPregeoInterface.AnPregeoStatus FillGrid(AnPregeoElab cStatus)
        {
            m_cCurElabStatus = cStatus;
            string csQuery="select * from arch2 ";
            string csCon = string.Empty;
            m_btnElabStatus.Text = "Stato [Tutti]";
            if (m_cCurElabStatus != AnPregeoElab.Tutti)
            {
                if (m_cCurElabStatus == AnPregeoElab.Elab)
                {
                    csQuery += " WHERE Stato = 'E' ";
                    m_btnElabStatus.Text = "Stato [E]";
                }
                else if (m_cCurElabStatus == AnPregeoElab.Inserito)
                {
                    csQuery += " WHERE Stato = 'I' ";
                    m_btnElabStatus.Text = "Stato [I]";
                }
                else if (m_cCurElabStatus == AnPregeoElab.Errore)
                {
                    csQuery += " WHERE Stato = 'B' ";
                    m_btnElabStatus.Text = "Stato [B]";
                }
                // After a Stato condition the next clause must begin with AND; with no Stato
                // condition the first one begins with WHERE.
                csCon = " AND ";
            }
            else
            {
                csCon = " WHERE ";
            }
            if(m_csCurAnno != string.Empty)
            {
                csQuery += csCon+ " Anno LIKE '"+EscapeSql(m_csCurAnno)+"'";
                csCon = " AND ";
            }
            if (m_csCurProt != string.Empty)
            {
                csQuery += csCon + " Protocollo LIKE '" + EscapeSql(m_csCurProt) + "%'";
                csCon = " AND ";
            }
            csQuery += " ORDER BY IDLibretto DESC ";
            DataTable dt = null;
            AnPregeoStatus cStat = SelectQuery(csQuery, ref dt);
            if (cStat == AnPregeoStatus.Ok)
            {
                m_cDataList.DataSource = dt;
            }
            return cStat;
        }
        
        /// <summary>
        /// Cycles Tutti, Elab, Inserito, Errore and back to Tutti, re-querying the grid each time.
        /// </summary>
        private void m_btnElabStatus_Click(object sender, EventArgs e)
        {
            if (m_cCurElabStatus == AnPregeoElab.Tutti)
            {
                m_cCurElabStatus = AnPregeoElab.Elab;
            }
            else if (m_cCurElabStatus == AnPregeoElab.Elab)
            {
                m_cCurElabStatus = AnPregeoElab.Inserito;
            }
            else if (m_cCurElabStatus == AnPregeoElab.Inserito)
            {
                m_cCurElabStatus = AnPregeoElab.Errore;
            }
            else if (m_cCurElabStatus == AnPregeoElab.Errore)
            {
                m_cCurElabStatus = AnPregeoElab.Tutti;
            }
            this.FillGrid(m_cCurElabStatus);
        }

        /// <summary>
        /// Every keystroke runs a new query.
        /// </summary>
        private void m_csAnno_TextChanged(object sender, EventArgs e)
        {
            m_csCurAnno = m_csAnno.Text;
            FillGrid(m_cCurElabStatus);
        }

        private void m_csProt_TextChanged(object sender, EventArgs e)
        {
            m_csCurProt = m_csProt.Text;
            this.FillGrid(m_cCurElabStatus);
        }

        /// <summary>
        /// Takes the dat text of the single selected row, writes it to CurDatFile and imports that
        /// file into the engine. An empty selection or a failed import gives Fail, and the caller
        /// then stays on the list pane.
        /// </summary>
        public AnPregeoInterface.AnPregeoStatus DoStoreLib()
        {
            if (m_csCurDatFile == string.Empty)
            {
                return AnPregeoInterface.AnPregeoStatus.BadParam;
            }
            try
            {
                int nIDLibretto = 0;
                string csData = string.Empty;
                if (this.GetDataFromField("dat", ref csData, ref nIDLibretto) == AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    // Encoding.UTF8 makes StreamWriter write a byte-order mark before the text.
                    using (StreamWriter streamWriter = new StreamWriter(m_csCurDatFile, false, Encoding.UTF8))
                    {
                        streamWriter.Write(csData);
                        streamWriter.Flush();
                        streamWriter.Close();
                        streamWriter.Dispose();
                    }
                    if (!this.DoLoadLibretto(m_csCurDatFile))
                    {
                        return AnPregeoInterface.AnPregeoStatus.Fail;
                    }
                    return AnPregeoInterface.AnPregeoStatus.Ok;
                }
                return AnPregeoInterface.AnPregeoStatus.Fail;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return AnPregeoInterface.AnPregeoStatus.Fail;
            }
        }
        /// <summary>
        /// Reads from exactly one selected cell, or else from exactly one selected row. Otherwise
        /// it asks the user to click a cell and returns Fail. A DBNull field becomes "", and an
        /// unknown column name throws inside the try, which is shown as a message and returns Fail.
        /// </summary>
        public AnPregeoInterface.AnPregeoStatus GetDataFromField(string csField,ref string csData,ref int nIDLibretto)
        {
            try
            {
                csData = "";
                var cells = m_cDataList.SelectedCells;
                DataRow dr;
                if (cells.Count == 1)
                {
                    // The count is 1, so the loop body runs once.
                    foreach (DataGridViewCell selected in cells)
                    {
                        dr = (selected.OwningRow.DataBoundItem as DataRowView).Row;
                        csData = dr[csField].ToString();
                        nIDLibretto = Convert.ToInt32(dr["IDLibretto"]);
                    }
                }
                else
                {
                    // With full-row selection a selected row selects several cells, so this branch
                    // handles the usual case.
                    DataGridViewSelectedRowCollection rows = m_cDataList.SelectedRows;
                    if (rows.Count == 1)
                    {
                        foreach (DataGridViewRow selected in rows)
                        {
                            dr = (selected.DataBoundItem as DataRowView).Row;
                            csData = dr[csField].ToString();
                            nIDLibretto = Convert.ToInt32(dr["IDLibretto"]);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Cliccare in una cella");
                        return AnPregeoInterface.AnPregeoStatus.Fail;
                    }
                }
                return AnPregeoInterface.AnPregeoStatus.Ok;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return AnPregeoInterface.AnPregeoStatus.Fail;
            }
        }
        /// <summary>
        /// Shows the version banner followed by the selected row's Diagnostici text.
        /// </summary>
        private void m_btnDiagnostica_Click(object sender, EventArgs e)
        {
            string csData = "";
            int nID = 0;
            if (GetDataFromField("Diagnostici", ref csData, ref nID) == AnPregeoInterface.AnPregeoStatus.Ok)
            {
                csData = m_csVer + csData;
                MessageBox.Show(csData);
            }
        }

        private void m_btnApri_Click(object sender, EventArgs e)
        {
            if (null != OwnerDoOpen)
            {
                this.OwnerDoOpen(sender, e);
            }
        }

        private void m_btnPane01_Click(object sender, EventArgs e)
        {
            this.DoPush(1);
        }

        private void m_btnPane02_Click(object sender, EventArgs e)
        {
            this.DoPush(2);
        }
        /// <summary>
        /// 1 shows the list pane at once. 2 switches to graphics only when DoStoreLib succeeds. Any
        /// other value does nothing.
        /// </summary>
        private void DoPush(int nIndex)
        {
            if (nIndex == 1)
            {
                m_btnPane01.ForeColor = Color.Coral;
                m_lbl01.Visible = true;
                m_btnPane02.ForeColor = Color.DimGray;
                m_lbl02.Visible = false;
                m_cGroup01.Visible = true;
                m_cGroup02.Visible = false;
            }
            else if (nIndex == 2)
            {
                if (this.DoStoreLib() == AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    m_btnPane01.ForeColor = Color.DimGray;
                    m_lbl01.Visible = false;
                    m_btnPane02.ForeColor = Color.Coral;
                    m_lbl02.Visible = true;
                    m_cGroup01.Visible = false;
                    m_cGroup02.Visible = true;
                    pictureBox1.Invalidate();
                }
            }
        }

        /// <summary>
        /// Clears the CAD and survey before importing so that nothing from the previous booklet
        /// remains. A nonzero import result reports the path and returns false. The affine
        /// transform is activated only when AffineUpdate returns 1. The view is then fitted to the
        /// canvas, and InterfaceUpdate processes again and repaints.
        /// </summary>
        private bool DoLoadLibretto(string csPathFile)
        {
            if (csPathFile == string.Empty)
            {
                return false;
            }
            m_Cad.Clear();
            m_cSurvey.Clear();
            var nImportResult = Analist.EngineImport(m_hEngine, csPathFile, 1);
            if (nImportResult != 0)
            {
                MessageBox.Show("Error opening file " + csPathFile);
                return false;
            }
            Analist.LeicaFixGpsSurvey(m_hEngine);
            Analist.OptSet(m_hEngine, 200, 1.0);
            Analist.OptSet(m_hEngine, 201, 0.0);
            Analist.EngineProcess(m_hEngine, m_hHost);
            if (Analist.AffineUpdate(m_hEngine) == 1)
            {
                Analist.AffineSetActive(m_hEngine, 1);
            }
            Analist.CadResize(m_hCad, pictureBox1.Width, pictureBox1.Height);
            Analist.CadZoomExtent(m_hCad);
            Analist.RasterZoom(m_hRaster, 0.8);
            InterfaceUpdate(true);
            return true;
        }
        /// <summary>
        /// Clears the CAD and reprocesses the engine into the host, then shows each engine error in
        /// its own message box. With bZooExt it refits to extents with raster zoom 0.8, as the
        /// middle double-click does.
        /// </summary>
        private void InterfaceUpdate(bool bZooExt)
        {
            m_Cad.Clear();
            Analist.EngineProcess(m_hEngine, m_hHost);
            if (Analist.GetErrorStatus(m_hEngine) != 0)
            {
                int nErrorCount = Analist.GetErrorCount(m_hEngine);
                for (int nError = 0; nError < nErrorCount; nError++)
                {
                    string csError;
                    Analist.GetErrorAt(m_hEngine, nError, out csError);
                    MessageBox.Show(csError);
                }
            }
            if (bZooExt)
            {
                Analist.CadZoomExtent(m_hCad);
                Analist.RasterZoom(m_hRaster, 0.8);
            }
            pictureBox1.Invalidate();
        }

        /// <summary>
        /// Passes the GDI device context to the CAD renderer; ReleaseHdc must follow before the
        /// Graphics object is used again.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            nint hdc = graphics.GetHdc();
            m_Cad.Draw(hdc);
            graphics.ReleaseHdc(hdc);
        }
        /// <summary>
        /// A middle-button double-click refits the drawing to its extents.
        /// </summary>
        private void pictureBox1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (sender == pictureBox1 && e.Button == MouseButtons.Middle)
            {
                Analist.CadZoomExtent(m_hCad);
                Analist.RasterZoom(m_hRaster, 0.8);
                this.pictureBox1.Invalidate();
            }
        }
        /// <summary>
        /// Focus is taken on every move so the picture box gets wheel input. While panning, each
        /// move pans by the step since the previous event: from (100,50) to (104,47) pans by that
        /// step.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            pictureBox1.Focus();
            if (m_bPan)
            {
                int nDstX = e.X;
                int nDstY = e.Y;
                Analist.RasterPan(m_hRaster, m_PanX, m_PanY, nDstX, nDstY);
                m_PanX = nDstX;
                m_PanY = nDstY;
                this.pictureBox1.Invalidate();
                return;
            }
            if (sender == this.pictureBox1)
            {
                double x;
                double y;
                m_Cad.GetXY(e.X, e.Y, out x, out y);
            }
        }

        /// <summary>
        /// Left starts a pan. Right pans the clicked point to the centre and zooms by 2.0; at the
        /// 401 by 273 size set in InitializeComponent the centre is (200,136).
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_PanX = e.X;
                m_PanY = e.Y;
                m_bPan = true;
                return;
            }
            if (sender == this.pictureBox1 && e.Button == MouseButtons.Right)
            {
                int nDstX = e.X;
                int nDstY = e.Y;
                int nSrcX = this.pictureBox1.Width / 2;
                int nSrcY = this.pictureBox1.Height / 2;
                Analist.RasterPan(m_hRaster, nDstX, nDstY, nSrcX, nSrcY);
                Analist.RasterZoom(m_hRaster, 2.0);
                pictureBox1.Invalidate();
                return;
            }
            if (sender == this.pictureBox1 && e.Button == MouseButtons.Left)
            {
                m_Cad.GetXY(e.X, e.Y, out m_cLastPoint.X, out m_cLastPoint.Y);
            }
        }

        /// <summary>
        /// Ends the pan started by a left-button MouseDown.
        /// </summary>
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_bPan = false;
            }
        }
        /// <summary>
        /// A null or empty path gives "N" with BadParam, and a missing file gives "N" with Ok.
        /// Otherwise every line gets CRLF, so LF-only text becomes CRLF and a last line without a
        /// newline gains one. After an exception csData keeps the lines read so far.
        /// </summary>
        public static AnPregeoInterface.AnPregeoStatus ConvertFileIntoString(string csFilePath, out string csData)
        {
            csData = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(csFilePath))
                {
                    csData = "N";
                    return AnPregeoInterface.AnPregeoStatus.BadParam;
                }
                if (!File.Exists(csFilePath))
                {
                    csData = "N";
                    return AnPregeoInterface.AnPregeoStatus.Ok;
                }
                string csLine;
                StreamReader streamReader = new StreamReader(csFilePath);
                while ((csLine = streamReader.ReadLine()) != null)
                {
                    csData = csData + csLine + "\r\n";
                }
                streamReader.Close();
                return AnPregeoInterface.AnPregeoStatus.Ok;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return AnPregeoInterface.AnPregeoStatus.Fail;
            }
        }

        /// <summary>
        /// Year and protocol come from the boxes that ConnectToDb filled from the token, so they
        /// match what AddOrUpdateLibretto reads from m_cPT. An existing record needs a Yes to be
        /// overwritten. bElab is always true here, so the external step always runs.
        /// </summary>
        private void m_btnSalva_Click(object sender, EventArgs e)
        {
            int nAnno = Convert.ToInt32(m_csAnno2.Text);
            string csProt = m_csProt2.Text;
            int nID=0;
            if (ExistLibretto(nAnno, csProt,m_cPT.csNatura, out nID))
            {
                if (MessageBox.Show("Il Libretto " + nAnno.ToString() + "-" + csProt + " è presente in archivio.\nVuoi sovrascriverlo?", "Analist", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }
            if (AddOrUpdateLibretto(true,m_bExportProposta)!= AnPregeoStatus.Ok)
            {
                MessageBox.Show("Errore inserimento libretto");
                return;
            }

            if (null != OwnerDoClose)
            {
                this.OwnerDoClose(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three panes of the same size: the list (filters, buttons, and a read-only
        /// single-row grid whose Diagnostici, dat, IDLibretto and agg columns are hidden), the
        /// graphics pane with pictureBox1 and its mouse handlers, and the save pane.
        /// AutoGenerateColumns is off, so only these columns show; the constructor then moves
        /// groups 02 and 03.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            this.m_cGroup01 = new GroupBox();
            this.m_btnApri = new Button();
            this.m_btnDiagnostica = new Button();
            this.m_lblProt = new Label();
            this.m_csProt = new TextBox();
            this.m_lblAnno = new Label();
            this.m_csAnno = new TextBox();
            this.m_btnElabStatus = new Button();
            this.m_cDataList = new DataGridView();
            this.annoDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.protocolloDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.statoDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.Diagnostici = new DataGridViewTextBoxColumn();
            this.dat = new DataGridViewTextBoxColumn();
            this.IDLibretto = new DataGridViewTextBoxColumn();
            this.agg = new DataGridViewTextBoxColumn();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.tableArch2BindingSource = new BindingSource(this.components);
            this.m_lbl02 = new PictureBox();
            this.m_lbl01 = new PictureBox();
            this.m_btnPane02 = new Button();
            this.m_btnPane01 = new Button();
            this.m_cGroup02 = new GroupBox();
            this.pictureBox1 = new PictureBox();
            this.m_cGroup03 = new GroupBox();
            this.m_btnSalva = new Button();
            this.m_lblProt2 = new Label();
            this.m_csProt2 = new TextBox();
            this.m_lblAnno2 = new Label();
            this.m_csAnno2 = new TextBox();
            this.m_cGroup01.SuspendLayout();
            ((ISupportInitialize)this.m_cDataList).BeginInit();
            ((ISupportInitialize)this.tableArch2BindingSource).BeginInit();
            ((ISupportInitialize)this.m_lbl02).BeginInit();
            ((ISupportInitialize)this.m_lbl01).BeginInit();
            this.m_cGroup02.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.m_cGroup03.SuspendLayout();
            this.SuspendLayout();
            // m_cGroup01
            this.m_cGroup01.Controls.Add(this.m_btnApri);
            this.m_cGroup01.Controls.Add(this.m_btnDiagnostica);
            this.m_cGroup01.Controls.Add(this.m_lblProt);
            this.m_cGroup01.Controls.Add(this.m_csProt);
            this.m_cGroup01.Controls.Add(this.m_lblAnno);
            this.m_cGroup01.Controls.Add(this.m_csAnno);
            this.m_cGroup01.Controls.Add(this.m_btnElabStatus);
            this.m_cGroup01.Controls.Add(this.m_cDataList);
            this.m_cGroup01.FlatStyle = FlatStyle.Flat;
            this.m_cGroup01.ForeColor = Color.Maroon;
            this.m_cGroup01.Location = new Point(3, 60);
            this.m_cGroup01.Margin = new Padding(0);
            this.m_cGroup01.Name = "m_cGroup01";
            this.m_cGroup01.Size = new Size(413, 356);
            this.m_cGroup01.TabIndex = 12;
            this.m_cGroup01.TabStop = false;
            // m_btnApri
            this.m_btnApri.BackColor = Color.DeepSkyBlue;
            this.m_btnApri.FlatAppearance.BorderSize = 0;
            this.m_btnApri.FlatStyle = FlatStyle.Flat;
            this.m_btnApri.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.m_btnApri.ForeColor = Color.Cornsilk;
            this.m_btnApri.Location = new Point(330, 13);
            this.m_btnApri.Name = "m_btnApri";
            this.m_btnApri.Size = new Size(75, 55);
            this.m_btnApri.TabIndex = 19;
            this.m_btnApri.Text = "Apri";
            this.m_btnApri.UseVisualStyleBackColor = false;
            this.m_btnApri.Click += new EventHandler(this.m_btnApri_Click);
            // m_btnDiagnostica
            this.m_btnDiagnostica.BackColor = Color.YellowGreen;
            this.m_btnDiagnostica.FlatAppearance.BorderSize = 0;
            this.m_btnDiagnostica.FlatStyle = FlatStyle.Flat;
            this.m_btnDiagnostica.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_btnDiagnostica.ForeColor = Color.Cornsilk;
            this.m_btnDiagnostica.Location = new Point(249, 13);
            this.m_btnDiagnostica.Name = "m_btnDiagnostica";
            this.m_btnDiagnostica.Size = new Size(75, 55);
            this.m_btnDiagnostica.TabIndex = 18;
            this.m_btnDiagnostica.Text = "Diagnostica";
            this.m_btnDiagnostica.UseVisualStyleBackColor = false;
            this.m_btnDiagnostica.Click += new EventHandler(this.m_btnDiagnostica_Click);
            // m_lblProt
            this.m_lblProt.AutoSize = true;
            this.m_lblProt.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_lblProt.ForeColor = Color.Maroon;
            this.m_lblProt.Location = new Point(88, 46);
            this.m_lblProt.Name = "m_lblProt";
            this.m_lblProt.Size = new Size(83, 20);
            this.m_lblProt.TabIndex = 17;
            this.m_lblProt.Text = "Protocollo:";
            // m_csProt
            this.m_csProt.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_csProt.Location = new Point(177, 43);
            this.m_csProt.Name = "m_csProt";
            this.m_csProt.Size = new Size(66, 26);
            this.m_csProt.TabIndex = 16;
            this.m_csProt.TextChanged += new EventHandler(this.m_csProt_TextChanged);
            // m_lblAnno
            this.m_lblAnno.AutoSize = true;
            this.m_lblAnno.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_lblAnno.ForeColor = Color.Maroon;
            this.m_lblAnno.Location = new Point(120, 16);
            this.m_lblAnno.Name = "m_lblAnno";
            this.m_lblAnno.Size = new Size(51, 20);
            this.m_lblAnno.TabIndex = 15;
            this.m_lblAnno.Text = "Anno:";
            // m_csAnno
            this.m_csAnno.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_csAnno.Location = new Point(177, 13);
            this.m_csAnno.Name = "m_csAnno";
            this.m_csAnno.Size = new Size(66, 26);
            this.m_csAnno.TabIndex = 14;
            this.m_csAnno.TextChanged += new EventHandler(this.m_csAnno_TextChanged);
            // m_btnElabStatus
            this.m_btnElabStatus.BackColor = Color.FromArgb(255, 128, 0);
            this.m_btnElabStatus.FlatAppearance.BorderSize = 0;
            this.m_btnElabStatus.FlatStyle = FlatStyle.Flat;
            this.m_btnElabStatus.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.m_btnElabStatus.ForeColor = Color.Cornsilk;
            this.m_btnElabStatus.Location = new Point(7, 13);
            this.m_btnElabStatus.Name = "m_btnElabStatus";
            this.m_btnElabStatus.Size = new Size(75, 55);
            this.m_btnElabStatus.TabIndex = 13;
            this.m_btnElabStatus.Text = "Stato";
            this.m_btnElabStatus.UseVisualStyleBackColor = false;
            this.m_btnElabStatus.Click += new EventHandler(this.m_btnElabStatus_Click);
            // m_cDataList
            this.m_cDataList.AllowUserToAddRows = false;
            this.m_cDataList.AllowUserToDeleteRows = false;
            this.m_cDataList.AllowUserToOrderColumns = true;
            this.m_cDataList.AutoGenerateColumns = false;
            this.m_cDataList.BackgroundColor = Color.White;
            this.m_cDataList.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.m_cDataList.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            headerStyle.ForeColor = Color.Maroon;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.m_cDataList.ColumnHeadersDefaultCellStyle = headerStyle;
            this.m_cDataList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_cDataList.Columns.AddRange(new DataGridViewColumn[]
            {
                this.annoDataGridViewTextBoxColumn,
                this.protocolloDataGridViewTextBoxColumn,
                this.statoDataGridViewTextBoxColumn,
                this.Diagnostici,
                this.dat,
                this.IDLibretto,
                this.agg,
                this.Column1
            });
            this.m_cDataList.DataSource = this.tableArch2BindingSource;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellStyle.ForeColor = Color.Maroon;
            cellStyle.SelectionBackColor = SystemColors.Highlight;
            cellStyle.SelectionForeColor = SystemColors.HighlightText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.m_cDataList.DefaultCellStyle = cellStyle;
            this.m_cDataList.GridColor = Color.Khaki;
            this.m_cDataList.Location = new Point(7, 75);
            this.m_cDataList.MultiSelect = false;
            this.m_cDataList.Name = "m_cDataList";
            this.m_cDataList.ReadOnly = true;
            this.m_cDataList.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.m_cDataList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.m_cDataList.Size = new Size(398, 273);
            this.m_cDataList.TabIndex = 12;
            // annoDataGridViewTextBoxColumn
            this.annoDataGridViewTextBoxColumn.DataPropertyName = "Anno";
            this.annoDataGridViewTextBoxColumn.HeaderText = "Anno";
            this.annoDataGridViewTextBoxColumn.Name = "annoDataGridViewTextBoxColumn";
            this.annoDataGridViewTextBoxColumn.ReadOnly = true;
            // protocolloDataGridViewTextBoxColumn
            this.protocolloDataGridViewTextBoxColumn.DataPropertyName = "Protocollo";
            this.protocolloDataGridViewTextBoxColumn.HeaderText = "Protocollo";
            this.protocolloDataGridViewTextBoxColumn.Name = "protocolloDataGridViewTextBoxColumn";
            this.protocolloDataGridViewTextBoxColumn.ReadOnly = true;
            // statoDataGridViewTextBoxColumn
            this.statoDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.statoDataGridViewTextBoxColumn.DataPropertyName = "Stato";
            this.statoDataGridViewTextBoxColumn.HeaderText = "Stato";
            this.statoDataGridViewTextBoxColumn.Name = "statoDataGridViewTextBoxColumn";
            this.statoDataGridViewTextBoxColumn.ReadOnly = true;
            // Diagnostici
            this.Diagnostici.DataPropertyName = "Diagnostici";
            this.Diagnostici.HeaderText = "Diagnostici";
            this.Diagnostici.Name = "Diagnostici";
            this.Diagnostici.ReadOnly = true;
            this.Diagnostici.Visible = false;
            // dat
            this.dat.DataPropertyName = "dat";
            this.dat.HeaderText = "dat";
            this.dat.Name = "dat";
            this.dat.ReadOnly = true;
            this.dat.Visible = false;
            // IDLibretto
            this.IDLibretto.DataPropertyName = "IDLibretto";
            this.IDLibretto.HeaderText = "IDLibretto";
            this.IDLibretto.Name = "IDLibretto";
            this.IDLibretto.ReadOnly = true;
            this.IDLibretto.Visible = false;
            // agg
            this.agg.DataPropertyName = "agg";
            this.agg.HeaderText = "agg";
            this.agg.Name = "agg";
            this.agg.ReadOnly = true;
            this.agg.Visible = false;
            // Column1
            this.Column1.DataPropertyName = "agg";
            this.Column1.HeaderText = "Column1";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Visible = false;
            // tableArch2BindingSource
            this.tableArch2BindingSource.DataSource = typeof(TableArch2);
            // m_lbl02
            this.m_lbl02.BackColor = Color.Coral;
            this.m_lbl02.BackgroundImageLayout = ImageLayout.None;
            this.m_lbl02.Location = new Point(99, 56);
            this.m_lbl02.Margin = new Padding(0);
            this.m_lbl02.Name = "m_lbl02";
            this.m_lbl02.Size = new Size(83, 4);
            this.m_lbl02.TabIndex = 27;
            this.m_lbl02.TabStop = false;
            this.m_lbl02.Visible = false;
            // m_lbl01
            this.m_lbl01.BackColor = Color.Coral;
            this.m_lbl01.BackgroundImageLayout = ImageLayout.None;
            this.m_lbl01.Location = new Point(10, 56);
            this.m_lbl01.Margin = new Padding(0);
            this.m_lbl01.Name = "m_lbl01";
            this.m_lbl01.Size = new Size(83, 4);
            this.m_lbl01.TabIndex = 26;
            this.m_lbl01.TabStop = false;
            // m_btnPane02
            this.m_btnPane02.BackColor = Color.Transparent;
            this.m_btnPane02.FlatAppearance.BorderSize = 0;
            this.m_btnPane02.FlatStyle = FlatStyle.Flat;
            this.m_btnPane02.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_btnPane02.ForeColor = Color.DimGray;
            this.m_btnPane02.Location = new Point(99, 19);
            this.m_btnPane02.Name = "m_btnPane02";
            this.m_btnPane02.Size = new Size(83, 38);
            this.m_btnPane02.TabIndex = 25;
            this.m_btnPane02.Text = "Grafica";
            this.m_btnPane02.UseVisualStyleBackColor = false;
            this.m_btnPane02.Click += new EventHandler(this.m_btnPane02_Click);
            // m_btnPane01
            this.m_btnPane01.BackColor = Color.Transparent;
            this.m_btnPane01.FlatAppearance.BorderSize = 0;
            this.m_btnPane01.FlatStyle = FlatStyle.Flat;
            this.m_btnPane01.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_btnPane01.ForeColor = Color.Coral;
            this.m_btnPane01.Location = new Point(10, 19);
            this.m_btnPane01.Name = "m_btnPane01";
            this.m_btnPane01.Size = new Size(83, 38);
            this.m_btnPane01.TabIndex = 24;
            this.m_btnPane01.Text = "Libretti";
            this.m_btnPane01.UseVisualStyleBackColor = false;
            this.m_btnPane01.Click += new EventHandler(this.m_btnPane01_Click);
            // m_cGroup02
            this.m_cGroup02.Controls.Add(this.pictureBox1);
            this.m_cGroup02.Location = new Point(65, 376);
            this.m_cGroup02.Name = "m_cGroup02";
            this.m_cGroup02.Size = new Size(413, 356);
            this.m_cGroup02.TabIndex = 28;
            this.m_cGroup02.TabStop = false;
            // pictureBox1
            this.pictureBox1.Location = new Point(6, 75);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(401, 273);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseDoubleClick += new MouseEventHandler(this.pictureBox1_MouseDoubleClick);
            this.pictureBox1.MouseDown += new MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new MouseEventHandler(this.pictureBox1_MouseUp);
            // m_cGroup03
            this.m_cGroup03.Controls.Add(this.m_btnSalva);
            this.m_cGroup03.Controls.Add(this.m_lblProt2);
            this.m_cGroup03.Controls.Add(this.m_csProt2);
            this.m_cGroup03.Controls.Add(this.m_lblAnno2);
            this.m_cGroup03.Controls.Add(this.m_csAnno2);
            this.m_cGroup03.Location = new Point(432, 61);
            this.m_cGroup03.Name = "m_cGroup03";
            this.m_cGroup03.Size = new Size(413, 356);
            this.m_cGroup03.TabIndex = 29;
            this.m_cGroup03.TabStop = false;
            this.m_cGroup03.Visible = false;
            // m_btnSalva
            this.m_btnSalva.BackColor = Color.DeepSkyBlue;
            this.m_btnSalva.FlatAppearance.BorderSize = 0;
            this.m_btnSalva.FlatStyle = FlatStyle.Flat;
            this.m_btnSalva.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.m_btnSalva.ForeColor = Color.Cornsilk;
            this.m_btnSalva.Location = new Point(332, 13);
            this.m_btnSalva.Name = "m_btnSalva";
            this.m_btnSalva.Size = new Size(75, 55);
            this.m_btnSalva.TabIndex = 22;
            this.m_btnSalva.Text = "Salva";
            this.m_btnSalva.UseVisualStyleBackColor = false;
            this.m_btnSalva.Click += new EventHandler(this.m_btnSalva_Click);
            // m_lblProt2
            this.m_lblProt2.AutoSize = true;
            this.m_lblProt2.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_lblProt2.ForeColor = Color.Maroon;
            this.m_lblProt2.Location = new Point(129, 183);
            this.m_lblProt2.Name = "m_lblProt2";
            this.m_lblProt2.Size = new Size(83, 20);
            this.m_lblProt2.TabIndex = 21;
            this.m_lblProt2.Text = "Protocollo:";
            // m_csProt2
            this.m_csProt2.Enabled = false;
            this.m_csProt2.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_csProt2.Location = new Point(218, 180);
            this.m_csProt2.Name = "m_csProt2";
            this.m_csProt2.Size = new Size(66, 26);
            this.m_csProt2.TabIndex = 20;
            // m_lblAnno2
            this.m_lblAnno2.AutoSize = true;
            this.m_lblAnno2.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_lblAnno2.ForeColor = Color.Maroon;
            this.m_lblAnno2.Location = new Point(161, 153);
            this.m_lblAnno2.Name = "m_lblAnno2";
            this.m_lblAnno2.Size = new Size(51, 20);
            this.m_lblAnno2.TabIndex = 19;
            this.m_lblAnno2.Text = "Anno:";
            // m_csAnno2
            this.m_csAnno2.Enabled = false;
            this.m_csAnno2.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.m_csAnno2.Location = new Point(218, 150);
            this.m_csAnno2.Name = "m_csAnno2";
            this.m_csAnno2.Size = new Size(66, 26);
            this.m_csAnno2.TabIndex = 18;
            // AnPregeoInterface
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.m_cGroup03);
            this.Controls.Add(this.m_cGroup02);
            this.Controls.Add(this.m_lbl02);
            this.Controls.Add(this.m_lbl01);
            this.Controls.Add(this.m_btnPane02);
            this.Controls.Add(this.m_btnPane01);
            this.Controls.Add(this.m_cGroup01);
            this.Name = "AnPregeoInterface";
            this.Size = new Size(950, 419);
            this.m_cGroup01.ResumeLayout(false);
            this.m_cGroup01.PerformLayout();
            ((ISupportInitialize)this.m_cDataList).EndInit();
            ((ISupportInitialize)this.tableArch2BindingSource).EndInit();
            ((ISupportInitialize)this.m_lbl02).EndInit();
            ((ISupportInitialize)this.m_lbl01).EndInit();
            this.m_cGroup02.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.m_cGroup03.ResumeLayout(false);
            this.m_cGroup03.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
