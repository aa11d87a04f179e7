// Stand-in for TX Text Control's built-in dialogs: attribute dialogs are a property grid over the
// object concerned; find and replace is a small modeless box.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
    internal static class PropertyDialog
    {
        public static void Show(TextControl tx, string title, object target)
        {
            using (var f = new Form { Text = title, Size = new Size(360, 420), StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.SizableToolWindow })
            {
                var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = target, ToolbarVisible = false };
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                f.Controls.Add(grid);
                f.Controls.Add(ok);
                f.AcceptButton = ok;
                f.ShowDialog(tx.FindForm());
            }
        }

        public static bool EditText(TextControl tx, string title, ref string text)
        {
            using (var f = new Form { Text = title, Size = new Size(420, 220), StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.SizableToolWindow })
            {
                var box = new TextBox { Dock = DockStyle.Fill, Multiline = true, Text = text };
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                f.Controls.Add(box);
                f.Controls.Add(ok);
                if (f.ShowDialog(tx.FindForm()) != DialogResult.OK) return false;
                text = box.Text;
                return true;
            }
        }
    }

    internal class FindReplaceDialog : Form
    {
        readonly TextControl m_tx;
        readonly TextBox m_find = new TextBox { Left = 90, Top = 10, Width = 200 };
        readonly TextBox m_replace = new TextBox { Left = 90, Top = 40, Width = 200 };
        readonly CheckBox m_case = new CheckBox { Text = "Maiuscole/minuscole", Left = 10, Top = 70, Width = 200 };

        public FindReplaceDialog(TextControl tx, bool replace)
        {
            m_tx = tx;
            Text = replace ? "Sostituisci" : "Trova";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(400, replace ? 100 : 100);
            Controls.Add(new Label { Text = "Trova:", Left = 10, Top = 13, Width = 75 });
            Controls.Add(m_find);
            Controls.Add(m_case);
            var next = new Button { Text = "Trova succ.", Left = 300, Top = 8, Width = 90 };
            next.Click += (s, e) => FindNext();
            Controls.Add(next);
            if (replace)
            {
                Controls.Add(new Label { Text = "Sostituisci:", Left = 10, Top = 43, Width = 75 });
                Controls.Add(m_replace);
                var one = new Button { Text = "Sostituisci", Left = 300, Top = 38, Width = 90 };
                one.Click += (s, e) => { if (m_tx.Selection.Length > 0 && string.Equals(m_tx.Selection.Text, m_find.Text, Options())) m_tx.Selection.Text = m_replace.Text; FindNext(); };
                Controls.Add(one);
                var all = new Button { Text = "Tutti", Left = 300, Top = 68, Width = 90 };
                all.Click += (s, e) => ReplaceAll();
                Controls.Add(all);
            }
        }

        StringComparison Options() => m_case.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        FindOptions Flags => m_case.Checked ? FindOptions.MatchCase : FindOptions.None;

        void FindNext()
        {
            int from = m_tx.Selection.Start + m_tx.Selection.Length;
            if (m_tx.Find(m_find.Text, from, Flags | FindOptions.NoMessageBox) < 0)
                m_tx.Find(m_find.Text, 0, Flags);
        }

        void ReplaceAll()
        {
            int from = 0, n = 0;
            while (m_find.Text.Length > 0 && m_tx.Find(m_find.Text, from, Flags | FindOptions.NoMessageBox) >= 0)
            {
                m_tx.Selection.Text = m_replace.Text;
                from = m_tx.Selection.Start;
                n++;
            }
            MessageBox.Show(n + " sostituzioni.", Text);
        }
    }
}
