using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Nav.UI;

namespace EvroTec.Nav
{
    /// <summary>
    /// Entry point del modulo Nav WBS. Crea il <c>WbsHost</c> che gestisce la
    /// PaletteSet della struttura WBS.
    ///
    /// Lifecycle: all'Initialize si crea l'host; al primo Idle si ripristina lo
    /// stato della palette dal profilo e ci si aggancia agli eventi documento.
    /// Al Terminate si sganciano gli eventi e si rilascia l'host.
    /// </summary>
    public sealed class NavPlugin : IExtensionApplication
    {
        /// <summary>
        /// Static handle set in Initialize and cleared in Terminate. Outside that window, Instance
        /// throws instead of returning null.
        /// </summary>
        private static NavPlugin? _instance;

        /// <summary>
        /// _initialized makes a repeated Initialize a no-op. _ready stays false until the first
        /// Idle has run, so document events that arrive earlier are ignored.
        /// </summary>
        private bool _initialized;
        private bool _ready;

        public static NavPlugin Instance => _instance ?? throw new InvalidOperationException("NavPlugin not initialized.");

        public WbsHost? WbsHost { get; private set; }

        public void Initialize()
        {
            if (_initialized) return;
            _initialized = true;
            _instance = this;

            WbsHost = new WbsHost();
            // Restoring state and wiring document events wait for the first Idle, when the profile
            // and the document manager can be used. The handler removes itself, so it runs only
            // once.
            Application.Idle += OnFirstIdle;
        }

        private void OnFirstIdle(object? sender, EventArgs e)
        {
            // Unsubscribe before doing any work, so a later Idle cannot run the restore a second
            // time.
            Application.Idle -= OnFirstIdle;
            WbsHost?.RestoreStateFromProfile();

            // Subscribe a document lifecycle.
            Application.DocumentManager.DocumentActivated += OnDocumentActivated;
            Application.DocumentManager.DocumentCreated += OnDocumentCreated;

            _ready = true;
        }

        public void Terminate()
        {
            // Sgancia gli eventi, rilascia l'host e azzera _instance.
            _ready = false;
            // Unsubscribing is wrapped so that a failure here does not stop Terminate from
            // releasing the host and clearing the instance.
            try
            {
                Application.DocumentManager.DocumentActivated -= OnDocumentActivated;
                Application.DocumentManager.DocumentCreated -= OnDocumentCreated;
            }
            catch { }

            // Covers a Terminate that runs before the first Idle ever fired.
            Application.Idle -= OnFirstIdle;

            WbsHost?.Dispose();
            WbsHost = null;

            _initialized = false;
            _instance = null;
        }

        // ---------- Document lifecycle ----------

        private void OnDocumentActivated(object? sender, DocumentCollectionEventArgs e)
        {
            if (!_ready) return;

            // A null document on activation is treated as no document left open. The palette is
            // hidden, but the user's intent is kept.
            if (e.Document == null)
            {
                WbsHost?.OnZeroDocState();
                return;
            }

            WbsHost?.OnDocumentActivated();
        }

        private void OnDocumentCreated(object? sender, DocumentCollectionEventArgs e)
        {
            if (!_ready) return;

            if (e.Document == null) return;

            // Nuovo documento: stessa gestione dell'attivazione (mostra + refresh).
            WbsHost?.OnDocumentActivated();
        }
    }
}
