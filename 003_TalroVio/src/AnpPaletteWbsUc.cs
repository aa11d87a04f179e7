/*
 * Wraps ANWbsModule in a palette tab. SetWbsManager hands it the shared WbsManager and wires its
 * ChangeWbs, LoadFile and ExportQxml events. ChangeWbs and LoadFile are re-raised to Program.
 * Export, whether the module or Print asks for it, runs here through AnpExport.ExportQxml, and any
 * failure is reported on the AutoCAD command line.
 */
using ANTarTreeCtrl;
using AcadUtility = TalroVio.Class.AcadUtility;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AnTakeOffData;
using TalroVio.Class;

namespace TalroVio
{
    public class AnpPaletteWbsUc : UserControl
    {
        private IContainer components = null;
        private ANWbsModule WbsModule;

        public event EventHandler<EventArgs> ChangeWbs;
        public event EventHandler<LoadFileEventArgs> LoadFile;

        public AnpPaletteWbsUc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each -= before += keeps one handler per event when the manager is swapped on every
        /// drawing activation. UpdateView follows right after the manager is assigned, and
        /// RefreshDataSource runs last, once all events are wired.
        /// </summary>
        public void SetWbsManager(WbsManager wbsManager)
        {
            this.WbsModule.PrjManager = wbsManager;

            this.WbsModule.ChangeWbs -= this.WbsModule_ChangeWbs;
            this.WbsModule.ChangeWbs += this.WbsModule_ChangeWbs;

            this.WbsModule.UpdateView();

            this.WbsModule.LoadFile -= this.WbsModule_LoadFile;
            this.WbsModule.LoadFile += this.WbsModule_LoadFile;

            this.WbsModule.ExportQxml -= this.WbsModule_ExportQxml;
            this.WbsModule.ExportQxml += this.WbsModule_ExportQxml;

            this.WbsModule.RefreshDataSource();

        }

        public void Print(object sender, AcadEventArgs e)
        {
            WbsModule_ExportQxml(sender, e);
        }

        /// <summary>
        /// Exports the WBS carried by the event args, not the module's current manager; a false
        /// result prints AnpExport.LastError.
        /// </summary>
        private void WbsModule_ExportQxml(object sender, AcadEventArgs e)
        {
            try
            {
                string csPath;
                // richiamo la funzione di estrazione del qxml
                bool bOK = AnpExport.ExportQxml(e.WbsManager, out csPath);
                if (!bOK)
                {
                    AcadUtility.AnpPromptMng.WriteMessage("\n" + AnpExport.LastError);
                }

            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// The loaded manager is installed in the module before listeners hear of it, so Program
        /// receives a view that already shows the new data.
        /// </summary>
        private void WbsModule_LoadFile(object sender, LoadFileEventArgs e)
        {
            this.WbsModule.PrjManager = e.WbsManager;
            this.WbsModule.UpdateView();
            if (LoadFile != null)
            {
                LoadFile(sender, e);
            }
        }

        private void WbsModule_ChangeWbs(object sender, EventArgs e)
        {
            if (ChangeWbs != null)
            {
                ChangeWbs(sender, e);
            }
        }

        /// <summary>
        /// Only the data source is refreshed here; the manager itself is left unchanged.
        /// </summary>
        public void UpdateView()
        {
            this.WbsModule.RefreshDataSource();
        }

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
            this.WbsModule = new ANWbsModule();
            this.SuspendLayout();
            // 
            // WbsModule
            // 
            this.WbsModule.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.WbsModule.Location = new Point(3, 3);
            this.WbsModule.Name = "WbsModule";
            this.WbsModule.PrjManager = null;
            this.WbsModule.Size = new Size(273, 443);
            this.WbsModule.TabIndex = 0;
            // 
            // AnpPaletteWbsUc
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.WbsModule);
            this.Name = "AnpPaletteWbsUc";
            this.Size = new Size(279, 449);
            this.ResumeLayout(false);
        }
    }
}
