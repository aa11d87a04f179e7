using System.Collections.Generic;

namespace CalneDor.Core.Workflows
{
    /// <summary>
    /// The data objects of a workflow run, one per id.
    /// </summary>
    public sealed class Repository
    {
        private readonly Dictionary<string, DataObject> objects = new Dictionary<string, DataObject>();

        /// <summary>The data object of the given id.</summary>
        public T GetObject<T>(string id) where T : DataObject
        {
            Checks.CheckString(id);
            DataObject dataObject;
            if (!objects.TryGetValue(id, out dataObject))
                throw new KeyNotFoundException(string.Format("The repository holds no data object '{0}'.", id));
            Checks.CheckType(dataObject, typeof(T));
            return (T)dataObject;
        }

        /// <summary>Stores the data object under its id, replacing one of the same id.</summary>
        public void SetObject(DataObject dataObject)
        {
            Checks.CheckNotNull(dataObject);
            objects[dataObject.Id] = dataObject;
        }
    }
}
