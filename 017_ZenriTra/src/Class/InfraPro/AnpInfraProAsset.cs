/*
 * Empty class with no members, so its instances carry no data.
 */
namespace ZenriTra.Class.InfraPro
{
    public class AnpInfraProAsset
    {
    }
}
