namespace CalneDor.Core.Jobs
{
    /// <summary>Reports a change of a job's state or progress.</summary>
    public delegate void JobStatusEventHandler(Job sender, JobStatusInfo statusInfo);

    /// <summary>Asks whether the job should stop; true stops it.</summary>
    public delegate bool JobCheckStopEventHandler(Job sender, JobStatusInfo statusInfo);

    /// <summary>Reports progress of a plain operation (not a job).</summary>
    public delegate void SimpleStatusEventHandler(long progressCovered, long progressTotal);

    /// <summary>Asks whether a plain operation (not a job) should stop; true stops it.</summary>
    public delegate bool SimpleCheckStopEventHandler();
}
