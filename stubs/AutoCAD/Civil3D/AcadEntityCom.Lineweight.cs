// Stand-in for the AutoCAD API: members that part 014 calls, written from its callers.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.StandIn
{
    public sealed partial class AcadEntityCom
    {
        /// <summary>The entity's line weight (COM and .NET both count hundredths of a millimetre).</summary>
        public ACAD_LWEIGHT Lineweight { get => (ACAD_LWEIGHT)(int)Entity.LineWeight; set => Entity.LineWeight = (LineWeight)(int)value; }
    }
}
