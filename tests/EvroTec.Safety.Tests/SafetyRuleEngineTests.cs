namespace EvroTec.Safety.Tests;

public class SafetyRuleEngineTests
{
    private static BimEntityGeometry Geo(string tipo, double base_, double altezza, double area = 0, double pendenza = 0, double volume = 0, int aperture = 0) =>
        new("H1", tipo, "L2", base_, altezza, area, 0, pendenza, volume, aperture);

    [Fact]
    public void Evaluate_SteepRoofAtHeight_IsCriticalWithLifelinesAndRoofNorms()
    {
        var r = new SafetyRuleEngine().Evaluate(Geo("RoofFalda", 3.2, 3.0, area: 40, pendenza: 35));

        Assert.Equal((6.2, FallHeightClass.High, RoofRiskClass.SteepSloped, RiskSeverity.Critical, WorkPhaseType.Copertura, false),
            (r.HeightAboveGroundM, r.FallClass, r.RoofClass, r.Severity, r.PrimaryPhase, r.IsConfinedSpace));
        Assert.Equal(new[] { SafetyRiskCode.R01_Edge, SafetyRiskCode.R01_High, SafetyRiskCode.R01_Roof, SafetyRiskCode.R11_FallingObjects }, r.ActiveRisks);
        Assert.Equal(new[] { DpiType.CascoProtettivo, DpiType.ImbragaturaSicurezza, DpiType.LineaVitaPermanente, DpiType.LineaVitaTemporanea, DpiType.ScarpeAntinfortunistiche }, r.RequiredDpi);
        Assert.Equal(new[] { CollectiveMeasureType.LineaVita, CollectiveMeasureType.ParapettoProvvisorio, CollectiveMeasureType.PonteggioFacciata, CollectiveMeasureType.ReteProtezioneOrizzontale }, r.RequiredCollective);
        Assert.Equal(new[] { "Art. 90", "Art. 96", "Art. 75-77", "Art. 122", "Art. 148", "Art. 136" }, r.TriggeredNorms.Select(n => n.Article).ToArray());
        Assert.StartsWith("Livello: L2 · Quota sommità: 6", r.BimContextDescription);
        Assert.Contains("(SteepSloped)", r.BimContextDescription);
    }

    [Fact]
    public void Evaluate_SmallRoomWithOneOpening_IsConfinedAndCritical()
    {
        var engine = new SafetyRuleEngine();
        var r = engine.Evaluate(Geo("room", 0, 2.5, volume: 20, aperture: 1));

        Assert.True(r.IsConfinedSpace);
        Assert.Equal(RiskSeverity.Critical, r.Severity);
        Assert.Contains(SafetyRiskCode.R09_Confined, r.ActiveRisks);
        Assert.Contains(SafetyRiskCode.R01_Low, r.ActiveRisks);
        Assert.Contains(DpiType.MascheraFiltroP3, r.RequiredDpi);
        Assert.Contains(DpiType.MascheraChimica, r.RequiredDpi);
        Assert.Single(r.TriggeredNorms, n => n.Article == "D.M. 177/2011"); // già nel profilo, non ripetuto
        Assert.Contains("SPAZIO CONFINATO", r.BimContextDescription);

        Assert.False(engine.Evaluate(Geo("Room", 0, 2.5, volume: 20, aperture: 2)).IsConfinedSpace);
        Assert.False(engine.Evaluate(Geo("Wall", 0, 2.5, volume: 20, aperture: 1)).IsConfinedSpace);
    }

    [Fact]
    public void Evaluate_TallPillar_SwapsFormworkForCriticalFormwork()
    {
        var engine = new SafetyRuleEngine();
        var alto = engine.Evaluate(Geo("Column", 0, 7));
        Assert.Contains(SafetyRiskCode.R03_FormworkCritical, alto.ActiveRisks);
        Assert.DoesNotContain(SafetyRiskCode.R03_Formwork, alto.ActiveRisks);
        Assert.DoesNotContain(SafetyRiskCode.R01_Low, alto.ActiveRisks);

        var medio = engine.Evaluate(Geo("Pillar", 0, 3.5));
        Assert.Contains(SafetyRiskCode.R03_Formwork, medio.ActiveRisks);
        Assert.DoesNotContain(SafetyRiskCode.R03_FormworkCritical, medio.ActiveRisks);
        Assert.Equal(RiskSeverity.Medium, medio.Severity);
    }

    [Fact]
    public void Evaluate_GroundWallIsLow_LargeCeilingAddsLiftingAndNet_UnknownTypeUsesDefault()
    {
        var engine = new SafetyRuleEngine();
        var muro = engine.Evaluate(Geo("Wall", 0, 1.8));
        Assert.Equal((FallHeightClass.None, RoofRiskClass.NotApplicable, RiskSeverity.Low), (muro.FallClass, muro.RoofClass, muro.Severity));
        Assert.DoesNotContain(DpiType.ImbragaturaSicurezza, muro.RequiredDpi);
        Assert.Contains(DpiType.MascheraFiltroP2, muro.RequiredDpi);

        var soffitto = engine.Evaluate(Geo("Ceiling", 0, 1.5, area: 60));
        Assert.Contains(SafetyRiskCode.R05_Lifting, soffitto.ActiveRisks);
        Assert.Contains(CollectiveMeasureType.ReteProtezioneOrizzontale, soffitto.RequiredCollective);

        var ignoto = engine.Evaluate(Geo("Trave", 0, 1));
        Assert.Equal(WorkPhaseType.StrutturaVerticale, ignoto.PrimaryPhase);
        Assert.Equal(new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche }, ignoto.RequiredDpi);
        Assert.Empty(ignoto.TriggeredNorms);
        Assert.Throws<ArgumentNullException>(() => engine.Evaluate(null));
    }

    [Fact]
    public void Evaluate_Ceiling_CitesTheChemicalAgentsNormForItsDust()
    {
        var r = new SafetyRuleEngine().Evaluate(Geo("Ceiling", 0, 1.5));
        Assert.Contains(SafetyRiskCode.R07_Dust, r.ActiveRisks);
        Assert.Contains(r.TriggeredNorms, n => n.Article == "Art. 221-232");
    }

    [Fact]
    public void Classifiers_RespectThresholdBoundaries()
    {
        Assert.Equal(FallHeightClass.None, SafetyRuleEngine.ClassifyFallHeight(2.0));
        Assert.Equal(FallHeightClass.Low, SafetyRuleEngine.ClassifyFallHeight(2.01));
        Assert.Equal(FallHeightClass.Low, SafetyRuleEngine.ClassifyFallHeight(4.0));
        Assert.Equal(FallHeightClass.High, SafetyRuleEngine.ClassifyFallHeight(10.0));
        Assert.Equal(FallHeightClass.VeryHigh, SafetyRuleEngine.ClassifyFallHeight(10.01));

        Assert.Equal(RoofRiskClass.Flat, SafetyRuleEngine.ClassifyRoofRisk(5));
        Assert.Equal(RoofRiskClass.Gentle, SafetyRuleEngine.ClassifyRoofRisk(15));
        Assert.Equal(RoofRiskClass.Inclined, SafetyRuleEngine.ClassifyRoofRisk(30));
        Assert.Equal(RoofRiskClass.SteepSloped, SafetyRuleEngine.ClassifyRoofRisk(30.1));

        Assert.True(SafetyRuleEngine.IsConfinedSpace(29.9, 1));
        Assert.False(SafetyRuleEngine.IsConfinedSpace(30, 1));
        Assert.False(SafetyRuleEngine.IsConfinedSpace(0, 0));
    }

    [Fact]
    public void Profiles_LookupIgnoresCase_AndFallsBackToDefault()
    {
        Assert.Same(SafetyProfiles.Get("Wall"), SafetyProfiles.Get("WALL"));
        Assert.Same(SafetyEntityProfile.Default, SafetyProfiles.Get("Trave"));
        Assert.Equal(12, SafetyProfiles.KnownElementTypes.Count());
        Assert.All(SafetyProfiles.KnownElementTypes, t => Assert.Equal(t, SafetyProfiles.Get(t).ElementTypeName));
    }
}
