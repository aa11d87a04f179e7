// Stand-in for the AutoCAD API: members that part 003 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The drawing's network of associative actions, kept in the named objects dictionary under ACAD_ASSOCNETWORK.</summary>
    public partial class AssocNetwork : AssocAction
    {
        private readonly ObjectIdCollection actions = new ObjectIdCollection();

        /// <summary>The network stored under the key (empty = the default one); Null when there is none and none is made.</summary>
        public static ObjectId GetInstanceFromDatabase(Database database, bool createIfDoesNotExist, string dictionaryKey)
        {
            string key = string.IsNullOrEmpty(dictionaryKey) ? "ACAD_ASSOCNETWORK" : dictionaryKey;
            var nod = (DBDictionary)database.NamedObjectsDictionaryId.Open(OpenMode.ForRead);
            if (nod.Contains(key)) return nod.GetAt(key);
            return createIfDoesNotExist ? nod.SetAt(key, new AssocNetwork()) : ObjectId.Null;
        }

        public ObjectIdCollection GetActions => actions;

        public void AddAction(ObjectId actionId, bool alsoSetAsDatabaseOwner)
        {
            if (!actions.Contains(actionId)) actions.Add(actionId);
        }
    }
}
