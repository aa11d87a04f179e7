/*
 * Shows a surface triangulation report of errors and warnings in a list view. The report is a text
 * file with one "@@"-separated record per line, and each record fills an icon, type, excluded
 * entity and description column. Form load and both filter combos call LoadView, which rebuilds
 * the whole list from the file each time. The description combo is filled once, from the
 * descriptions seen on the first load. Double-clicking a row that has coordinates zooms the
 * drawing to that point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ZenriTra.Properties;

using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public class AnpSurfaceReportErrDlg : AnpBaseDlg
    {
        private System.ComponentModel.IContainer components;
        private ListView m_lvReport;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ImageList imageList1;
        private ComboBox m_cmbFilter;
        private Label label1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private Label label2;
        private Label label3;
        private Label label4;
        private ComboBox m_cmbDescription;
        /// <summary>
        /// The constructor sets this from the report folder and the given file name; LoadView
        /// closes the dialog when the file does not exist.
        /// </summary>
        string m_csFilePath = "";

        public AnpSurfaceReportErrDlg(string csFileReportName)
        {
            InitializeComponent();

            // The handler is detached while index 0 (All) is selected, so LoadView does not run
            // before m_csFilePath is set; with the empty path it would find no file and close the
            // dialog.
            m_cmbFilter.SelectedIndexChanged -= new EventHandler(comboBox1_SelectedIndexChanged);
            m_cmbFilter.SelectedIndex = 0;
            m_cmbFilter.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);

            m_csFilePath = AnpCommon.ReportTrianglesErrorPath + "\\" + csFileReportName;
        }

        private void AnpSurfaceReportErrDlg_Load(object sender, EventArgs e)
        {
            LoadView();
        }

        private void m_lvReport_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // MultiSelect is off, so at most one row is selected, and rows without coordinates
            // have a null Tag and are ignored.
            if (m_lvReport.SelectedItems.Count == 0)
                return;

            ListViewItem item = m_lvReport.SelectedItems[0];
            if (item.Tag != null && item.Tag is Point3d)
                AnpPromptMng.ZoomToPoint((Point3d)item.Tag);
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadView();
        }

        private void LoadView()
        {
            List<string> lstDescriptions = new List<string>();
            m_lvReport.Items.Clear();

            if (!File.Exists(m_csFilePath))
            {
                MessageBox.Show(AnpCustomResource.msgErrorNotFound);
                Close();
                return;
            }

            int nFilter = m_cmbFilter.SelectedIndex;
            string csDescription = "";
            // Index 0 is the blank entry, which means no description filter.
            if (m_cmbDescription.SelectedIndex > 0)
                csDescription = m_cmbDescription.Text;

            StreamReader reader = new StreamReader(m_csFilePath);
            int nId = 1;
            int nLines = 0;
            while (reader.Peek() >= 0)
            {
                nLines++;
                string[] fields = Regex.Split(reader.ReadLine(), "@@");
                // On the 31st line nLines becomes 31 and the loop breaks before adding it, so at
                // most 30 records are read.
                if (fields.Length == 0 || nLines > 30)
                    break;

                // Image 1 is the error icon and image 2 the warning icon. Only VINCOLO gets the
                // error icon; VINCOLO2, VINCOLO3 and PUNTO2 are shown under their base name with
                // the warning icon.
                int nImage = 2;
                if (fields[0] == "VINCOLO2" || fields[0] == "VINCOLO3")
                {
                    fields[0] = "VINCOLO";
                    nImage = 2;
                }
                else if (fields[0] == "VINCOLO")
                {
                    nImage = 1;
                }
                else if (fields[0] == "PUNTO2")
                {
                    fields[0] = "PUNTO";
                    nImage = 2;
                }

                // Filter 2 (Error) hides warning rows and filter 1 (Warning) hides error rows.
                if (nFilter == 2 && nImage == 2)
                    continue;
                if (nFilter == 1 && nImage == 1)
                    continue;
                if (fields.Length > 2 && !string.IsNullOrEmpty(csDescription) && fields[2] != csDescription)
                    continue;

                ListViewItem item = m_lvReport.Items.Add(nId.ToString(), nImage);
                item.SubItems.Add(fields[0]);
                if (fields.Length > 1)
                    item.SubItems.Add(fields[1]);
                if (fields.Length > 2)
                {
                    item.SubItems.Add(fields[2]);
                    if (!lstDescriptions.Contains(fields[2]))
                        lstDescriptions.Add(fields[2]);
                }
                if (fields.Length > 3)
                {
                    // The fourth field holds x,y,z separated by commas, and the point is kept on
                    // the row for zooming.
                    string[] coords = fields[3].Split(new char[] { ',' });
                    Point3d pt = new Point3d(AnpCommon.ConvertToDouble(coords[0]), AnpCommon.ConvertToDouble(coords[1]), AnpCommon.ConvertToDouble(coords[2]));
                    item.Tag = pt;
                }
                nId++;
            }
            reader.Close();

            // Under the All filter, a count still at 1 means no line yielded a row, so the dialog
            // reports not-found and closes.
            if (nId == 1 && nFilter == 0)
            {
                MessageBox.Show(AnpCustomResource.msgErrorNotFound);
                Close();
            }

            // The first load runs with the All filter and no description filter, so this list
            // takes every distinct description from those lines. The blank first item stands for
            // no filter.
            if (m_cmbDescription.Items.Count == 0)
            {
                m_cmbDescription.Items.Add("");
                foreach (string csDesc in lstDescriptions)
                    m_cmbDescription.Items.Add(csDesc);
            }
        }

        private void m_cmbDescription_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadView();
        }

        private void m_lvReport_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Button m_btnCancel;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpSurfaceReportErrDlg));
            m_lvReport = new ListView();
            columnHeader4 = new ColumnHeader();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader3 = new ColumnHeader();
            imageList1 = new ImageList(components);
            m_cmbFilter = new ComboBox();
            label1 = new Label();
            pictureBox1 = new PictureBox();
            pictureBox2 = new PictureBox();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            m_cmbDescription = new ComboBox();
            m_btnCancel = new Button();
            ((ISupportInitialize)pictureBox1).BeginInit();
            ((ISupportInitialize)pictureBox2).BeginInit();
            SuspendLayout();
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.ImeMode = ImeMode.NoControl;
            m_btnCancel.Location = new Point(715, 568);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 158;
            m_btnCancel.Text = "Close";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new EventHandler(m_btnCancel_Click);
            // 
            // m_lvReport
            // 
            m_lvReport.Columns.AddRange(new ColumnHeader[] { columnHeader4, columnHeader1, columnHeader2, columnHeader3 });
            m_lvReport.FullRowSelect = true;
            m_lvReport.GridLines = true;
            m_lvReport.LargeImageList = imageList1;
            m_lvReport.Location = new Point(12, 44);
            m_lvReport.MultiSelect = false;
            m_lvReport.Name = "m_lvReport";
            m_lvReport.Size = new Size(778, 491);
            m_lvReport.SmallImageList = imageList1;
            m_lvReport.TabIndex = 159;
            m_lvReport.UseCompatibleStateImageBehavior = false;
            m_lvReport.View = View.Details;
            m_lvReport.SelectedIndexChanged += new EventHandler(m_lvReport_SelectedIndexChanged);
            m_lvReport.MouseDoubleClick += new MouseEventHandler(m_lvReport_MouseDoubleClick);
            // 
            // columnHeader4
            // 
            columnHeader4.Text = "ID";
            columnHeader4.Width = 50;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Tipology";
            columnHeader1.Width = 77;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Entità Esclusa";
            columnHeader2.Width = 336;
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Description";
            columnHeader3.Width = 296;
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "imgRebuild_16x16.bmp");
            imageList1.Images.SetKeyName(1, "imgError.png");
            imageList1.Images.SetKeyName(2, "warning_16x16.gif");
            // 
            // m_cmbFilter
            // 
            m_cmbFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbFilter.FormattingEnabled = true;
            m_cmbFilter.Items.AddRange(new object[] { "All", "Warning", "Error" });
            m_cmbFilter.Location = new Point(669, 12);
            m_cmbFilter.Name = "m_cmbFilter";
            m_cmbFilter.Size = new Size(121, 21);
            m_cmbFilter.TabIndex = 160;
            m_cmbFilter.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(610, 15);
            label1.Name = "label1";
            label1.Size = new Size(53, 13);
            label1.TabIndex = 161;
            label1.Text = "Show";
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(12, 541);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(16, 16);
            pictureBox1.TabIndex = 162;
            pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new Point(141, 541);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(16, 16);
            pictureBox2.TabIndex = 163;
            pictureBox2.TabStop = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(34, 543);
            label2.Name = "label2";
            label2.Size = new Size(67, 13);
            label2.TabIndex = 164;
            label2.Text = "Warning";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(163, 543);
            label3.Name = "label3";
            label3.Size = new Size(106, 13);
            label3.TabIndex = 165;
            label3.Text = "Error - Entities excluded";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(226, 15);
            label4.Name = "label4";
            label4.Size = new Size(62, 13);
            label4.TabIndex = 167;
            label4.Text = "Description";
            // 
            // m_cmbDescription
            // 
            m_cmbDescription.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbDescription.FormattingEnabled = true;
            m_cmbDescription.Location = new Point(294, 12);
            m_cmbDescription.Name = "m_cmbDescription";
            m_cmbDescription.Size = new Size(286, 21);
            m_cmbDescription.TabIndex = 166;
            m_cmbDescription.SelectedIndexChanged += new EventHandler(m_cmbDescription_SelectedIndexChanged);
            // 
            // AnpSurfaceReportErrDlg
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            ClientSize = new Size(802, 603);
            Controls.Add(label4);
            Controls.Add(m_cmbDescription);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(pictureBox2);
            Controls.Add(pictureBox1);
            Controls.Add(label1);
            Controls.Add(m_cmbFilter);
            Controls.Add(m_lvReport);
            Controls.Add(m_btnCancel);
            Name = "AnpSurfaceReportErrDlg";
            RightToLeft = RightToLeft.No;
            ShowInTaskbar = true;
            Text = "ZenriTra - Report Errors and Warnings";
            Load += new EventHandler(AnpSurfaceReportErrDlg_Load);
            ((ISupportInitialize)pictureBox1).EndInit();
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
