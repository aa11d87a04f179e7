// Stand-in for the AutoCAD COM objects: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.StandIn
{
    public sealed partial class AcadEntityCom
    {
        /// <summary>A text's rotation angle (radians).</summary>
        public double Rotation { get => ((Autodesk.AutoCAD.DatabaseServices.DBText)obj).Rotation; set => ((Autodesk.AutoCAD.DatabaseServices.DBText)obj).Rotation = value; }
    }
}
