namespace EvroTec.Modules.Compute;

/// <summary>
/// One persisted layer-to-Prezziario mapping: a (Layer, Sistema, Elemento, Diametro, Sezione, Materiale)
/// tuple describing how the elements drawn on a layer are classified.
/// </summary>
public sealed record LayerMepMapping(
    string LayerName,
    BimSystem System,
    MepElementType ElementType,
    double? DiameterMm,
    string SectionWxH,
    string Material);
