namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// The base of the jobs: derived jobs do their work in <see cref="Run"/>, polling
    /// <see cref="Job.CheckStop"/> and reporting with the <see cref="Job"/>'s UpdateStatus methods.
    /// </summary>
    public abstract class SimpleJob : Job
    {
        protected abstract void Run(object data);

        protected sealed override void Execute(object data)
        {
            Run(data);
        }
    }
}
