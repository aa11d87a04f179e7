// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class DrawJig
    {
        /// <summary>Draws the jig's transient graphics for the last sample.</summary>
        protected internal virtual bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw) { return true; }
    }
}
