namespace EvroTec.AcustiQ.Catalog.Tests;

public class CatalogTests
{
    private static CatalogAssembly Voce(string id, params CatalogMaterialLayer[] strati) =>
        new(id, "Parete " + id, strati, 47.5, "rapporto di prova", CatalogDataRigor.RapportoDiProva, "RP-9",
            CatalogStructuralType.TypeB, 61.0, "lab");

    [Fact]
    public void LocalDb_UpsertThenRead_KeepsFieldsAndLayerOrder_AndReplacesLayers()
    {
        using var tmp = new TempDb();
        var driver = new LocalDbMaterialCatalogDriver(tmp.PathOf("acustiq_catalog.db"));

        driver.UpsertAssembly(Voce("A1", new("Intonaco", 0.015, 1400), new("Lana", 0.05, 40, 8.5), new("Cartongesso", 0.0125, 900)));
        var letta = driver.GetAssembly("A1");

        Assert.NotNull(letta);
        Assert.Equal(("Parete A1", (double?)47.5, "rapporto di prova", CatalogDataRigor.RapportoDiProva, "RP-9", CatalogStructuralType.TypeB, (double?)61.0, "lab"),
            (letta.Name, letta.RwLab, letta.RwSourceLabel, letta.Rigor, letta.TestReportReference, letta.Structural, letta.LnEq0WLab, letta.LnSourceLabel));
        Assert.Equal(new CatalogMaterialLayer[] { new("Intonaco", 0.015, 1400), new("Lana", 0.05, 40, 8.5), new("Cartongesso", 0.0125, 900) }, letta.Layers);

        driver.UpsertAssembly(Voce("A1", new CatalogMaterialLayer("Blocco", 0.3, 700)) with { RwLab = null, TestReportReference = null });
        var aggiornata = Assert.Single(driver.GetAll());
        Assert.Equal(new CatalogMaterialLayer("Blocco", 0.3, 700), Assert.Single(aggiornata.Layers));
        Assert.Null(aggiornata.RwLab);
        Assert.Null(aggiornata.TestReportReference);
        Assert.Null(driver.GetAssembly("assente"));
    }

    [Fact]
    public void LocalDb_AddsColumnsMissingFromAnOlderDatabase()
    {
        using var tmp = new TempDb();
        var path = tmp.Create("vecchio.db", @"
            CREATE TABLE Assemblies (Id TEXT PRIMARY KEY, Name TEXT NOT NULL, RwLab REAL NULL, RwSourceLabel TEXT NOT NULL,
                                     Rigor TEXT NOT NULL DEFAULT 'Segnaposto', TestReportReference TEXT NULL);
            CREATE TABLE AssemblyLayers (AssemblyId TEXT NOT NULL, OrderIndex INTEGER NOT NULL, Name TEXT NOT NULL,
                                         ThicknessM REAL NOT NULL, DensityKgM3 REAL NOT NULL, DynamicStiffnessMNm3 REAL NULL);");
        TempDb.Insert(path, "INSERT INTO Assemblies (Id, Name, RwLab, RwSourceLabel, Rigor) VALUES ($p0, $p1, $p2, $p3, $p4)",
            "OLD", "Parete storica", 44.0, "manuale", "DatoTabellare");

        var driver = new LocalDbMaterialCatalogDriver(path);
        var vecchia = driver.GetAssembly("OLD");

        Assert.Equal((CatalogDataRigor.DatoTabellare, CatalogStructuralType.Unknown, (double?)null), (vecchia.Rigor, vecchia.Structural, vecchia.LnEq0WLab));
        Assert.Empty(vecchia.Layers);
        driver.UpsertAssembly(Voce("NEW"));
        Assert.Equal(61.0, driver.GetAssembly("NEW").LnEq0WLab);
    }

    [Fact]
    public void Seeder_FillsOnlyAnEmptyCatalog()
    {
        using var tmp = new TempDb();
        var driver = new LocalDbMaterialCatalogDriver(tmp.PathOf("vuoto.db"));

        DefaultCatalogSeeder.SeedIfEmpty(driver);
        DefaultCatalogSeeder.SeedIfEmpty(driver);

        var tutte = driver.GetAll();
        Assert.Equal(4, tutte.Count);
        Assert.All(tutte, a => Assert.Equal(CatalogDataRigor.Segnaposto, a.Rigor));
        Assert.Equal(4, driver.GetAssembly("DEFAULT_FLOOR_GENERIC").Layers.Count);

        var propria = new LocalDbMaterialCatalogDriver(tmp.PathOf("proprio.db"));
        propria.UpsertAssembly(Voce("MIA"));
        DefaultCatalogSeeder.SeedIfEmpty(propria);
        Assert.Single(propria.GetAll());
    }

    private static string EchoDb(TempDb tmp)
    {
        var path = tmp.Create("echo.db", TempDb.Schema("echo.sql"));
        TempDb.Insert(path, "INSERT INTO pareti (rowid, descr, spess, massaSup, ditta, cert) VALUES ($p0, $p1, $p2, $p3, $p4, $p5)", 1, "Parete in laterizio", 25.0, 300.0, "Fornace Srl", "123/A");
        TempDb.Insert(path, "INSERT INTO paretiAcu (rowid, Rw, Lnw) VALUES ($p0, $p1, $p2)", 1, 52.0, null);
        TempDb.Insert(path, "INSERT INTO pareti (rowid, descr, spess, massaSup, ditta, cert) VALUES ($p0, $p1, $p2, $p3, $p4, $p5)", 2, "Tramezzo", 10.0, 100.0, "uni tr 11175", "B.4.12");
        TempDb.Insert(path, "INSERT INTO paretiAcu (rowid, Rw, Lnw) VALUES ($p0, $p1, $p2)", 2, 40.0, null);
        TempDb.Insert(path, "INSERT INTO pareti (rowid, descr, spess, massaSup, ditta, cert) VALUES ($p0, $p1, $p2, $p3, $p4, $p5)", 3, "Senza indici", 12.0, 150.0, null, null);
        return path;
    }

    [Fact]
    public void Echo_ReadsJoinedRows_WithSourceLabels()
    {
        using var tmp = new TempDb();
        var driver = new EchoMaterialCatalogDriver(EchoDb(tmp));

        Assert.Equal(new[] { "ECHO_1", "ECHO_2" }, driver.GetAll().Select(a => a.Id).ToArray());
        var a = driver.GetAssembly("ECHO_1");
        Assert.Equal(("Parete in laterizio", (double?)52.0, "123/A", CatalogDataRigor.DescrizioneSintetica), (a.Name, a.RwLab, a.TestReportReference, a.Rigor));
        Assert.Contains("Fornace Srl, certificato 123/A", a.RwSourceLabel);
        var strato = Assert.Single(a.Layers);
        Assert.Equal(300, strato.ThicknessM * strato.DensityKgM3, 9); // massa superficiale conservata
        var tabellare = driver.GetAssembly("ECHO_2");
        Assert.Null(tabellare.TestReportReference);
        Assert.StartsWith("UNI TR 11175 prospetto B.4 (rif. B.4.12)", tabellare.RwSourceLabel);
        Assert.Null(driver.GetAssembly("ECHO_3"));
        Assert.Null(driver.GetAssembly("ECHO_x"));
        Assert.Null(driver.GetAssembly("CELENIT_1"));
    }

    [Fact]
    public void Celenit_ReadsHeaderCertificateAndDistinctOrderedLayers()
    {
        using var tmp = new TempDb();
        var path = tmp.Create("celenitdbacu.db", TempDb.Schema("celenit.sql"));
        TempDb.Insert(path, "INSERT INTO pareti (ID, descr, Rw) VALUES ($p0, $p1, $p2)", 7.0,
            "Pannello in lana di legno mineralizzata. Sistema a secco (Certificato n. 456/2019)", 48.0);
        TempDb.Insert(path, "INSERT INTO pareti (ID, descr, Rw) VALUES ($p0, $p1, $p2)", 8.0, new string('x', 200), null);
        foreach (var (nr, nome, spess, rho) in new[] { (2, "Intonaco", 0.015, 1400.0), (1, "Pannello", 0.05, 400.0), (1, "Pannello", 0.05, 400.0) })
            TempDb.Insert(path, "INSERT INTO paretiMat (ID, nr, descr, spess, rho) VALUES ($p0, $p1, $p2, $p3, $p4)", 7.0, nr, nome, spess, rho);
        var driver = new CelenitMaterialCatalogDriver(path);

        Assert.Equal(new[] { "CELENIT_7", "CELENIT_8" }, driver.GetAll().Select(a => a.Id).ToArray());
        var a = driver.GetAssembly("CELENIT_7");
        Assert.Equal(("Pannello in lana di legno mineralizzata", (double?)48.0, "456/2019"), (a.Name, a.RwLab, a.TestReportReference));
        Assert.Contains("certificato n. 456/2019", a.RwSourceLabel);
        Assert.Equal(new[] { "Pannello", "Intonaco" }, a.Layers.Select(l => l.Name).ToArray());
        var b = driver.GetAssembly("CELENIT_8");
        Assert.Equal((121, '…', (double?)null, (string)null), (b.Name.Length, b.Name[120], b.RwLab, b.TestReportReference));
        Assert.Null(driver.GetAssembly("CELENIT_abc"));
        Assert.Null(driver.GetAssembly("CELENIT_9"));
    }

    [Fact]
    public void QueryService_MergesDriversUnderQualifiedIds_AndSkipsFailingOnes()
    {
        using var tmp = new TempDb();
        var local = new LocalDbMaterialCatalogDriver(tmp.PathOf("acustiq_catalog.db"));
        DefaultCatalogSeeder.SeedIfEmpty(local);
        var service = new CatalogQueryService(new Dictionary<string, IMaterialCatalogDriver>
        {
            ["local"] = local,
            ["echo"] = new EchoMaterialCatalogDriver(EchoDb(tmp)),
            ["rotto"] = new EchoMaterialCatalogDriver(tmp.PathOf("assente.db")),
        });

        var tutte = service.GetAll();
        Assert.Equal(6, tutte.Count);
        Assert.Contains(tutte, a => a.Id == "local:DEFAULT_WALL_HEAVY");
        Assert.Contains(tutte, a => a.Id == "echo:ECHO_2");
        Assert.Equal("local:DEFAULT_FLOOR_GENERIC", Assert.Single(service.GetAllFor(requireImpactData: true)).Id);
        Assert.Equal(6, service.GetAllFor(requireImpactData: false).Count);

        Assert.Equal("ECHO_1", service.GetAssembly("echo:ECHO_1").Id);
        Assert.Equal("DEFAULT_WALL_HEAVY", service.GetAssembly("DEFAULT_WALL_HEAVY").Id);
        Assert.Null(service.GetAssembly("rotto:ECHO_1"));
        Assert.Null(service.GetAssembly("ignoto:X"));
        Assert.Throws<ArgumentException>(() => new CatalogQueryService(new Dictionary<string, IMaterialCatalogDriver> { ["a:b"] = local }));
    }
}
