namespace EvroTec.UI;

/// <summary>
/// Metadati di ogni pannello che può entrare nel PaletteSet.
/// </summary>
/// <param name="Key">
/// Identificatore univoco dentro la palette, passato a ActivateByKey e RemovePanel.
/// </param>
/// <param name="Factory">
/// Funzione che crea il pannello.
/// </param>
/// <param name="Order">
/// Posizione nella PaletteSet: crescente da sinistra a destra. A parità di Order si
/// conserva l'ordine di registrazione in PanelRegistry.Register.
/// </param>
/// <param name="LoadOnStartup">
/// False esclude il pannello dalla PaletteSet all'avvio; può essere aggiunto in seguito
/// con ActivateByKey.
/// </param>
public sealed record PanelDescriptor(
    string Key,
    Func<IBIMPanel> Factory,
    int Order = 0,
    bool LoadOnStartup = true);
