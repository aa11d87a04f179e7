using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Modules.Compute.Integration
{
    /// <summary>
    /// Nodo prezziario standard, formato neutro.
    /// </summary>
    public sealed class PrezziarioTreeNode
    {
        public string Code                                        { get; set; } = string.Empty;
        public string Description                                 { get; set; } = string.Empty;
        public string UnitOfMeasure                               { get; set; } = string.Empty;
        public decimal UnitPrice                                  { get; set; }
        public string Category                                    { get; set; } = string.Empty;
        public bool IsLeaf                                        { get; set; } = true;
        public string ParentCode                                  { get; set; }
        public System.Collections.Generic.List<PrezziarioTreeNode> Children { get; set; } = new();
        public System.Collections.Generic.Dictionary<string, string> ExtraFields { get; set; } = new();
        public string Notes                                       { get; set; }
        public string Supplier                                    { get; set; }
        public string PricelistVersion                            { get; set; }
        public DateTime? PriceUpdatedAt                           { get; set; }
    }

    /// <summary>
    /// Argomenti per l'evento di selezione confermata, nel formato neutro.
    /// </summary>
    public sealed class SelectionCommittedEventArgs : EventArgs
    {
        public PrezziarioTreeNode Item { get; }

        /// <summary>
        /// Handle hex dell'entità AutoCAD a cui assegnare la voce, o null.
        /// </summary>
        public string? TargetEntityHandle { get; }

        public SelectionCommittedEventArgs(PrezziarioTreeNode item, string? targetEntityHandle = null)
        {
            Item = item;
            TargetEntityHandle = targetEntityHandle;
        }
    }

    /// <summary>
    /// Punto di ingresso dell'Integration Layer.
    /// </summary>
    public class PrezziarioIntegration
    {
        private static PrezziarioToolAdapter? _adapter;
        private static bool _registered;

        /// <summary>
        /// Registra il motore nel core Prezziario tramite <see cref="IPrezziarioToolService"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Lanciata se <see cref="Register"/> è già stata chiamata senza un corrispondente
        /// <see cref="Unregister"/>.
        /// </exception>
        public static void Register(IPrezziarioToolService service)
        {
            // The duplicate check runs before the null check, so a second Register call fails even
            // when its argument is null.
            if (_registered)
                throw new InvalidOperationException(
                    "[PrezziarioIntegration] Già registrato. " +
                    "Chiamare Unregister() prima di registrare un nuovo servizio.");

            ArgumentNullException.ThrowIfNull(service);

            // The event handler is attached before the provider is registered, so no selection
            // raised during registration is missed.
            _adapter = new PrezziarioToolAdapter(service);
            _adapter.SelectionCommitted += OnSelectionCommitted;
            PrezziarioManager.RegisterProvider(_adapter);
            // The flag is set last: if any earlier step throws, the integration stays unregistered
            // and Register can be retried, although PrezziarioManager may keep a partially
            // registered provider.
            _registered = true;
        }

        /// <summary>
        /// Deregistra il motore.
        /// È idempotente: chiamate multiple successive non causano errori.
        /// </summary>
        public static void Unregister()
        {
            if (!_registered) return;

            if (_adapter != null)
            {
                _adapter.SelectionCommitted -= OnSelectionCommitted;
                _adapter.Dispose();
                _adapter = null;
            }

            // Reset esplicito: riporta PrezziarioManager allo stato iniziale.
            PrezziarioManager.Reset();
            _registered = false;
        }

        public static bool IsRegistered => _registered;

        public static string ActivePricelistDescription => _adapter?.ActivePricelistDescription ?? string.Empty;

        // =====================================================================
        // Handler eventi
        // =====================================================================

        private static void OnSelectionCommitted(object? sender, AdapterSelectionEventArgs e)
        {
            // With no active drawing the selection is dropped entirely, including the price-list
            // update.
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // 1. Aggiorna l'articolo attivo nel Prezziario
            PrezziarioManager.UpdateSingleItem(e.Item);

            // 2. Invia il comando AutoCAD con l'handle fornito dal Tool, o PICK se assente.
            string code = ToCommandToken(e.Item.Code);
            // PICK is sent when the tool supplies no handle.
            string target = ToCommandToken(e.TargetEntityHandle ?? "PICK");

            doc.SendStringToExecute(
                $"COMPUTO_ASSIGN_FROM_TOOL {code} {target}\n",
                activate: true, wrapUpInactiveDoc: false, echoCommand: false);
        }

        /// <summary>Rimuove spazi e caratteri di controllo che la riga di comando interpreterebbe come invio.</summary>
        private static string ToCommandToken(string? value) =>
            new string((value ?? string.Empty).Where(ch => !char.IsWhiteSpace(ch) && !char.IsControl(ch)).ToArray());

        [CommandMethod("COMPUTO_ASSIGN_FROM_TOOL", CommandFlags.NoHistory)]
        public static void CmdAssignFromTool()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var editor = doc.Editor;
            try
            {
                // The tokens sent on the command line are prompted for so that they are consumed
                // here; their values are not used.
                editor.GetString("\nCodice: ");
                editor.GetString("\nHandle: ");

                // The data comes from the pending queue. Consume returns null when nothing is queued.
                var pendingData = PendingAssignment.Consume();
                if (pendingData == null)
                {
                    editor.WriteMessage("\n[COMPUTO_ASSIGN_FROM_TOOL] Nessuna assegnazione in coda.\n");
                    return;
                }
                EvroTec.Compute.ComputeCommands.ExecuteAssign(doc, pendingData.EntityHandle);
            }
            catch (System.Exception ex)
            {
                editor.WriteMessage("\n[COMPUTO_ASSIGN_FROM_TOOL] Errore: " + ex.Message + "\n");
            }
        }
    }
}
