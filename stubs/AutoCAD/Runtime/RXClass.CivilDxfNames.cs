// Stand-in for the AutoCAD API: members that part 054 calls, written from its callers.
// The DXF names of the Civil 3D objects (stubs/AutoCAD/Civil3D) that 054 selects by type (AECC_TIN_SURFACE,
// AECC_CORRIDOR, AECC_SUBASSEMBLY).
namespace Autodesk.AutoCAD.Runtime
{
    public partial class RXClass
    {
        static RXClass()
        {
            DxfNames["CivilTinSurface"] = "AECC_TIN_SURFACE";
            DxfNames["CivilAlignment"] = "AECC_ALIGNMENT";
            DxfNames["CivilCorridor"] = "AECC_CORRIDOR";
            DxfNames["CivilAssembly"] = "AECC_ASSEMBLY";
            DxfNames["CivilSubassembly"] = "AECC_SUBASSEMBLY";
        }
    }
}
