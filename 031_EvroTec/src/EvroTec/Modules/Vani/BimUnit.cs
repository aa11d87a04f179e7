using System.Collections.Generic;

namespace EvroTec.Modules.Vani
{
    /// <summary>
    /// Rappresenta una unità immobiliare strutturale (es. "Scala A", "Blocco 1").
    /// Raggruppa più vani che compongono la stessa unità strutturale dell'edificio,
    /// indipendentemente dalla destinazione d'uso di ciascuno.
    /// </summary>
    public sealed record BimUnit(
        string Id,
        string Name,
        UnitType Type,
        IReadOnlyList<string> VanoHandles
    );
}
