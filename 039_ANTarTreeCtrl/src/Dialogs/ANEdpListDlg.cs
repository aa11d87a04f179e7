using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AnTakeOffData;

namespace ANTarTreeCtrl.Dialogs
{
    /// <summary>Sceglie una voce fra quelle del progetto (EDP): TarVoice is the chosen item after OK.</summary>
    public class ANEdpListDlg : Form
    {
        private readonly ListBox m_cList = new ListBox();
        private readonly List<TarVoice> m_aVoices;

        public TarVoice TarVoice { get; private set; }

        public ANEdpListDlg(List<TarVoice> aVoices)
        {
            m_aVoices = aVoices ?? new List<TarVoice>();
            Text = "EDP";
            Size = new Size(420, 360);
            StartPosition = FormStartPosition.CenterParent;
            m_cList.Dock = DockStyle.Fill;
            foreach (TarVoice v in m_aVoices) m_cList.Items.Add(v.Code + "  " + v.Descr + "  " + v.UM + "  " + v.Price);
            m_cList.DoubleClick += (s, e) => Confirm();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var btnCancel = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel };
            var btnOk = new Button { Text = "OK" };
            btnOk.Click += (s, e) => Confirm();
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            Controls.Add(m_cList);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>Selects the item at the index, as a click on its row does.</summary>
        public void Select(int index)
        {
            m_cList.SelectedIndex = index;
        }

        private void Confirm()
        {
            if (m_cList.SelectedIndex < 0) return;
            TarVoice = m_aVoices[m_cList.SelectedIndex];
            DialogResult = DialogResult.OK;
        }
    }
}
