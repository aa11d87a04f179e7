namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// The state of a job. Several names stand for the same state.
    /// </summary>
    public enum JobStatus
    {
        /// <summary>The job has not been started.</summary>
        Idle = 0,

        Running = 1,

        /// <summary>The job ran to its end.</summary>
        Completed = 2,
        Complete = Completed,
        CompletedSuccessfully = Completed,
        Success = Completed,
        Successful = Completed,
        Succeeded = Completed,
        Finished = Completed,

        /// <summary>The job ran to its end with a warning.</summary>
        Warning = 3,

        /// <summary>The job was stopped on request.</summary>
        Aborted = 4,
        Stopped = Aborted,

        /// <summary>The job failed.</summary>
        Error = 5
    }
}
