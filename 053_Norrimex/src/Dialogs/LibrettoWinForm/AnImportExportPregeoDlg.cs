/*
 * Hosts the Pregeo interface control in a borderless dialog and copies one Pregeo record out of
 * the archive into work files. Create checks and stores the four paths, attaches handlers to the
 * control's OwnerDoOpen and OwnerDoClose events, connects to the archive and fills the grid when
 * the connection reports Ok. When the control raises OwnerDoOpen, DoCallOpen writes the dat, agg
 * and coordinate data to the stored files, keeps the protocol number and year in static fields,
 * and closes the dialog with StatusProcess set.
 */
using AnPregeoMngr;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using static AnPregeoMngr.AnPregeoInterface;

namespace Norrimex.Dialogs.LibrettoWinForm
{
    public class AnImportExportPregeoDlg : Form
    {
        /// <summary>
        /// Static, so the protocol and year from the last record read in DoCallOpen stay readable
        /// through TmpProtocollo and TmpAnno after this dialog instance has closed.
        /// </summary>
        private static string m_csTmpProtocollo = "";
        private static string m_csTmpAnno = "";
        private string m_csPathArchPregeo = "";
        private string m_csWorkFilePath = "";
        private string m_csCoordFilePath = "";
        private string m_csAggFilePath = "";
        private bool m_bExportProposta;
        /// <summary>
        /// Becomes true only in OwnerDoClose or after DoCallOpen has written its files; nothing in
        /// this class sets it back to false.
        /// </summary>
        private bool m_bStatusProcess;

        private IContainer components = null;
        private AnPregeoInterface m_cPregeoInterface;
        private Button m_btnExit;

        public static string TmpProtocollo
        {
            get { return m_csTmpProtocollo; }
            set { m_csTmpProtocollo = value; }
        }

        public static string TmpAnno
        {
            get { return m_csTmpAnno; }
            set { m_csTmpAnno = value; }
        }

        /// <summary>
        /// Write-only, and it takes effect only if set before Create, which copies it into the
        /// static AnPregeoInterface.ExportProposta.
        /// </summary>
        public bool ExportProposta
        {
            set { m_bExportProposta = value; }
        }
        public String PathArchPregeo
        {
            set { m_csPathArchPregeo = value; }
            get { return m_csPathArchPregeo; }
        }

        public String WorkFilePath
        {
            set { m_csWorkFilePath = value; }
            get { return m_csWorkFilePath; }
        }

        /// <summary>
        /// Lets the caller tell, after the dialog closes, a completed transfer from a plain exit.
        /// </summary>
        public bool StatusProcess
        {
            get { return m_bStatusProcess; }
        }

        /// <summary>
        /// Must run after construction, because m_cPregeoInterface is created in
        /// InitializeComponent. Returns false only when one of the four paths is an empty string;
        /// otherwise it returns true even if ConnectToDb did not report Ok, and in that case the
        /// grid is left unfilled.
        /// </summary>
        public bool Create(AnPregeoInterface.AnPregeoMode cMode, string csPathArchPregeo, string csWorkFilePath, string csCoordFilePath, string csAggFilePath, PregeoToken cPT)
        {
            try
            {
                // Only the exact empty string is rejected, and the same archive message is shown
                // whichever path is blank.
                if (csPathArchPregeo == string.Empty || csWorkFilePath == string.Empty ||
                    csCoordFilePath == string.Empty || csAggFilePath == string.Empty)
                {
                    MessageBox.Show("Please define a valid path for Pregeo archive");
                    return false;
                }

                m_csCoordFilePath = csCoordFilePath;
                m_csWorkFilePath = csWorkFilePath;
                m_csPathArchPregeo = csPathArchPregeo;
                m_csAggFilePath = csAggFilePath;

                // Each call to Create adds another pair of handlers to the same control.
                m_cPregeoInterface.OwnerDoOpen += new System.EventHandler(this.m_cPregeoInterface_OwnerDoOpen);
                m_cPregeoInterface.OwnerDoClose += new System.EventHandler(this.m_cPregeoInterface_OwnerDoClose);
                AnPregeoStatus ret = m_cPregeoInterface.ConnectToDb(m_csPathArchPregeo, cMode,cPT);

                m_cPregeoInterface.CurDatFile = csWorkFilePath;

                //Se è presente informo l'interfaccia che stiamo cercando di esportare una proposta
                AnPregeoInterface.ExportProposta = m_bExportProposta;
                // The Pregeo program path comes from application settings, not from Create's
                // arguments.
                AnPregeoInterface.PregeoPath = Norrimex.Properties.Settings.Default.PathPregeo;

                if (ret == AnPregeoInterface.AnPregeoStatus.Ok)
                {
                    m_cPregeoInterface.FillGrid(AnPregeoInterface.AnPregeoElab.Tutti);
                }

                return true;
            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception that carries only the original message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// A close requested by the control counts as a successful outcome.
        /// </summary>
        private void m_cPregeoInterface_OwnerDoClose(System.Object sender, System.EventArgs e)
        {
            m_bStatusProcess = true; // Ok
            this.Close();
        }

        public AnImportExportPregeoDlg()
        {
            InitializeComponent();
        }

        private void m_cPregeoInterface_OwnerDoOpen(System.Object sender, System.EventArgs e)
        {
            DoCallOpen();
        }

        /// <summary>
        /// Reads the current record from the control and writes it to disk: the dat text goes to
        /// m_csWorkFilePath, the agg text to m_csAggFilePath and the coordinates to
        /// m_csCoordFilePath. Any failure, including a dat record with fewer than three
        /// '|'-separated fields or a year field too short to slice, is caught and shown in a
        /// message box, and the dialog stays open.
        /// </summary>
        private void DoCallOpen()
        {
            if (m_csWorkFilePath == string.Empty)
            {
                MessageBox.Show("Non è definito il file di destinazione");
                return;
            }
            try
            {
                string cs = "";
                int nCoord = 0;


                // If the dat field does not come back Ok, nothing is written and the dialog stays
                // open.
                if (m_cPregeoInterface.GetDataFromField("dat", ref cs, ref nCoord) == AnPregeoStatus.Ok)
                {
                    string[] cArrSt = cs.Split('|');
                    //Recupero progressivo e anno della proposta per utilizzarla poi nella nomenclatura Pregeo
                    TmpProtocollo = cArrSt[2];
                    TmpAnno = cArrSt[1];

                    // A six-character year field such as "010125" becomes "20" + "25" = "2025";
                    // any other length takes four characters from index 4, so "01012025" also
                    // gives "2025".
                    if (TmpAnno.Length == 6)
                        TmpAnno = "20" + TmpAnno.Substring(4, 2);
                    else
                        TmpAnno = TmpAnno.Substring(4, 4);


                    StreamWriter os = new StreamWriter(m_csWorkFilePath);
                    os.Write(cs);
                    os.Close();

                    // AGG
                    m_cPregeoInterface.GetDataFromField("agg", ref cs, ref nCoord);
                    // cs and nCoord are reused, so the agg call overwrites the dat text and
                    // GetCoord receives the nCoord left by the last GetDataFromField call.
                    os = new StreamWriter(m_csAggFilePath);
                    os.Write(cs);
                    os.Close();

                    // COO
                    m_cPregeoInterface.GetCoord(nCoord, m_csCoordFilePath);

                    m_cPregeoInterface.GetDataFromField("NomeFileEstrattoEMP", ref cs, ref nCoord);

                    // An empty result and "N" are treated alike; otherwise only the file name,
                    // without folder or extension, is stored.
                    if (!string.IsNullOrEmpty(cs) && cs != "N")
                    {
                        //Memorizzo il nome del file estratto per il timbro Ex.
                        string csFileExtr = System.IO.Path.GetFileNameWithoutExtension(cs);
                        Program.Database.SetAEstrattoNameEX(csFileExtr);
                    }

                    m_bStatusProcess = true; // Ok
                    this.Close();
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

        }

        /// <summary>
        /// Closes without touching StatusProcess, so the caller sees false unless a transfer
        /// already completed.
        /// </summary>
        private void m_btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates m_cPregeoInterface, which Create and DoCallOpen depend on; with FormBorderStyle
        /// None the form has no title bar, so the exit button is the visible way to close it.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnExit = new System.Windows.Forms.Button();
            this.m_cPregeoInterface = new AnPregeoMngr.AnPregeoInterface();
            this.SuspendLayout();
            // 
            // m_btnExit
            // 
            this.m_btnExit.BackColor = System.Drawing.Color.Transparent;
            this.m_btnExit.BackgroundImage = Norrimex.Properties.Resources._1403877722_common_logout_signout_exit_;
            this.m_btnExit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_btnExit.FlatAppearance.BorderSize = 0;
            this.m_btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnExit.ForeColor = System.Drawing.Color.White;
            this.m_btnExit.Location = new System.Drawing.Point(579, 18);
            this.m_btnExit.Name = "m_btnExit";
            this.m_btnExit.Size = new System.Drawing.Size(66, 54);
            this.m_btnExit.TabIndex = 3;
            this.m_btnExit.UseVisualStyleBackColor = false;
            this.m_btnExit.Click += new System.EventHandler(this.m_btnExit_Click);
            // 
            // m_cPregeoInterface
            // 
            this.m_cPregeoInterface.BackColor = System.Drawing.SystemColors.Window;
            this.m_cPregeoInterface.CurAnno = "";
            this.m_cPregeoInterface.CurProt = "";
            this.m_cPregeoInterface.Location = new System.Drawing.Point(118, 7);
            this.m_cPregeoInterface.Name = "m_cPregeoInterface";
            this.m_cPregeoInterface.Size = new System.Drawing.Size(417, 426);
            this.m_cPregeoInterface.TabIndex = 0;
            // 
            // AnImportExportPregeoDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(646, 432);
            this.Controls.Add(this.m_btnExit);
            this.Controls.Add(this.m_cPregeoInterface);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnImportExportPregeoDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Analist - Gestione Pregeo";
            this.ResumeLayout(false);
        }
    }

}
