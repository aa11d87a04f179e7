/*
 * Shows a modal picker where the user searches price-list entries, picks one and can choose a WBS
 * chapter. The constructor lays out fixed-position controls and wires the search box and result
 * list. It then fills the chapter combo and loads an initial list for an empty query. Each
 * keystroke re-runs the search. Selecting a result enables OK, shows its code, unit and price, and
 * may preselect the entry's default chapter. SelectedWbsNodeId is filled only as the form closes
 * with OK, so callers read both properties after ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvroTec.Modules.Compute;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Compute
{
    /// <summary>
    /// Dialog modale per assegnare una voce del prezziario a una o più entità.
    /// Permette di cercare la voce, scegliere il WBS node (capitolo)
    /// e leggere le informazioni prima della scrittura su DWG.
    /// </summary>
    internal sealed class AssignDialog : Form
    {
        readonly TextBox _txtSearch;
        readonly ListBox _lstResults;
        readonly ComboBox _cmbWbs;
        readonly Label _lblInfo;
        readonly Button _btnOk;
        readonly Button _btnCancel;
        readonly Database _db;
        readonly List<string> _handles;

        /// <summary>
        /// Updated on every list selection and set again from the list on an OK close; an empty
        /// string means no entry was selected.
        /// </summary>
        public string SelectedCode { get; private set; } = string.Empty;
        /// <summary>
        /// Null unless the dialog closed with OK and a real chapter was chosen rather than the
        /// first, empty-id placeholder.
        /// </summary>
        public string? SelectedWbsNodeId { get; private set; }

        public AssignDialog(Database db, List<string> handles)
        {
            _db      = db;
            _handles = handles;

            Text            = "EvroTec – Assegna voce prezziario";
            Size            = new Size(520, 460);
            MinimizeBox     = false;
            MaximizeBox     = false;
            StartPosition   = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;

            // ── Barra di ricerca ────────────────────────────────────────
            var lblSearch = new Label
            {
                Text     = "Cerca (codice o descrizione):",
                Location = new Point(10, 12),
                AutoSize = true,
            };
            _txtSearch = new TextBox
            {
                Location = new Point(10, 30),
                Width    = 480,
            };

            // ── Lista risultati ────────────────────────────────────────
            _lstResults = new ListBox
            {
                Location    = new Point(10, 60),
                Size        = new Size(480, 200),
                DisplayMember = "DisplayText",
                ValueMember   = "Code",
            };

            // ── Capitolo WBS ───────────────────────────────────────────
            var lblWbs = new Label
            {
                Text     = "Capitolo WBS:",
                Location = new Point(10, 272),
                AutoSize = true,
            };
            // DropDownList forbids free text, so the selection is always one of the WbsComboItem
            // entries added in PopulateWbsCombo.
            _cmbWbs = new ComboBox
            {
                Location      = new Point(10, 290),
                Width         = 480,
                DropDownStyle = ComboBoxStyle.DropDownList,
                DisplayMember = "Label",
                ValueMember   = "Id",
            };

            // ── Info panel ─────────────────────────────────────────────
            _lblInfo = new Label
            {
                Location  = new Point(10, 324),
                Size      = new Size(480, 40),
                ForeColor = Color.DimGray,
                Font      = new Font("Segoe UI", 8f),
            };

            // ── Bottoni ────────────────────────────────────────────────
            _btnOk = new Button
            {
                Text     = "Assegna",
                DialogResult = DialogResult.OK,
                Location = new Point(320, 380),
                Width    = 80,
                Enabled  = false,
            };
            _btnCancel = new Button
            {
                Text     = "Annulla",
                DialogResult = DialogResult.Cancel,
                Location = new Point(410, 380),
                Width    = 80,
            };

            // _btnOk starts disabled and only OnResultSelected enables it, so an entry must be
            // selected before the Assegna button can close with OK.
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;

            Controls.AddRange(new Control[]
            {
                lblSearch, _txtSearch, _lstResults,
                lblWbs, _cmbWbs,
                _lblInfo, _btnOk, _btnCancel,
            });

            // ── Event handlers ─────────────────────────────────────────
            _txtSearch.TextChanged += OnSearchChanged;
            _lstResults.SelectedIndexChanged += OnResultSelected;

            // ── Inizializza con tutti i risultati ───────────────────────
            PopulateWbsCombo();
            // The combo is filled before the first search, so OnResultSelected always finds the
            // chapter entries it scans.
            RefreshResults(string.Empty);
        }

        // ─────────────────────────────────────────────────────────────────────
        // HELPERS
        // ─────────────────────────────────────────────────────────────────────

        void PopulateWbsCombo()
        {
            // Materialized once; the combo lists nodes in the order GetAll returns them, after the
            // placeholder.
            var wbsNodes = WbsManager.GetAll(_db).ToList();
            _cmbWbs.Items.Clear();

            // Voce vuota
            _cmbWbs.Items.Add(new WbsComboItem("", "(suggerisci automaticamente)"));

            foreach (var node in wbsNodes)
            {
                // The visible text is the id, two spaces, then the label; for example, id "01"
                // with label "Scavi" shows as "01  Scavi". Id stays "01" for matching in
                // OnResultSelected.
                _cmbWbs.Items.Add(new WbsComboItem(node.Id, $"{node.Id}  {node.Label}"));
            }

            // Index 0 is the placeholder with an empty id, which OnFormClosing turns into a null
            // SelectedWbsNodeId.
            _cmbWbs.SelectedIndex = 0;
        }

        void RefreshResults(string query)
        {
            var items = PrezziarioManager.Search(query, null, 60);
            // BeginUpdate/EndUpdate stops repainting while the list is cleared and refilled.
            _lstResults.BeginUpdate();
            // Clearing also drops any current selection, so after each new search the user must
            // pick an entry again.
            _lstResults.Items.Clear();
            foreach (var item in items)
                _lstResults.Items.Add(new PrezziarioListItem(item));
            _lstResults.EndUpdate();
        }

        void OnSearchChanged(object? sender, EventArgs e)
        {
            // Runs on every text change, so each character typed triggers a new Search over the
            // full query text.
            RefreshResults(_txtSearch.Text);
        }

        void OnResultSelected(object? sender, EventArgs e)
        {
            // Runs when there is no selection or the item is of another type: OK is disabled and
            // the info line is blanked, so an old entry cannot be confirmed.
            if (_lstResults.SelectedItem is not PrezziarioListItem pli)
            {
                _btnOk.Enabled = false;
                _lblInfo.Text  = string.Empty;
                return;
            }

            SelectedCode   = pli.Item.Code;
            _btnOk.Enabled = true;
            // The price uses N2 with the current culture; for example, 1234.5 shows as 1,234.50
            // under an English culture.
            _lblInfo.Text  = $"Codice: {pli.Item.Code}   " +
                            $"UdM: {pli.Item.UdM}   " +
                            $"Prezzo: {pli.Item.UnitPrice:N2}";

            // Suggerisci WBS se la voce ha un nodo predefinito
            if (!string.IsNullOrEmpty(pli.Item.WbsNodeId))
            {
                // Ids are compared ignoring case. If nothing matches, or the entry has no default
                // chapter, the combo keeps whatever was selected before.
                for (int i = 0; i < _cmbWbs.Items.Count; i++)
                {
                    if (_cmbWbs.Items[i] is WbsComboItem wci
                        && string.Equals(wci.Id, pli.Item.WbsNodeId, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first match is taken, and the user can still change the chapter
                        // before confirming.
                        _cmbWbs.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Values are committed only on an OK close; Cancel, Esc or the close box leave
            // SelectedWbsNodeId unchanged.
            if (DialogResult == DialogResult.OK)
            {
                // The code is re-read from the row still selected at close, falling back to empty
                // when none is.
                SelectedCode   = (_lstResults.SelectedItem as PrezziarioListItem)?.Item.Code ?? string.Empty;
                var wciSel     = _cmbWbs.SelectedItem as WbsComboItem;
                // The placeholder's empty Id becomes null, so null tells the caller that no
                // chapter was chosen.
                SelectedWbsNodeId = (!string.IsNullOrEmpty(wciSel?.Id)) ? wciSel!.Id : null;
            }
            base.OnFormClosing(e);
        }

        // ── Sotto-classi interne per display in ListBox/ComboBox ───────────

        private sealed class PrezziarioListItem
        {
            public PrezziarioItem Item { get; }
            public string DisplayText { get; }
            public string Code => Item.Code;

            public PrezziarioListItem(PrezziarioItem item)
            {
                Item        = item;
                // Columns are padded, not truncated: code left-aligned to 15, description to 50,
                // unit right-aligned to 5 and price to 10 with two decimals. Longer values push
                // the following columns to the right.
                DisplayText = $"{item.Code,-15}  {item.Description,-50}  {item.UdM,5}  {item.UnitPrice,10:N2}";
            }

            /// <summary>
            /// Returns the same text as DisplayText, so the row looks the same whether the list
            /// uses DisplayMember or ToString.
            /// </summary>
            public override string ToString() => DisplayText;
        }

        /// <summary>
        /// As a record it compares by Id and Label. ToString is overridden because the generated
        /// record ToString would print the member list in the combo.
        /// </summary>
        private sealed record WbsComboItem(string Id, string Label)
        {
            public override string ToString() => Label;
        }
    }
}
