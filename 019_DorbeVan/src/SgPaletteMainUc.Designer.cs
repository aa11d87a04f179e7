using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorbeVan
{
    public class SgPaletteMainUc : UserControl
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SgPaletteMainUc));
            this.m_cLwCategories = new System.Windows.Forms.ListView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ricercaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nuovoRecordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.saveKmlDlg = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cChkFillPolyClosed = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.m_cTxtLong2 = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.m_cTxtLat2 = new System.Windows.Forms.TextBox();
            this.m_cBtnSelPt2 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cBtnExportKmz = new System.Windows.Forms.Button();
            this.m_cTxtLong1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cTxtLat1 = new System.Windows.Forms.TextBox();
            this.m_cBtnSelPt1 = new System.Windows.Forms.Button();
            this.m_cLblOgg = new System.Windows.Forms.Label();
            this.m_cLblPoly = new System.Windows.Forms.Label();
            this.m_cBtnDeletePolyInfo = new System.Windows.Forms.Button();
            this.m_cBtnDeleteDataBlock = new System.Windows.Forms.Button();
            this.m_cBtnModifyPoly = new System.Windows.Forms.Button();
            this.m_cBtnGest = new System.Windows.Forms.Button();
            this.m_cBtnModify = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cLwCategories
            // 
            resources.ApplyResources(this.m_cLwCategories, "m_cLwCategories");
            this.m_cLwCategories.BackColor = System.Drawing.SystemColors.Window;
            this.m_cLwCategories.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cLwCategories.ContextMenuStrip = this.contextMenuStrip1;
            this.m_cLwCategories.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cLwCategories.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.m_cLwCategories.Name = "m_cLwCategories";
            this.m_cLwCategories.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLwCategories.UseCompatibleStateImageBehavior = false;
            this.m_cLwCategories.View = System.Windows.Forms.View.List;
            this.m_cLwCategories.ItemActivate += new System.EventHandler(this.m_cLwCategories_ItemActivate);
            this.m_cLwCategories.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_cLwCategories_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ricercaToolStripMenuItem,
            this.nuovoRecordToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // ricercaToolStripMenuItem
            // 
            this.ricercaToolStripMenuItem.Name = "ricercaToolStripMenuItem";
            resources.ApplyResources(this.ricercaToolStripMenuItem, "ricercaToolStripMenuItem");
            this.ricercaToolStripMenuItem.Click += new System.EventHandler(this.ricercaToolStripMenuItem_Click);
            // 
            // nuovoRecordToolStripMenuItem
            // 
            this.nuovoRecordToolStripMenuItem.Name = "nuovoRecordToolStripMenuItem";
            resources.ApplyResources(this.nuovoRecordToolStripMenuItem, "nuovoRecordToolStripMenuItem");
            this.nuovoRecordToolStripMenuItem.Click += new System.EventHandler(this.nuovoRecordToolStripMenuItem_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.SystemColors.Desktop;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.SystemColors.Desktop;
            this.label2.Name = "label2";
            // 
            // saveKmlDlg
            // 
            this.saveKmlDlg.AddExtension = false;
            this.saveKmlDlg.DefaultExt = "kmz";
            resources.ApplyResources(this.saveKmlDlg, "saveKmlDlg");
            this.saveKmlDlg.RestoreDirectory = true;
            this.saveKmlDlg.SupportMultiDottedExtensions = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_cChkFillPolyClosed);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.m_cTxtLong2);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.m_cTxtLat2);
            this.groupBox1.Controls.Add(this.m_cBtnSelPt2);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.m_cBtnExportKmz);
            this.groupBox1.Controls.Add(this.m_cTxtLong1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_cTxtLat1);
            this.groupBox1.Controls.Add(this.m_cBtnSelPt1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cChkFillPolyClosed
            // 
            resources.ApplyResources(this.m_cChkFillPolyClosed, "m_cChkFillPolyClosed");
            this.m_cChkFillPolyClosed.Name = "m_cChkFillPolyClosed";
            this.m_cChkFillPolyClosed.UseVisualStyleBackColor = true;
            this.m_cChkFillPolyClosed.CheckedChanged += new System.EventHandler(this.m_cChkFillPolyClosed_CheckedChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Name = "label9";
            // 
            // m_cTxtLong2
            // 
            resources.ApplyResources(this.m_cTxtLong2, "m_cTxtLong2");
            this.m_cTxtLong2.Name = "m_cTxtLong2";
            this.m_cTxtLong2.ReadOnly = true;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Name = "label10";
            // 
            // m_cTxtLat2
            // 
            resources.ApplyResources(this.m_cTxtLat2, "m_cTxtLat2");
            this.m_cTxtLat2.Name = "m_cTxtLat2";
            this.m_cTxtLat2.ReadOnly = true;
            // 
            // m_cBtnSelPt2
            // 
            resources.ApplyResources(this.m_cBtnSelPt2, "m_cBtnSelPt2");
            this.m_cBtnSelPt2.Name = "m_cBtnSelPt2";
            this.m_cBtnSelPt2.UseVisualStyleBackColor = true;
            this.m_cBtnSelPt2.Click += new System.EventHandler(this.m_cBtnSelPt2_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // m_cBtnExportKmz
            // 
            this.m_cBtnExportKmz.BackColor = System.Drawing.Color.White;
            this.m_cBtnExportKmz.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cBtnExportKmz, "m_cBtnExportKmz");
            this.m_cBtnExportKmz.ForeColor = System.Drawing.SystemColors.Highlight;
            this.m_cBtnExportKmz.Image = global::DorbeVan.Properties.Resources.www;
            this.m_cBtnExportKmz.Name = "m_cBtnExportKmz";
            this.m_cBtnExportKmz.UseVisualStyleBackColor = false;
            this.m_cBtnExportKmz.Click += new System.EventHandler(this.m_cBtnExportKmz_Click);
            // 
            // m_cTxtLong1
            // 
            resources.ApplyResources(this.m_cTxtLong1, "m_cTxtLong1");
            this.m_cTxtLong1.Name = "m_cTxtLong1";
            this.m_cTxtLong1.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // m_cTxtLat1
            // 
            resources.ApplyResources(this.m_cTxtLat1, "m_cTxtLat1");
            this.m_cTxtLat1.Name = "m_cTxtLat1";
            this.m_cTxtLat1.ReadOnly = true;
            // 
            // m_cBtnSelPt1
            // 
            resources.ApplyResources(this.m_cBtnSelPt1, "m_cBtnSelPt1");
            this.m_cBtnSelPt1.Name = "m_cBtnSelPt1";
            this.m_cBtnSelPt1.UseVisualStyleBackColor = true;
            this.m_cBtnSelPt1.Click += new System.EventHandler(this.m_cBtnSelPt1_Click);
            // 
            // m_cLblOgg
            // 
            resources.ApplyResources(this.m_cLblOgg, "m_cLblOgg");
            this.m_cLblOgg.BackColor = System.Drawing.Color.Transparent;
            this.m_cLblOgg.Name = "m_cLblOgg";
            // 
            // m_cLblPoly
            // 
            resources.ApplyResources(this.m_cLblPoly, "m_cLblPoly");
            this.m_cLblPoly.BackColor = System.Drawing.Color.Transparent;
            this.m_cLblPoly.Name = "m_cLblPoly";
            // 
            // m_cBtnDeletePolyInfo
            // 
            this.m_cBtnDeletePolyInfo.BackColor = System.Drawing.Color.White;
            this.m_cBtnDeletePolyInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cBtnDeletePolyInfo, "m_cBtnDeletePolyInfo");
            this.m_cBtnDeletePolyInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_cBtnDeletePolyInfo.Image = global::DorbeVan.Properties.Resources.button_cancel_16x16;
            this.m_cBtnDeletePolyInfo.Name = "m_cBtnDeletePolyInfo";
            this.m_cBtnDeletePolyInfo.UseVisualStyleBackColor = false;
            this.m_cBtnDeletePolyInfo.Click += new System.EventHandler(this.m_cBtnDeletePolyInfo_Click);
            // 
            // m_cBtnDeleteDataBlock
            // 
            this.m_cBtnDeleteDataBlock.BackColor = System.Drawing.Color.White;
            this.m_cBtnDeleteDataBlock.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cBtnDeleteDataBlock, "m_cBtnDeleteDataBlock");
            this.m_cBtnDeleteDataBlock.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_cBtnDeleteDataBlock.Image = global::DorbeVan.Properties.Resources.button_cancel_16x16;
            this.m_cBtnDeleteDataBlock.Name = "m_cBtnDeleteDataBlock";
            this.m_cBtnDeleteDataBlock.UseVisualStyleBackColor = false;
            this.m_cBtnDeleteDataBlock.Click += new System.EventHandler(this.m_cBtnDeleteDataBlock_Click);
            // 
            // m_cBtnModifyPoly
            // 
            this.m_cBtnModifyPoly.BackColor = System.Drawing.Color.White;
            this.m_cBtnModifyPoly.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cBtnModifyPoly, "m_cBtnModifyPoly");
            this.m_cBtnModifyPoly.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_cBtnModifyPoly.Image = global::DorbeVan.Properties.Resources.cursor_question_16x16;
            this.m_cBtnModifyPoly.Name = "m_cBtnModifyPoly";
            this.m_cBtnModifyPoly.UseVisualStyleBackColor = false;
            this.m_cBtnModifyPoly.Click += new System.EventHandler(this.m_cBtnModifyPoly_Click);
            // 
            // m_cBtnGest
            // 
            this.m_cBtnGest.BackColor = System.Drawing.Color.White;
            this.m_cBtnGest.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cBtnGest, "m_cBtnGest");
            this.m_cBtnGest.ForeColor = System.Drawing.SystemColors.Highlight;
            this.m_cBtnGest.Name = "m_cBtnGest";
            this.m_cBtnGest.UseVisualStyleBackColor = false;
            this.m_cBtnGest.Click += new System.EventHandler(this.m_cBtnGest_Click);
            // 
            // m_cBtnModify
            // 
            this.m_cBtnModify.BackColor = System.Drawing.Color.White;
            this.m_cBtnModify.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cBtnModify, "m_cBtnModify");
            this.m_cBtnModify.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_cBtnModify.Image = global::DorbeVan.Properties.Resources.cursor_question_16x16;
            this.m_cBtnModify.Name = "m_cBtnModify";
            this.m_cBtnModify.UseVisualStyleBackColor = false;
            this.m_cBtnModify.Click += new System.EventHandler(this.m_cBtnModify_Click);
            // 
            // SgPaletteMainUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_cLblPoly);
            this.Controls.Add(this.m_cBtnDeletePolyInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cLblOgg);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cBtnDeleteDataBlock);
            this.Controls.Add(this.m_cLwCategories);
            this.Controls.Add(this.m_cBtnModifyPoly);
            this.Controls.Add(this.m_cBtnModify);
            this.Controls.Add(this.m_cBtnGest);
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(185, 480);
            this.Name = "SgPaletteMainUc";
            this.Load += new System.EventHandler(this.SgPaletteMainUc_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_cBtnModify;
        public System.Windows.Forms.ListView m_cLwCategories;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_cBtnGest;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button m_cBtnExportKmz;
        private System.Windows.Forms.SaveFileDialog saveKmlDlg;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_cBtnSelPt1;
        private System.Windows.Forms.TextBox m_cTxtLat1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_cTxtLong1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox m_cTxtLong2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox m_cTxtLat2;
        private System.Windows.Forms.Button m_cBtnSelPt2;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ricercaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nuovoRecordToolStripMenuItem;
        private System.Windows.Forms.Button m_cBtnModifyPoly;
        public System.Windows.Forms.CheckBox m_cChkFillPolyClosed;
        private System.Windows.Forms.Label m_cLblOgg;
        private System.Windows.Forms.Label m_cLblPoly;
        private System.Windows.Forms.Button m_cBtnDeleteDataBlock;
        private System.Windows.Forms.Button m_cBtnDeletePolyInfo;

        SgFormMngr m_cFormMng = new SgFormMngr();
        SgFormMngr2 m_cFormMng2 = new SgFormMngr2();

        public SgPaletteMainUc()
        {
            InitializeComponent();
        }

        void ShowListCategories()
        {
            try
            {
                SgCategorieMngDlg cDlg = new SgCategorieMngDlg();
                cDlg.ShowDialog();

                this.LoadTables();
            }
            catch
            {
                MessageBox.Show("Impossibile aprire la lista delle categorie");
            }
        }

        private void m_cBtnModify_Click(object sender, EventArgs e)
        {
            bool bIsBind;
            if (!SgDBUtility.IsBind(out bIsBind))
                return;

            this.LoadTables();

            if (!bIsBind)
                return;

            long nObj;
            int iRet = SgPromptMng.SelectEntity("INSERT,POLYLINE,LWPOLYLINE",
                "Selezionare un blocco o una polylinea:",
                out nObj);
            if (iRet > 0)
            {
                return;
            }

            string csTbName;
            if (!Program.Document.Database.GetXData
                (nObj,
                SgCommon.AppXDataName,
                SgCommon.SgCategoryStr,
                out csTbName))
                return;

            long nHandle;
            if (!SgPromptMng.GetHandleByObjectId(nObj, out nHandle))
            {
                MessageBox.Show("Oggetto selezionato non valido");
                return;
            }

            List<SgFieldValue> lstValori;
            if (!SgSQLSupport.GetFieldLstFromHandle(csTbName, nHandle, out lstValori))
            {
                MessageBox.Show(SgSQLSupport.CsErrorStatus);
                return;
            }

            SgDBVars.Set(SgDefaultVariables.OBJ_ID.ToString(), new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(nObj)));
            SgDBVars.Set(SgDefaultVariables.VALUE.ToString(), SgDefaultValues.OBJECT.ToString());

            if (!m_cFormMng.Process(csTbName, lstValori))
            {
                MessageBox.Show(m_cFormMng.CsErrorStatus);
                return;
            }
        }

        public bool LoadTables()
        {
            if (!SgDBUtility.LoadTables(this.m_cLwCategories))
                return false;

            return true;
        }

        string GetSelectedCategory()
        {
            if (m_cLwCategories.SelectedItems.Count == 0)
            {
                return null;
            }

            return m_cLwCategories.SelectedItems[0].Text;
        }

        private void m_cLwCategories_ItemActivate(object sender, EventArgs e)
        {
            SelectTableAndInsert();
        }

        bool SelectTableAndInsert()
        {
            string csTable = GetSelectedCategory();

            if (!SgDBUtility.IsValidTable(csTable))
            {
                MessageBox.Show(SgDBUtility.CsErrorStatus);
                return false;
            }

            if (!m_cFormMng.Process(csTable, null))
            {
                MessageBox.Show(m_cFormMng.CsErrorStatus);
                return false;
            }

            return true;
        }

        bool SelectTableAndSearch()
        {
            string csTable = GetSelectedCategory();

            if (!SgDBUtility.IsValidTable(csTable))
            {
                MessageBox.Show(SgDBUtility.CsErrorStatus);
                return false;
            }

            if (!m_cFormMng2.Process(csTable))
            {
                MessageBox.Show(m_cFormMng.CsErrorStatus);
                return false;
            }

            return true;
        }

        private void m_cBtnGest_Click(object sender, EventArgs e)
        {
            bool bIsBind;
            if (!SgDBUtility.IsBind(out bIsBind))
                return;

            this.LoadTables();

            if (!bIsBind)
                return;

            SgAdminMngDlg cDlg = new SgAdminMngDlg();
            cDlg.ShowDialog();
        }

        private void m_cBtnExportKmz_Click(object sender, EventArgs e)
        {
            #region controlli

            bool bFirstPointFinded = false;
            bool bSecondPointFinded = false;

            Autodesk.AutoCAD.DatabaseServices.ObjectId[] aIDs;
            SgLayerMng cLayMng = new SgLayerMng();
            cLayMng.GetEntIdArrayFromLayer(SgCommon.SgLayerCoords, "CIRCLE", out aIDs);

            string csKeyCoord = "";
            string csLatitude, csLongitude;
            double fX, fY;
            double fX1 = 0d, fY1 = 0d, fEast1 = 0d, fNorth1 = 0d;
            double fX2 = 0d, fY2 = 0d, fEast2 = 0d, fNorth2 = 0d;

            bool bRes;
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId idEnt in aIDs)
            {
                bRes = Program.GetCoordinata(idEnt, out csKeyCoord, out csLatitude, out csLongitude, out fX, out fY);

                if (bRes && csKeyCoord == "1")
                {
                    bFirstPointFinded = true;
                    fX1 = Convert.ToDouble(csLatitude);
                    fY1 = Convert.ToDouble(csLongitude);
                    fEast1 = fX;
                    fNorth1 = fY;
                }
                else if (bRes && csKeyCoord == "2")
                {
                    bSecondPointFinded = true;
                    fX2 = Convert.ToDouble(csLatitude);
                    fY2 = Convert.ToDouble(csLongitude);
                    fEast2 = fX;
                    fNorth2 = fY;
                }
            }

            if (!bFirstPointFinded)
            {
                MessageBox.Show("Devi selezionare il primo punto, fare click su 'Seleziona punto 1'");
                return;
            }
            else if (!bSecondPointFinded)
            {
                MessageBox.Show("Seleziona il secondo punto.");
                return;
            }

            Program.GetTrasformer.Create(
                ZenriTra.AnpConvertAngle.GetRadianti(fX1),
                ZenriTra.AnpConvertAngle.GetRadianti(fY1),
                ZenriTra.AnpConvertAngle.GetRadianti(fX2),
                ZenriTra.AnpConvertAngle.GetRadianti(fY2),
                fEast1, fNorth1,
                fEast2, fNorth2,
                0, 0);

            #endregion

            if (Program.GetTrasformer == null)
            {
                MessageBox.Show("Impossibile eseguire la calibrazione");
                return;
            }

            if (System.IO.Directory.Exists(SgCommon.GetTempPath))
                System.IO.Directory.Delete(SgCommon.GetTempPath, true);

            Program.PROGRESSBAR = new SgProgressBar("Esportazione su Google Earth",
                 "", true, 1, 1);
            Program.PROGRESSBAR.Show();
            Application.DoEvents();

            List<SgCadObject> pObjs = SgUtil.GetDocumentObjects();
            Program.PROGRESSBAR.Close();

            if (pObjs == null)
            {
                MessageBox.Show("Operazione annullata.");
                return;
            }

            if (pObjs.Count > 0)
            {
                string fileName = Program.Document.ActiveDocument.Name;
                fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                saveKmlDlg.FileName = fileName;
                DialogResult res = saveKmlDlg.ShowDialog();
                if (res != DialogResult.OK)
                    return;

                SgKMLHelper pHelper = new SgKMLHelper();

                SgKMLInfo Info = new SgKMLInfo(ref pHelper, ref pObjs);

                Program.PROGRESSBAR = new SgProgressBar("Esportazione su Google Earth\n" +
                    "Creazione del KMZ", "", false, 1, 1);
                Program.PROGRESSBAR.Show();
                Application.DoEvents();

                if (SgKMZHelper.Create(saveKmlDlg.FileName + ".kmz", Info))
                {
                    System.Diagnostics.Process.Start(saveKmlDlg.FileName + ".kmz");
                }

                Program.PROGRESSBAR.Close();
            }
        }

        private void m_cBtnSelPt1_Click(object sender, EventArgs e)
        {
            SelectPointAndWriteOn(1, ref m_cTxtLat1, ref m_cTxtLong1,
                m_cTxtLat2.Text, m_cTxtLong2.Text);
        }

        private void m_cBtnSelPt2_Click(object sender, EventArgs e)
        {
            SelectPointAndWriteOn(2, ref m_cTxtLat2, ref m_cTxtLong2,
                m_cTxtLat1.Text, m_cTxtLong1.Text);
        }

        void SelectPointAndWriteOn(int nPoint, ref TextBox cLat, ref TextBox cLong,
            string csValue1, string csValue2)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectId aplObjId;
            Autodesk.AutoCAD.Geometry.Point3d pt = Autodesk.AutoCAD.Geometry.Point3d.Origin;

            bool bIsCircle = Program.GetCircleCoord(nPoint, out aplObjId);

            if (!bIsCircle)
            {
                int iRet = SgPromptMng2.SelectPoint(out pt, "Seleziona punto");
                if (iRet != 0)
                {
                    return;
                }
            }

            string pStart = cLat.Text;
            string pEnd = cLong.Text;

            if (string.IsNullOrEmpty(pStart) && string.IsNullOrEmpty(pEnd))
            {
                pStart = csValue1;
                pEnd = csValue2;
            }

            AnpGoogleEarthDlg cDlg = new AnpGoogleEarthDlg(pStart, pEnd);
            DialogResult dlgRet = cDlg.ShowDialog();
            if (dlgRet != DialogResult.OK)
            {
                return;
            }

            cLat.Text = cDlg.CsLat;
            cLong.Text = cDlg.CsLong;

            if (!bIsCircle)
            {
                SgLayerMng cLayerMng = new SgLayerMng();

                Autodesk.AutoCAD.DatabaseServices.ObjectId aplLayId;
                cLayerMng.Create(SgCommon.SgLayerCoords, true,
                    null, out aplLayId);

                Autodesk.AutoCAD.Interop.Common.AcadText txt = SgPromptMng2.DrawText("PUNTO " + nPoint.ToString(),
                    new Autodesk.AutoCAD.Geometry.Point3d(pt.X + 1, pt.Y + 1, 0),
                    1,
                    SgCommon.SgLayerCoords);

                Autodesk.AutoCAD.Interop.Common.AcadCircle circulo = SgPromptMng2.DrawCircle(pt, 1,
                    SgCommon.SgLayerCoords, 1);
                SgPromptMng.Zoom(pt);

                aplObjId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(circulo.ObjectID));

                Program.Document.Database.SetXData(txt.ObjectID,
                    SgCommon.AppXDataName,
                    "SG_PUNTO",
                    nPoint.ToString());

                Program.Document.Database.SetXData(aplObjId,
                    SgCommon.AppXDataName,
                    "SG_PUNTO",
                    nPoint.ToString());
            }

            Program.Document.Database.SetXData(aplObjId,
                    SgCommon.AppXDataName,
                    "SG_LATITUDINE",
                    cDlg.CsLat);
            Program.Document.Database.SetXData(aplObjId,
                    SgCommon.AppXDataName,
                    "SG_LONGITUDINE",
                    cDlg.CsLong);
        }

        public void SetLatLong1(string csLat, string csLong)
        {
            m_cTxtLat1.Text = csLat;
            m_cTxtLong1.Text = csLong;
        }

        public void SetLatLong2(string csLat, string csLong)
        {
            m_cTxtLat2.Text = csLat;
            m_cTxtLong2.Text = csLong;
        }

        private void m_cLwCategories_MouseClick(object sender, MouseEventArgs e)
        {
            ListView cLw = (ListView)sender;

            try
            {
                string csTable = cLw.SelectedItems[0].Text;
                if (!SgDBUtility.IsValidTable(csTable))
                {
                    contextMenuStrip1.Close();
                }

                this.contextMenuStrip1.Tag = csTable;
            }
            catch
            { }
        }

        private void nuovoRecordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectTableAndInsert();
        }

        private void ricercaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectTableAndSearch();
        }

        private void m_cBtnModifyPoly_Click(object sender, EventArgs e)
        {
            bool bIsBind;
            if (!SgDBUtility.IsBind(out bIsBind))
                return;

            this.LoadTables();

            if (!bIsBind)
                return;

            List<Autodesk.AutoCAD.DatabaseServices.ObjectId> aplObjIdArr;
            int iRet = SgUtil.SelectPolyLineByPoint(false, out aplObjIdArr);

            Program.Document.ActiveEditor.SetImpliedSelection(new Autodesk.AutoCAD.DatabaseServices.ObjectId[0]);

            if (iRet == 2)
            {
                return;
            }

            if (aplObjIdArr.Count == 0)
            {
                return;
            }

            string csTbName;
            if (!Program.Document.Database.GetXData
                (aplObjIdArr[0],
                SgCommon.AppXDataName,
                SgCommon.SgCategoryStr,
                out csTbName))
            {
                return;
            }

            if (string.IsNullOrEmpty(csTbName))
            {
                return;
            }

            long nHandle;
            if (!SgPromptMng.GetHandleByObjectId(aplObjIdArr[0].OldIdPtr.ToInt64(), out nHandle))
            {
                MessageBox.Show("Oggetto selezionato non valido");
                return;
            }

            List<SgFieldValue> lstValori;
            if (!SgSQLSupport.GetFieldLstFromHandle(csTbName, nHandle, out lstValori))
            {
                MessageBox.Show(SgSQLSupport.CsErrorStatus);
                return;
            }

            SgDBVars.Set(SgDefaultVariables.OBJ_ID.ToString(), aplObjIdArr[0]);
            SgDBVars.Set(SgDefaultVariables.VALUE.ToString(), SgDefaultValues.POLY.ToString());

            if (!m_cFormMng.Process(csTbName, lstValori))
            {
                MessageBox.Show(m_cFormMng.CsErrorStatus);
            }
        }

        private void m_cChkFillPolyClosed_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings1.Default.m_bFillPolyClosedInGoogle = m_cChkFillPolyClosed.Checked;
            Properties.Settings1.Default.Save();
        }

        private void m_cBtnDeleteDataBlock_Click(object sender, EventArgs e)
        {
            bool bIsBind;
            if (!SgDBUtility.IsBind(out bIsBind))
                return;

            this.LoadTables();

            if (!bIsBind)
                return;

            long nObj;
            int iRet = SgPromptMng.SelectEntity("INSERT,POLYLINE,LWPOLYLINE",
                "Selezionare un blocco o una polylinea:",
                out nObj);
            if (iRet > 0)
            {
                return;
            }

            string csTbName;
            if (!Program.Document.Database.GetXData
                (nObj,
                SgCommon.AppXDataName,
                SgCommon.SgCategoryStr,
                out csTbName))
            {
                return;
            }

            long nHandle;
            if (!SgPromptMng.GetHandleByObjectId(nObj, out nHandle))
            {
                MessageBox.Show("Oggetto selezionato non valido");
                return;
            }

            SetDeletedVirtual(csTbName, nHandle);
        }

        private void m_cBtnDeletePolyInfo_Click(object sender, EventArgs e)
        {
            bool bIsBind;
            if (!SgDBUtility.IsBind(out bIsBind))
                return;

            this.LoadTables();

            if (!bIsBind)
                return;

            List<Autodesk.AutoCAD.DatabaseServices.ObjectId> aplObjIdArr = null;
            int iRet = SgUtil.SelectPolyLineByPoint(true, out aplObjIdArr);

            Program.Document.ActiveEditor.SetImpliedSelection(new Autodesk.AutoCAD.DatabaseServices.ObjectId[0]);

            if (iRet == 2)
            {
                return;
            }

            if (aplObjIdArr.Count == 0)
            {
                return;
            }

            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId idObj in aplObjIdArr)
            {
                string csTbName = string.Empty;
                if (!Program.Document.Database.GetXData
                    (idObj, SgCommon.AppXDataName, SgCommon.SgCategoryStr, out csTbName)
                    || string.IsNullOrEmpty(csTbName))
                {
                    continue;
                }

                long nHandle;
                if (!SgPromptMng.GetHandleByObjectId(idObj.OldIdPtr.ToInt64(), out nHandle)
                    || !SetDeletedVirtual(csTbName, nHandle))
                {
                    continue;
                }

                Program.Document.Database.SetXData
                    (idObj, SgCommon.AppXDataName, SgCommon.SgCategoryStr, string.Empty);

                string csHandle = string.Empty;
                Autodesk.AutoCAD.DatabaseServices.ObjectId aplObjId = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
                if (Program.Document.Database.GetXData
                    (idObj, SgCommon.AppXDataName, SgCommon.SgHatchParam, out csHandle)
                    && SgPromptMng2.GetObjectIdByHandle(csHandle, out aplObjId))
                {
                    SgPromptMng2.DeleteEntity(aplObjId);
                }
            }
        }

        bool SetDeletedVirtual(string csCategoryObj, long nHandle)
        {
            if (string.IsNullOrEmpty(csCategoryObj))
                return false;

            foreach (char c in csCategoryObj)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }

            IDBWrapper idbWrapper = Program.GetDBLayer;

            if (!idbWrapper.ExecuteQuery(
                "UPDATE " + csCategoryObj + " SET "
                + csCategoryObj + "_IsDeleted=true WHERE "
                + csCategoryObj + "_nObjectHandle =" + nHandle + " ; "))
            {
                MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
                return false;
            }
            else
            {
                SgPromptMng.EditorWriteMessage
                    ("DorbeVan: informazioni rimosse dall'oggetto.\n");
            }

            return true;
        }

        private void SgPaletteMainUc_Load(object sender, EventArgs e)
        {

        }
    }
}
