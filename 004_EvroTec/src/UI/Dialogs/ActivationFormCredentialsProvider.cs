/*
 * Supplies ProDoc credentials by showing the activation form with login turned off and returning
 * whatever the user typed. The constructor captures the current synchronization context, which is
 * normally the AutoCAD UI thread. RequestCredentialsAsync shows the form directly when it is
 * already on that context or when none was captured. Otherwise it posts the form to that context
 * and completes a task from the posted callback. A null result means the dialog was dismissed or a
 * field was left empty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvroTec.ProDoc.Cloud;
using RalleRix.License.Forms;
using RalleRix.License.Models;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace EvroTec.UI.Dialogs
{
    /// <summary>
    /// Provider di credenziali interattivo: apre <see cref="PDActivationForm"/> senza eseguire
    /// il login e restituisce le credenziali inserite dall'utente.
    /// </summary>
    public sealed class ActivationFormCredentialsProvider : ICredentialsProvider
    {
        /// <summary>
        /// Null when the provider is built on a thread with no synchronization context; the form is
        /// then shown on whichever thread asks.
        /// </summary>
        private readonly SynchronizationContext _uiContext;

        public ActivationFormCredentialsProvider()
        {
            _uiContext = SynchronizationContext.Current;
        }

        public Task<ProDocCredentials> RequestCredentialsAsync(CredentialsRequestReason reason, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled<ProDocCredentials>(cancellationToken);
            }

            // Showing the form inline avoids posting to the same context and then waiting on it,
            // and it also covers the case where no context was captured.
            if (_uiContext == null || SynchronizationContext.Current == _uiContext)
            {
                return Task.FromResult(ShowForm());
            }

            // RunContinuationsAsynchronously stops awaiting code from running inline inside the
            // posted UI callback when the result is set.
            var completion = new TaskCompletionSource<ProDocCredentials>(TaskCreationOptions.RunContinuationsAsynchronously);
            _uiContext.Post(_ =>
            {
                // The token is checked again because it can be cancelled between posting and
                // running; once the form is open, cancellation is no longer observed.
                if (cancellationToken.IsCancellationRequested)
                {
                    completion.TrySetCanceled(cancellationToken);
                    return;
                }

                try
                {
                    completion.TrySetResult(ShowForm());
                }
                catch (Exception exception)
                {
                    // Errors from building or showing the form reach the caller through the task
                    // instead of escaping into the context's dispatch.
                    completion.TrySetException(exception);
                }
            }, null);
            return completion.Task;
        }

        private static ProDocCredentials ShowForm()
        {
            // DoLogin = false makes the form only collect values; no login attempt is made here.
            var licenseContext = new PDLicenseContext { DoLogin = false };
            var form = new PDActivationForm(licenseContext);
            // La finestra viene mostrata con la main window di AutoCAD come owner.
            bool? dialogResult = Application.ShowModalWindow(Application.MainWindow.Handle, form, false);
            // Both false and null (closed without a result) count as cancellation.
            if (dialogResult != true)
            {
                return null;
            }

            string username = form.Username;
            string password = form.Password;
            // The username must contain a non-whitespace character, but the password only needs to
            // be non-empty; the username is trimmed and the password is kept exactly as typed.
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password))
            {
                return null;
            }

            return new ProDocCredentials(username.Trim(), password);
        }
    }
}
