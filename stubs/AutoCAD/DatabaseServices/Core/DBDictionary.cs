// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A dictionary of named objects (the named objects dictionary, extension dictionaries, groups...).</summary>
    public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>, IObjectContainer
    {
        private readonly SortedDictionary<string, ObjectId> entries = new SortedDictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public DBDictionary() { }

        public int Count => entries.Count;
        public bool TreatElementsAsHard { get; set; }
        public bool Contains(string key) => entries.ContainsKey(key);
        public bool Contains(ObjectId id) => entries.ContainsValue(id);

        public ObjectId GetAt(string key) =>
            entries.TryGetValue(key, out ObjectId id) ? id : throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "\"" + key + "\" is not in the dictionary.");

        public ObjectId this[string key] => GetAt(key);

        /// <summary>The key under which the object is stored.</summary>
        public string NameAt(ObjectId id) => entries.FirstOrDefault(e => e.Value == id).Key;

        /// <summary>Stores the object under the key (adding it to the drawing when new); returns its id.</summary>
        public ObjectId SetAt(string key, DBObject value)
        {
            if (Database == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId, "The dictionary is not in a drawing.");
            ObjectId id = value.ObjectId.IsNull ? Database.AddObject(value, ObjectId) : value.ObjectId;
            if (entries.TryGetValue(key, out ObjectId old) && old != id) (Database.Lookup(old))?.Erase();
            entries[key] = id;
            NotifyModified();
            return id;
        }

        public ObjectId Remove(string key)
        {
            ObjectId id = GetAt(key);
            entries.Remove(key);
            NotifyModified();
            return id;
        }

        public ObjectId Remove(ObjectId id)
        {
            string key = NameAt(id) ?? throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "The object is not in the dictionary.");
            return Remove(key);
        }

        void IObjectContainer.RemoveMember(ObjectId id) { string k = NameAt(id); if (k != null) entries.Remove(k); }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() =>
            entries.Where(e => !e.Value.IsErased).Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
