namespace EvroTec.AcustiQ.Catalog.Tests;

public class EchoTests
{
    [Fact]
    public void Echo_WallOf25cm_GivesMetresAndRealDensity_AndNoInventedRw()
    {
        using var tmp = new TempDb();
        var path = tmp.Create("echo.db", TempDb.Schema("echo.sql"));
        TempDb.Insert(path, "INSERT INTO pareti (rowid, descr, spess, massaSup, ditta, cert) VALUES ($p0, $p1, $p2, $p3, $p4, $p5)", 1, "Parete in laterizio", 25.0, 300.0, "Fornace Srl", "123/A");
        TempDb.Insert(path, "INSERT INTO paretiAcu (rowid, Rw, Lnw) VALUES ($p0, $p1, $p2)", 1, null, null);

        var a = new EchoMaterialCatalogDriver(path).GetAssembly("ECHO_1");

        var strato = Assert.Single(a.Layers);
        Assert.Equal(0.25, strato.ThicknessM, 9);
        Assert.Equal(1200, strato.DensityKgM3, 9);
        Assert.Null(a.RwLab);
    }
}
