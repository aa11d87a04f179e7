// Stand-in for MapWinControl.UserControl1 (the GIS map host of the OneRay tools): a user control
// filled by its map control, a plain panel without map engine.
using System.Windows.Forms;

namespace MapWinControl
{
    public class UserControl1 : UserControl
    {
        public UserControl1()
        {
            MapControl = new Panel { Dock = DockStyle.Fill };
            Controls.Add(MapControl);
        }

        public Control MapControl { get; }
    }
}
