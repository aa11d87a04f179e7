/*
 * Shows the BIM types stored in the active drawing and lets the user edit one type's name,
 * description, classifications and properties, then write it back. Assigning BIMContext subscribes
 * to document switches and fills the type list, seeding the registry once per document on the
 * first refresh. Selecting a list entry loads a BimTypeModel into the text boxes and grids. Save
 * copies the controls back into that same model object, writes it through the context and rebuilds
 * the list, reselecting the saved type by Guid. The fields _currentTypeId, _currentModel and
 * _seedAttempted carry this state between calls, and OnDocumentChanged clears them.
 */
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Services;
using BimTypeReg = EvroTec.Core.BIM.Data.BimTypeRegistry;

namespace EvroTec.UI
{
    public sealed class BimTypeInspectorPanel : UserControl, IBIMPanel
    {
        /// <summary>
        /// Returned through PanelKey.
        /// </summary>
        public const string Key = "bimtype_inspector";

        /// <summary>
        /// Only read through the BIMContext property, whose setter moves the DocumentChanged
        /// subscription when the context is replaced.
        /// </summary>
        private IBIMContext? _bimContext;
        /// <summary>
        /// ObjectId.Null means no type is loaded, and SaveCurrentType returns without writing in
        /// that case.
        /// </summary>
        private ObjectId _currentTypeId = ObjectId.Null;
        /// <summary>
        /// The Read* methods change this object in place before it is saved. A non-null value also
        /// lets the Save button run.
        /// </summary>
        private BimTypeModel? _currentModel;
        /// <summary>
        /// Makes EnsureSeeded run at most once per document. OnDocumentChanged resets it so the
        /// next drawing is seeded too.
        /// </summary>
        private bool _seedAttempted;

        private readonly FlowLayoutPanel _actionBar;
        private readonly ListBox _typeList;
        private readonly Label _lblName;
        private readonly Label _lblDescription;
        private readonly TextBox _txtName;
        private readonly TextBox _txtDescription;
        private readonly DataGridView _gridClassifications;
        private readonly DataGridView _gridProperties;
        private readonly Label _lblCatalogInfo;
        private readonly TabControl _tabs;
        /// <summary>
        /// Marked null! only to satisfy nullability. The constructor assigns it, and
        /// RefreshLocalization replaces it.
        /// </summary>
        private List<PanelCommand> _commands = null!;

        /// <summary>
        /// Keyed by two-letter language code, ignoring case. Each positional argument must follow
        /// the PanelStrings parameter order. The {0}/{1}/{2} placeholders are filled by the
        /// Key-column CellEnter handler: key; discipline, label, unit; min, max.
        /// </summary>
        private static readonly Dictionary<string, PanelStrings> _localizedStrings = new(StringComparer.OrdinalIgnoreCase)
        {
            ["it"] = new(
                "Tipi BIM", "Identità", "Classificazioni", "Proprietà",
                "Nuovo Tipo", "Salva", "Aggiorna",
                "Nome:", "Descrizione:",
                "Disciplina (ClassificationSystem)", "Codice", "Descrizione",
                "Chiave", "Tipo", "Valore",
                "Nessuna chiave selezionata.", "\"{0}\" non catalogata — nessun vincolo, scrivibile liberamente.",
                "[{0}] {1}  ({2})", "  range consigliato: {0}..{1}",
                "Nuovo Tipo BIM", "Nome del nuovo Tipo:", "OK", "Annulla",
                "Errore Inspector", "Inspector", "Impossibile caricare il Tipo selezionato (Handle non risolvibile o struttura corrotta)."
            ),
            ["en"] = new(
                "BIM Types", "Identity", "Classifications", "Properties",
                "New Type", "Save", "Refresh",
                "Name:", "Description:",
                "Discipline (ClassificationSystem)", "Code", "Description",
                "Key", "Kind", "Value",
                "No key selected.", "\"{0}\" not catalogued — no constraint, freely writable.",
                "[{0}] {1}  ({2})", "  suggested range: {0}..{1}",
                "New BIM Type", "Name of the new Type:", "OK", "Cancel",
                "Inspector Error", "Inspector", "Could not load the selected Type (unresolvable Handle or corrupted structure)."
            )
        };

        /// <summary>
        /// Any language other than "it" or "en" falls back to the Italian set. The lookup runs on
        /// every access, so the text follows the culture current at the moment of the call.
        /// </summary>
        private static PanelStrings S => _localizedStrings.TryGetValue(LocalizationService.CurrentCulture.TwoLetterISOLanguageName, out var s) ? s : _localizedStrings["it"];

        private sealed record PanelStrings(
            string Caption, string TabIdentity, string TabClassifications, string TabProperties,
            string BtnNewType, string BtnSave, string BtnRefresh,
            string LblName, string LblDescription,
            string ColDiscipline, string ColCode, string ColDescription,
            string ColKey, string ColKind, string ColValue,
            string CatalogInfoNoKeySelected, string CatalogInfoNotCataloged,
            string CatalogInfoCataloged, string CatalogInfoRange,
            string PromptNewTypeTitle, string PromptNewTypeText, string PromptOk, string PromptCancel,
            string ErrorTitle, string LoadFailedTitle, string LoadFailedText);

        /// <summary>
        /// ToString returns Name so the ListBox shows the name. Guid lets RefreshTypeList find the
        /// same type again after the items are recreated.
        /// </summary>
        private sealed record TypeListItem(ObjectId Id, Guid Guid, string Name)
        {
            public override string ToString() => Name;
        }

        public string PanelKey => Key;
        public string Caption => S.Caption;
        public Control HostControl => this;

        public IBIMContext? BIMContext
        {
            get => _bimContext;
            // The old context is unsubscribed before the new one is subscribed, so a panel moved
            // between contexts keeps one handler. Setting null leaves the list as it is, because
            // RefreshTypeList returns early.
            set
            {
                if (_bimContext != null)
                    _bimContext.DocumentChanged -= OnDocumentChanged;
                _bimContext = value;
                if (_bimContext != null)
                    _bimContext.DocumentChanged += OnDocumentChanged;
                RefreshTypeList();
            }
        }

        public void Initialize() => UpdateUI();
        public void UpdateUI() => RefreshTypeList();

        /// <summary>
        /// Tab indexes 0–2 follow the order in which the constructor adds the pages. Columns are
        /// found by the Name set in the grid builders. Commands are rebuilt because each button
        /// caches its label when it is created.
        /// </summary>
        public void RefreshLocalization()
        {
            var s = S;
            _tabs.TabPages[0].Text = s.TabIdentity;
            _tabs.TabPages[1].Text = s.TabClassifications;
            _tabs.TabPages[2].Text = s.TabProperties;
            _lblName.Text = s.LblName;
            _lblDescription.Text = s.LblDescription;
            _gridClassifications.Columns["Discipline"]!.HeaderText = s.ColDiscipline;
            _gridClassifications.Columns["Code"]!.HeaderText = s.ColCode;
            _gridClassifications.Columns["Description"]!.HeaderText = s.ColDescription;
            _gridProperties.Columns["Key"]!.HeaderText = s.ColKey;
            _gridProperties.Columns["Kind"]!.HeaderText = s.ColKind;
            _gridProperties.Columns["Value"]!.HeaderText = s.ColValue;
            _lblCatalogInfo.Text = s.CatalogInfoNoKeySelected;
            // Rebuild action bar buttons with new text
            _commands = BuildCommands();
            RebuildActionBar();
        }

        /// <summary>
        /// Each control is built before RefreshLocalization runs, because that method writes into
        /// all of them.
        /// </summary>
        public BimTypeInspectorPanel()
        {
            Dock = DockStyle.Fill;

            // Must come before RebuildActionBar, which loops over _commands.
            _commands = BuildCommands();

            _actionBar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 36,
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = false,
                Padding = new Padding(4)
            };
            RebuildActionBar();

            _typeList = new ListBox { Dock = DockStyle.Left, Width = 220 };
            _typeList.SelectedIndexChanged += (_, _) => LoadSelectedType();

            var identityPanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 2,
                Padding = new Padding(6)
            };
            identityPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            identityPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _txtName = new TextBox { Dock = DockStyle.Fill };
            _txtDescription = new TextBox { Dock = DockStyle.Fill };
            _lblName = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            _lblDescription = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            identityPanel.Controls.Add(_lblName, 0, 0);
            identityPanel.Controls.Add(_txtName, 1, 0);
            identityPanel.Controls.Add(_lblDescription, 0, 1);
            identityPanel.Controls.Add(_txtDescription, 1, 1);

            _gridClassifications = BuildClassificationsGrid();
            _gridProperties = BuildPropertiesGrid();

            _lblCatalogInfo = new Label
            {
                Dock = DockStyle.Bottom,
                Height = 40,
                ForeColor = Color.DimGray,
                Padding = new Padding(4)
            };

            var tabIdentity = new TabPage { Padding = new Padding(4) };
            tabIdentity.Controls.Add(identityPanel);

            var tabClassif = new TabPage { Padding = new Padding(4) };
            tabClassif.Controls.Add(_gridClassifications);

            // Property grid with catalog info strip on the bottom.
            var panelPropsHost = new Panel { Dock = DockStyle.Fill };
            // The Fill grid is added before the Bottom label. WinForms docks later-added controls
            // first, so the label takes its strip and the grid fills what is left.
            panelPropsHost.Controls.Add(_gridProperties);
            panelPropsHost.Controls.Add(_lblCatalogInfo);

            var tabProps = new TabPage { Padding = new Padding(4) };
            tabProps.Controls.Add(panelPropsHost);

            _tabs = new TabControl { Dock = DockStyle.Fill };
            _tabs.TabPages.Add(tabIdentity);
            _tabs.TabPages.Add(tabClassif);
            _tabs.TabPages.Add(tabProps);

            // Same docking rule: the action bar is docked across the top, then the list on the
            // left, and the tabs fill the remainder.
            Controls.Add(_tabs);
            Controls.Add(_typeList);
            Controls.Add(_actionBar);

            RefreshLocalization();
            // The editors stay disabled until LoadSelectedType succeeds.
            SetEditingEnabled(false);
        }

        /// <summary>
        /// Labels are read from S when this runs, not when a button is clicked. Save is gated by
        /// whether a model is loaded.
        /// </summary>
        private List<PanelCommand> BuildCommands() => new()
        {
            new PanelCommand { Label = S.BtnNewType, Execute = CreateNewType },
            new PanelCommand { Label = S.BtnSave,    Execute = SaveCurrentType, CanExecute = () => _currentModel != null },
            new PanelCommand { Label = S.BtnRefresh, Execute = () => RefreshTypeList() }
        };

        /// <summary>
        /// Each click re-checks CanExecute. Any exception from a command is shown in an error box
        /// instead of reaching the host.
        /// </summary>
        private void RebuildActionBar()
        {
            _actionBar.Controls.Clear();
            foreach (var cmd in _commands)
            {
                var btn = new Button
                {
                    Text = cmd.Label,
                    AutoSize = true,
                    Margin = new Padding(3)
                };
                btn.Click += (_, _) =>
                {
                    if (cmd.CanExecute != null && !cmd.CanExecute())
                        return;
                    try { cmd.Execute(); }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, S.ErrorTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                };
                _actionBar.Controls.Add(btn);
            }
        }

        private DataGridView BuildClassificationsGrid()
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = true,
                AllowUserToDeleteRows = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                RowHeadersVisible = false
            };
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Discipline", HeaderText = S.ColDiscipline });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Code", HeaderText = S.ColCode });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Description", HeaderText = S.ColDescription });
            // Swallows grid data errors so that a bad cell value does not raise an exception
            // dialog.
            grid.DataError += (_, e) => e.ThrowException = false;

            // Autocomplete for Discipline (ClassificationSystem) against the catalog's disciplines.
            grid.EditingControlShowing += (_, e) =>
            {
                if (grid.CurrentCell?.OwningColumn.Name != "Discipline") return;
                if (e.Control is not TextBox tb) return;
                tb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                tb.AutoCompleteSource = AutoCompleteSource.CustomSource;
                var src = new AutoCompleteStringCollection();
                src.AddRange(PropertyCatalogManager.GetDisciplines().ToArray());
                tb.AutoCompleteCustomSource = src;
            };

            return grid;
        }

        private DataGridView BuildPropertiesGrid()
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = true,
                AllowUserToDeleteRows = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                RowHeadersVisible = false
            };

            grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Key",
                HeaderText = S.ColKey
            });

            // Bound to the enum values, so Kind cells hold BimPropertyKind values.
            // ReadPropertiesFromGrid relies on this in its pattern match.
            var kindColumn = new DataGridViewComboBoxColumn
            {
                Name = "Kind",
                HeaderText = S.ColKind,
                DataSource = Enum.GetValues(typeof(BimPropertyKind)),
                FlatStyle = FlatStyle.Flat
            };
            grid.Columns.Add(kindColumn);

            grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Value",
                HeaderText = S.ColValue
            });

            // Rows the user adds start with Kind = Text.
            grid.DefaultValuesNeeded += (_, e) =>
                e.Row.Cells["Kind"].Value = BimPropertyKind.Text;

            // Suppress data-format errors triggered by the ComboBox column.
            grid.DataError += (_, e) => e.ThrowException = false;

            // Autocomplete for Key against the property catalog. Scoped to the
            // Key column's editing control to avoid hijacking Kind/Value text editing.
            grid.EditingControlShowing += (_, e) =>
            {
                if (grid.CurrentCell?.OwningColumn.Name != "Key") return;
                if (e.Control is not TextBox tb) return;
                tb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                tb.AutoCompleteSource = AutoCompleteSource.CustomSource;
                var src = new AutoCompleteStringCollection();
                src.AddRange(PropertyCatalogManager.GetAll().Select(e2 => e2.KeyConvention).ToArray());
                tb.AutoCompleteCustomSource = src;
            };

            // Live catalog info strip: update on row/cell change for the Key column.
            grid.CellEnter += (_, e) =>
            {
                if (e.RowIndex < 0) return;
                if (grid.Columns[e.ColumnIndex].Name != "Key") return;
                var key = grid.Rows[e.RowIndex].Cells["Key"].Value as string;
                if (string.IsNullOrWhiteSpace(key))
                {
                    _lblCatalogInfo.Text = S.CatalogInfoNoKeySelected;
                    return;
                }
                var entry = PropertyCatalogManager.Find(key);
                if (entry == null)
                {
                    _lblCatalogInfo.Text = string.Format(S.CatalogInfoNotCataloged, key);
                    return;
                }
                var info = string.Format(S.CatalogInfoCataloged, entry.Discipline, entry.DisplayLabel, entry.UdM);
                if (entry.MinValue != null || entry.MaxValue != null)
                    info += string.Format(S.CatalogInfoRange, entry.MinValue?.ToString() ?? "-∞", entry.MaxValue?.ToString() ?? "+∞");
                if (!string.IsNullOrEmpty(entry.HelpText))
                    info += "\n" + entry.HelpText;
                _lblCatalogInfo.Text = info;
            };

            return grid;
        }

        /// <summary>
        /// Returns with no change when there is no context or the entered name is blank. The name
        /// is trimmed and the description is empty. The list is refreshed without choosing a type
        /// to reselect.
        /// </summary>
        private void CreateNewType()
        {
            if (_bimContext is null) return;
            var name = PromptText(S.PromptNewTypeText, S.PromptNewTypeTitle);
            if (string.IsNullOrWhiteSpace(name)) return;
            _bimContext.WriteToDatabase((tr, db) =>
            {
                BimTypeReg.Create(tr, db, name.Trim(), "");
            });
            RefreshTypeList();
        }

        /// <summary>
        /// EndEdit commits a cell still being edited, so the Read* methods see its text. Identity,
        /// classifications and properties are copied into the same model object that is then saved.
        /// Locals are captured for the write lambda, and the refresh reselects the type by Guid.
        /// </summary>
        private void SaveCurrentType()
        {
            if (_bimContext is null || _currentModel is null || _currentTypeId.IsNull)
                return;
            _gridClassifications.EndEdit();
            _gridProperties.EndEdit();
            ReadIdentityFromControls(_currentModel);
            ReadClassificationsFromGrid(_currentModel);
            ReadPropertiesFromGrid(_currentModel);
            var typeId = _currentTypeId;
            var model = _currentModel;
            _bimContext.WriteToDatabase((tr, _) => BimTypeReg.Save(tr, typeId, model));
            RefreshTypeList(model.TypeGuid);
        }

        private void RefreshTypeList() => RefreshTypeList(null);

        /// <summary>
        /// Seeding is tried before the first read for each document. Types are sorted by name
        /// ignoring case. DataSource is cleared before rebinding, and replacing it can change the
        /// selection, which runs LoadSelectedType.
        /// </summary>
        private void RefreshTypeList(Guid? reselectGuid)
        {
            if (_bimContext is null) return;
            if (!_seedAttempted)
            {
                _seedAttempted = true;
                _bimContext.WriteToDatabase((tr, db) => BimTypeRegistry.EnsureSeeded(tr, db));
            }
            var all = new List<(ObjectId Id, Guid Guid, string Name)>();
            _bimContext.ReadFromDatabase((tr, db) =>
            {
                all = BimTypeRegistry.GetAll(tr, db)
                    .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            });
            _typeList.DataSource = null;
            _typeList.DisplayMember = "Name";
            _typeList.DataSource = all
                .Select(t => new TypeListItem(t.Id, t.Guid, t.Name))
                .ToList();
            // The items are new TypeListItem objects, so the match is made by Guid. If no item
            // matches, the selection stays wherever rebinding left it.
            if (reselectGuid.HasValue)
            {
                var match = _typeList.Items.Cast<TypeListItem>()
                    .FirstOrDefault(i => i.Guid == reselectGuid.Value);
                if (match != null)
                    _typeList.SelectedItem = match;
            }
        }

        /// <summary>
        /// With no selection or no context the editors are disabled, but _currentTypeId and
        /// _currentModel are left unchanged.
        /// </summary>
        private void LoadSelectedType()
        {
            var selected = _typeList.SelectedItem as TypeListItem;
            if (selected is null || _bimContext is null)
            {
                SetEditingEnabled(false);
                return;
            }
            BimTypeModel? model = null;
            _bimContext.ReadFromDatabase((tr, _) => model = BimTypeReg.Load(tr, selected.Id));
            // Load returning null is reported as a warning, and the editors are disabled.
            if (model is null)
            {
                MessageBox.Show(S.LoadFailedText,
                    S.LoadFailedTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SetEditingEnabled(false);
                return;
            }
            // State is assigned only after a successful load, so the grids and fields always come
            // from one model.
            _currentTypeId = selected.Id;
            _currentModel = model;
            _txtName.Text = model.Name;
            _txtDescription.Text = model.Description;
            LoadClassificationsIntoGrid(model);
            LoadPropertiesIntoGrid(model);
            SetEditingEnabled(true);
        }

        /// <summary>
        /// Disabling the TabControl also disables every editor on its pages.
        /// </summary>
        private void SetEditingEnabled(bool enabled) => _tabs.Enabled = enabled;

        private void ReadIdentityFromControls(BimTypeModel model)
        {
            // Null text becomes an empty string, and leading and trailing spaces are removed.
            model.Name = _txtName.Text?.Trim() ?? string.Empty;
            model.Description = _txtDescription.Text?.Trim() ?? string.Empty;
        }

        private void LoadClassificationsIntoGrid(BimTypeModel model)
        {
            _gridClassifications.Rows.Clear();
            foreach (var c in model.Classifications)
                _gridClassifications.Rows.Add(c.ClassificationSystem, c.Code, c.Description);
        }

        /// <summary>
        /// Skips the grid's new-row placeholder and any row with a blank discipline. Code and
        /// Description default to empty and are trimmed.
        /// </summary>
        private void ReadClassificationsFromGrid(BimTypeModel model)
        {
            var list = new List<BimClassification>();
            foreach (DataGridViewRow row in _gridClassifications.Rows)
            {
                if (row.IsNewRow) continue;
                var discipline = row.Cells["Discipline"].Value as string;
                if (string.IsNullOrWhiteSpace(discipline)) continue;
                list.Add(new BimClassification
                {
                    ClassificationSystem = discipline.Trim(),
                    Code = (row.Cells["Code"].Value as string ?? string.Empty).Trim(),
                    Description = (row.Cells["Description"].Value as string ?? string.Empty).Trim()
                });
            }
            // Only one entry is kept per discipline, ignoring case. The group sits where its first
            // row was, but holds the last row's data. Example: rows "Arch/A1" then "ARCH/B2" give
            // one entry, ARCH/B2.
            model.Classifications = list
                .GroupBy(c => c.ClassificationSystem, StringComparer.OrdinalIgnoreCase)
                .Select(g => g.Last())
                .ToList();
        }

        /// <summary>
        /// Rows follow the dictionary's order. Kind is added as the enum value that the combo
        /// column expects.
        /// </summary>
        private void LoadPropertiesIntoGrid(BimTypeModel model)
        {
            _gridProperties.Rows.Clear();
            foreach (var kv in model.Properties)
                _gridProperties.Rows.Add(kv.Key, kv.Value.Kind, kv.Value.TextValue);
        }

        /// <summary>
        /// Keys are trimmed and compared case-sensitively, so a later duplicate overwrites an
        /// earlier one. Example: " Width " and "Width" collapse to the last row, but "width" is
        /// kept as a separate key.
        /// </summary>
        private void ReadPropertiesFromGrid(BimTypeModel model)
        {
            var dict = new Dictionary<string, BimPropertyValue>();
            foreach (DataGridViewRow row in _gridProperties.Rows)
            {
                if (row.IsNewRow) continue;
                var key = row.Cells["Key"].Value as string;
                if (string.IsNullOrWhiteSpace(key)) continue;
                // A Kind that is empty or not an enum value falls back to Text.
                var kind = row.Cells["Kind"].Value is BimPropertyKind k
                    ? k
                    : BimPropertyKind.Text;
                // The text is stored as typed. It is not checked against the Kind or any catalog
                // range.
                var raw = row.Cells["Value"].Value as string ?? string.Empty;
                dict[key.Trim()] = new BimPropertyValue { Kind = kind, TextValue = raw };
            }
            model.Properties = dict;
        }

        /// <summary>
        /// Clears the loaded type and re-arms seeding so the new document gets its own list.
        /// </summary>
        private void OnDocumentChanged(object? sender, Document doc)
        {
            _currentTypeId = ObjectId.Null;
            _currentModel = null;
            _seedAttempted = false;
            SetEditingEnabled(false);
            RefreshTypeList();
        }

        /// <summary>
        /// Removes the handler so the context no longer holds a reference to a disposed panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _bimContext != null)
                _bimContext.DocumentChanged -= OnDocumentChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows a modal dialog. Enter (AcceptButton) or OK returns the typed text, which may be
        /// empty. Esc or Cancel returns null. The using statement disposes the form once the dialog
        /// closes.
        /// </summary>
        private static string? PromptText(string prompt, string title)
        {
            using var form = new Form
            {
                Text = title,
                Width = 360,
                Height = 140,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false
            };
            var lbl = new Label { Text = prompt, Left = 10, Top = 10, Width = 320, AutoSize = true };
            var txt = new TextBox { Left = 10, Top = 35, Width = 320 };
            var ok = new Button { Text = S.PromptOk, Left = 170, Top = 65, Width = 75, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = S.PromptCancel, Left = 255, Top = 65, Width = 75, DialogResult = DialogResult.Cancel };
            form.Controls.Add(lbl);
            form.Controls.Add(txt);
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return form.ShowDialog() == DialogResult.OK ? txt.Text : null;
        }
    }
}
