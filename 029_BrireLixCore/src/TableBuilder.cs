/*
 * Fills the rows of a TableNode whose Columns are already set up. Each method appends rows in call
 * order and writes straight into the shared node. Cell alignment comes from the matching column,
 * and header and total rows are made bold. Dispose hands the finished table to the completion
 * callback once, so the builder is meant to be used in a using block.
 */
using System.Globalization;
using BrireLix.Core.Model;
using BrireLix.Core.Styles;

namespace BrireLix.Core;

public sealed class TableBuilder : IDisposable
{
    internal readonly TableNode Table;
    private readonly Action<TableNode> _onComplete;
    /// <summary>
    /// Makes sure the completion callback runs at most once, even if Dispose is called several
    /// times.
    /// </summary>
    private bool _disposed;

    internal TableBuilder(TableNode table, Action<TableNode> onComplete)
    {
        Table = table;
        _onComplete = onComplete;
    }

    /// <summary>Aggiunge la riga di intestazione, ripetuta su ogni pagina.</summary>
    public TableBuilder HeaderRow()
    {
        var row = new TableRowNode { IsHeader = true };
        // With no columns, the header row has no cells but is still added.
        foreach (var column in Table.Columns)
        {
            row.Cells.Add(new TableCellNode
            {
                AlignmentOverride = column.Alignment,
                Content = { new ParagraphNode { Inlines = { new RunNode { Text = column.Header, Delta = new FormattingDelta(Bold: true) } } } }
            });
        }
        Table.Rows.Add(row);
        return this;
    }

    /// <summary>Aggiunge una riga costruita con il builder manuale.</summary>
    public TableBuilder Row(Action<RowBuilder> build)
    {
        // The row is appended only after the callback returns, so if the callback throws, no row
        // is added.
        var builder = new RowBuilder(isHeader: false);
        build(builder);
        Table.Rows.Add(builder.Row);
        return this;
    }

    /// <summary>Aggiunge una riga per ogni elemento dell'enumerable.</summary>
    public TableBuilder Bind<T>(IEnumerable<T> items, params (Func<T, object?> Select, string? Format)[] selectors)
    {
        // The items are enumerated once, and an empty sequence adds no rows.
        foreach (var item in items)
        {
            var row = new TableRowNode();
            // Each row gets one cell per column that has a selector. For example, 4 columns with 3
            // selectors give 3 cells, and any extra selectors are ignored.
            for (var i = 0; i < Table.Columns.Count && i < selectors.Length; i++)
            {
                var column = Table.Columns[i];
                var (select, format) = selectors[i];
                var value = select(item);
                // A selector's own format takes priority, and the column's format is the fallback.
                var text = FormatValue(value, format ?? column.Format);
                row.Cells.Add(new TableCellNode
                {
                    AlignmentOverride = column.Alignment,
                    Content = { new ParagraphNode { Inlines = { new RunNode { Text = text } } } }
                });
            }
            Table.Rows.Add(row);
        }
        return this;
    }

    /// <summary>Riga totali: etichetta nella prima colonna, valori nelle colonne indicate.</summary>
    public TableBuilder TotalRow(string label, params (int Column, string? Text)[] totals)
    {
        var row = new TableRowNode();
        for (var i = 0; i < Table.Columns.Count; i++)
        {
            // When no entry matches, Find returns the default tuple (0, null), so that column
            // shows an empty string. Column 0 always shows the label. For example, with 3 columns,
            // ("Totale", (2, "100")) gives "Totale", "", "100".
            var t = Array.Find(totals, x => x.Column == i);
            var text = i == 0 ? label : t.Text ?? string.Empty;
            row.Cells.Add(new TableCellNode
            {
                AlignmentOverride = Table.Columns[i].Alignment,
                Content = { new ParagraphNode { Inlines = { new RunNode { Text = text, Delta = new FormattingDelta(Bold: true) } } } }
            });
        }
        Table.Rows.Add(row);
        return this;
    }

    private static string FormatValue(object? value, string? format)
    {
        if (value is null) return string.Empty;
        // The format is applied only when one is given and the value is IFormattable, using the
        // it-IT culture; 1234.5 with "N2" becomes "1.234,50". Otherwise ToString() is used and the
        // format is ignored.
        return format is not null && value is IFormattable f
            ? f.ToString(format, CultureInfo.GetCultureInfo("it-IT"))
            : value.ToString() ?? string.Empty;
    }

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        _onComplete(Table);
    }
}
