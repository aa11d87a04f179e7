// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class EntityJig
    {
        /// <summary>Brings the jigged entity up to date with the last sample; true when it changed.</summary>
        protected internal virtual bool Update() { return true; }
    }
}
