/*
 * Builds a small white toolbar of picture boxes that act as buttons for the MasterMap commands.
 * Each click either types a command into the AutoCAD command line through
 * AnpPromptMng.SendToAcadCommand or calls a static method on Program directly. Images, positions
 * and tooltip texts come from the control's resources, keyed by each control's name.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace MasterMap
{
    /// <summary>
    /// AnpToolsBarUc.
    /// </summary>
    public class AnpToolsBarUc : UserControl
    {
        /// <summary>
        /// Wired to m_btnMasterMap_Click, so this button calls Program.CmdPalette instead of
        /// sending a command string.
        /// </summary>
        private PictureBox m_btnTracker;
        private PictureBox m_btnReMap;
        private PictureBox m_btnAnalistFor;
        private PictureBox m_btnInfo;
        private PictureBox m_btnAnpPalette;
        private ToolTip toolTip1;
        /// <summary>
        /// Owns toolTip1, so disposing this container in Dispose also releases the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// AnpToolsBarUc.
        /// </summary>
        public AnpToolsBarUc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Evento al pulsar sobre la imagen para realizar un analis de conformidad.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnAnalistFor_Click(object sender, EventArgs e)
        {
            // The trailing space submits the command the way Enter does at the AutoCAD prompt;
            // without it the text would stay pending on the command line.
            AnpPromptMng.SendToAcadCommand("_norrimex ");
        }

        /// <summary>
        /// Evento al pulsar sobre la image para realizar la operacion remap.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnReMap_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_remap ");
        }

        /// <summary>
        /// Evento al pulsar sobre la imagen para lanzar la pantalla de MasterMap.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnMasterMap_Click(object sender, EventArgs e)
        {
            Program.CmdPalette();
        }

        private void m_btnHelp_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Evento al pulsar sobre la image para lanzar el cuadro de dialogo de las 
        /// instrucciones del comando.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnInfo_Click(object sender, EventArgs e)
        {
            Program.CmdInfo();
        }

        /// <summary>
        /// Evento al pulsar sobre la image para mostrar las configuraciones de color del
        /// comando parct.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnAnpPalette_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_anppalette ");
        }

        protected override void Dispose(bool disposing)
        {
            // Only the container is released here; the picture boxes are disposed through the base
            // class with the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Suspends layout and puts each picture box into initialisation mode, so all resource
        /// values are applied in one pass before ResumeLayout. The order of the Controls.Add calls
        /// decides which box is drawn on top where boxes overlap.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpToolsBarUc));
            this.m_btnTracker = new System.Windows.Forms.PictureBox();
            this.m_btnReMap = new System.Windows.Forms.PictureBox();
            this.m_btnAnalistFor = new System.Windows.Forms.PictureBox();
            this.m_btnInfo = new System.Windows.Forms.PictureBox();
            this.m_btnAnpPalette = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnalistFor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnpPalette)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnTracker
            // 
            this.m_btnTracker.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnTracker, "m_btnTracker");
            this.m_btnTracker.Name = "m_btnTracker";
            this.m_btnTracker.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnTracker, resources.GetString("m_btnTracker.ToolTip"));
            this.m_btnTracker.Click += new System.EventHandler(this.m_btnMasterMap_Click);
            // 
            // m_btnReMap
            // 
            this.m_btnReMap.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnReMap, "m_btnReMap");
            this.m_btnReMap.Name = "m_btnReMap";
            this.m_btnReMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnReMap, resources.GetString("m_btnReMap.ToolTip"));
            this.m_btnReMap.Click += new System.EventHandler(this.m_btnReMap_Click);
            // 
            // m_btnAnalistFor
            // 
            this.m_btnAnalistFor.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnAnalistFor, "m_btnAnalistFor");
            this.m_btnAnalistFor.Name = "m_btnAnalistFor";
            this.m_btnAnalistFor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnAnalistFor, resources.GetString("m_btnAnalistFor.ToolTip"));
            this.m_btnAnalistFor.Click += new System.EventHandler(this.m_btnAnalistFor_Click);
            // 
            // m_btnInfo
            // 
            this.m_btnInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnInfo, "m_btnInfo");
            this.m_btnInfo.Name = "m_btnInfo";
            this.m_btnInfo.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnInfo, resources.GetString("m_btnInfo.ToolTip"));
            this.m_btnInfo.Click += new System.EventHandler(this.m_btnInfo_Click);
            // 
            // m_btnAnpPalette
            // 
            this.m_btnAnpPalette.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnAnpPalette, "m_btnAnpPalette");
            this.m_btnAnpPalette.Name = "m_btnAnpPalette";
            this.m_btnAnpPalette.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnAnpPalette, resources.GetString("m_btnAnpPalette.ToolTip"));
            this.m_btnAnpPalette.Click += new System.EventHandler(this.m_btnAnpPalette_Click);
            // 
            // AnpToolsBarUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_btnAnpPalette);
            this.Controls.Add(this.m_btnTracker);
            this.Controls.Add(this.m_btnReMap);
            this.Controls.Add(this.m_btnAnalistFor);
            this.Controls.Add(this.m_btnInfo);
            this.Name = "AnpToolsBarUc";
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnalistFor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnpPalette)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
