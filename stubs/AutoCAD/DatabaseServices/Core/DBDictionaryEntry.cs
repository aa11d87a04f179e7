// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A key and object id of a dictionary.</summary>
    public partial struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) : this() { Key = key; Value = value; }

        public string Key { get; }
        public ObjectId Value { get; }
        public string m_key => Key;
        public ObjectId m_value => Value;
    }
}
