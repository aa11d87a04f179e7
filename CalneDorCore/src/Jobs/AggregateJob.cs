using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// Runs a list of jobs, each with its own data, one after another or in parallel. Progress
    /// counts finished jobs. The first job that fails or stops ends the run (jobs not started yet
    /// are skipped) and its state becomes this job's state. The jobs themselves are not disposed.
    /// </summary>
    public sealed class AggregateJob : SimpleJob
    {
        private readonly List<KeyValuePair<Job, object>> jobs;

        public AggregateJob(IEnumerable<KeyValuePair<Job, object>> jobs)
        {
            Checks.CheckNotNull(jobs);
            this.jobs = jobs.ToList();
            Checks.CheckTrue(this.jobs.All(_ => _.Key != null));
        }

        /// <summary>Whether the jobs run in parallel.</summary>
        public bool IsParallel { get; set; }

        /// <summary>The message reported with the progress.</summary>
        public string CustomProgressMessage { get; set; }

        protected override void Run(object data)
        {
            int total = jobs.Count;
            int finished = 0;
            JobStatusInfo failure = null;
            object failureLock = new object();
            object progressLock = new object();
            UpdateStatus(0, total, CustomProgressMessage);

            JobCheckStopEventHandler stop = (sender, info) => CheckStop() || Volatile.Read(ref failure) != null;

            System.Action<KeyValuePair<Job, object>> runOne = pair =>
            {
                if (Volatile.Read(ref failure) != null || CheckStop()) return;
                pair.Key.CheckStopEvent += stop;
                JobStatusInfo result;
                try
                {
                    result = pair.Key.Start(pair.Value);
                }
                finally
                {
                    pair.Key.CheckStopEvent -= stop;
                }

                if (result.Status == JobStatus.Completed || result.Status == JobStatus.Warning)
                {
                    // One report at a time, so the progress never goes back (the last report is the last item).
                    lock (progressLock)
                        UpdateStatus(++finished, total, CustomProgressMessage);
                }
                else
                {
                    lock (failureLock)
                        if (failure == null) failure = result;
                }
            };

            if (IsParallel)
                Parallel.ForEach(jobs, runOne);
            else
                foreach (KeyValuePair<Job, object> pair in jobs)
                    runOne(pair);

            if (failure != null)
                UpdateStatus(failure, false);
            else if (finished < total)
                UpdateStatus(JobStatus.Aborted, string.Empty);
        }
    }
}
