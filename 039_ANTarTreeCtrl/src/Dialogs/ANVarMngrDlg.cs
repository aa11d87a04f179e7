using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AnTakeOffData;

namespace ANTarTreeCtrl.Dialogs
{
    /// <summary>Variabili dell'entry: picks one (or adds a new one by name and value); VarItem is the chosen variable after OK.</summary>
    public class ANVarMngrDlg : Form
    {
        private readonly MovItem m_cMov;
        private readonly ListBox m_cList = new ListBox();
        private readonly TextBox m_cName = new TextBox();
        private readonly TextBox m_cValue = new TextBox();

        public VarItem VarItem { get; private set; }

        public ANVarMngrDlg(MovItem cMov)
        {
            m_cMov = cMov;
            Text = "Variabili";
            Size = new Size(360, 320);
            StartPosition = FormStartPosition.CenterParent;
            m_cList.Dock = DockStyle.Fill;
            FillList();
            m_cList.DoubleClick += (s, e) => Confirm();
            var edit = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            edit.Controls.Add(new Label { Text = "Nome", AutoSize = true });
            edit.Controls.Add(m_cName);
            edit.Controls.Add(new Label { Text = "Valore", AutoSize = true });
            edit.Controls.Add(m_cValue);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var btnCancel = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel };
            var btnOk = new Button { Text = "OK" };
            var btnAdd = new Button { Text = "Aggiungi" };
            btnOk.Click += (s, e) => Confirm();
            btnAdd.Click += (s, e) => AddVar(m_cName.Text, m_cValue.Text);
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnAdd);
            Controls.Add(m_cList);
            Controls.Add(edit);
            Controls.Add(buttons);
            CancelButton = btnCancel;
        }

        private void FillList()
        {
            m_cList.Items.Clear();
            foreach (VarItem v in m_cMov.Vars) m_cList.Items.Add(v.Name + " = " + v.Value.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>Adds a variable to the entry (a number is required) and selects it; false when the value is not a number.</summary>
        public bool AddVar(string csName, string csValue)
        {
            double d;
            if (string.IsNullOrWhiteSpace(csName) || !double.TryParse(csValue, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
                return false;
            m_cMov.Vars.Add(new VarItem { Name = csName.Trim(), Value = d });
            FillList();
            m_cList.SelectedIndex = m_cMov.Vars.Count - 1;
            return true;
        }

        private void Confirm()
        {
            if (m_cList.SelectedIndex < 0) return;
            VarItem = m_cMov.Vars[m_cList.SelectedIndex];
            DialogResult = DialogResult.OK;
        }
    }
}
