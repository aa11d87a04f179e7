using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalneDor.Core.Jobs;
using Xunit;

namespace CalneDor.Core.Tests
{
    public class JobTests
    {
        // A job as the libraries write them: it polls CheckStop and reports its progress.
        private sealed class CountingJob : SimpleJob
        {
            public int Steps;

            protected override void Run(object data)
            {
                int total = (int)data;
                for (int i = 0; i < total; i++)
                {
                    if (CheckStop())
                        return;
                    Steps++;
                    UpdateStatus(i + 1, total, "counting", "");
                }
            }
        }

        [Fact]
        public void StartRunsTheJobAndReportsProgressUntilCompleted()
        {
            var job = new CountingJob();
            var reports = new List<JobStatusInfo>();
            job.StatusChanged += (sender, info) => reports.Add(info);

            JobStatusInfo result = job.Start(5);

            Assert.Equal(JobStatus.Completed, result.Status);
            Assert.Equal(5, job.Steps);
            Assert.Contains(reports, r => r.Status == JobStatus.Running && r.ProgressCovered == 3 && r.ProgressTotal == 5);
            Assert.Equal(JobStatus.Completed, job.Status);
        }

        [Fact]
        public void CheckStopEventStopsTheJobAsAborted()
        {
            var job = new CountingJob();
            job.CheckStopEvent += (sender, info) => info.ProgressCovered >= 2;

            JobStatusInfo result = job.Start(10);

            Assert.Equal(JobStatus.Aborted, result.Status);
            Assert.Equal(2, job.Steps);
        }

        [Fact]
        public void AnExceptionInTheJobIsReportedAsErrorWithTheException()
        {
            var job = new ParametrizedActionJob<string>(s => throw new InvalidOperationException(s));

            JobStatusInfo result = job.Start("broken");

            Assert.Equal(JobStatus.Error, result.Status);
            Assert.Equal("broken", result.Message);
            Assert.IsType<InvalidOperationException>(result.Exception);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AggregateJobRunsEveryItemWithItsOwnData(bool parallel)
        {
            int sum = 0;
            var pairs = Enumerable.Range(1, 20)
                .Select(i => new KeyValuePair<Job, object>(new ParametrizedActionJob<int>(n => Interlocked.Add(ref sum, n)), i))
                .ToList();
            var job = new AggregateJob(pairs) { IsParallel = parallel, CustomProgressMessage = "adding" };
            long lastCovered = 0;
            job.StatusChanged += (sender, info) => lastCovered = Math.Max(lastCovered, info.ProgressCovered);

            JobStatusInfo result = job.Start(null);
            job.Dispose();

            Assert.Equal(JobStatus.Completed, result.Status);
            Assert.Equal(210, sum);
            Assert.Equal(20, lastCovered);
        }

        [Fact]
        public void AggregateJobTakesOverTheFirstFailureAndSkipsTheRest()
        {
            int ran = 0;
            var pairs = new List<KeyValuePair<Job, object>>
            {
                new KeyValuePair<Job, object>(new ParametrizedActionJob<int>(n => ran++), 1),
                new KeyValuePair<Job, object>(new ParametrizedActionJob<int>(n => { throw new ArgumentException("item 2"); }), 2),
                new KeyValuePair<Job, object>(new ParametrizedActionJob<int>(n => ran++), 3)
            };

            JobStatusInfo result = new AggregateJob(pairs).Start(null);

            Assert.Equal(JobStatus.Error, result.Status);
            Assert.Equal("item 2", result.Message);
            Assert.Equal(1, ran);
        }

        [Fact]
        public void ProcessingOptionsAreTakenOnlyWhenTheJobAllowsEveryMode()
        {
            var job = new CountingJob();

            Assert.Equal(ProcessingModes.Cpu, job.ProcessingOptions.ProcessingModes);
            Assert.False(job.TrySetProcessingOptions(new ProcessingOptions(ProcessingModes.Gpu)));
            Assert.True(job.TrySetProcessingOptions(new ProcessingOptions(ProcessingModes.Cpu | ProcessingModes.Parallel)));
            Assert.True(job.ProcessingOptions.IsParallel);
            Assert.False(job.ProcessingOptions.WithoutCpuParallel().IsParallel);
            Assert.False(job.ProcessingOptions.WithoutLock().ShouldLockDevice);
        }
    }
}
