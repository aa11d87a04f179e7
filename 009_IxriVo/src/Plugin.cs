/*
 * Sets up the AutoCAD extension by creating the section, render and palette managers on load and
 * connecting them to drawing lifecycle events. Initialize only builds the managers and schedules a
 * one-time Idle handler. That handler restores palette state, subscribes to document events, sets
 * the ready flag and loads the drawing that is already open. Terminate clears the flag,
 * unsubscribes and disposes the managers in reverse order of creation.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using IxriVo.Render;
using IxriVo.Section;
using IxriVo.UI;

namespace IxriVo
{
    public sealed class Plugin : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        private static Plugin _instance;
        /// <summary>
        /// Keeps the document handlers from acting on events fired before the first Idle setup
        /// finishes or after Terminate starts.
        /// </summary>
        private bool _ready = false;

        /// <summary>
        /// Throws until Initialize has run, and throws again after Terminate sets the field back to
        /// null.
        /// </summary>
        public static Plugin Instance =>
            _instance ?? throw new InvalidOperationException("Plugin not initialized.");

        public Section.SectionManager SectionManager { get; private set; }
        public Render.RenderManager RenderManager { get; private set; }
        public UI.PaletteHost PaletteHost { get; private set; }

        public void Initialize()
        {
            _instance = this;
            SectionManager = new Section.SectionManager();
            RenderManager = new Render.RenderManager();
            PaletteHost = new UI.PaletteHost();

            // Defer document work until Idle — AutoCAD is not ready during Initialize()
            Application.Idle += OnFirstIdle;
            WriteMessage("[IxriVo] Module loaded – v1.0.0");
        }

        private void OnFirstIdle(object sender, EventArgs e)
        {
            // Unsubscribing first makes this handler run only once, even though Idle fires
            // repeatedly.
            Application.Idle -= OnFirstIdle;

            // Restore palette state from saved profile
            PaletteHost?.RestoreStateFromProfile();

            // Subscribe document events
            var dm = Application.DocumentManager;
            dm.DocumentActivated += OnDocumentActivated;
            dm.DocumentCreated += OnDocumentCreated;
            dm.DocumentToBeDestroyed += OnDocumentDestroyed;
            _ready = true;

            // Load existing doc if already open
            var doc = dm.MdiActiveDocument;
            // OnDocumentActivated never saw a drawing activated before the subscriptions above, so
            // the current one is loaded directly here.
            if (doc != null)
            {
                SectionManager?.LoadFromDocument(doc);
                RenderManager?.OnDocumentSwitch(doc);
            }
        }

        public void Terminate()
        {
            _ready = false;
            // Exceptions from detaching are swallowed so that the managers below are still
            // disposed.
            try
            {
                var dm = Application.DocumentManager;
                dm.DocumentActivated -= OnDocumentActivated;
                dm.DocumentCreated -= OnDocumentCreated;
                dm.DocumentToBeDestroyed -= OnDocumentDestroyed;
            }
            catch { }
            Application.Idle -= OnFirstIdle;
            PaletteHost?.Dispose();
            RenderManager?.Dispose();
            SectionManager?.Dispose();
            _instance = null;
        }

        // ── Document events ────────────────────────────────────────────

        private void OnDocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            if (!_ready) return;

            // e.Document is null when all drawings are closed
            if (e.Document == null)
            {
                PaletteHost?.OnZeroDocState();
                return;
            }

            PaletteHost?.OnDocumentActivated();
            // Sections are loaded before the render manager switches, the same order used on first
            // Idle.
            SectionManager?.LoadFromDocument(e.Document);
            RenderManager?.OnDocumentSwitch(e.Document);
        }

        private void OnDocumentCreated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            if (!_ready || e.Document == null) return;
            // Only section data is loaded here; the render manager switches drawings only on
            // activation.
            SectionManager?.LoadFromDocument(e.Document);
        }

        private void OnDocumentDestroyed(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            if (!_ready || e.Document == null) return;
            SectionManager?.UnloadDocument(e.Document);
        }

        private static void WriteMessage(string msg)
        {
            // The message is dropped silently when no drawing is active or writing fails.
            try
            {
                Application.DocumentManager.MdiActiveDocument
                    ?.Editor.WriteMessage("\n" + msg + "\n");
            }
            catch { }
        }
    }
}
