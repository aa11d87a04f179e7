using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EvroTec.Core.BIM.Data;

namespace EvroTec.Nav.UI
{
    /// <summary>
    /// Vista WPF della struttura WBS: barra (disciplina, Aggiorna, Assegna, Elabora) e albero
    /// piano -> elementi con lunghezza, area e stato di assegnazione della disciplina scelta.
    /// Non legge il modello da sola: chiede al <see cref="WbsHost"/> con gli eventi e riceve i
    /// dati in <see cref="LoadFromModel"/>.
    /// </summary>
    public sealed class WbsView : UserControl
    {
        private readonly ComboBox _disciplina = new ComboBox { MinWidth = 110, Margin = new Thickness(2) };
        private readonly TreeView _tree = new TreeView();
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(4) };

        /// <summary>Ricarica dei dati dal disegno.</summary>
        public event Action? RefreshRequested;
        /// <summary>Assegnazione della disciplina agli elementi selezionati (o a quelli del piano selezionato).</summary>
        public event Action<string, IReadOnlyList<ElementSummary>>? AssignRequested;
        /// <summary>Evidenziazione di un elemento nel disegno (doppio click).</summary>
        public event Action<ElementSummary>? HighlightRequested;
        /// <summary>Elaborazione della disciplina scelta.</summary>
        public event Action<string>? ElaboraRequested;

        public WbsView()
        {
            foreach (var d in DisciplinaRegistry.Disponibili) _disciplina.Items.Add(d.Nome);
            if (_disciplina.Items.Count > 0) _disciplina.SelectedIndex = 0;

            var refresh = new Button { Content = "Aggiorna", Margin = new Thickness(2) };
            refresh.Click += (s, e) => RefreshRequested?.Invoke();
            var assign = new Button { Content = "Assegna", Margin = new Thickness(2) };
            assign.Click += (s, e) => { var sel = SelectedElements(); if (Disciplina != null && sel.Count > 0) AssignRequested?.Invoke(Disciplina, sel); };
            var elabora = new Button { Content = "Elabora", Margin = new Thickness(2) };
            elabora.Click += (s, e) => { if (Disciplina != null) ElaboraRequested?.Invoke(Disciplina); };
            _disciplina.SelectionChanged += (s, e) => RefreshRequested?.Invoke();
            _tree.MouseDoubleClick += (s, e) =>
            {
                if ((_tree.SelectedItem as TreeViewItem)?.Tag is ElementSummary el) HighlightRequested?.Invoke(el);
            };

            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(_disciplina);
            bar.Children.Add(refresh);
            bar.Children.Add(assign);
            bar.Children.Add(elabora);

            var root = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            DockPanel.SetDock(_status, Dock.Bottom);
            root.Children.Add(bar);
            root.Children.Add(_status);
            root.Children.Add(_tree);
            Content = root;
        }

        private string? Disciplina => _disciplina.SelectedItem as string;

        /// <summary>Elemento selezionato, oppure tutti gli elementi del piano selezionato.</summary>
        private IReadOnlyList<ElementSummary> SelectedElements()
        {
            var item = _tree.SelectedItem as TreeViewItem;
            if (item?.Tag is ElementSummary el) return new[] { el };
            if (item?.Tag is IReadOnlyList<ElementSummary> list) return list;
            return Array.Empty<ElementSummary>();
        }

        /// <summary>
        /// Ricostruisce l'albero: un nodo per piano (in ordine di quota), sotto gli elementi di
        /// quel piano con tipo, stile, lunghezza, area e stato della disciplina scelta.
        /// </summary>
        public void LoadFromModel(
            IReadOnlyList<LevelInfo> levels,
            IReadOnlyDictionary<string, IReadOnlyList<ElementSummary>> byLevel,
            IReadOnlyDictionary<string, string> lengths,
            IReadOnlyDictionary<string, string> areas,
            IReadOnlyDictionary<string, IReadOnlyDictionary<string, PropertyAssignmentResult>> statusByDisc)
        {
            _tree.Items.Clear();
            IReadOnlyDictionary<string, PropertyAssignmentResult>? status = null;
            if (Disciplina != null) statusByDisc.TryGetValue(Disciplina, out status);

            // Piani registrati prima, poi quelli che hanno elementi ma nessuna registrazione.
            var names = levels.Select(l => l.Name).ToList();
            names.AddRange(byLevel.Keys.Where(k => !names.Contains(k, StringComparer.OrdinalIgnoreCase)));

            int total = 0, assegnati = 0;
            foreach (var name in names)
            {
                byLevel.TryGetValue(name, out var elements);
                elements ??= Array.Empty<ElementSummary>();
                var level = new TreeViewItem { Header = $"{name} ({elements.Count})", Tag = elements };
                foreach (var e in elements)
                {
                    string text = $"{e.ElementType} {e.Handle}";
                    if (!string.IsNullOrEmpty(e.StyleName)) text += " · " + e.StyleName;
                    if (lengths.TryGetValue(e.Handle, out var len)) text += " · L " + len;
                    if (areas.TryGetValue(e.Handle, out var area) && area != "(n/d)") text += " · A " + area;
                    if (status != null && status.TryGetValue(e.Handle, out var st))
                    {
                        text += " · " + st.State + (string.IsNullOrEmpty(st.Value) ? "" : " (" + st.Value + ")");
                        if (st.State == PropertyAssignmentState.Assegnato) assegnati++;
                    }
                    level.Items.Add(new TreeViewItem { Header = text, Tag = e });
                    total++;
                }
                _tree.Items.Add(level);
            }
            _status.Text = $"{names.Count} piani, {total} elementi, {assegnati} assegnati";
        }
    }
}
