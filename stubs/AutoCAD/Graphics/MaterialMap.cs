// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>A material's texture map (none here: colours only).</summary>
    public class MaterialMap
    {
        public MaterialMap() { }
    }
}
