// Stand-in for ReaLTaiizor's CrownDropDownList / CrownDropDownItem: a drop-down list of items whose
// selection is raised as SelectedItemChanged; built on a plain ComboBox.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using ReaLTaiizor.Child.Crown;

namespace ReaLTaiizor.Child.Crown
{
    public class CrownDropDownItem
    {
        public CrownDropDownItem() { }
        public CrownDropDownItem(string text) { Text = text; }

        public string Text { get; set; }

        public override string ToString() => Text ?? "";
    }
}

namespace ReaLTaiizor.Controls
{
    public class CrownDropDownList : Control
    {
        readonly ComboBox _combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        CrownDropDownItem _selected;
        bool _sync;

        public CrownDropDownList()
        {
            Items.CollectionChanged += Items_CollectionChanged;
            _combo.SelectedIndexChanged += (s, e) =>
            {
                if (!_sync) SelectedItem = _combo.SelectedIndex >= 0 ? Items[_combo.SelectedIndex] : null;
            };
            Controls.Add(_combo);
            Size = new Size(120, 26);
        }

        public ObservableCollection<CrownDropDownItem> Items { get; } = new ObservableCollection<CrownDropDownItem>();

        public int ItemHeight { get => _combo.ItemHeight; set => _combo.ItemHeight = Math.Max(1, Math.Min(255, value)); }

        /// <summary>Largest height of the opened list, in pixels.</summary>
        public int MaxHeight { get => _combo.DropDownHeight; set => _combo.DropDownHeight = Math.Max(1, value); }

        public event EventHandler SelectedItemChanged;

        public CrownDropDownItem SelectedItem
        {
            get => _selected;
            set
            {
                if (ReferenceEquals(_selected, value)) return;
                _selected = value;
                _sync = true;
                _combo.SelectedIndex = value == null ? -1 : Items.IndexOf(value);
                _sync = false;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _sync = true;
            _combo.Items.Clear();
            foreach (var item in Items) _combo.Items.Add(item);
            _sync = false;
            // The list always shows a choice: a removed selection falls back to nothing, the first
            // item added to an empty list becomes the selection.
            if (_selected != null && !Items.Contains(_selected)) SelectedItem = null;
            if (_selected == null && Items.Count > 0) SelectedItem = Items[0];
            else if (_selected != null)
            {
                _sync = true;
                _combo.SelectedIndex = Items.IndexOf(_selected);
                _sync = false;
            }
        }
    }
}
