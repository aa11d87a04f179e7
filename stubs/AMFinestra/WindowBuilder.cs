// Stand-in for the AMFinestra module's WindowBuilder: only the member 031_EvroTec calls, written from its caller.
using Autodesk.AutoCAD.DatabaseServices;

namespace AMFinestra
{
    /// <summary>Builder of window blocks; a block it builds carries its component key under "WindowComponentKey".</summary>
    public static class WindowBuilder
    {
        public const string KeyField = "WindowComponentKey";

        /// <summary>
        /// Reads the component key that the builder stored on the block definition (an Xrecord named
        /// "WindowComponentKey" in its extension dictionary, first string value). False for a block the
        /// builder did not make.
        /// </summary>
        public static bool TryGetWindowComponentKeyValue(Transaction tr, BlockTableRecord btr, out string key)
        {
            key = null;
            if (tr == null || btr == null || btr.ExtensionDictionary.IsNull) return false;
            var dict = (DBDictionary)tr.GetObject(btr.ExtensionDictionary, OpenMode.ForRead);
            if (!dict.Contains(KeyField)) return false;
            var xr = tr.GetObject(dict.GetAt(KeyField), OpenMode.ForRead) as Xrecord;
            if (xr?.Data == null) return false;
            foreach (TypedValue tv in xr.Data)
            {
                if (tv.Value is string s) { key = s; return true; }
            }
            return false;
        }
    }
}
