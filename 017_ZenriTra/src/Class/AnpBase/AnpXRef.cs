/*
 * Holds an external reference's name, path and unloaded flag; the empty constructor leaves both
 * strings null and the flag false.
 */
using Autodesk.AutoCAD.Colors;

namespace ZenriTra.Class.AnpBase
{
    public class AnpXRef
    {
        public AnpXRef() { }
        public AnpXRef(string csName, string csPath, bool bIsUnloaded)
        {
            Name = csName;
            Path = csPath;
            IsUnloaded = bIsUnloaded;
        }

        public string Name { get; set; }
        public string Path { get; set; }
        public bool IsUnloaded { get; set; }
    }
}
