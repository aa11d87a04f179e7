// Stand-in for the AutoCAD API: members that part 003 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Dimension
    {
        /// <summary>The measured value the dimension shows (0 where the kind of dimension has no measure here).</summary>
        public virtual double Measurement => 0;
    }
}
