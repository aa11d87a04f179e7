using GallaTra.Data.Importers;

namespace GallaTra.Data.Tests;

public class RilievoAttualeTests
{
    [Fact]
    public void RilievoAttuale_WholeElevationIsNotReadAsTheZone()
    {
        using var dir = new TempDir();
        var file = dir.File("quota.csv", "id;est;nord;quota", "101;500000;4982950.4;150");
        var p = Assert.Single(new RilievoAttualeImporter().Importa(file).Punti);
        Assert.Equal(((double?)150, (int?)33), (p.Z, p.FusoUtm));
    }
}
