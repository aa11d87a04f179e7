using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CalneDor.Core.Jobs;

namespace CalneDor.Core.Workflows
{
    /// <summary>
    /// Tasks that run one after another over one repository.
    /// </summary>
    public class Workflow
    {
        public Workflow(string name, IEnumerable<Task> tasks)
        {
            Checks.CheckString(name);
            Checks.CheckCollection(tasks, true);
            Name = name;
            Tasks = new ReadOnlyCollection<Task>(tasks.ToList());
        }

        public string Name { get; private set; }

        public ReadOnlyCollection<Task> Tasks { get; private set; }

        /// <summary>
        /// Runs the tasks in order; the first task that does not complete ends the run, and its
        /// state is returned.
        /// </summary>
        public JobStatusInfo Run(Repository repository)
        {
            Checks.CheckNotNull(repository);
            JobStatusInfo status = null;
            foreach (Task task in Tasks)
            {
                status = task.Start(repository);
                if (status.Status != JobStatus.Completed && status.Status != JobStatus.Warning) break;
            }

            return status;
        }
    }
}
