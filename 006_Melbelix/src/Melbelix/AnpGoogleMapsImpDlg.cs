/*
 * Shows a map page inside an embedded Chromium browser, lets the user search for a place, and on
 * confirmation hands the browser and the chosen options to AnpGoogleEarthMng.ImportGoogleSurface.
 * The page is built from a local HTML template with the API key put in, and it reports readiness
 * by posting an "isready" JavaScript message that sets geIsReady. The export action and button1's
 * search both check that flag first. The last searched location is stored under the current user's
 * registry key and restored by the constructor. If the form closes without a completed export, an
 * XML file marked import="NO" is written to a temporary path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Policy;
using System.Security.Permissions;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using CefSharp;
using CefSharp.WinForms;
using Microsoft.Win32;

namespace Melbelix
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class AnpGoogleMapsImpDlg : Form
    {
        /// <summary>
        /// Key put into the HTML template and passed to the import; when it is empty,
        /// m_ckUseService cannot stay checked.
        /// </summary>
        string m_csGoogleKey;
        public string GoogleKey { get { return m_csGoogleKey; } set { m_csGoogleKey = value; } }
        bool m_bValid;
        /// <summary>
        /// Set to true only after a completed export; the FormClosed handler reads it to decide
        /// whether to write the "no import" XML.
        /// </summary>
        public bool BValid { get { return m_bValid; } set { m_bValid = value; } }
        ChromiumWebBrowser chromiumWebBrowser1;

        /// <summary>
        /// Becomes true on the page's "isready" message and is never reset.
        /// </summary>
        bool geIsReady = false;
        Class.AnWebServer cWebSErver = null;

        /// <summary>
        /// bCreaSurface only controls whether the triangle option is shown.
        /// </summary>
        public AnpGoogleMapsImpDlg(bool bCreaSurface, string csGoogleKey)
        {
            InitializeComponent();

            GoogleKey = csGoogleKey;
            if(!String.IsNullOrEmpty(GoogleKey))
            {
                // Setting Checked raises m_ckUseService_CheckedChanged, which was wired in
                // InitializeComponent; that check passes here because the key is non-empty.
                m_ckUseService.Checked = true;
            }
            m_ckTriangle.Visible = bCreaSurface;

            // Open the HKEY_CURRENT_USER\SOFTWARE registry key for our company and get Last Location value
            RegistryKey loKey = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
            // CreateSubKey opens the key or creates it, so this read also works on first run; an
            // absent value comes back as null and is skipped below.
            Object lpValue = loKey.GetValue("LastLocation");
            loKey.Close();
           
            if(lpValue != null)
            {
                string lcValue = lpValue.ToString();
                if(!string.IsNullOrEmpty(lcValue))
                {
                    m_txtLocation.Text = lcValue;
                }
            }

            // ChromiuhWebBrowser for Google Maps
            chromiumWebBrowser1 = new ChromiumWebBrowser("www.google.com");
            m_pnlGoogle.Controls.Add(chromiumWebBrowser1);

            // Every <GOOGLE_API_KEY> placeholder is replaced with the key; a null or empty key
            // removes the placeholder.
            string lcTemplate = File.ReadAllText(AnCommon.FileGEPathNew);
            lcTemplate = lcTemplate.Replace("<GOOGLE_API_KEY>", GoogleKey);

            chromiumWebBrowser1.LoadHtml(lcTemplate);

            // Page messages are '|'-separated, and their first field names the event.
            chromiumWebBrowser1.JavascriptMessageReceived += ChromiumWebBrowser1_JavascriptMessageReceived;
        }

        private void ChromiumWebBrowser1_JavascriptMessageReceived(object sender, JavascriptMessageReceivedEventArgs e)
        {
            string[] lpMessages = ((string)e.Message).Split(new char[] { '|' });

            if (lpMessages.Length == 0)
            {
                return;
            }
            
            // Only the first field is examined; any other command is ignored.
            if(lpMessages[0] == "isready")
            {
                geIsReady = true;
            }
        }

        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            Focus();
            m_txtLocation.Focus();
        }

        private void ImportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle)
        {
            // x and y are the form's screen position moved by fixed offsets, and they are passed
            // to the manager with the browser's current size.
            int x = Location.X + 178;
            int y = Location.Y + 98;
            int width = chromiumWebBrowser1.Size.Width;
            int height = chromiumWebBrowser1.Size.Height;
            int lnEleoffset = 0;
            int lnDistanoffset = 0;
            // The form stays topmost for the whole synchronous import and drops back afterwards.
            TopMost = true;
            AnpGoogleEarthMng cManagerGE = new AnpGoogleEarthMng();
            // Always null; the manager receives the Chromium control and its handle instead.
            HtmlDocument ctmp = null;
            cManagerGE.ImportGoogleSurface(numCampioni, bInportImage, bTriangle, ctmp, width, height, x, y, chromiumWebBrowser1.Handle, chromiumWebBrowser1, lnEleoffset, lnDistanoffset, GoogleKey, m_ckUTM.Checked);
            
            TopMost = false;
        }

        private void m_btnGo_Click(object sender, EventArgs e)
        {
            FindLocation();
        }

        private void FindLocation()
        {
            string lcSearchString = m_txtLocation.Text;

            if(String.IsNullOrEmpty(lcSearchString))
            {
                return;
            }

            object[] parameters = { lcSearchString };
            // Calls the page's toggleGeLocation function with the search text; the call is
            // asynchronous and its result is not read.
            chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation", parameters);
        }

        private void m_btnExport_Click(object sender, EventArgs e)
        {
            // Export does nothing until the page has reported it is ready.
            if(!geIsReady)
            {
                return;
            }

            // m_numCamp accepts 5 to 1000 and starts at 20.
            int campioni = (int)m_numCamp.Value;
            bool bInportImage = m_ckImageExp.Checked;
            bool bTriangle = m_ckTriangle.Checked;
            string lcLocation = m_txtLocation.Text;

            this.Cursor = Cursors.WaitCursor;
            ImportGoogleSurface(campioni, bInportImage, bTriangle);
            this.Cursor = Cursors.Arrow;

            // The location is saved only after the import returns and only if non-empty, so the
            // next dialog opens on it.
            if (!String.IsNullOrEmpty(lcLocation))
            {
                RegistryKey loKey = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
                loKey.SetValue("LastLocation", lcLocation);
                loKey.Close();
            }

            // Set before Close so the FormClosed handler skips writing the "NO" file.
            BValid = true;

            if(cWebSErver != null)
            {
                cWebSErver.Stop();
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {
        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (geIsReady)
            {
                FindLocation();
            }
        }

        private void AnpGoogleEarthImpDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!BValid)
            {
                // Builds a document with an XML declaration and a single GOOGLEIMPORT root
                // carrying import="NO", recording that no import happened.
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = xmlDoc.CreateElement("GOOGLEIMPORT");
                xmlDoc.InsertBefore(xmlDeclaration, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(root);
                root.SetAttribute("import", "NO");
                string lcTMPImportPath = AnCommon.FileXmlImportTmpPath;
                xmlDoc.Save(lcTMPImportPath);
            }
        }

        private void m_ckUseService_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking here raises this handler again, but with Checked false the condition
            // fails and it returns.
            if(m_ckUseService.Checked && String.IsNullOrEmpty(GoogleKey))
            {
                MessageBox.Show(AnCustomResource.msgGoogleKeyNeeded);
                m_ckUseService.Checked = false;
            }
        }

        private void m_ckTriangle_CheckedChanged(object sender, EventArgs e)
        {
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter in the form triggers m_btnGo (AcceptButton), and m_cBtnAssignCoords is wired to
        /// m_btnExport_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnGo;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleMapsImpDlg));
            this.button1 = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
            this.m_pnlSearch = new System.Windows.Forms.Panel();
            this.m_txtLocation = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.m_pnlLeft = new System.Windows.Forms.Panel();
            this.m_txtDescription = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckUTM = new System.Windows.Forms.CheckBox();
            this.m_ckUseService = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cElevation = new System.Windows.Forms.NumericUpDown();
            this.m_cBtnAssignCoords = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ckTriangle = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ckImageExp = new System.Windows.Forms.CheckBox();
            this.m_numCamp = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.m_pnlGoogle = new System.Windows.Forms.Panel();
            m_btnGo = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.m_pnlSearch.SuspendLayout();
            this.m_pnlLeft.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cElevation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCamp)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnGo
            // 
            resources.ApplyResources(m_btnGo, "m_btnGo");
            m_btnGo.BackColor = System.Drawing.Color.DarkRed;
            m_btnGo.ForeColor = System.Drawing.Color.White;
            m_btnGo.Name = "m_btnGo";
            m_btnGo.UseVisualStyleBackColor = false;
            m_btnGo.Click += new System.EventHandler(this.m_btnGo_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackColor = System.Drawing.Color.DarkGray;
            this.button1.ForeColor = System.Drawing.Color.FromArgb(84, 129, 177);
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuModify});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // m_mnuModify
            // 
            this.m_mnuModify.Name = "m_mnuModify";
            resources.ApplyResources(this.m_mnuModify, "m_mnuModify");
            // 
            // m_pnlSearch
            // 
            resources.ApplyResources(this.m_pnlSearch, "m_pnlSearch");
            this.m_pnlSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlSearch.Controls.Add(this.button1);
            this.m_pnlSearch.Controls.Add(this.m_txtLocation);
            this.m_pnlSearch.Controls.Add(m_btnGo);
            this.m_pnlSearch.Controls.Add(this.label8);
            this.m_pnlSearch.Controls.Add(this.label4);
            this.m_pnlSearch.Name = "m_pnlSearch";
            // 
            // m_txtLocation
            // 
            resources.ApplyResources(this.m_txtLocation, "m_txtLocation");
            this.m_txtLocation.Name = "m_txtLocation";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.Name = "label8";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Name = "label4";
            // 
            // m_pnlLeft
            // 
            resources.ApplyResources(this.m_pnlLeft, "m_pnlLeft");
            this.m_pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlLeft.Controls.Add(this.m_txtDescription);
            this.m_pnlLeft.Controls.Add(this.groupBox1);
            this.m_pnlLeft.Controls.Add(this.label5);
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.MouseEnter += new System.EventHandler(this.m_pnlLeft_MouseEnter);
            // 
            // m_txtDescription
            // 
            resources.ApplyResources(this.m_txtDescription, "m_txtDescription");
            this.m_txtDescription.BackColor = System.Drawing.Color.Transparent;
            this.m_txtDescription.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtDescription.Name = "m_txtDescription";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.m_ckUTM);
            this.groupBox1.Controls.Add(this.m_ckUseService);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_cElevation);
            this.groupBox1.Controls.Add(this.m_cBtnAssignCoords);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_ckTriangle);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_ckImageExp);
            this.groupBox1.Controls.Add(this.m_numCamp);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckUTM
            // 
            this.m_ckUTM.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.m_ckUTM, "m_ckUTM");
            this.m_ckUTM.Name = "m_ckUTM";
            this.m_ckUTM.UseVisualStyleBackColor = false;
            // 
            // m_ckUseService
            // 
            resources.ApplyResources(this.m_ckUseService, "m_ckUseService");
            this.m_ckUseService.BackColor = System.Drawing.Color.Transparent;
            this.m_ckUseService.Name = "m_ckUseService";
            this.m_ckUseService.UseVisualStyleBackColor = false;
            this.m_ckUseService.CheckedChanged += new System.EventHandler(this.m_ckUseService_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Name = "label3";
            // 
            // m_cElevation
            // 
            this.m_cElevation.DecimalPlaces = 2;
            resources.ApplyResources(this.m_cElevation, "m_cElevation");
            this.m_cElevation.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_cElevation.Name = "m_cElevation";
            this.m_cElevation.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_cBtnAssignCoords
            // 
            this.m_cBtnAssignCoords.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cBtnAssignCoords.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.m_cBtnAssignCoords, "m_cBtnAssignCoords");
            this.m_cBtnAssignCoords.ForeColor = System.Drawing.Color.FromArgb(84, 129, 177);
            this.m_cBtnAssignCoords.Name = "m_cBtnAssignCoords";
            this.m_cBtnAssignCoords.UseVisualStyleBackColor = true;
            this.m_cBtnAssignCoords.Click += new System.EventHandler(this.m_btnExport_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // m_ckTriangle
            // 
            resources.ApplyResources(this.m_ckTriangle, "m_ckTriangle");
            this.m_ckTriangle.BackColor = System.Drawing.Color.Transparent;
            this.m_ckTriangle.Checked = true;
            this.m_ckTriangle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckTriangle.Name = "m_ckTriangle";
            this.m_ckTriangle.UseVisualStyleBackColor = false;
            this.m_ckTriangle.CheckedChanged += new System.EventHandler(this.m_ckTriangle_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Name = "label2";
            // 
            // m_ckImageExp
            // 
            resources.ApplyResources(this.m_ckImageExp, "m_ckImageExp");
            this.m_ckImageExp.BackColor = System.Drawing.Color.Transparent;
            this.m_ckImageExp.Checked = true;
            this.m_ckImageExp.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckImageExp.Name = "m_ckImageExp";
            this.m_ckImageExp.UseVisualStyleBackColor = false;
            // 
            // m_numCamp
            // 
            resources.ApplyResources(this.m_numCamp, "m_numCamp");
            this.m_numCamp.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_numCamp.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.m_numCamp.Name = "m_numCamp";
            this.m_numCamp.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Name = "label5";
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // m_pnlGoogle
            // 
            resources.ApplyResources(this.m_pnlGoogle, "m_pnlGoogle");
            this.m_pnlGoogle.BackColor = System.Drawing.Color.Gainsboro;
            this.m_pnlGoogle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlGoogle.Name = "m_pnlGoogle";
            // 
            // AnpGoogleMapsImpDlg
            // 
            this.AcceptButton = m_btnGo;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_pnlGoogle);
            this.Controls.Add(this.m_pnlSearch);
            this.Controls.Add(this.m_pnlLeft);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpGoogleMapsImpDlg";
            this.ShowIcon = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpGoogleEarthImpDlg_FormClosed);
            this.Load += new System.EventHandler(this.AnGetPointsDlg_Load);
            this.MouseEnter += new System.EventHandler(this.AnpGoogleEarthDlg_MouseEnter);
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_pnlSearch.ResumeLayout(false);
            this.m_pnlSearch.PerformLayout();
            this.m_pnlLeft.ResumeLayout(false);
            this.m_pnlLeft.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cElevation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCamp)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem m_mnuModify;
        private System.Windows.Forms.Panel m_pnlLeft;
        private System.Windows.Forms.Panel m_pnlSearch;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown m_numCamp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_ckTriangle;
        private System.Windows.Forms.CheckBox m_ckImageExp;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.Label m_txtDescription;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_cBtnAssignCoords;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_cElevation;
        private System.Windows.Forms.CheckBox m_ckUseService;
        private System.Windows.Forms.CheckBox m_ckUTM;
        private System.Windows.Forms.Panel m_pnlGoogle;
    }
}
