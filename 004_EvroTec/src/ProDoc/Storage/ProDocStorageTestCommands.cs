#if RELEASE2026
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Session;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace EvroTec.ProDoc.Storage
{
    /// <summary>
    /// Comandi di prova temporanei del layer di persistenza, fase 2.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Non fanno parte dell'applicazione: vanno rimossi quando la fase 2
    /// sarà approvata, assieme a <see cref="SessionStoreTestCommands"/>
    /// (fase 1) e a <see cref="StoragePathsTestCommands"/> (fase 0).
    /// Nessuno di questi comandi legge credenziali, token, header di
    /// autorizzazione o configurazioni d'ambiente.
    /// </para>
    /// <para>
    /// Si appoggiano a <see cref="SessionStore"/> direttamente con i
    /// percorsi del disegno ricavati da <see cref="SessionPaths"/>, senza
    /// toccare l'interfaccia o il flusso di cattura. Per questo funzionano
    /// anche su un disegno mai salvato, dove l'archivio è
    /// il profilo <br/>
    /// <c>%APPDATA%\EvroTec\ProDoc\sessions\_untitled\</c>.
    /// </para>
    /// <para>
    /// <c>PDT_CLEAN</c> ripulisce anche quell'area di appoggio, e solo
    /// quella: le cartelle accanto a un DWG non vengono mai toccate.
    /// </para>
    /// <para>
    /// Solo nella compilazione RELEASE2026, insieme all'intero layer di
    /// persistenza.
    /// </para>
    /// </remarks>
    public class ProDocStorageTestCommands
    {
        /// <summary>
        /// Archivio con cui leggere e scrivere le sessioni del disegno.
        /// </summary>
        private static SessionStore StoreFor(Document doc)
        {
            return doc.IsNamedDrawing
                ? new SessionStore(SessionPaths.ForDrawing(doc.Name))
                : SessionStore.Default;
        }

        private static SessionStore Store =>
            StoreFor(Application.DocumentManager.MdiActiveDocument);

        // ------------------------------------------------------------------
        // Diagnostica
        // ------------------------------------------------------------------

        /// <summary>
        /// Mostra l'identificativo del disegno e le sessioni ad esso
        /// collegate, con esito e codice dell'esito.
        /// </summary>
        [CommandMethod("PDT_LINK")]
        public void ShowLink()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            SessionStore store = StoreFor(doc);

            Guid drawingId;
            if (DrawingLink.TryGetDrawingId(doc, out drawingId))
            {
                ed.WriteMessage("\nDrawingId: " + drawingId);
            }
            else
            {
                ed.WriteMessage("\nDrawingId: (assente)");
            }

            ed.WriteMessage("\nCartella: " + store.Paths.Root);

            IReadOnlyList<Guid> ids = DrawingLink.GetSessionIds(doc);
            IReadOnlyList<SessionLoadResult> loaded = store.LoadMany(ids);
            foreach (SessionLoadResult result in loaded)
            {
                string detail = result.IsOk
                    ? result.Session.State + ", " + result.Session.Items.Count +
                        " elementi, \"" + result.Session.Name + "\""
                    : result.Status.ToString();
                ed.WriteMessage("\n  sessione " + result.SessionId + ": " + detail);
            }

            ed.WriteMessage("\nBozze per questo disegno: " +
                store.FindDraftsForDrawing(drawingId).Count +
                " nella cartella, " +
                SessionStore.Default.FindDraftsForDrawing(drawingId).Count +
                " nell'area di appoggio");
        }

        // ------------------------------------------------------------------
        // Sessioni di prova
        // ------------------------------------------------------------------

        /// <summary>
        /// Crea una sessione di prova con un'immagine da fotofinestra e un
        /// allegato, verifica originale intatto e rilettura identica, e la
        /// registra nel disegno.
        /// </summary>
        [CommandMethod("PDT_STORE")]
        public void CreateTestSession()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            SessionStore store = StoreFor(doc);
            Guid drawingId = DrawingLink.EnsureDrawingId(doc);

            ProDocSession session = new ProDocSession
            {
                DrawingId = drawingId,
                Name = "Prova fase 2 " + DateTime.Now.ToString("HH:mm:ss")
            };
            store.Save(session);
            DrawingLink.AddSessionId(doc, session.Id);

            // Fotofinestra: il temporaneo viene spostato, non copiato.
            string captureTemp = Path.Combine(Path.GetTempPath(),
                "pdt_capture_" + Guid.NewGuid().ToString("N") + ".png");
            WriteSampleImage(captureTemp, 1600, 900, Color.SteelBlue, ImageFormat.Png);

            ImportedImage capture = store.ImportImage(session.Id, captureTemp, ImageImportMode.Move);
            session.Items.Add(new SessionItem
            {
                Id = capture.ItemId,
                Source = ItemSource.Capture,
                FileName = capture.FileName,
                ContentType = capture.ContentType,
                Intent = StaticIntentCatalog.Instance.GetDisplayLabel(
                "rendering"),
                Context = new CaptureContext
                {
                    DrawingName = Path.GetFileName(doc.Name),
                    LayoutName = "Model",
                    PixelWidth = capture.PixelWidth,
                    PixelHeight = capture.PixelHeight
                }
            });
            store.Save(session);

            // Allegato: da scegliere su disco, copiato e lasciato intatto.
            string attachmentTemp = Path.Combine(Path.GetTempPath(),
                "pdt_attachment_" + Guid.NewGuid().ToString("N") + ".jpg");
            WriteSampleImage(attachmentTemp, 900, 1600, Color.DarkOrange, ImageFormat.Jpeg);
            long originalSize = new FileInfo(attachmentTemp).Length;

            ImportedImage attachment = store.ImportImage(session.Id, attachmentTemp, ImageImportMode.Copy);
            session.Items.Add(new SessionItem
            {
                Id = attachment.ItemId,
                Source = ItemSource.Attachment,
                FileName = attachment.FileName,
                OriginalFileName = Path.GetFileName(attachmentTemp),
                ContentType = attachment.ContentType,
                Intent = StaticIntentCatalog.Instance.GetDisplayLabel(
                "urban-context") + ", prova fase 2"
            });
            store.Save(session);

            bool originalIntact = File.Exists(attachmentTemp) &&
                new FileInfo(attachmentTemp).Length == originalSize;
            bool exclusiveOk = CanOpenExclusive(attachmentTemp);
            TryDelete(attachmentTemp);

            SessionLoadResult loaded = store.Load(session.Id);
            bool identical = loaded.IsOk && ProDocJson.Serialize(loaded.Session) ==
                ProDocJson.Serialize(session);

            ed.WriteMessage("\nSessione " + session.Id + " in " + store.Paths.GetSessionDirectory(session.Id));
            ed.WriteMessage("\n  acquisizione: " + capture.FileName + " " + capture.ContentType + " " +
                capture.PixelWidth + "x" + capture.PixelHeight +
                ", miniatura " + capture.HasThumbnail +
                ", temporaneo rimosso " + !File.Exists(captureTemp));
            ed.WriteMessage("\n  allegato: " + attachment.FileName + " " + attachment.ContentType + " " +
                attachment.PixelWidth + "x" + attachment.PixelHeight +
                ", miniatura " + attachment.HasThumbnail);
            ed.WriteMessage("\n  originale intatto " + originalIntact +
                ", non bloccato " + exclusiveOk);
            ed.WriteMessage("\n  rilettura " + loaded.Status + ", JSON identico " + identical +
                ", finalizzabile " + session.CanFinalize());
            ed.WriteMessage("\n  bozze trovate per il disegno: " +
                store.FindDraftsForDrawing(drawingId).Count);
        }

        /// <summary>
        /// Elenca gli identificativi delle cartelle delle sessioni e
        /// riporta stato ed esito di ciascuna.
        /// </summary>
        [CommandMethod("PDT_SCAN")]
        public void ScanSessions()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            SessionStore mine = Store;
            IEnumerable<SessionStore> stores = SessionPaths.RootComparer.Equals(
                    mine.Paths.Root, SessionStore.Default.Paths.Root)
                ? new[] { mine }
                : new[] { mine, SessionStore.Default };

            foreach (SessionStore store in stores)
            {
                IReadOnlyList<Guid> ids = store.EnumerateSessionIds();
                ed.WriteMessage("\n" + ids.Count + " cartelle in " + store.Paths.Root);

                foreach (SessionLoadResult result in store.LoadMany(ids))
                {
                    string detail = result.IsOk
                        ? result.Session.State + ", disegno " + result.Session.DrawingId +
                            DescribeErrors(result.Session)
                        : result.Status + " – " + result.Error;
                    ed.WriteMessage("\n  " + result.SessionId + ": " + detail);
                }
            }
        }

        /// <summary>
        /// Crea una sessione con JSON non valido, da ripulire con
        /// <c>PDT_CLEAN</c> e da segnalare come ignorata.
        /// </summary>
        [CommandMethod("PDT_CORRUPT")]
        public void CreateCorruptedSession()
        {
            Guid id = Guid.NewGuid();
            SessionStore store = Store;
            Directory.CreateDirectory(store.Paths.GetSessionDirectory(id));
            File.WriteAllText(
                store.Paths.GetSessionFile(id),
                "{ \"schemaVersion\": 1, \"id\": \"" + id + "\", \"items\": [ { ");

            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(
                "\nCreata sessione corrotta " + id + " in " + store.Paths.Root + ". Esegui PDT_SCAN.");
        }

        /// <summary>
        /// Marca come interrotte le sessioni rimaste in acquisizione o in
        /// invio, per simulare il ripristino all'avvio.
        /// </summary>
        [CommandMethod("PDT_RECOVER")]
        public void RecoverSessions()
        {
            int recovered = Store.RecoverInterruptedSessions();
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(
                "\nSessioni marcate come interrotte: " + recovered);
        }

        /// <summary>
        /// Rimuove le cartelle delle sessioni collegate al disegno.
        /// </summary>
        [CommandMethod("PDT_CLEAN")]
        public void CleanDrawingSessions()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            SessionStore store = StoreFor(doc);

            foreach (Guid id in DrawingLink.GetSessionIds(doc))
            {
                bool removed = store.DeleteSession(id) |
                    SessionStore.Default.DeleteSession(id);
                DrawingLink.RemoveSessionId(doc, id);
                doc.Editor.WriteMessage("\n  " + id + ": cartella rimossa " + removed);
            }
        }

        // ------------------------------------------------------------------
        // Dominio di modifica
        // ------------------------------------------------------------------

        /// <summary>
        /// Verifica le predicate di modifica e il riconoscimento dell'invio di
        /// modifica, sia su sessioni costruite in memoria sia sulla loro
        /// rilettura.
        /// </summary>
        /// <remarks>
        /// Non tocca l'archivio: costruisce le sessioni in memoria, ne chiede
        /// l'invio e ne rilegge la serializzazione. Nessuna rete, nessuna
        /// credenziale, nessuna immagine.
        /// </remarks>
        [CommandMethod("PDT_EDITCHECK")]
        public void CheckEditDomain()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            int failures = 0;
            DateTime sentAt = DateTime.Now.AddMinutes(-5);

            // Riapribile
            ed.WriteMessage("\nRiapertura:");
            Expect("completata con chat, tutti inviati", NewCompleted(sentAt, "chat-prova").CanBeginEdit(), true);
            Expect("completata senza chat", NewCompleted(sentAt, null).CanBeginEdit(), false);

            ProDocSession neverSent = NewCompleted(sentAt, "chat-prova");
            neverSent.Items[0].SentAt = null;
            Expect("completata con un elemento mai inviato", neverSent.CanBeginEdit(), false);

            ProDocSession failed = NewCompleted(sentAt, "chat-prova");
            failed.State = SessionState.Failed;
            failed.Outcome = SessionOutcome.Failure(
                new ProDocError(ProDocErrorKind.Network, "prova"), 4242);
            Expect("fallita", failed.CanBeginEdit(), false);

            ProDocSession draft = new ProDocSession { Items = { NewItem(null) } };
            Expect("bozza", draft.CanBeginEdit(), false);

            // Invio di una modifica
            ed.WriteMessage("\nModifica:");
            ProDocSession editing = NewCompleted(sentAt, "chat-prova");
            editing.State = SessionState.Editing;
            Expect("senza cambiamenti: da inviare", editing.GetItemsToSend().Count, 0);
            Expect("senza cambiamenti: motivi", string.Join(",", editing.GetFinalizeIssues()), nameof(SessionValidationIssue.NoChanges));

            editing.Items[1].NeedsResend = true;
            editing.Items.Add(NewItem(null));
            Expect("un reinvio e un nuovo: da inviare", editing.GetItemsToSend().Count, 2);
            Expect("un reinvio e un nuovo: finalizzabile", editing.CanFinalize(), true);
            Expect("invio di una modifica", editing.IsEditSend(), true);

            editing.State = SessionState.Sending;
            Expect("durante l'invio: da inviare", editing.GetItemsToSend().Count, 2);

            // Primo invio: la riga esisteva ma metà aveva fallito
            ed.WriteMessage("\nPrimo invio:");
            ProDocSession fresh = new ProDocSession
            {
                Items = { NewItem(null), NewItem(null) }
            };
            Expect("bozza: da inviare", fresh.GetItemsToSend().Count, 2);
            Expect("bozza: finalizzabile", fresh.CanFinalize(), true);
            Expect("bozza: invio di una modifica", fresh.IsEditSend(), false);
            Expect("fallita: da inviare (Riprova)", failed.GetItemsToSend().Count, 3);

            // Rilettura in JSON
            ed.WriteMessage("\nJSON:");
            editing.State = SessionState.Editing;
            editing.LastEditError = SessionEditError.From(
                new ProDocError(ProDocErrorKind.Timeout, "prova"));

            string json = ProDocJson.Serialize(editing);
            ProDocSession reread = ProDocJson.Deserialize(json);
            Expect("rilettura identica", reread != null && ProDocJson.Serialize(reread) == json, true);
            Expect("stato", reread?.State, SessionState.Editing);
            Expect("chatIdentifier", reread?.Outcome?.ChatIdentifier, "chat-prova");
            Expect("needsResend dell'elemento 2", reread?.Items[1].NeedsResend, true);
            Expect("sentAt dell'elemento nuovo", reread?.Items[3].SentAt, null);
            Expect("lastEditError", reread?.LastEditError?.ErrorKind, ProDocErrorKind.Timeout);

            // Un JSON scritto prima del campo: niente descrizione e nessun envelope.
            string older =
                "{ \"schemaVersion\": 1, \"id\": \"" + Guid.NewGuid() + "\", \"state\": \"Completed\", " +
                "\"description\": \"vecchia descrizione\", " +
                "\"outcome\": { \"projectId\": 1, \"documentUrl\": \"https://example.invalid/doc\" }, " +
                "\"items\": [ { \"id\": \"" + Guid.NewGuid() + "\", \"source\": \"Capture\", " +
                "\"fileName\": \"items/a.png\", \"intent\": \"prova\" } ] }";
            ProDocSession legacy = ProDocJson.Deserialize(older);
            Expect("JSON precedente: sentAt", legacy?.Items[0].SentAt, null);
            Expect("JSON precedente: needsResend", legacy?.Items[0].NeedsResend, false);
            Expect("JSON precedente: chatIdentifier", legacy?.Outcome?.ChatIdentifier, null);
            Expect("JSON precedente: lastEditError", legacy?.LastEditError, null);
            Expect("JSON precedente: riapribile", legacy?.CanBeginEdit(), false);
            Expect("JSON precedente: descrizione sparita", legacy != null && !ProDocJson.Serialize(legacy).Contains("description"), true);

            ed.WriteMessage(failures == 0
                ? "\nTutti i controlli superati."
                : "\nControlli non superati: " + failures + ".");

            void Expect(string label, object actual, object expected)
            {
                bool ok = Equals(actual, expected);
                if (!ok)
                {
                    failures++;
                }
                ed.WriteMessage("\n  " + (ok ? "OK    " : "ERRORE") + " " + label +
                                ": " + (actual ?? "null") +
                                (ok ? "" : " (atteso " + (expected ?? "null") + ")"));
            }
        }

        /// <summary>
        /// Crea due sessioni in invio, una modifica e un primo invio, da
        /// ripulire con la catena recupero-elenco-pulizia.
        /// </summary>
        /// <remarks>
        /// Le sessioni sono di prova: senza immagini, senza token e senza
        /// nessuna rete. Per chiudere la catena eseguire in ordine:
        /// <c>PDT_RECOVER</c>, <c>PDT_SCAN</c> (la modifica deve apparire in
        /// <c>Editing</c> con errore memorizzato e il primo invio in
        /// <c>Failed</c>), <c>PDT_CLEAN</c>.
        /// </remarks>
        [CommandMethod("PDT_SENDING")]
        public void CreateSendingSessions()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Guid drawingId = DrawingLink.EnsureDrawingId(doc);
            DateTime firstSent = DateTime.Now.AddMinutes(-5);

            ProDocSession edit = NewCompleted(firstSent, "chat-prova", drawingId, "Prova M2 modifica in invio");
            edit.State = SessionState.Sending;
            edit.Items[0].NeedsResend = true;

            ProDocSession first = new ProDocSession
            {
                DrawingId = drawingId,
                Name = "Prova M2 primo invio in invio",
                State = SessionState.Sending,
                FinalizedAt = DateTime.Now,
                Outcome = new SessionOutcome { ProjectId = 4242 },
                Items = { NewItem(null) }
            };

            SessionStore store = StoreFor(doc);
            foreach (ProDocSession session in new[] { edit, first })
            {
                store.Save(session);
                DrawingLink.AddSessionId(doc, session.Id);
            }

            doc.Editor.WriteMessage("\nCreate " + edit.Id + " (modifica) e " + first.Id +
                                    " (primo invio), entrambe in invio, senza immagini." +
                                    "\nEsegui PDT_RECOVER e poi PDT_SCAN: attese Editing con" +
                                    " errore e Failed; PDT_CLEAN le rimuove.");
        }

        // ------------------------------------------------------------------
        // Area di lavoro
        // ------------------------------------------------------------------

        /// <summary>
        /// Mostra la cartella asset del disegno e le sessioni in essa
        /// presenti, distinte da quelle rimaste nell'area di appoggio.
        /// </summary>
        /// <remarks>
        /// Controlla che la cartella della finestra attiva sia scrivibile,
        /// ma non scrive né cancella nessuna sessione. Per vedere le
        /// sessioni collegate al disegno usare <c>PDT_SCAN</c> e
        /// <c>PDT_LINK</c>.
        /// </remarks>
        [CommandMethod("PDT_ASSET")]
        public void ShowAsset()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            SessionStore store = StoreFor(doc);
            bool named = doc.IsNamedDrawing;

            Guid drawingId;
            Guid shownId = DrawingLink.TryGetDrawingId(doc, out drawingId)
                ? drawingId
                : Guid.Empty;

            ed.WriteMessage("\nDisegno: " + doc.Name + " (" +
                            (named ? "salvato" : "mai salvato") + "), DrawingId " +
                            (shownId == Guid.Empty ? "(assente)" : shownId.ToString()));
            ed.WriteMessage("\nCartella: " + store.Paths.Root +
                            (named ? "" : " (area di appoggio)"));

            bool exists = Directory.Exists(store.Paths.Root);
            ed.WriteMessage(exists
                ? "\n  esiste, scrivibile " + store.CanWrite()
                : "\n  non ancora creata (nasce con la prima sessione o al salvataggio)");

            WriteSessions(ed, "Sessioni nella cartella", store, _ => true);

            if (named)
            {
                WriteSessions(ed, "Sessioni del disegno rimaste nell'area di appoggio",
                    SessionStore.Default,
                    s => shownId != Guid.Empty && s.DrawingId == shownId);
            }

            IReadOnlyList<SessionListEntry> listed =
                ProDocSessionManager.Instance.ListSessionsForDrawing(doc);
            ed.WriteMessage("\nElenco del manager (" + listed.Count + " voci):");
            foreach (SessionListEntry entry in listed)
            {
                ed.WriteMessage("\n  " + entry.DisplayText);
            }
        }

        // ------------------------------------------------------------------
        // Copia e spostamento tra cartelle
        // ------------------------------------------------------------------

        /// <summary>
        /// Prova di <see cref="SessionStore.TransferSession"/>, senza toccare
        /// le sessioni del disegno: lavora in cartelle provvisorie, create e
        /// poi ripulite da questo comando.
        /// </summary>
        [CommandMethod("PDT_TRANSFER")]
        public void CheckTransfer()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            int failures = 0;
            string root = Path.Combine(Path.GetTempPath(),
                "pdt_transfer_" + Guid.NewGuid().ToString("N").Substring(0, 8));

            SessionStore source = new SessionStore(
                new SessionPaths(Path.Combine(root, "asset - A")));
            SessionStore destination = new SessionStore(
                new SessionPaths(Path.Combine(root, "asset - B")));
            SessionStore other = new SessionStore(
                new SessionPaths(Path.Combine(root, "asset - C")));

            try
            {
                // Sessione con un'immagine, come le sessioni di prova di PDT_STORE.
                ProDocSession session = new ProDocSession
                {
                    DrawingId = Guid.NewGuid(),
                    Name = "Prova trasferimento"
                };
                source.Save(session);

                string temp = Path.Combine(Path.GetTempPath(),
                    "pdt_transfer_" + Guid.NewGuid().ToString("N") + ".png");
                WriteSampleImage(temp, 800, 600, Color.SeaGreen, ImageFormat.Png);
                ImportedImage image = source.ImportImage(
                    session.Id, temp, ImageImportMode.Move);
                session.Items.Add(new SessionItem
                {
                    Id = image.ItemId,
                    Source = ItemSource.Capture,
                    FileName = image.FileName,
                    ContentType = image.ContentType,
                    Intent = "prova trasferimento"
                });
                source.Save(session);
                SessionItem item = session.Items[0];
                string before = ProDocJson.Serialize(source.Load(session.Id).Session);

                ed.WriteMessage("\nCartelle in " + root);

                ed.WriteMessage("\nRadice:");
                Expect("cartella asset", SessionPaths.GetAssetRoot(
                    Path.Combine(root, "Piano terra.dwg")),
                    Path.Combine(root, "Piano terra - asset"));
                Expect("destinazione scrivibile", destination.CanWrite(), true);

                ed.WriteMessage("\nCopia (Salva con nome):");
                Expect("esito", source.TransferSession(session.Id, destination,
                    moveSource: false), SessionTransferStatus.Transferred);
                SessionLoadResult copied = destination.Load(session.Id);
                Expect("rilettura", copied.Status, SessionLoadStatus.Ok);
                Expect("JSON identico", copied.IsOk &&
                    ProDocJson.Serialize(copied.Session) == before, true);
                Expect("immagine", File.Exists(
                    destination.GetItemPath(session.Id, item)), true);
                Expect("miniatura", File.Exists(
                    destination.GetThumbnailPath(session.Id, item)),
                    image.HasThumbnail);
                Expect("origine intatta", source.Load(session.Id).Status,
                    SessionLoadStatus.Ok);
                Expect("copia ripetuta", source.TransferSession(session.Id,
                    destination, moveSource: false),
                    SessionTransferStatus.AlreadyExists);

                ed.WriteMessage("\nSpostamento (primo salvataggio, sessioni nel profilo):");
                Expect("esito", source.TransferSession(session.Id, other,
                    moveSource: true), SessionTransferStatus.Transferred);
                Expect("origine", source.Load(session.Id).Status,
                    SessionLoadStatus.NotFound);
                Expect("cartella di origine rimossa", Directory.Exists(
                    source.Paths.GetSessionDirectory(session.Id)), false);
                Expect("destinazione", other.Load(session.Id).Status,
                    SessionLoadStatus.Ok);
                Expect("nessuna cartella provvisoria", Directory.Exists(
                    other.Paths.GetTransferDirectory(session.Id)), false);
                Expect("origine mancante", source.TransferSession(session.Id,
                    destination, moveSource: true), SessionTransferStatus.NotFound);
            }
            catch (Exception ex)
            {
                failures++;
                ed.WriteMessage("\n  ERRORE imprevisto: " + ex.GetType().Name +
                                ": " + ex.Message);
            }
            finally
            {
                try
                {
                    Directory.Delete(root, recursive: true);
                }
                catch (Exception)
                {
                }
            }

            ed.WriteMessage(failures == 0
                ? "\nTutti i controlli superati."
                : "\nControlli non superati: " + failures + ".");

            void Expect(string label, object actual, object expected)
            {
                bool ok = Equals(actual, expected);
                if (!ok)
                {
                    failures++;
                }
                ed.WriteMessage("\n  " + (ok ? "OK    " : "ERRORE") + " " + label +
                                ": " + (actual ?? "null") +
                                (ok ? "" : " (atteso " + (expected ?? "null") + ")"));
            }
        }

        /// <summary>
        /// Scrive le sessioni lette in <paramref name="store"/> che passano
        /// il filtro.
        /// </summary>
        private static void WriteSessions(Editor ed, string title,
            SessionStore store,
            Func<ProDocSession, bool> filter)
        {
            ed.WriteMessage("\n" + title + ":");
            int shown = 0;
            foreach (SessionLoadResult result in store.LoadMany(store.EnumerateSessionIds()))
            {
                if (result.IsOk && !filter(result.Session))
                {
                    continue;
                }

                shown++;
                string detail = result.IsOk
                    ? result.Session.State + ", " + result.Session.Items.Count +
                        " elementi, \"" + result.Session.Name + "\""
                    : result.Status.ToString();
                ed.WriteMessage("\n  " + result.SessionId + ": " + detail);
            }

            if (shown == 0)
            {
                ed.WriteMessage("\n  (nessuna)");
            }
        }

        private static string DescribeErrors(ProDocSession session)
        {
            string detail = "";
            if (session.Outcome?.ErrorKind is ProDocErrorKind kind)
            {
                detail += ", esito " + kind;
            }
            if (session.Outcome?.ChatIdentifier is string chat)
            {
                detail += ", chat " + chat;
            }
            if (session.LastEditError is SessionEditError editError)
            {
                detail += ", ultima modifica " + editError.ErrorKind +
                          " \"" + editError.ErrorMessage + "\"";
            }
            return detail;
        }

        private static ProDocSession NewCompleted(DateTime sentAt, string chatIdentifier,
                                           Guid drawingId = default, string name = "Prova M2")
        {
            return new ProDocSession
            {
                DrawingId = drawingId,
                Name = name,
                State = SessionState.Completed,
                FinalizedAt = sentAt,
                Outcome = SessionOutcome.Success(
                    projectId: 4242,
                    documentUrl: "https://example.invalid/doc/1?_tk=SEGRETO",
                    chatIdentifier: chatIdentifier),
                Items = { NewItem(sentAt), NewItem(sentAt), NewItem(sentAt) }
            };
        }

        private static SessionItem NewItem(DateTime? sentAt)
        {
            Guid id = Guid.NewGuid();
            return new SessionItem
            {
                Id = id,
                Source = ItemSource.Attachment,
                FileName = "items/" + id + ".png",
                Intent = "prova M2",
                SentAt = sentAt
            };
        }

        private static void WriteSampleImage(string path, int width, int height,
            Color color, ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                    g.DrawString(DateTime.Now.ToString("HH:mm:ss"),
                        SystemFonts.CaptionFont ?? SystemFonts.DefaultFont,
                        Brushes.White, 20f, 20f);
                }
                bitmap.Save(path, format);
            }
        }

        private static bool CanOpenExclusive(string path)
        {
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static void TryDelete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
                // Solo un temporaneo scritto dal comando: nessun danno
                // se restasse, ne' sul disegno ne' sulle sessioni.
            }
        }
    }
}
#endif
