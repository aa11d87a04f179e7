// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct DBDictionaryEntry
    {
        /// <summary>Lets a dictionary be walked as (key, ObjectId) DictionaryEntry pairs.</summary>
        public static implicit operator System.Collections.DictionaryEntry(DBDictionaryEntry entry)
        {
            return new System.Collections.DictionaryEntry(entry.Key, entry.Value);
        }
    }
}
