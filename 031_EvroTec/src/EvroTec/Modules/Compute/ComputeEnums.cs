namespace EvroTec.Modules.Compute;

/// <summary>Tipo di elemento BIM. L'ordine conta: i cluster seguono l'ordine dei valori (Wall prima di Floor).</summary>
public enum BimElementType
{
    Wall,
    Floor,
    Ceiling,
    Column,
    Pillar,
    Roof,
    VaultedRoof,
    Vault,
    Stair,
    Landing,
    Door,
    Window,
    DoorWindow,
    Grid,
    Mep,
    Generic,
    Unknown
}

/// <summary>Sistema (disciplina) a cui appartiene un elemento: architettonico o impianto.</summary>
public enum BimSystem
{
    Architecture,
    HydraulicColdWater,
    HydraulicHotWater,
    HydraulicRecirculation,
    Drainage,
    RainwaterDrainage,
    FireHydrant,
    FireSprinkler,
    GasMethan,
    GasMedicalOxygen,
    GasMedicalVacuum,
    HvacSupply,
    HvacReturn,
    HvacExhaust,
    HvacRefrigerant,
    ElectricalPower,
    ElectricalLighting,
    ElectricalLV,
    ElectricalEarth
}

/// <summary>Grandezza di base su cui si misura una voce di computo.</summary>
public enum BaseDimension
{
    Count,
    Length,
    Area,
    Volume,
    Height,
    Thickness
}

/// <summary>Tipo di elemento impiantistico (MEP).</summary>
public enum MepElementType
{
    Pipe,
    Duct,
    CableTray,
    Cable,
    Fixture
}

/// <summary>Valuta dei prezzi.</summary>
public enum CurrencyCode
{
    EUR,
    USD,
    GBP,
    CHF
}

/// <summary>Unità di misura delle pareti nel computo.</summary>
public enum WallUdM
{
    M2,
    M3
}

/// <summary>Sistema di unità del disegno.</summary>
public enum UnitSystem
{
    Metric,
    Imperial
}

/// <summary>Come si ricava la quantità di una voce.</summary>
public enum QuantityMode
{
    Auto,
    Parametric,
    Fixed
}

/// <summary>Voci aggiuntive in coda al computo.</summary>
public enum ComputeExtraType
{
    Sicurezza,
    Preliminaries,
    Contingency,
    Iva
}

/// <summary>Tipo di vano.</summary>
public enum BimVanoType
{
    Room,
    Corridor,
    Other
}

/// <summary>Classificazione di una parete rispetto ai vani che separa.</summary>
public enum WallVanoClassification
{
    Exterior,
    Separating,
    Anomalous
}

/// <summary>Tipo di parametro di una voce.</summary>
public enum ParameterType
{
    Name,
    FullName,
    Geometric,
    Coefficient,
    Fixed
}
