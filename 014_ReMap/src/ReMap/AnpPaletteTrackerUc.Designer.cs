using System;
using System.Windows.Forms;
namespace ReMap
{
	partial class AnpPaletteTrackerUc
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPaletteTrackerUc));
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.m_linkWaypnts = new System.Windows.Forms.LinkLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_btnGetCoord = new System.Windows.Forms.PictureBox();
			this.m_linkGetCoord = new System.Windows.Forms.LinkLabel();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.linkLabel4 = new System.Windows.Forms.LinkLabel();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.linkLabel5 = new System.Windows.Forms.LinkLabel();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.m_btnPosition = new System.Windows.Forms.PictureBox();
			this.m_linkViewPos = new System.Windows.Forms.LinkLabel();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.m_btnStop = new System.Windows.Forms.PictureBox();
			this.m_linkStop = new System.Windows.Forms.LinkLabel();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.m_btnStart = new System.Windows.Forms.PictureBox();
			this.m_linkStart = new System.Windows.Forms.LinkLabel();
			this.m_TreeViewMenu = new System.Windows.Forms.TreeView();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.m_linkDelPoint = new System.Windows.Forms.LinkLabel();
			this.m_cLVPoints = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.m_cColLat = new System.Windows.Forms.ColumnHeader();
			this.m_cColLong = new System.Windows.Forms.ColumnHeader();
			this.m_linkSelPoints = new System.Windows.Forms.LinkLabel();
			this.anpToolsBarUc1 = new ReMap.AnpToolsBarUc();
			this.groupBox2.SuspendLayout();
			this.groupBox9.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnGetCoord)).BeginInit();
			this.groupBox8.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			this.groupBox7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnPosition)).BeginInit();
			this.groupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnStop)).BeginInit();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnStart)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.FileName = "tracciato";
			resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.BackColor = System.Drawing.Color.White;
			this.groupBox2.Controls.Add(this.groupBox9);
			this.groupBox2.Controls.Add(this.groupBox1);
			this.groupBox2.Controls.Add(this.groupBox8);
			this.groupBox2.Controls.Add(this.groupBox4);
			this.groupBox2.Controls.Add(this.groupBox7);
			this.groupBox2.Controls.Add(this.groupBox6);
			this.groupBox2.Controls.Add(this.groupBox5);
			this.groupBox2.ForeColor = System.Drawing.Color.SlateGray;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// groupBox9
			// 
			resources.ApplyResources(this.groupBox9, "groupBox9");
			this.groupBox9.BackColor = System.Drawing.Color.White;
			this.groupBox9.Controls.Add(this.pictureBox1);
			this.groupBox9.Controls.Add(this.m_linkWaypnts);
			this.groupBox9.ForeColor = System.Drawing.Color.SlateGray;
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// m_linkWaypnts
			// 
			this.m_linkWaypnts.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			resources.ApplyResources(this.m_linkWaypnts, "m_linkWaypnts");
			this.m_linkWaypnts.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.m_linkWaypnts.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkWaypnts.Name = "m_linkWaypnts";
			this.m_linkWaypnts.TabStop = true;
			this.m_linkWaypnts.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkWaypnts.Click += new System.EventHandler(this.m_linkWaypnts_Click);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_btnGetCoord);
			this.groupBox1.Controls.Add(this.m_linkGetCoord);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_btnGetCoord
			// 
			this.m_btnGetCoord.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.m_btnGetCoord, "m_btnGetCoord");
			this.m_btnGetCoord.Name = "m_btnGetCoord";
			this.m_btnGetCoord.TabStop = false;
			this.m_btnGetCoord.Click += new System.EventHandler(this.m_linkGetCoord_Click);
			// 
			// m_linkGetCoord
			// 
			this.m_linkGetCoord.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			resources.ApplyResources(this.m_linkGetCoord, "m_linkGetCoord");
			this.m_linkGetCoord.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.m_linkGetCoord.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkGetCoord.Name = "m_linkGetCoord";
			this.m_linkGetCoord.TabStop = true;
			this.m_linkGetCoord.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkGetCoord.Click += new System.EventHandler(this.m_linkGetCoord_Click);
			// 
			// groupBox8
			// 
			resources.ApplyResources(this.groupBox8, "groupBox8");
			this.groupBox8.Controls.Add(this.pictureBox4);
			this.groupBox8.Controls.Add(this.linkLabel4);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.pictureBox4, "pictureBox4");
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.TabStop = false;
			this.pictureBox4.Click += new System.EventHandler(this.m_btnTracciato_Click);
			// 
			// linkLabel4
			// 
			this.linkLabel4.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			resources.ApplyResources(this.linkLabel4, "linkLabel4");
			this.linkLabel4.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabel4.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.linkLabel4.Name = "linkLabel4";
			this.linkLabel4.TabStop = true;
			this.linkLabel4.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.linkLabel4.Click += new System.EventHandler(this.m_btnTracciato_Click);
			// 
			// groupBox4
			// 
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.BackColor = System.Drawing.Color.White;
			this.groupBox4.Controls.Add(this.pictureBox5);
			this.groupBox4.Controls.Add(this.linkLabel5);
			this.groupBox4.ForeColor = System.Drawing.Color.SlateGray;
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// pictureBox5
			// 
			this.pictureBox5.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.pictureBox5, "pictureBox5");
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.TabStop = false;
			this.pictureBox5.Click += new System.EventHandler(this.m_btnConfiguration_Click);
			// 
			// linkLabel5
			// 
			this.linkLabel5.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			resources.ApplyResources(this.linkLabel5, "linkLabel5");
			this.linkLabel5.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabel5.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.linkLabel5.Name = "linkLabel5";
			this.linkLabel5.TabStop = true;
			this.linkLabel5.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.linkLabel5.Click += new System.EventHandler(this.m_btnConfiguration_Click);
			// 
			// groupBox7
			// 
			resources.ApplyResources(this.groupBox7, "groupBox7");
			this.groupBox7.Controls.Add(this.m_btnPosition);
			this.groupBox7.Controls.Add(this.m_linkViewPos);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.TabStop = false;
			// 
			// m_btnPosition
			// 
			this.m_btnPosition.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.m_btnPosition, "m_btnPosition");
			this.m_btnPosition.Name = "m_btnPosition";
			this.m_btnPosition.TabStop = false;
			this.m_btnPosition.Click += new System.EventHandler(this.linkLabel2_Click);
			// 
			// m_linkViewPos
			// 
			this.m_linkViewPos.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			resources.ApplyResources(this.m_linkViewPos, "m_linkViewPos");
			this.m_linkViewPos.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.m_linkViewPos.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkViewPos.Name = "m_linkViewPos";
			this.m_linkViewPos.TabStop = true;
			this.m_linkViewPos.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkViewPos.Click += new System.EventHandler(this.linkLabel2_Click);
			// 
			// groupBox6
			// 
			resources.ApplyResources(this.groupBox6, "groupBox6");
			this.groupBox6.Controls.Add(this.m_btnStop);
			this.groupBox6.Controls.Add(this.m_linkStop);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.TabStop = false;
			// 
			// m_btnStop
			// 
			this.m_btnStop.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.m_btnStop, "m_btnStop");
			this.m_btnStop.Name = "m_btnStop";
			this.m_btnStop.TabStop = false;
			this.m_btnStop.Click += new System.EventHandler(this.m_btnStop_Click);
			// 
			// m_linkStop
			// 
			this.m_linkStop.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			resources.ApplyResources(this.m_linkStop, "m_linkStop");
			this.m_linkStop.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.m_linkStop.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkStop.Name = "m_linkStop";
			this.m_linkStop.TabStop = true;
			this.m_linkStop.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkStop.Click += new System.EventHandler(this.m_btnStop_Click);
			// 
			// groupBox5
			// 
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.BackColor = System.Drawing.Color.White;
			this.groupBox5.Controls.Add(this.m_btnStart);
			this.groupBox5.Controls.Add(this.m_linkStart);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// m_btnStart
			// 
			this.m_btnStart.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.m_btnStart, "m_btnStart");
			this.m_btnStart.Name = "m_btnStart";
			this.m_btnStart.TabStop = false;
			this.m_btnStart.Click += new System.EventHandler(this.m_btnStart_Click);
			// 
			// m_linkStart
			// 
			this.m_linkStart.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			resources.ApplyResources(this.m_linkStart, "m_linkStart");
			this.m_linkStart.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.m_linkStart.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkStart.Name = "m_linkStart";
			this.m_linkStart.TabStop = true;
			this.m_linkStart.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkStart.Click += new System.EventHandler(this.m_btnStart_Click);
			// 
			// m_TreeViewMenu
			// 
			resources.ApplyResources(this.m_TreeViewMenu, "m_TreeViewMenu");
			this.m_TreeViewMenu.BackColor = System.Drawing.Color.White;
			this.m_TreeViewMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_TreeViewMenu.HideSelection = false;
			this.m_TreeViewMenu.Name = "m_TreeViewMenu";
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.BackColor = System.Drawing.Color.White;
			this.groupBox3.Controls.Add(this.m_linkDelPoint);
			this.groupBox3.Controls.Add(this.m_cLVPoints);
			this.groupBox3.Controls.Add(this.m_linkSelPoints);
			this.groupBox3.ForeColor = System.Drawing.Color.SlateGray;
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// m_linkDelPoint
			// 
			resources.ApplyResources(this.m_linkDelPoint, "m_linkDelPoint");
			this.m_linkDelPoint.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkDelPoint.Name = "m_linkDelPoint";
			this.m_linkDelPoint.TabStop = true;
			this.m_linkDelPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDelPoint_LinkClicked);
			// 
			// m_cLVPoints
			// 
			resources.ApplyResources(this.m_cLVPoints, "m_cLVPoints");
			this.m_cLVPoints.BackColor = System.Drawing.Color.White;
			this.m_cLVPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.m_cColLat,
            this.m_cColLong});
			this.m_cLVPoints.ForeColor = System.Drawing.Color.SlateGray;
			this.m_cLVPoints.FullRowSelect = true;
			this.m_cLVPoints.GridLines = true;
			this.m_cLVPoints.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_cLVPoints.HideSelection = false;
			this.m_cLVPoints.MultiSelect = false;
			this.m_cLVPoints.Name = "m_cLVPoints";
			this.m_cLVPoints.UseCompatibleStateImageBehavior = false;
			this.m_cLVPoints.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// m_cColLat
			// 
			resources.ApplyResources(this.m_cColLat, "m_cColLat");
			// 
			// m_cColLong
			// 
			resources.ApplyResources(this.m_cColLong, "m_cColLong");
			// 
			// m_linkSelPoints
			// 
			resources.ApplyResources(this.m_linkSelPoints, "m_linkSelPoints");
			this.m_linkSelPoints.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
			this.m_linkSelPoints.Name = "m_linkSelPoints";
			this.m_linkSelPoints.TabStop = true;
			this.m_linkSelPoints.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelPoints_LinkClicked);
			// 
			// anpToolsBarUc1
			// 
			resources.ApplyResources(this.anpToolsBarUc1, "anpToolsBarUc1");
			this.anpToolsBarUc1.BackColor = System.Drawing.Color.White;
			this.anpToolsBarUc1.Name = "anpToolsBarUc1";
			// 
			// AnpPaletteTrackerUc
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.anpToolsBarUc1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.m_TreeViewMenu);
			this.Name = "AnpPaletteTrackerUc";
			this.groupBox2.ResumeLayout(false);
			this.groupBox9.ResumeLayout(false);
			this.groupBox9.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnGetCoord)).EndInit();
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnPosition)).EndInit();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnStop)).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnStart)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

        }
        #endregion


	}
}
