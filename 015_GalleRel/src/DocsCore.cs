using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using GalleRel.Diagnostics;
using GalleRel.UI;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using WinApplication = System.Windows.Forms.Application;

namespace GalleRel
{
    /// <summary>
    /// Il servizio vero: possiede l'host della pagina e opera su finestra e pagina via
    /// COMANDI e RISPOSTE. Non carica mai assembly degli adapter: i gestori vengono registrati da fuori.
    /// </summary>
    internal sealed class DocsCore : IDisposable
    {
        // Busta di ritorno: il marker `source` permette alla pagina di riconoscere i messaggi dell'host.
        internal const string FromHost = "melbelix";
        /// <summary>
        /// Acks and replies share one envelope layout. Only ReplyType envelopes carry the data
        /// property.
        /// </summary>
        internal const string AckType = "ANLS_ACK";
        internal const string ReplyType = "ANLS_REPLY";
        // Tetto di sicurezza per le risposte: oltre la soglia si risponde con un errore invece di
        // instradare alla pagina una stringa smisurata.
        private const int MaxReplyChars = 48_000_000;

        private readonly DocsHost _host = new DocsHost();
        // I gestori ricevono il JSON del `data` come stringa e restituiscono una stringa JSON (o null).
        private readonly Dictionary<string, Func<string, Task<string>>> _handlers =
            new(StringComparer.Ordinal);
        // Al massimo una richiesta per comando alla volta - un doppio click non deve generare
        // esecuzioni concorrenti.
        private readonly HashSet<string> _inFlight = new(StringComparer.Ordinal);
        /// <summary>
        /// Every field below is read and written without locks. This assumes handlers, Idle and
        /// document events all run on the AutoCAD thread.
        /// </summary>
        private bool _started;
        private bool _disposed;
        // Thread di AutoCAD (quello del primo Idle) e il suo contesto di sincronizzazione.
        private int? _uiThreadId;
        private SynchronizationContext _uiContext;
        private bool _docEventsHooked;

        /// <summary>
        /// Avvia il servizio: ascolta le richieste della pagina e si aggancia ad Application.Idle;
        /// gli eventi del DocumentManager vengono sottoscritti al primo Idle.
        /// </summary>
        public void Start()
        {
            // Start is idempotent. A second call would otherwise subscribe both events twice.
            if (_started)
                return;

            _started = true;
            _host.RequestReceived += OnRequestReceived;
            Application.Idle += OnIdle;
            GalleRelLog.Trace("DocsCore.Start: servizio avviato, in attesa del primo Application.Idle.");
        }

        private void OnIdle(object sender, EventArgs e)
        {
            if (_disposed)
                return;

            // The first Idle fixes which thread counts as the UI thread. Until then, RunOnUi runs
            // actions inline on whatever thread calls it.
            if (_uiThreadId is null)
            {
                _uiThreadId = Environment.CurrentManagedThreadId;
                // Contesto del thread UI, usato per accodare le azioni che arrivano da altri thread.
                _uiContext = SynchronizationContext.Current;
                // Document events are subscribed here rather than in Start. _docEventsHooked lets
                // Dispose unsubscribe only if this point was reached.
                Application.DocumentManager.DocumentActivated += OnDocumentActivated;
                Application.DocumentManager.DocumentCreated += OnDocumentCreated;
                _docEventsHooked = true;
                GalleRelLog.Trace(
                    $"DocsCore: primo Idle sul thread {_uiThreadId}, " +
                    $"contesto={_uiContext?.GetType().Name ?? "nessuno"}.");
            }

            // Errors from the host are caught so they never escape the Idle event. The host is
            // then advanced again on the next Idle.
            try
            {
                _host.OnIdle();
            }
            catch (Exception ex)
            {
                GalleRelLog.Error("DocsCore: errore durante l'avanzamento su Idle.", ex);
            }
        }

        public void Show(string url, bool waitForNavigation)
        {
            var normalized = DocsHost.NormalizeUrl(url);
            GalleRelLog.Trace($"Show richiesto: '{normalized}'.");
            RunOnUi(() => _host.ShowUrl(normalized));
        }

        public void Toggle() => RunOnUi(_host.Toggle);

        /// <summary>
        /// Registra un gestore per un comando. Più adapter possono registrarne di distinti senza
        /// toccarsi: chiudere il risultato per de-registrare (solo il proprio gestore, mai quello di
        /// un altro chiamante).
        /// </summary>
        public IDisposable Register(string command, Func<string, Task<string>> handler)
        {
            // This replaces any existing handler for the same command, so the last registration
            // wins.
            _handlers[command] = handler;
            // The closure compares by reference, so disposing an older registration leaves a newer
            // handler for the same command in place.
            return new Registration(() =>
            {
                // Solo se è ancora IL SUO gestore: se un'altra copia ha ricollegato il comando
                // nel frattempo (reload a caldo) non va tolto quello di quella.
                if (_handlers.TryGetValue(command, out var current) && ReferenceEquals(current, handler))
                    _handlers.Remove(command);
            });
        }

        /// <summary>
        /// Esegue l'azione direttamente se siamo sul thread di AutoCAD o se il primo Idle non è ancora
        /// arrivato; altrimenti la accoda con Post sul contesto memorizzato.
        /// </summary>
        private void RunOnUi(Action action)
        {
            // The UI thread is not known before the first Idle, so the action runs on the caller's
            // thread.
            if (_uiThreadId is null || Environment.CurrentManagedThreadId == _uiThreadId)
            {
                action();
                return;
            }

            if (_uiContext is null)
            {
                // Idle ricevuto ma senza SynchronizationContext: non c'è dove accodare.
                GalleRelLog.Warn("DocsCore: chiamata da un thread secondario e nessun contesto UI noto: eseguo in linea.");
                action();
                return;
            }

            // Post returns before the action runs. Exceptions cannot reach the caller, so they are
            // logged here instead.
            _uiContext.Post(_ =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    GalleRelLog.Error("DocsCore: errore in un'azione accodata sul thread UI.", ex);
                }
            }, null);
        }

        /// <summary>
        /// This is async void, so any exception not caught here would be lost. The catch logs it
        /// and still answers the page with status error.
        /// </summary>
        private async void OnRequestReceived(WebRequest request)
        {
            try
            {
                // Si esce dalla callback dell'host prima di gestire la richiesta.
                await Task.Yield();
                await HandleRequestAsync(request);
            }
            catch (Exception ex)
            {
                GalleRelLog.Error($"Richiesta '{request.Command}': errore imprevisto nel dispatcher.", ex);
                TryReply(request, status: "error", error: ex.Message);
            }
        }

        private async Task HandleRequestAsync(WebRequest request)
        {
            GalleRelLog.Trace($"Richiesta ricevuta: '{request.Command}' (requestId={request.RequestId ?? "-"}).");

            // An unknown command is answered before the document check, so the page sees
            // unknown-command even when no document is open.
            if (!_handlers.TryGetValue(request.Command, out var handler))
            {
                Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                    "\n  ⚠ GalleRel: comando non valido: '{0}'.", request.Command);
                TryReply(request, status: "unknown-command");
                return;
            }

            // Senza un documento attivo non c'è nulla su cui operare.
            if (Application.DocumentManager.MdiActiveDocument == null)
            {
                TryReply(request, status: "no-document");
                return;
            }

            // Add returns false while the same command is still running. The finally block removes
            // it again after success, cancellation or error.
            if (!_inFlight.Add(request.Command))
            {
                TryReply(request, status: "busy");
                return;
            }

            try
            {
                // L'ACK parte prima dell'esecuzione del gestore.
                TryAck(request);

                string result = null;

                // Il gestore gira nel contesto di comando del documento attivo.
                await Application.DocumentManager.ExecuteInCommandContextAsync(async _ =>
                {
                    result = await handler(request.DataJson);
                }, null);

                // A null result from the handler is sent as data null.
                TryReply(request, status: "ok", dataJson: result);
            }
            catch (OperationCanceledException)
            {
                TryReply(request, status: "cancelled");
            }
            catch (Exception ex)
            {
                GalleRelLog.Error($"Richiesta '{request.Command}': il gestore ha fallito.", ex);
                Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                    "\n  ⚠ GalleRel: errore nel comando '{0}': {1}", request.Command, ex.Message);
                TryReply(request, status: "error", error: ex.Message);
            }
            finally
            {
                _inFlight.Remove(request.Command);
            }
        }

        private void TryAck(WebRequest request)
        {
            // A request without a RequestId is fire-and-forget. It never gets an ack or a reply.
            if (request.RequestId is null)
                return;

            var ack = BuildEnvelope(AckType, request, status: null, dataJson: null, error: null);
            _host.PostToPage(ack, request.SourceUrl);
        }

        private void TryReply(WebRequest request, string status, string dataJson = null, string error = null)
        {
            if (request.RequestId is null)
                return;

            string reply;
            try
            {
                reply = BuildEnvelope(ReplyType, request, status, dataJson, error);
            }
            catch (Exception ex)
            {
                // dataJson malformato: la scrittura raw lo rifiuta.
                GalleRelLog.Error($"Richiesta '{request.Command}': risposta non serializzabile.", ex);
                // The fallback has no dataJson, so it cannot fail in the same way as the first
                // attempt.
                reply = BuildEnvelope(ReplyType, request, status: "error", dataJson: null,
                                      error: "Risposta dell'host non valida.");
            }

            // The length checked is the whole envelope, not just data. For example, a
            // 48,000,001-character reply is replaced by an error envelope.
            if (reply.Length > MaxReplyChars)
            {
                GalleRelLog.Error($"Richiesta '{request.Command}': risposta di {reply.Length} caratteri " +
                                     $"oltre il limite.", null);
                reply = BuildEnvelope(ReplyType, request, status: "error", dataJson: null,
                                      error: "Immagine troppo grande per essere trasferita.");
            }

            // PostToPage reports whether the reply was delivered. A failed delivery is only logged
            // and never retried.
            var delivered = _host.PostToPage(reply, request.SourceUrl);
            GalleRelLog.Trace(
                $"Risposta '{request.Command}' (requestId={request.RequestId}): status={status}, " +
                $"{reply.Length} caratteri, {(delivered ? "consegnata" : "NON consegnata")}.");
        }

        private static string BuildEnvelope(string type, WebRequest request,
                                            string status, string dataJson, string error)
        {
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                writer.WriteStartObject();
                writer.WriteString("source", FromHost);
                writer.WriteString("type", type);
                // A null RequestId would be written as JSON null. TryAck and TryReply never get
                // this far without an id.
                writer.WriteString("requestId", request.RequestId);
                writer.WriteString("command", request.Command);
                if (status is not null)
                    writer.WriteString("status", status);
                // Acks get no data property at all. Replies always get one, possibly null.
                if (type == ReplyType)
                {
                    writer.WritePropertyName("data");
                    if (dataJson is null)
                        writer.WriteNullValue();
                    else
                        writer.WriteRawValue(dataJson);
                }
                if (error is not null)
                    writer.WriteString("error", error);
                writer.WriteEndObject();
            }
            // The stream is read only after the writer's using block has ended. Disposing the
            // writer flushes its buffered bytes into the stream.
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        private void OnDocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            if (_disposed || e.Document is null)
                return;

            // Un documento appena creato viene trattato come un'attivazione ordinaria.
            _host.OnDocumentActivated();
        }

        private void OnDocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            if (_disposed)
                return;

            // Lo stato "nessun documento" arriva come DocumentActivated(null).
            if (e.Document is null)
            {
                // With zero documents the host is told separately instead of being treated as an
                // activation.
                _host.OnZeroDocState();
                return;
            }

            _host.OnDocumentActivated();
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            // The flag is set first so that Idle or document events firing during teardown return
            // early.
            _disposed = true;
            try
            {
                Application.Idle -= OnIdle;
                if (_docEventsHooked)
                {
                    Application.DocumentManager.DocumentActivated -= OnDocumentActivated;
                    Application.DocumentManager.DocumentCreated -= OnDocumentCreated;
                }
            }
            catch
            {
                // Errori in chiusura ignorati.
            }

            // Handlers and the in-flight set are cleared, so a later Register on a disposed core
            // starts from an empty table.
            _host.RequestReceived -= OnRequestReceived;
            _handlers.Clear();
            _inFlight.Clear();
            _host.Dispose();
        }

        private sealed class Registration : IDisposable
        {
            private Action _onDispose;

            public Registration(Action onDispose)
            {
                _onDispose = onDispose;
            }

            public void Dispose()
            {
                // The callback is nulled after its first run, so disposing a registration twice
                // removes the handler only once.
                _onDispose?.Invoke();
                _onDispose = null;
            }
        }
    }
}
