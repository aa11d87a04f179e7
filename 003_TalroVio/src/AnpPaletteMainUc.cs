/*
 * Hosts a picture button and the ANTarTabModule tree in one palette tab, and re-raises that
 * module's AddVoice event as its own so Program can react without touching the inner control.
 */
using AnTakeOffData;
using ANTarTreeCtrl;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalroVio
{
    public class AnpPaletteMainUc : UserControl
    {
        private IContainer components = null;
        private PictureBox m_btnMelbelixFor;
        private ANTarTabModule m_cAnTarTabModule;

        public event EventHandler<TarVoiceEventArgs> AddVoice;
        public AnpPaletteMainUc()
        {
            InitializeComponent();
        }

        #region Funzioni
        /// <summary>
        /// Removing the handler before adding it keeps a single subscription, because
        /// InitializePalette calls this on every run.
        /// </summary>
        public void InitializeControl(bool value)
        {
            this.m_cAnTarTabModule.AddVoice -= M_cAnTarTabModule_AddVoice;
            this.m_cAnTarTabModule.AddVoice += M_cAnTarTabModule_AddVoice;
        }

        /// <summary>
        /// Forwards the event with the inner control's original sender.
        /// </summary>
        private void M_cAnTarTabModule_AddVoice(object sender, TarVoiceEventArgs e)
        {
            if (AddVoice != null)
            {
                AddVoice(sender, e);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpPaletteMainUc));
            this.m_btnMelbelixFor = new PictureBox();
            this.m_cAnTarTabModule = new ANTarTabModule();
            ((ISupportInitialize)(this.m_btnMelbelixFor)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnMelbelixFor
            // 
            this.m_btnMelbelixFor.Cursor = Cursors.Hand;
            this.m_btnMelbelixFor.Image = ((Image)(resources.GetObject("m_btnMelbelixFor.Image")));
            this.m_btnMelbelixFor.ImeMode = ImeMode.NoControl;
            this.m_btnMelbelixFor.Location = new Point(3, 3);
            this.m_btnMelbelixFor.Name = "m_btnMelbelixFor";
            this.m_btnMelbelixFor.Size = new Size(44, 44);
            this.m_btnMelbelixFor.SizeMode = PictureBoxSizeMode.StretchImage;
            this.m_btnMelbelixFor.TabIndex = 45;
            this.m_btnMelbelixFor.TabStop = false;
            // 
            // m_cAnTarTabModule
            // 
            this.m_cAnTarTabModule.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.m_cAnTarTabModule.Location = new Point(4, 54);
            this.m_cAnTarTabModule.Name = "m_cAnTarTabModule";
            this.m_cAnTarTabModule.Size = new Size(274, 451);
            this.m_cAnTarTabModule.TabIndex = 46;
            // 
            // AnpPaletteMainUc
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_cAnTarTabModule);
            this.Controls.Add(this.m_btnMelbelixFor);
            this.Name = "AnpPaletteMainUc";
            this.Size = new Size(281, 508);
            ((ISupportInitialize)(this.m_btnMelbelixFor)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
