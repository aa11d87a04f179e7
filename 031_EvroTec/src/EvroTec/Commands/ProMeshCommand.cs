/*
 * Exposes an ICommand that is enabled only while the shared BIM context has an active document.
 * Execute sends the _ATSECTMGR command through that context, passes read and write callbacks to
 * it, then takes the active document's database and editor.
 */
using System;
using System.Windows.Input;

namespace EvroTec.Commands
{
    public class ProMeshCommand : ICommand
    {
        #region BIM Context

        /// <summary>
        /// Read from the singleton on each access rather than stored, so every call sees the
        /// context's current state.
        /// </summary>
        private static Services.IBIMContext Bim => Services.BIMContext.Instance;

        #endregion

        #region ICommand

        public event EventHandler? CanExecuteChanged;

        public bool CanExecute(object? parameter)
        {
            return Bim.ActiveDocument != null;
        }

        public void Execute(object? parameter)
        {
            // ─── BIM Context Entry ─────────────────────────────────────────
            Bim.SendCommand("_ATSECTMGR");

            Bim.ReadFromDatabase((tr, db) =>
            {
            });

            Bim.WriteToDatabase((tr, db) =>
            {
            });
            // ─── End BIM Context ────────────────────────────────────────────

            var doc = Bim.ActiveDocument;
            if (doc == null) return;

            var db  = doc.Database;
            var ed  = doc.Editor;
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
