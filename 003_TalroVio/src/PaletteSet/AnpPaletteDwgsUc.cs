/*
 * Hosts a symbol browser for DWG files inside a palette. Selecting a file shows a bitmap preview
 * taken from that drawing. Adding a file loads the drawing as a block and starts an interactive
 * drag insertion. PrjManager is only stored here, through SetWbsManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ANTarTreeCtrl;
using AnTakeOffData;
using TalroVio.Class.AcadUtility;

namespace TalroVio.PaletteSet
{
    public class AnpPaletteDwgsUc : System.Windows.Forms.UserControl
    {
        public event EventHandler<SymbolEventArgs> UpdateAllView;
        public WbsManager PrjManager;

        private System.ComponentModel.IContainer components;
        private ANSymbolModule anSymbolModule;

        public AnpPaletteDwgsUc()
        {
            InitializeComponent();
            // Both handlers are attached before InitControls("dwg") runs, so the module is fully
            // wired by the time it is initialised for the dwg file type.
            this.anSymbolModule.SelectFile += new EventHandler<SymbolEventArgs>(this.AnSymbolModule_SelectFile);
            this.anSymbolModule.AddFile += new EventHandler<SymbolEventArgs>(this.AnSymbolModule_AddFile);
            this.anSymbolModule.InitControls("dwg");
        }

        public void SetWbsManager(WbsManager cWbsManager)
        {
            this.PrjManager = cWbsManager;
        }

        private void AnSymbolModule_AddFile(object sender, SymbolEventArgs e)
        {
            // An empty or null path does nothing. Otherwise the block takes the file name without
            // its extension (for example "Door.dwg" becomes block "Door"), and focus moves to
            // AutoCAD so the drag insertion that follows receives user input.
            if (!string.IsNullOrEmpty(e.Item))
            {
                AnpUtil.AcSetFocus();
                BlockDragInsert blockDragInsert = new BlockDragInsert();
                blockDragInsert.LoadBlock(Path.GetFileNameWithoutExtension(e.Item), e.Item);
                // The measure handed with the symbol counts the references of its block (slot PU), so it
                // is linked to the block before the reference is inserted.
                e.MisItem?.SetObject((int)MisProperty.BlockLeft, blockDragInsert.BlockId.OldIdPtr, EntModeCalc.BLOCK, null);
                Dictionary<string, object> blockProperties = new Dictionary<string, object>();
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                // No extra properties or attribute values are supplied; both dictionaries are
                // passed empty.
                blockDragInsert.DragInsert(blockProperties, attributes, 1.0, 0.0, "0");
            }
        }

        private void AnSymbolModule_SelectFile(object sender, SymbolEventArgs e)
        {
            string text = e.Item as string;
            // A missing selection clears the preview with a null image instead of keeping the
            // previous drawing's bitmap.
            if (string.IsNullOrEmpty(text))
            {
                this.anSymbolModule.ShowPreview((Image)null, string.Empty);
                return;
            }
            AnpUtil.GetOuterDWGModelBitmap(text, out Image outBitmap);
            this.anSymbolModule.ShowPreview(outBitmap, text);
        }

        internal void SetItem(MisItemEventArgs e)
        {
            this.anSymbolModule.SetItem(e);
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
            this.anSymbolModule = new ANSymbolModule();
            this.SuspendLayout();
            // 
            // anSymbolModule
            // 
            this.anSymbolModule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.anSymbolModule.Location = new Point(0, 0);
            this.anSymbolModule.Name = "anSymbolModule";
            this.anSymbolModule.SearchPattern = null;
            this.anSymbolModule.Size = new Size(253, 496);
            this.anSymbolModule.TabIndex = 0;
            // 
            // AnpPaletteDwgsUc
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.anSymbolModule);
            this.Name = "AnpPaletteDwgsUc";
            this.Size = new Size(253, 496);
            this.ResumeLayout(false);
        }
    }
}
