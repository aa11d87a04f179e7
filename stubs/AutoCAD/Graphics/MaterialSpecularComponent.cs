// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>The specular component of a material: colour, map and gloss.</summary>
    public class MaterialSpecularComponent
    {
        public MaterialSpecularComponent(MaterialColor color, MaterialMap map, double gloss) { Color = color; Map = map; Gloss = gloss; }
        public MaterialColor Color { get; }
        public MaterialMap Map { get; }
        public double Gloss { get; }
    }
}
