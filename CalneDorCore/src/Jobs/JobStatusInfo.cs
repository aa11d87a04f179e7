using System;

namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// A snapshot of a job's state and progress.
    /// </summary>
    public class JobStatusInfo
    {
        public JobStatusInfo(JobStatus status, long progressCovered, long progressTotal, string message, string detail)
        {
            Status = status;
            ProgressCovered = progressCovered;
            ProgressTotal = progressTotal;
            Message = message ?? string.Empty;
            Detail = detail ?? string.Empty;
        }

        public JobStatusInfo(JobStatus status, string message)
            : this(status, 0, 0, message, string.Empty)
        {
        }

        public JobStatus Status { get; set; }

        public string Message { get; set; }

        public string Detail { get; set; }

        /// <summary>The exception that made the job fail, if any.</summary>
        public Exception Exception { get; set; }

        public long ProgressCovered { get; set; }

        public long ProgressTotal { get; set; }

        public int PhasesCovered { get; set; }

        public int PhasesTotal { get; set; }

        public JobStatusInfo Clone()
        {
            return (JobStatusInfo)MemberwiseClone();
        }

        public override string ToString()
        {
            return Status + (string.IsNullOrEmpty(Message) ? string.Empty : ": " + Message);
        }
    }
}
