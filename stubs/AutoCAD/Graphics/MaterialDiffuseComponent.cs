// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>The diffuse component of a material: colour and map.</summary>
    public class MaterialDiffuseComponent
    {
        public MaterialDiffuseComponent(MaterialColor color, MaterialMap map) { Color = color; Map = map; }
        public MaterialColor Color { get; }
        public MaterialMap Map { get; }
    }
}
