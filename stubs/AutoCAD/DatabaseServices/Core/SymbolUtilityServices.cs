// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public static partial class SymbolUtilityServices
    {
        private const string Invalid = "<>/\\\":;?*|,=`";

        public static string BlockModelSpaceName => BlockTableRecord.ModelSpace;
        public static string LayerZeroName => "0";
        public static string LinetypeContinuousName => "Continuous";

        public static ObjectId GetBlockModelSpaceId(Database db) => ((SymbolTable)db.Lookup(db.BlockTableId))[BlockTableRecord.ModelSpace];
        public static ObjectId GetBlockPaperSpaceId(Database db) => ((SymbolTable)db.Lookup(db.BlockTableId))[BlockTableRecord.PaperSpace];
        public static ObjectId GetLinetypeByBlockId(Database db) => db.ByBlockLinetype;
        public static ObjectId GetLinetypeByLayerId(Database db) => db.ByLayerLinetype;
        public static ObjectId GetLinetypeContinuousId(Database db) => db.ContinuousLinetype;

        public static bool IsValidSymbolName(string name, bool allowVerticalBar) =>
            !string.IsNullOrEmpty(name) && name.Length <= 255 && name.Trim() == name &&
            !name.Any(c => Invalid.IndexOf(c) >= 0 && !(allowVerticalBar && c == '|') || char.IsControl(c));

        /// <summary>InvalidInput when the name cannot be a symbol name.</summary>
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            if (!IsValidSymbolName(name, allowVerticalBar) && !(name != null && name.StartsWith("*")))
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Invalid symbol name \"" + name + "\".");
        }

        public static string RepairSymbolName(string name, bool allowVerticalBar) =>
            new string((name ?? "").Trim().Select(c => Invalid.IndexOf(c) >= 0 && !(allowVerticalBar && c == '|') || char.IsControl(c) ? '_' : c).ToArray());
    }
}
