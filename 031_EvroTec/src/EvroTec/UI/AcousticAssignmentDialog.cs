using System;
using System.Linq;
using System.Windows.Forms;
using EvroTec.AcustiQ.Catalog;
using EvroTec.Modules.Compute;

namespace EvroTec.UI
{
    /// <summary>
    /// Choice of the acoustic structure (catalogue assembly) for a category of elements: the assemblies of the
    /// catalogue service (floors: only those with impact data), with their Rw; OK gives AssignedStructureId, the
    /// qualified id of the chosen one.
    /// </summary>
    public class AcousticAssignmentDialog : Form
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
        private readonly Button _cancel = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };

        public string? AssignedStructureId { get; private set; }

        public AcousticAssignmentDialog(CatalogQueryService catalogService, BimElementType elemType)
        {
            Text = "Assegna struttura acustica — " + elemType;
            Width = 520; Height = 420;
            StartPosition = FormStartPosition.CenterParent;
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 34 };
            bottom.Controls.Add(_ok);
            bottom.Controls.Add(_cancel);
            Controls.Add(_list);
            Controls.Add(bottom);
            AcceptButton = _ok;
            CancelButton = _cancel;

            var items = catalogService.GetAllFor(requireImpactData: elemType == BimElementType.Floor)
                .Select(a => new Item(a)).ToArray();
            _list.Items.AddRange(items);
            if (items.Length > 0) _list.SelectedIndex = 0;
            _ok.Enabled = items.Length > 0;
            _list.DoubleClick += (s, e) => { if (_list.SelectedItem != null) { DialogResult = DialogResult.OK; Close(); } };
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK) AssignedStructureId = (_list.SelectedItem as Item)?.Assembly.Id;
            };
        }

        private sealed class Item
        {
            public Item(CatalogAssembly a) { Assembly = a; }
            public CatalogAssembly Assembly { get; }
            public override string ToString() =>
                Assembly.Name + (Assembly.RwLab.HasValue ? $"  (Rw {Assembly.RwLab.Value:0.#} dB)" : "") + "  [" + Assembly.Id + "]";
        }
    }
}
