using System;

namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// A job that calls an action with its start data, e.g. one item of an <see cref="AggregateJob"/>.
    /// </summary>
    public sealed class ParametrizedActionJob<T> : SimpleJob
    {
        private readonly Action<T> action;

        public ParametrizedActionJob(Action<T> action)
        {
            Checks.CheckNotNull(action);
            this.action = action;
        }

        protected override void Run(object data)
        {
            action((T)data);
        }
    }
}
