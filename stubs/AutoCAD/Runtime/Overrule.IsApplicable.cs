// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.Runtime
{
    public partial class Overrule
    {
        /// <summary>Whether this overrule applies to the given object; without a filter it applies to every object of its class.</summary>
        public virtual bool IsApplicable(RXObject overruledSubject) { return true; }
    }
}
