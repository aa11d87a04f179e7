/*
 * A fixed-size Windows Forms dialog that CLICK_ANALIST_ICON opens for the last hovered entity; its
 * layout is built in InitializeComponent and its component container is disposed along with the
 * form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra.Class.Hover
{
    public class AnpHoverDialog : Form
    {
        private System.ComponentModel.IContainer components = null;

        public AnpHoverDialog(ObjectId cHoverId)
        {
            InitializeComponent();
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
            this.SuspendLayout();
            // 
            // AnpHoverDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(257, 200);
            this.Name = "AnpHoverDialog";
            this.Text = "AnpHoverDialog";
            this.ResumeLayout(false);
        }
    }
}
