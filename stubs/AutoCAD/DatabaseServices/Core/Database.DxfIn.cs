// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        /// <summary>DXF files cannot be read by the stand-in (as DWG files: see ReadDwgFile).</summary>
        public void DxfIn(string fileName, string logFilename) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "The AutoCAD stand-in cannot read DXF files (" + fileName + ").");
    }
}
