using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace BeldaLio
{
    /// <summary>
    /// Colour palette shown in the font-colour drop-down: picking a colour makes it ResultColor,
    /// closes the drop-down and runs the colour button, which applies it to the selection.
    /// </summary>
    public class ColorPopup
    {
        private static readonly Color[] s_colors =
        {
            Color.Black, Color.DimGray, Color.Gray, Color.Silver, Color.White, Color.Maroon, Color.Red, Color.OrangeRed,
            Color.Orange, Color.Gold, Color.Yellow, Color.Olive, Color.Green, Color.Lime, Color.Teal, Color.Cyan,
            Color.Navy, Color.Blue, Color.RoyalBlue, Color.Purple, Color.Magenta, Color.Brown, Color.Pink, Color.Violet
        };

        private PopupControlContainer m_cContainer;
        private BarButtonItem m_cItem;
        private ANTextMainFrm m_cForm;
        private Color m_cResultColor = Color.Black;

        public ColorPopup(PopupControlContainer cContainer, BarButtonItem cItem, ANTextMainFrm cForm)
        {
            m_cContainer = cContainer;
            m_cItem = cItem;
            m_cForm = cForm;
            m_cContainer.Controls.Clear();
            m_cContainer.Size = new Size(8 * 22 + 4, 3 * 22 + 4);
            for (int i = 0; i < s_colors.Length; i++)
            {
                Button cButton = new Button();
                cButton.FlatStyle = FlatStyle.Flat;
                cButton.BackColor = s_colors[i];
                cButton.Size = new Size(20, 20);
                cButton.Location = new Point(2 + (i % 8) * 22, 2 + (i / 8) * 22);
                Color cColor = s_colors[i];
                cButton.Click += delegate
                {
                    ResultColor = cColor;
                    ToolStripDropDown cDrop = m_cContainer.Parent as ToolStripDropDown;
                    if (cDrop != null)
                        cDrop.Close();
                    m_cItem.PerformClick();
                };
                m_cContainer.Controls.Add(cButton);
            }
        }

        public Color ResultColor
        {
            get { return m_cResultColor; }
            set
            {
                m_cResultColor = value;
                m_cItem.Hint = value.Name;
            }
        }
    }
}
