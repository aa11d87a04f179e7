// Stand-in for the AutoCAD API: members that part 003 calls, written from its callers.
namespace Autodesk.AutoCAD.GraphicsSystem
{
    public enum InvalidationHint { InvalidateNone, InvalidateSome, InvalidateAll, InvalidateReplacedAll }

    public partial class Model
    {
        public virtual void Invalidate(InvalidationHint hint) => Invalidate();
    }
}
