namespace CalneDor.Core.Workflows
{
    /// <summary>
    /// Makes a module's data objects, tasks and workflows from their ids.
    /// </summary>
    public abstract class Factory
    {
        protected Factory(string id)
        {
            Checks.CheckString(id);
            Id = id;
        }

        public string Id { get; private set; }

        public DataObject CreateDataObject(string id)
        {
            Checks.CheckString(id);
            return CreateDataObjectInternal(id);
        }

        /// <summary>The task of the given id, or null when the module has no such task.</summary>
        public Task CreateTask(string id)
        {
            Checks.CheckString(id);
            return CreateTaskInternal(id);
        }

        /// <summary>The workflow of the given id, or null when the module has no such workflow.</summary>
        public Workflow CreateWorkflow(string id)
        {
            Checks.CheckString(id);
            return CreateWorkflowInternal(id);
        }

        protected abstract DataObject CreateDataObjectInternal(string id);

        /// <summary>A module without tasks keeps this: no id names a task.</summary>
        protected virtual Task CreateTaskInternal(string id)
        {
            return null;
        }

        protected abstract Workflow CreateWorkflowInternal(string id);
    }
}
