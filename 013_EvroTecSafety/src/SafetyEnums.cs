namespace EvroTec.Safety;

/// <summary>
/// Codes are grouped by the prefix number; lists built from them are sorted by name, so renaming a
/// member changes output order.
/// </summary>
public enum SafetyRiskCode
{
    // Altezza
    R01_Low, R01_High, R01_Roof, R01_Edge,
    // Scavi
    R02_Trench, R02_Open,
    // Instabilità
    R03_Formwork, R03_FormworkCritical, R03_Shoring,
    // Sotterranei
    R04_Overhead, R04_Underground,
    // Macchine
    R05_HeavyEquipment, R05_Lifting,
    // Agenti fisici
    R06_Noise, R06_Vibration,
    // Agenti chimici
    R07_Dust, R07_Chemical, R07_Asbestos,
    // Sovraccarico
    R08_Manual,
    // Spazi confinati
    R09_Confined,
    // Incendio
    R10_Fire,
    // Caduta materiali
    R11_FallingObjects
}

/// <summary>
/// Members are declared in rising order; the engine picks the first matching rule, so order matters
/// more than numeric values here.
/// </summary>
public enum RiskSeverity
{
    Low, Medium, High, Critical
}

/// <summary>
/// Declaration order is relied on: the engine compares with &gt;= Low and &gt;= High, so inserting
/// a member would shift those thresholds.
/// </summary>
public enum FallHeightClass
{
    None,
    /// <summary>2.00 &lt; h ≤ 4.00 m — parapetti provvisori</summary>
    Low,
    /// <summary>4.00 &lt; h ≤ 10.00 m — ponteggio di facciata</summary>
    High,
    /// <summary>h &gt; 10.00 m — ponteggio con montacarichi</summary>
    VeryHigh
}

/// <summary>
/// Order is relied on: the engine tests &gt;= Inclined, so SteepSloped must stay after Inclined.
/// </summary>
public enum RoofRiskClass
{
    NotApplicable,
    /// <summary>pendenza ≤ 5°</summary>
    Flat,
    /// <summary>5° &lt; pendenza ≤ 15°</summary>
    Gentle,
    /// <summary>15° &lt; pendenza ≤ 30°</summary>
    Inclined,
    /// <summary>pendenza &gt; 30°</summary>
    SteepSloped
}

/// <summary>
/// Required DPI lists are sorted by these names, so renaming a member reorders the output.
/// </summary>
public enum DpiType
{
    CascoProtettivo,
    ScarpeAntinfortunistiche,
    GuantiProtezione,
    GuantiAntivibrazioni,
    OcchialiProtezione,
    MascheraFiltroP2,
    MascheraFiltroP3,
    MascheraChimica,
    ProtezioniFoniche,
    ImbragaturaSicurezza,
    LineaVitaTemporanea,
    LineaVitaPermanente,
    VesteDiSegnalazione
}

/// <summary>
/// Required collective measure lists are sorted by these names, so renaming a member reorders the
/// output.
/// </summary>
public enum CollectiveMeasureType
{
    PonteggioFacciata,
    PonteggioConMontacarichi,
    PianoDiCalpestioProvvisorio,
    ParapettoProvvisorio,
    ReteProtezioneOrizzontale,
    ReteProtezioneVerticale,
    LineaVita,
    GabbiaDiProtezione,
    DelimitazioneArea,
    ScalaConformeD81,
    TunelProtezione,
    BasculanteDiProtezione
}

public enum VerificationOutcome
{
    Conforme,
    NonConforme,
    Parziale,
    NonApplicabile,
    DaRivedere
}

public enum CompletionState { Pending, Partial, Complete, NonConformant }

/// <summary>
/// Gaps of 10 leave room to insert phases between existing ones; Smobilizzo at 999 keeps it last if
/// sorted numerically.
/// </summary>
public enum WorkPhaseType
{
    Apprestamento = 0,
    ScaviFoundazioni = 10,
    StrutturaOrizzontale = 20,
    StrutturaVerticale = 30,
    Solai = 40,
    MuraturaEsterna = 50,
    MuraturaInterna = 60,
    Copertura = 70,
    ImpiantiRoughIn = 80,
    IntonacatureEsterne = 90,
    IntonacatureInterne = 100,
    FinitureInterne = 110,
    Smobilizzo = 999
}
