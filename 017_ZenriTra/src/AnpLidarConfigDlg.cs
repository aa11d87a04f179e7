/*
 * Edits the Lidar settings in Settings.Default: the Load handler copies them into the controls,
 * and only the Ok handler writes the edited values back before closing with OK. Cancel closes
 * through CancelButton without touching the settings. The folder list lives in one setting as a
 * pipe-separated string, split into list rows on load and joined again on Ok. The two layer combos
 * list the same layers, and their selections are matched to and from stored layer names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra;

namespace ZenriTra
{
	public class AnpLidarConfigDlg : AnpBaseDlg
	{
		System.ComponentModel.IContainer components = null;

		public AnpLidarConfigDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void AnpLidarConfigDlg_Load(object sender, EventArgs e)
		{
			m_txtFileMap.Text = Settings.Default.g_csFileMapLidar;
			m_txtFilesComuni.Text = Settings.Default.g_csFolderComuni;
			
			// Each pipe-separated segment becomes one row, so "C:\a|C:\b" gives two rows; an empty
			// setting yields one empty row, since Split returns a single empty string.
			string[] cFolders = Settings.Default.g_csFolderLidar.Split('|');
			foreach (string cFolder in cFolders)
			{
				m_cLVFolders.Items.Add(cFolder);
			}

			List<AnpLayer> cLayerList, cLayerTestiList;

			// A separate list copy gives the second combo its own binding position; bound to the
			// same list object, both combos would share one currency manager and their selections
			// would move together.
			cLayerTestiList = new List<AnpLayer>();
			AnpLayerMng.GetAllLayers(out cLayerList);
			cLayerTestiList.AddRange(cLayerList);

			m_cmbTavole.DataSource = cLayerList;
			m_cmbTavole.DisplayMember = "Name";
			m_cmbTestiTavole.DataSource = cLayerTestiList;
			m_cmbTestiTavole.DisplayMember = "Name";

			string csLayerTavole, csLayerTestiTavole;

			csLayerTavole = Settings.Default.g_csLayerTavoleLidar;
			// There is no break, so if several layers share the stored name the last one wins; if
			// none match, the combo keeps the selection data binding gave it.
			foreach (AnpLayer cLayer in m_cmbTavole.Items)
			{
				if (cLayer.Name == csLayerTavole)
				{
					m_cmbTavole.SelectedItem = cLayer;
				}
			}
			csLayerTestiTavole = Settings.Default.g_csLayerTestiTavoleLidar;
			foreach (AnpLayer cLayer in m_cmbTestiTavole.Items)
			{
				if (cLayer.Name == csLayerTestiTavole)
				{
					m_cmbTestiTavole.SelectedItem = cLayer;
				}
			}
		}

		private void m_btnFilesComuni_Click(object sender, EventArgs e)
		{
			if (folderBrowserDialog1.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			m_txtFilesComuni.Text = folderBrowserDialog1.SelectedPath;
		}

		private void m_btnSelFileMap_Click(object sender, EventArgs e)
		{
			if (this.openFileDialog1.ShowDialog() == DialogResult.Cancel)
			{
				return; 
			}
			m_txtFileMap.Text = openFileDialog1.FileName;
		}

		private void m_btnOk_Click(object sender, EventArgs e)
		{
			string csFolders = "";

			// Rows are joined in the list's ascending sort order, so rows "C:\b" and "C:\a" are
			// stored as "C:\a|C:\b", matching the format split on load.
			foreach (ListViewItem cItem in m_cLVFolders.Items)
			{
				if (string.IsNullOrEmpty(csFolders))
				{
					csFolders = cItem.Text;
				}
				else
				{
					csFolders += "|" + cItem.Text;
				}
			}

			String csLyrTavole = "";
			// With no layer selected, an empty name is stored.
			if (m_cmbTavole.SelectedItem != null)
			{
				csLyrTavole = (m_cmbTavole.SelectedItem as AnpLayer).Name;
			}
			string csLyrTestiTavole = "";
			if (m_cmbTestiTavole.SelectedItem != null)
			{
				csLyrTestiTavole = (m_cmbTestiTavole.SelectedItem as AnpLayer).Name;
			}

			Settings.Default.g_csFolderLidar = csFolders;
			Settings.Default.g_csFileMapLidar = m_txtFileMap.Text;
			Settings.Default.g_csFolderComuni = m_txtFilesComuni.Text;
			Settings.Default.g_csLayerTavoleLidar = csLyrTavole;
			Settings.Default.g_csLayerTestiTavoleLidar = csLyrTestiTavole;

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void m_linkAddFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (folderBrowserDialog1.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			m_cLVFolders.Items.Add(folderBrowserDialog1.SelectedPath);
			
		}

		private void m_linkDeleteFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// MultiSelect is off, so at most one row is selected and only that row is removed.
			if(m_cLVFolders.SelectedItems.Count == 0)
			{
				return;
			}
			m_cLVFolders.SelectedItems[0].Remove();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Codice generato da Progettazione
		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Button m_btnOk;
			System.Windows.Forms.Button m_btnCancel;
			
			m_btnOk = new System.Windows.Forms.Button();
			m_btnCancel = new System.Windows.Forms.Button();
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_txtFileMap = new System.Windows.Forms.TextBox();
			this.m_btnSelFileMap = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.m_btnFilesComuni = new System.Windows.Forms.Button();
			this.m_txtFilesComuni = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.m_cLVFolders = new System.Windows.Forms.ListView();
			this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
			this.label4 = new System.Windows.Forms.Label();
			this.m_linkAddFolder = new System.Windows.Forms.LinkLabel();
			this.m_linkDeleteFolder = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.m_cmbTavole = new System.Windows.Forms.ComboBox();
			this.m_cmbTestiTavole = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// m_btnOk
			// 
			
			m_btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_btnOk.Location = new System.Drawing.Point(370, 321);
			m_btnOk.Name = "m_btnOk";
			m_btnOk.Size = new System.Drawing.Size(75, 23);
			m_btnOk.TabIndex = 135;
			m_btnOk.Text = "Ok";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);

			m_btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_btnCancel.Location = new System.Drawing.Point(451, 321);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.Size = new System.Drawing.Size(75, 23);
			m_btnCancel.TabIndex = 136;
			m_btnCancel.Text = "Annulla";
			m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_lblTitolo
			// 
			this.m_lblTitolo.AutoSize = true;
			this.m_lblTitolo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F);
			this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitolo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_lblTitolo.Location = new System.Drawing.Point(12, 9);
			this.m_lblTitolo.Name = "m_lblTitolo";
			this.m_lblTitolo.Size = new System.Drawing.Size(164, 20);
			this.m_lblTitolo.TabIndex = 134;
			this.m_lblTitolo.Text = "Lidar Configurazione";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.label2.Location = new System.Drawing.Point(13, 222);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(85, 13);
			this.label2.TabIndex = 138;
			this.label2.Text = "File Tavole Lidar";
			// 
			// m_txtFileMap
			// 
			this.m_txtFileMap.Location = new System.Drawing.Point(130, 219);
			this.m_txtFileMap.Name = "m_txtFileMap";
			this.m_txtFileMap.Size = new System.Drawing.Size(315, 20);
			this.m_txtFileMap.TabIndex = 140;
			// 
			// m_btnSelFileMap
			// 
			this.m_btnSelFileMap.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_btnSelFileMap.Location = new System.Drawing.Point(451, 217);
			this.m_btnSelFileMap.Name = "m_btnSelFileMap";
			this.m_btnSelFileMap.Size = new System.Drawing.Size(75, 23);
			this.m_btnSelFileMap.TabIndex = 142;
			this.m_btnSelFileMap.Text = "Seleziona";
			this.m_btnSelFileMap.UseVisualStyleBackColor = true;
			this.m_btnSelFileMap.Click += new System.EventHandler(this.m_btnSelFileMap_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Dwg files|*.dwg";
			// 
			// m_btnFilesComuni
			// 
			this.m_btnFilesComuni.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_btnFilesComuni.Location = new System.Drawing.Point(451, 188);
			this.m_btnFilesComuni.Name = "m_btnFilesComuni";
			this.m_btnFilesComuni.Size = new System.Drawing.Size(75, 23);
			this.m_btnFilesComuni.TabIndex = 145;
			this.m_btnFilesComuni.Text = "Seleziona";
			this.m_btnFilesComuni.UseVisualStyleBackColor = true;
			this.m_btnFilesComuni.Click += new System.EventHandler(this.m_btnFilesComuni_Click);
			// 
			// m_txtFilesComuni
			// 
			this.m_txtFilesComuni.Location = new System.Drawing.Point(130, 190);
			this.m_txtFilesComuni.Name = "m_txtFilesComuni";
			this.m_txtFilesComuni.Size = new System.Drawing.Size(315, 20);
			this.m_txtFilesComuni.TabIndex = 144;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.label3.Location = new System.Drawing.Point(13, 193);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 13);
			this.label3.TabIndex = 143;
			this.label3.Text = "Cartella Files Comuni";
			// 
			// m_cLVFolders
			// 
			this.m_cLVFolders.BackColor = System.Drawing.Color.White;
			this.m_cLVFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
			this.m_cLVFolders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_cLVFolders.ForeColor = System.Drawing.Color.DimGray;
			this.m_cLVFolders.FullRowSelect = true;
			this.m_cLVFolders.GridLines = true;
			this.m_cLVFolders.HideSelection = false;
			this.m_cLVFolders.Location = new System.Drawing.Point(16, 60);
			this.m_cLVFolders.MultiSelect = false;
			this.m_cLVFolders.Name = "m_cLVFolders";
			this.m_cLVFolders.Size = new System.Drawing.Size(510, 114);
			this.m_cLVFolders.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_cLVFolders.TabIndex = 146;
			this.m_cLVFolders.UseCompatibleStateImageBehavior = false;
			this.m_cLVFolders.View = System.Windows.Forms.View.Details;
			// 
			// m_cColNomeEntita
			// 
			this.m_cColNomeEntita.Text = "Percorso Cartella";
			this.m_cColNomeEntita.Width = 482;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.label4.Location = new System.Drawing.Point(13, 41);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(92, 13);
			this.label4.TabIndex = 147;
			this.label4.Text = "Cartelle Files Lidar";
			// 
			// m_linkAddFolder
			// 
			this.m_linkAddFolder.AutoSize = true;
			this.m_linkAddFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_linkAddFolder.Location = new System.Drawing.Point(354, 41);
			this.m_linkAddFolder.Name = "m_linkAddFolder";
			this.m_linkAddFolder.Size = new System.Drawing.Size(86, 13);
			this.m_linkAddFolder.TabIndex = 148;
			this.m_linkAddFolder.TabStop = true;
			this.m_linkAddFolder.Text = "Aggiungi Cartella";
			this.m_linkAddFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkAddFolder_LinkClicked);
			// 
			// m_linkDeleteFolder
			// 
			this.m_linkDeleteFolder.AutoSize = true;
			this.m_linkDeleteFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_linkDeleteFolder.Location = new System.Drawing.Point(446, 41);
			this.m_linkDeleteFolder.Name = "m_linkDeleteFolder";
			this.m_linkDeleteFolder.Size = new System.Drawing.Size(78, 13);
			this.m_linkDeleteFolder.TabIndex = 149;
			this.m_linkDeleteFolder.TabStop = true;
			this.m_linkDeleteFolder.Text = "Elimina Cartella";
			this.m_linkDeleteFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDeleteFolder_LinkClicked);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.label1.Location = new System.Drawing.Point(13, 251);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(95, 13);
			this.label1.TabIndex = 150;
			this.label1.Text = "Layer Tavole Lidar";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.label5.Location = new System.Drawing.Point(13, 281);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(95, 13);
			this.label5.TabIndex = 151;
			this.label5.Text = "Layer Testi Tavole";
			// 
			// m_cmbTavole
			// 
			this.m_cmbTavole.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbTavole.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cmbTavole.FormattingEnabled = true;
			this.m_cmbTavole.Location = new System.Drawing.Point(130, 248);
			this.m_cmbTavole.Name = "m_cmbTavole";
			this.m_cmbTavole.Size = new System.Drawing.Size(315, 21);
			this.m_cmbTavole.TabIndex = 152;
			// 
			// m_cmbTestiTavole
			// 
			this.m_cmbTestiTavole.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbTestiTavole.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cmbTestiTavole.FormattingEnabled = true;
			this.m_cmbTestiTavole.Location = new System.Drawing.Point(130, 278);
			this.m_cmbTestiTavole.Name = "m_cmbTestiTavole";
			this.m_cmbTestiTavole.Size = new System.Drawing.Size(315, 21);
			this.m_cmbTestiTavole.TabIndex = 153;
			// 
			// AnpLidarConfigDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = m_btnCancel;
			this.ClientSize = new System.Drawing.Size(540, 356);
			this.Controls.Add(this.m_cmbTestiTavole);
			this.Controls.Add(this.m_cmbTavole);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_linkDeleteFolder);
			this.Controls.Add(this.m_linkAddFolder);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.m_cLVFolders);
			this.Controls.Add(this.m_btnFilesComuni);
			this.Controls.Add(this.m_txtFilesComuni);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_btnSelFileMap);
			this.Controls.Add(this.m_txtFileMap);
			this.Controls.Add(this.label2);
			this.Controls.Add(m_btnOk);
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.m_lblTitolo);
			this.Name = "AnpLidarConfigDlg";
			this.Text = "ZenriTra - Lidar Configurazione";
			this.Load += new System.EventHandler(this.AnpLidarConfigDlg_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.Label m_lblTitolo;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_txtFileMap;
		private System.Windows.Forms.Button m_btnSelFileMap;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button m_btnFilesComuni;
		private System.Windows.Forms.TextBox m_txtFilesComuni;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ListView m_cLVFolders;
		private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.LinkLabel m_linkAddFolder;
		private System.Windows.Forms.LinkLabel m_linkDeleteFolder;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox m_cmbTavole;
		private System.Windows.Forms.ComboBox m_cmbTestiTavole;
	}
}
