using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using WelraTor.Api;
using WelraTor.Api.Models;
using WelraTor.Api.Models.MPChatWeb;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Cloud
{
    /// <summary>
    /// Generic API-call wrapper: bounded timeout, no retry.
    /// </summary>
    public sealed partial class RentaRoProDocClient
    {
        /// <summary>
        /// Executes a RentaRo call with a bounded timeout. No retry: a failed call is reported straight away.
        /// </summary>
        private static async Task<T> RunApiAsync<T>(Func<Task<T>> call, TimeSpan timeout, CancellationToken cancellationToken)
        {
            // Checked before starting the call, so an already-cancelled token never sends a
            // request.
            cancellationToken.ThrowIfCancellationRequested();
            Task<T> task = call();
            try
            {
                // WaitAsync stops waiting on timeout or cancellation but does not stop the call
                // itself, which may still finish or fault later.
                return await task.WaitAsync(timeout, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception) when (!task.IsCompleted)
            {
                // Observe the finish of a call left running (e.g. after an abandoned timeout) so that
                // no unobserved Task exception is left behind.
                _ = task.ContinueWith(t => t.Exception, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
                throw;
            }
        }
    }
}
