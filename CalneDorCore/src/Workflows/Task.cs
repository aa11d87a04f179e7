using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;

namespace CalneDor.Core.Workflows
{
    /// <summary>
    /// A step of a workflow: a job that reads and writes the data objects of a
    /// <see cref="Repository"/>, started with the repository as its data.
    /// </summary>
    public abstract class Task : SimpleJob
    {
        protected Task(string name)
        {
            Checks.CheckString(name);
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The task's settings.</summary>
        public abstract PresetData Data { get; }

        protected abstract void RunInternal(Repository repository);

        protected sealed override void Run(object data)
        {
            Checks.CheckType(data, typeof(Repository));
            RunInternal((Repository)data);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
