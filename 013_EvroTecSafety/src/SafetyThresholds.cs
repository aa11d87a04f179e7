namespace EvroTec.Safety;

/// <summary>
/// Only some of these values are read by the engine; fall-height bounds 2 and 4 are repeated as
/// literals in ClassifyFallHeight, so changing them here alone does not move the classes.
/// </summary>
public static class SafetyThresholds
{
    /// <summary>Altezza minima sopra il piano di riferimento per rischio caduta (Art. 122, 136)</summary>
    public const double FallRiskMinHeightM = 2.00;

    /// <summary>Altezza oltre la quale serve ponteggio invece di imbracatura (Art. 122)</summary>
    public const double HarnessVsScaffoldingThresholdM = 4.00;

    /// <summary>Intervallo massimo tra piani di lavoro sospesi (Art. 122)</summary>
    public const double AdditionalPlatformIntervalM = 5.00;

    /// <summary>Pendenza tetto: piano/quasi-piano</summary>
    public const double RoofGentleSlopeDeg = 5.00;

    /// <summary>Pendenza tetto: inclinato</summary>
    public const double RoofInclinedSlopeDeg = 15.00;

    /// <summary>Pendenza tetto: molto inclinato / ripido</summary>
    public const double RoofSteepSlopeDeg = 30.00;

    /// <summary>Altezza cassaforma → obbligo piano progettuale (Art. 136, c.1 bis)</summary>
    public const double FormworkProjectRequiredHeightM = 3.00;

    /// <summary>Altezza cassaforma → criticità elevata</summary>
    public const double FormworkCriticalHeightM = 6.00;

    /// <summary>Volume sotto il quale un vano può essere considerato confinato (&lt; 30 m³) (D.M. 177)</summary>
    public const double ConfinedSpaceMaxVolumeM3 = 30.00;

    /// <summary>Aperture minime per uscita di emergenza (&lt; 2 = confinato)</summary>
    public const int ConfinedSpaceMinOpenings = 2;

    /// <summary>Area minima solaio per sollevamento meccanizzato (Art. 140)</summary>
    public const double FloorAreaMechanizedLiftingM2 = 50.00;

    /// <summary>Profondità scavo minimo per interventi di consolidamento</summary>
    public const double ExcavationConsolidationDepthM = 1.50;
}
