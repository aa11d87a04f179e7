using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices.Core;
using GalleRel.Diagnostics;

namespace GalleRel
{
    /// <summary>
    /// Facciata statica pensata per gli adapter CAD che girano nello stesso AppDomain.
    /// La logica vive in <see cref="DocsCore"/>; qui la sola colla: il bootstrap condiviso e
    /// l'istanza effettiva da usare.
    /// </summary>
    public static class GalleRelService
    {
        // Chiave nell'AppDomain: un AppDomain ospita un solo servizio alla volta. Una copia della DLL
        // caricata con contesto diverso riceve le delegate via questo dictionary invece di doverci
        // referenziare. Il servizio prosegue quindi anche se una copia viene sostituita a caldo:
        // la copia nuova vi si aggancia senza ricrearlo.
        private const string BridgeKey = "GalleRel.Bridge.v3";

        /// <summary>
        /// These three delegates are the only link to the running service. They come from the
        /// AppDomain bridge, so a copy loaded in another context can call the core without sharing
        /// any of its types.
        /// </summary>
        private static Action<string, bool> _show;
        private static Action _toggle;
        private static Func<string, Func<string, Task<string>>, IDisposable> _register;
        /// <summary>Solo se questa copia AVEVA creato il servizio (copia standalone); null se agganciata.</summary>
        private static DocsCore _ownedCore;

        /// <summary>
        /// True se il servizio è avviato - nato qui o agganciato a quello di un'altra copia.
        /// </summary>
        public static bool IsInitialized => _show != null;

        /// <summary>
        /// Avvia il servizio in questa copia OPPURE, se un servizio è già registrato nell'AppDomain
        /// da un'altra copia, vi si aggancia tramite delegate primitive. Idempotente.
        /// </summary>
        public static void Initialize()
        {
            // Only _show is checked. Bind always sets all three delegates together and Shutdown
            // always clears all three, so this one check covers them.
            if (IsInitialized)
                return;

            LogAssemblyIdentity();

            // A dictionary under this key means another copy already runs a service. Binding to it
            // avoids a second DocsCore with its own host and its own Idle subscription.
            if (AppDomain.CurrentDomain.GetData(BridgeKey) is
                    IReadOnlyDictionary<string, Delegate> existing)
            {
                GalleRelLog.Trace("Initialize: servizio già creato da un'altra copia della DLL, mi aggancio.");
                Bind(existing);
                return;
            }

            GalleRelLog.Trace("Initialize: nessun servizio esistente, lo creo.");
            // Start runs before the bridge is published, so any copy that binds later always gets
            // a core that is already started.
            var core = new DocsCore();
            core.Start();

            var bridge = new Dictionary<string, Delegate>
            {
                ["show"] = (Action<string, bool>)core.Show,
                ["toggle"] = (Action)core.Toggle,
                ["register"] = (Func<string, Func<string, Task<string>>, IDisposable>)core.Register
            };
            // _ownedCore is set only on this path. Shutdown relies on it to decide whether this
            // copy may dispose the core.
            AppDomain.CurrentDomain.SetData(BridgeKey, bridge);
            _ownedCore = core;
            Bind(bridge);
        }

        /// <summary>
        /// Chiude il servizio SOLO se è proprietà di questa copia (creato qui); un servizio
        /// agganciato ad un'altra copia non si tocca.
        /// </summary>
        internal static void Shutdown()
        {
            if (_ownedCore is not null)
            {
                // libero il nome del bridge: un adapter caricato dopo deve poter creare il suo.
                AppDomain.CurrentDomain.SetData(BridgeKey, null);
                _ownedCore.Dispose();
                _ownedCore = null;
            }
            // The delegates are cleared whether the core was owned or bound. After this,
            // IsInitialized is false and the next call runs Initialize again, which may bind to
            // another copy or create a new service.
            _show = null;
            _toggle = null;
            _register = null;
        }

        public static void ShowDocs(string url, bool waitForNavigation = false)
        {
            // Each entry point calls Initialize itself, so callers need no separate setup. Require
            // throws if the delegate is still null.
            Initialize();
            Require(_show)(url, waitForNavigation);
        }

        public static void ToggleDocs()
        {
            Initialize();
            Require(_toggle)();
        }

        /// <summary>
        /// Registra un gestore typed: il JSON in ingresso viene parsato nel contratto e la risposta
        /// serializzata - nessuna dipendenza da tipi di questa DLL nel contratto. Più adapter possono
        /// registrare comandi distinti senza toccarsi. Chiudere il risultato per de-registrare.
        /// </summary>
        public static IDisposable RegisterRequest(string command,
                                                  Func<JsonElement, Task<object>> handler)
        {
            if (handler is null) throw new ArgumentNullException(nameof(handler));

            return RegisterRequestJson(command, async dataJson =>
            {
                // Malformed JSON makes Parse throw. The exception reaches the dispatcher, which
                // answers the page with status error.
                using var doc = JsonDocument.Parse(dataJson);
                // Clone is required because RootElement stops being valid once doc is disposed at
                // the end of this lambda. The handler may still hold the element after its await.
                var result = await handler(doc.RootElement.Clone());
                // A null result becomes a null string, which the reply carries as data null.
                return result is null ? null : JsonSerializer.Serialize(result);
            });
        }

        /// <summary>
        /// Registra un gestore JSON-stringa (modello nativo del transport). Il gestore riceve il
        /// `data` come stringa JSON grezza e restituisce una stringa JSON (o null). Preferire
        /// <see cref="RegisterRequest(string, Func{JsonElement, Task{object}})"/> quando basta un oggetto .NET.
        /// </summary>
        public static IDisposable RegisterRequestJson(string command, Func<string, Task<string>> handler)
        {
            if (string.IsNullOrWhiteSpace(command))
                throw new ArgumentException("Nome comando vuoto.", nameof(command));
            if (handler is null) throw new ArgumentNullException(nameof(handler));

            Initialize();
            return Require(_register)(command, handler);
        }

        /// <summary>Comando async senza dati di ritorno: la risposta alla pagina porta `data` null.</summary>
        public static IDisposable RegisterCommand(string command, Func<Task> handler)
        {
            if (handler is null) throw new ArgumentNullException(nameof(handler));
            // The incoming data is ignored. The reply is always ok with data null unless the
            // handler throws.
            return RegisterRequestJson(command, async _ => { await handler(); return null; });
        }

        public static IDisposable RegisterCommand(string command, Action handler)
        {
            if (handler is null) throw new ArgumentNullException(nameof(handler));
            // Exceptions from the Action are thrown from inside the wrapping Func, so they reach
            // the dispatcher in the same way as async failures.
            return RegisterCommand(command, () => { handler(); return Task.CompletedTask; });
        }

        /// <summary>
        /// Helper: costruisce il campo `result` atteso dal comando canonico get-image.
        /// </summary>
        public static object ImageReply(byte[] imageBytes, string fileName, string mimeType = "image/png",
                                        string sourceKind = null)
        {
            if (imageBytes is null) throw new ArgumentNullException(nameof(imageBytes));
            // An empty array is rejected here, so the page never receives an empty imageBase64.
            if (imageBytes.Length == 0) throw new ArgumentException("Immagine vuota.", nameof(imageBytes));

            var result = new Dictionary<string, object>
            {
                ["fileName"] = fileName,
                ["mimeType"] = mimeType,
                ["imageBase64"] = Convert.ToBase64String(imageBytes)
            };
            // When sourceKind is null, the key is left out instead of being written as null.
            if (sourceKind is not null)
                result["sourceKind"] = sourceKind;
            return result;
        }

        private static void Bind(IReadOnlyDictionary<string, Delegate> bridge)
        {
            // These casts throw InvalidCastException if the bridge holds delegates with other
            // signatures. The versioned key keeps incompatible layouts apart.
            _show = (Action<string, bool>)bridge["show"];
            _toggle = (Action)bridge["toggle"];
            _register = (Func<string, Func<string, Task<string>>, IDisposable>)bridge["register"];
        }

        /// <summary>
        /// Traccia da quale file è caricata questa copia, la versione e la data di modifica: così si
        /// distingue a colpo d'occhio il nuovo build dal vecchio nel log.
        /// </summary>
        private static void LogAssemblyIdentity()
        {
            // A failure while logging must not stop initialization, so it is only reported as a
            // warning.
            try
            {
                var asm = typeof(GalleRelService).Assembly;
                var path = asm.Location;
                // For an assembly loaded without a file, Location can be empty. File.Exists is
                // then false and MinValue is logged.
                var modified = File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.MinValue;
                GalleRelLog.Trace(
                    $"Initialize: GalleRel.dll = '{path}', versione={asm.GetName().Version}, " +
                    $"ultima modifica={modified:yyyy-MM-dd HH:mm:ss}.");
            }
            catch (Exception ex)
            {
                GalleRelLog.Warn("Initialize: identità dell'assembly non leggibile: " + ex.Message);
            }
        }

        private static T Require<T>(T d) where T : class =>
            d ?? throw new InvalidOperationException(
                "GalleRel: inizializzazione non riuscita (vedi log per la causa).");
    }
}
