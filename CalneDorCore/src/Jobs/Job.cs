using System;

namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// A unit of work that runs synchronously on <see cref="Start"/>, reports its state and
    /// progress through <see cref="StatusChanged"/>, and asks <see cref="CheckStopEvent"/> whether
    /// to stop. Failures are reported in the returned status, not thrown.
    /// </summary>
    public abstract class Job : IDisposable
    {
        private readonly object syncRoot = new object();
        private JobStatusInfo statusInfo = new JobStatusInfo(JobStatus.Idle, string.Empty);
        private ProcessingOptions processingOptions;
        private bool running;
        private volatile bool stopRequested;

        /// <summary>Raised on every change of state or progress.</summary>
        public event JobStatusEventHandler StatusChanged;

        /// <summary>Asked while the job runs; a handler returning true stops the job.</summary>
        public event JobCheckStopEventHandler CheckStopEvent;

        /// <summary>The current state.</summary>
        public JobStatus Status
        {
            get { lock (syncRoot) return statusInfo.Status; }
        }

        /// <summary>A snapshot of the current state and progress.</summary>
        public JobStatusInfo StatusInfo
        {
            get { lock (syncRoot) return statusInfo.Clone(); }
        }

        /// <summary>The options the job runs with: those set, or else the job's default modes.</summary>
        public ProcessingOptions ProcessingOptions
        {
            get
            {
                lock (syncRoot)
                    return processingOptions ?? (processingOptions = new ProcessingOptions(DefaultProcessingModes));
            }
        }

        /// <summary>The modes the job supports.</summary>
        protected virtual ProcessingModes AllowedProcessingModes
        {
            get { return ProcessingModes.Cpu | ProcessingModes.SingleThreaded | ProcessingModes.Parallel; }
        }

        /// <summary>The modes the job runs with unless others are set.</summary>
        protected virtual ProcessingModes DefaultProcessingModes
        {
            get { return ProcessingModes.Cpu; }
        }

        /// <summary>
        /// Sets the options if the job supports every mode they ask for (the device location
        /// flags aside); null returns to the default. Returns whether the options were taken.
        /// </summary>
        public bool TrySetProcessingOptions(ProcessingOptions options)
        {
            lock (syncRoot)
            {
                if (running) return false;
                if (options == null)
                {
                    processingOptions = null;
                    return true;
                }

                ProcessingModes requested = options.ProcessingModes & ~(ProcessingModes.GpuInput | ProcessingModes.GpuOutput);
                if ((requested & ~AllowedProcessingModes) != 0) return false;
                processingOptions = options;
                return true;
            }
        }

        /// <summary>
        /// Runs the job with the given data on the calling thread and returns its final state:
        /// Completed, Warning, Aborted (stopped) or Error (with the exception).
        /// </summary>
        public JobStatusInfo Start(object data)
        {
            lock (syncRoot)
            {
                if (running) throw new InvalidOperationException("The job is already running.");
                running = true;
                stopRequested = false;
            }

            try
            {
                SetStatus(new JobStatusInfo(JobStatus.Running, 0, 0, string.Empty, string.Empty));
                Execute(data);
                lock (syncRoot)
                {
                    if (statusInfo.Status == JobStatus.Running)
                    {
                        statusInfo = statusInfo.Clone();
                        statusInfo.Status = JobStatus.Completed;
                    }
                }

                OnStatusChanged();
            }
            catch (Exception exception)
            {
                SetStatus(new JobStatusInfo(JobStatus.Error, exception.Message) { Exception = exception });
            }
            finally
            {
                lock (syncRoot) running = false;
            }

            return StatusInfo;
        }

        /// <summary>Does the job's work.</summary>
        protected abstract void Execute(object data);

        /// <summary>
        /// Asks the stop handlers whether to stop. Once one says yes, the job counts as aborted
        /// and every later call returns true.
        /// </summary>
        protected bool CheckStop()
        {
            if (stopRequested) return true;

            JobCheckStopEventHandler handlers = CheckStopEvent;
            if (handlers != null)
            {
                JobStatusInfo current = StatusInfo;
                foreach (JobCheckStopEventHandler handler in handlers.GetInvocationList())
                {
                    if (handler(this, current))
                    {
                        stopRequested = true;
                        break;
                    }
                }
            }

            if (stopRequested) UpdateStatus(JobStatus.Aborted, string.Empty);
            return stopRequested;
        }

        /// <summary>Reports progress: <paramref name="progressCovered"/> of <paramref name="progressTotal"/>.</summary>
        protected void UpdateStatus(long progressCovered, long progressTotal, string message = null, string detail = null)
        {
            lock (syncRoot)
            {
                statusInfo = statusInfo.Clone();
                statusInfo.ProgressCovered = progressCovered;
                statusInfo.ProgressTotal = progressTotal;
                if (message != null) statusInfo.Message = message;
                if (detail != null) statusInfo.Detail = detail;
            }

            OnStatusChanged();
        }

        /// <summary>Reports progress within a phase: phase <paramref name="phasesCovered"/> of <paramref name="phasesTotal"/>.</summary>
        protected void UpdateStatus(int phasesCovered, int phasesTotal, long progressCovered, long progressTotal, string message, string detail)
        {
            lock (syncRoot)
            {
                statusInfo = statusInfo.Clone();
                statusInfo.PhasesCovered = phasesCovered;
                statusInfo.PhasesTotal = phasesTotal;
            }

            UpdateStatus(progressCovered, progressTotal, message, detail);
        }

        /// <summary>Sets the state, e.g. Aborted, Warning or Error, with a message.</summary>
        protected void UpdateStatus(JobStatus status, string message = null)
        {
            lock (syncRoot)
            {
                statusInfo = statusInfo.Clone();
                statusInfo.Status = status;
                if (message != null) statusInfo.Message = message;
            }

            OnStatusChanged();
        }

        /// <summary>
        /// Takes over another state, e.g. a child's failure: its status, message, detail and
        /// exception, and with <paramref name="withProgress"/> also its progress and phases.
        /// </summary>
        protected void UpdateStatus(JobStatusInfo info, bool withProgress)
        {
            Checks.CheckNotNull(info);
            lock (syncRoot)
            {
                JobStatusInfo previous = statusInfo;
                statusInfo = info.Clone();
                if (!withProgress)
                {
                    statusInfo.ProgressCovered = previous.ProgressCovered;
                    statusInfo.ProgressTotal = previous.ProgressTotal;
                    statusInfo.PhasesCovered = previous.PhasesCovered;
                    statusInfo.PhasesTotal = previous.PhasesTotal;
                }
            }

            OnStatusChanged();
        }

        /// <summary>
        /// Runs another job as part of this one: its progress is reported as this job's progress
        /// under <paramref name="message"/>, and stopping this job stops it. Returns its final state.
        /// </summary>
        protected JobStatusInfo RunChild(Job child, object data, string message)
        {
            Checks.CheckNotNull(child);
            JobStatusEventHandler progress = (sender, info) =>
            {
                if (info.Status == JobStatus.Running)
                    UpdateStatus(info.ProgressCovered, info.ProgressTotal, message, info.Message);
            };
            JobCheckStopEventHandler stop = (sender, info) => CheckStop();
            child.StatusChanged += progress;
            child.CheckStopEvent += stop;
            try
            {
                return child.Start(data);
            }
            finally
            {
                child.StatusChanged -= progress;
                child.CheckStopEvent -= stop;
            }
        }

        private void SetStatus(JobStatusInfo info)
        {
            lock (syncRoot) statusInfo = info;
            OnStatusChanged();
        }

        private void OnStatusChanged()
        {
            JobStatusEventHandler handler = StatusChanged;
            if (handler != null) handler(this, StatusInfo);
        }

        /// <summary>Releases the job. The base job holds nothing to release.</summary>
        public virtual void Dispose()
        {
        }
    }
}
