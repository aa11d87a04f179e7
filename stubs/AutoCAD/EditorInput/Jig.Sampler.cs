// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Jig
    {
        /// <summary>Asks the jig for the next sample from its prompts; the drag loop stops on Cancel.</summary>
        protected internal virtual SamplerStatus Sampler(JigPrompts prompts) { return SamplerStatus.Cancel; }
    }
}
