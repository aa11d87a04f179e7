namespace ZenriTra.Dialogs.AnalistPlus;

/// <summary>
/// Intestazione con casella di controllo delle colonne GridViewCheckBoxColumns della scelta degli
/// sweep: è la stessa cella delle colonne delle nuvole (DatagridViewCheckBoxHeaderCell).
/// </summary>
internal class DatagridViewCheckBoxHeaderCells : DatagridViewCheckBoxHeaderCell
{
}
