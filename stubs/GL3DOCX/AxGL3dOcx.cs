// Stand-in for the GL3D ActiveX control's wrapper (AxGL3DOCXLib.AxGL3dOcx): a plain control that takes the tree
// file to show and prints its name; the 3D tree rendering of the ActiveX control can't be had here.
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxGL3DOCXLib
{
    public class AxGL3dOcx : Control, ISupportInitialize
    {
        /// <summary>The tree file shown last (null before the first).</summary>
        public string TreeFile { get; private set; }

        /// <summary>The persisted ActiveX state the designer sets; kept as given.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AxHost.State OcxState { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Shows the tree file (its name here) in the control.</summary>
        public void ShowTree(string csFile)
        {
            TreeFile = csFile;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (TreeFile != null)
                TextRenderer.DrawText(e.Graphics, Path.GetFileNameWithoutExtension(TreeFile), Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
