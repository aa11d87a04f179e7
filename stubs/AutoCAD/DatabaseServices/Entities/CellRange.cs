// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class CellRange
    {
        /// <summary>Text height applied to the cells of the range.</summary>
        public virtual double TextHeight { get; set; }

        /// <summary>Alignment of the cells of the range.</summary>
        public virtual CellAlignment Alignment { get; set; }
    }
}
