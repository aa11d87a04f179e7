// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>The opacity of a material (1 = opaque) and its map.</summary>
    public class MaterialOpacityComponent
    {
        public MaterialOpacityComponent(double percentage, MaterialMap map) { Percentage = percentage; Map = map; }
        public double Percentage { get; }
        public MaterialMap Map { get; }
    }
}
