// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Old and new ids of the objects copied by DeepCloneObjects.</summary>
    public partial class IdMapping : IEnumerable<IdPair>
    {
        private readonly List<IdPair> pairs = new List<IdPair>();

        public IdMapping() { }
        public void Add(IdPair pair) => pairs.Add(pair);
        public IdPair this[ObjectId key] => pairs.Find(p => p.Key == key);
        public IEnumerator<IdPair> GetEnumerator() => pairs.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct IdPair
    {
        public IdPair(ObjectId key, ObjectId value, bool isCloned) : this() { Key = key; Value = value; IsCloned = isCloned; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
    }
}
