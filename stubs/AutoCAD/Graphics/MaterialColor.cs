// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>How a material colour is taken: from the object (Inherit) or from the material (Override).</summary>
    public enum Method
    {
        Inherit = 0,
        Override = 1
    }

    /// <summary>A material colour: method, blend factor and colour.</summary>
    public class MaterialColor
    {
        public MaterialColor() { }
        public MaterialColor(Method method, double factor, Autodesk.AutoCAD.Colors.EntityColor color) { Method = method; Factor = factor; Color = color; }
        public Method Method { get; set; }
        public double Factor { get; set; }
        public Autodesk.AutoCAD.Colors.EntityColor Color { get; set; }
    }
}
