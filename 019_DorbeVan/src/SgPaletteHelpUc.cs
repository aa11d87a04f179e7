/*
 * User control that shows a single label inside a bordered GradientPanel whose two colours are
 * both white. Text, position and size for the panel, the label and the control itself come from
 * the control's resource file through ComponentResourceManager.ApplyResources, so those values are
 * edited there rather than here.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Resources;


using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using Autodesk.AutoCAD.PlottingServices;


namespace DorbeVan
{
    public class SgPaletteHelpUc : UserControl
    {
        public SgPaletteHelpUc()
        {
            InitializeComponent();
        }

        #region VARIABILI
        private GradientPanel m_cPanel;
        private Label label1;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region FUNZIONI DI CLASSE
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region COMPONENT DESIGNER GENERATED CODE
        /// <summary>
        /// ApplyResources runs before each control's explicit properties, so the border and colour
        /// values set in code take effect over the resource values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SgPaletteHelpUc));
            this.m_cPanel = new DorbeVan.GradientPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cPanel
            // 
            resources.ApplyResources(this.m_cPanel, "m_cPanel");
            this.m_cPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
            this.m_cPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cPanel.BorderWidth = 1;
            this.m_cPanel.ColorA = System.Drawing.Color.White;
            this.m_cPanel.ColorB = System.Drawing.Color.White;
            this.m_cPanel.Controls.Add(this.label1);
            this.m_cPanel.Name = "m_cPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SgPaletteHelpUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_cPanel);
            this.Name = "SgPaletteHelpUc";
            this.m_cPanel.ResumeLayout(false);
            this.m_cPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
