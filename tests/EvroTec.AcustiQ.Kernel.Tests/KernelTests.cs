namespace EvroTec.AcustiQ.Kernel.Tests;

public class KernelTests
{
    private static Stratigraphy Strato(double spessore, double densita) => new(new[] { new MaterialLayer("strato", spessore, densita) });

    private static readonly AcusticElement Parete = new("W", Strato(0.2, 2400), RwLab: 50, RwSourceHint: RwSource.Laboratory, Structural: StructuralType.TypeA);
    private static readonly AcusticElement Fianco1 = new("F1", Strato(0.1, 2000), Structural: StructuralType.TypeA);
    private static readonly AcusticElement Fianco2 = new("F2", Strato(0.25, 1600), RwLab: 52, RwSourceHint: RwSource.Laboratory, Structural: StructuralType.TypeA);

    private static AcusticSolverKernel Kernel() => new(ExampleResolvers.MassLawRwResolver, ExampleResolvers.MassRatioKijResolver);

    [Fact]
    public void Airborne_CombinesDirectAndFlankingPathsEnergetically()
    {
        var input = new AcusticInputModel(
            new[] { Parete, Fianco1, Fianco2 },
            new[] { new JunctionInput("J1", new[] { "W", "F1", "F2" }, "T", KijLab: 9), new JunctionInput("J2", new[] { "W", "F1" }, "T") },
            new[]
            {
                new PartitionVerification("V1", "V2", "W", new[]
                {
                    new FlankingPath(PathType.Ff, "J1", "F1", "F2"),
                    new FlankingPath(PathType.Fd, "J2", "F1", "W"),
                    new FlankingPath(PathType.Df, "JX", "W", "F2"),
                }),
            });
        var progressi = new List<double>();

        var output = Kernel().Solve(input, new AcusticSolverHost { ReportProgress = (p, _) => progressi.Add(p) });

        var r = Assert.Single(output.Results);
        Assert.Equal(50, r.RDd);
        Assert.Equal(RwSource.Laboratory, r.DirectRwSource);
        Assert.Equal(2, r.IncludedPaths.Count);
        var ff = r.IncludedPaths[0];
        Assert.Equal((34.0206, RwSource.MassLawEstimate, 9.0, KijSource.Laboratory, 52.0103),
            (Math.Round(ff.RwEmitting, 4), ff.RwSourceEmitting, ff.Kij, ff.KijSourceUsed, Math.Round(ff.Rij, 4)));
        var fd = r.IncludedPaths[1];
        Assert.Equal((10.7032, KijSource.MassRatioEstimate, 52.7135), (Math.Round(fd.Kij, 4), fd.KijSourceUsed, Math.Round(fd.Rij, 4)));
        Assert.Contains("JX", Assert.Single(r.ExcludedPaths));
        Assert.Equal(46.6458, r.RwPrime.Value, 4);
        Assert.False(r.IsFullyResolved);
        Assert.Contains(r.Warnings, w => w.Contains("legge di massa"));
        Assert.Contains(r.Warnings, w => w.Contains("rapporto di massa"));
        Assert.Contains(r.Warnings, w => w.Contains("1 percorso/i"));
        Assert.Equal(AcusticSchemaVersion.Current, output.SchemaVersion);
        Assert.Equal(new[] { 0.0, 1.0 }, progressi);
    }

    [Fact]
    public void Airborne_MissingOrUnresolvableDirectElement_GivesUnresolvedResult()
    {
        var senzaMassa = new AcusticElement("Z", new Stratigraphy(Array.Empty<MaterialLayer>()));
        var input = new AcusticInputModel(new[] { senzaMassa }, Array.Empty<JunctionInput>(), new[]
        {
            new PartitionVerification("A", "B", "NONE", Array.Empty<FlankingPath>()),
            new PartitionVerification("A", "C", "Z", Array.Empty<FlankingPath>()),
        });

        var output = Kernel().Solve(input);

        Assert.Equal(2, output.Results.Count);
        Assert.All(output.Results, r =>
        {
            Assert.Null(r.RwPrime);
            Assert.Null(r.RDd);
            Assert.Null(r.DirectRwSource);
            Assert.Empty(r.IncludedPaths);
            Assert.False(r.IsFullyResolved);
            Assert.Single(r.Warnings);
        });
    }

    [Fact]
    public void Solve_RejectsUnsupportedSchema_AndHonoursCancellation()
    {
        var vuoto = new AcusticInputModel(Array.Empty<AcusticElement>(), Array.Empty<JunctionInput>(),
            new[] { new PartitionVerification("A", "B", "W", Array.Empty<FlankingPath>()) });
        Assert.Throws<NotSupportedException>(() => Kernel().Solve(vuoto with { SchemaVersion = "2.0.0" }));
        Assert.Throws<NotSupportedException>(() => new ImpactSolverKernel(ExampleResolvers.DirectOnlyLnResolver, ExampleResolvers.NeverResolvedImpactLateralResolver)
            .Solve(new ImpactInputModel(Array.Empty<AcusticElement>(), Array.Empty<ImpactVerification>(), "0.9")));

        using var cts = new CancellationTokenSource();
        cts.Cancel();
        Assert.Throws<OperationCanceledException>(() => Kernel().Solve(vuoto, new AcusticSolverHost { Cancellation = cts.Token }));
    }

    [Fact]
    public void StreamFacade_SolvesJsonToJson()
    {
        const string json = """
            {
              "elements": [ { "handle": "W", "stratigraphy": { "layers": [ { "name": "cls", "thicknessM": 0.2, "densityKgM3": 2400 } ] },
                              "rwLab": 50, "rwSourceHint": "Catalog" } ],
              "junctions": [],
              "verifications": [ { "vanoSourceHandle": "A", "vanoReceivingHandle": "B", "directElementHandle": "W", "flankingPaths": [] } ]
            }
            """;

        var output = AcusticSolverStreamFacade.Solve(json, Kernel());

        Assert.Contains("\"rwPrime\": 50", output);
        Assert.Contains("\"directRwSource\": \"Catalog\"", output);
        Assert.Contains("\"isFullyResolved\": true", output);
        Assert.Contains("\"schemaVersion\": \"1.0.0\"", output);

        using var ingresso = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json));
        using var uscita = new MemoryStream();
        AcusticSolverStreamFacade.Solve(ingresso, uscita, Kernel());
        Assert.Equal(output, System.Text.Encoding.UTF8.GetString(uscita.ToArray()));
        Assert.ThrowsAny<System.Text.Json.JsonException>(() => AcusticSolverStreamFacade.Solve("null", Kernel()));
    }

    [Fact]
    public void Impact_SubtractsLiningsAndSumsLateralPaths()
    {
        var solaio = new AcusticElement("S", Strato(0.3, 1800), LnEq0WLab: 78, LnSourceHint: RwSource.Laboratory,
            ImpactLining: new ImpactLining(20, RwSource.Laboratory), CeilingLining: new CeilingLining(5, RwSource.Catalog));
        var input = new ImpactInputModel(new[] { solaio }, new[]
        {
            new ImpactVerification("SOTTO", "SOPRA", "S", new[] { new ImpactFlankingPath(PathType.Fd, "J1", "M1", "S") }),
            new ImpactVerification("SOTTO", "SOPRA2", "NONE", Array.Empty<ImpactFlankingPath>()),
        });

        var senzaLaterali = new ImpactSolverKernel(ExampleResolvers.DirectOnlyLnResolver, ExampleResolvers.NeverResolvedImpactLateralResolver).Solve(input);
        var r = senzaLaterali.Results[0];
        Assert.Equal(53, r.LnDirectW);
        Assert.Equal(53, r.LnPrimeW.Value, 9);
        Assert.False(r.IsFullyResolved);
        Assert.Single(r.ExcludedPaths);
        Assert.Contains(r.Warnings, w => w.Contains("controsoffitto"));
        Assert.Null(senzaLaterali.Results[1].LnPrimeW);

        var conLaterali = new ImpactSolverKernel(ExampleResolvers.DirectOnlyLnResolver, (p, h) => 50.0).Solve(input);
        var c = conLaterali.Results[0];
        Assert.True(c.IsFullyResolved);
        Assert.Equal(50, Assert.Single(c.IncludedPaths).LnIjW);
        Assert.Equal(54.7643, c.LnPrimeW.Value, 4);
    }

    [Fact]
    public void Resolvers_LabBeforeMassLaw_KijOnlyForTypeA()
    {
        var rivestita = Fianco2 with { Linings = new[] { new LiningLayer(3, RwSource.Laboratory), new LiningLayer(8, RwSource.Catalog), new LiningLayer(5, RwSource.Laboratory) } };
        Assert.Equal((62.5, RwSource.Catalog), ExampleResolvers.MassLawRwResolver(rivestita, AcusticSolverHost.Null));
        Assert.Equal((null, RwSource.Unresolved), ExampleResolvers.MassLawRwResolver(new AcusticElement("E", new Stratigraphy(Array.Empty<MaterialLayer>())), AcusticSolverHost.Null));

        var giunto = new JunctionInput("J", new[] { "F1", "W" }, "Sconosciuto");
        var (kij, fonte) = ExampleResolvers.MassRatioKijResolver(giunto, Fianco1, Parete, AcusticSolverHost.Null);
        var (kijInverso, _) = ExampleResolvers.MassRatioKijResolver(giunto, Parete, Fianco1, AcusticSolverHost.Null);
        Assert.Equal(KijSource.MassRatioEstimate, fonte);
        Assert.Equal(5 + 10 * Math.Log10(2.4), kij.Value, 9); // tipo ignoto: coefficienti "Complesso"
        Assert.Equal(kij, kijInverso);
        Assert.Equal((null, KijSource.Unresolved), ExampleResolvers.MassRatioKijResolver(giunto, Fianco1 with { Structural = StructuralType.TypeB }, Parete, AcusticSolverHost.Null));
    }

    [Fact]
    public void LiningCombiner_MainLiningPlusHalfTheNext_WorstSourceWins()
    {
        Assert.Equal(0, LiningCombiner.CombineDeltaRw(Array.Empty<LiningLayer>()));
        Assert.Equal(4, LiningCombiner.CombineDeltaRw(new[] { new LiningLayer(4, RwSource.Laboratory) }));
        Assert.Equal(10.5, LiningCombiner.CombineDeltaRw(new[] { new LiningLayer(3, RwSource.Laboratory), new LiningLayer(8, RwSource.Laboratory), new LiningLayer(5, RwSource.Laboratory) }));
        Assert.Equal(RwSource.MassLawEstimate, LiningCombiner.WorstSource(RwSource.Laboratory, new[] { new LiningLayer(1, RwSource.Catalog), new LiningLayer(1, RwSource.MassLawEstimate) }));
        Assert.Equal(RwSource.UnvalidatedCatalog, LiningCombiner.WorstSource(RwSource.UnvalidatedCatalog, new[] { new LiningLayer(1, RwSource.Laboratory) }));
    }

    [Fact]
    public void QualityAnalyzer_FlagsCriticalImplausibleFlankingAndScreeningOnly()
    {
        PartitionResult Risultato(string vano, double? rdd, RwSource? fonte, double? rwPrime, bool completo) =>
            new("SRC", vano, "W", rdd, fonte, Array.Empty<PathContribution>(), Array.Empty<string>(), rwPrime, completo, Array.Empty<string>());
        var output = new AcusticOutputModel(new[]
        {
            Risultato("R1", null, null, null, false),
            Risultato("R2", 80, RwSource.Laboratory, 72, true),
            Risultato("R3", 45, RwSource.MassLawEstimate, 44, true),
        }, Array.Empty<string>());

        var report = AcusticQualityAnalyzer.Analyze(output);

        Assert.Equal((3, 2, 1, true), (report.TotalVerifications, report.FullyResolvedCount, report.ScreeningOnlyCount, report.AnyScreeningSourceUsed));
        Assert.Equal(new[] { QualitySeverity.Critical, QualitySeverity.Warning, QualitySeverity.Warning, QualitySeverity.Info },
            report.Issues.Select(i => i.Severity).ToArray());
        Assert.Contains("R2", report.Issues[1].VerificationKey);
        Assert.Equal(1, report.RwSourceCounts[RwSource.Laboratory]);
        Assert.Equal(1, report.RwSourceCounts[RwSource.MassLawEstimate]);
        Assert.Empty(report.KijSourceCounts);
    }
}
