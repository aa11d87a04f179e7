using System.Windows.Forms;

namespace EvroTec.UI;

/// <summary>
/// UserControl minimale che wrappa un form ospite senza bordo.
/// </summary>
internal sealed class PanelHostControl : UserControl
{
    internal PanelHostControl(Form content)
    {
        // A form has to stop being top-level before it can be placed as a child control.
        content.TopLevel       = false;
        content.FormBorderStyle = FormBorderStyle.None;
        content.Dock           = DockStyle.Fill;
        content.Visible        = true;

        Dock = DockStyle.Fill;
        Controls.Add(content);
    }
}
