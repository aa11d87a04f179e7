/*
 * Development commands that send a ProDoc session to the cloud from AutoCAD and print each step on
 * the command line. PDC_SEND picks a session with PickSession and opens finalization on the
 * session manager. It then runs the client's FinalizeAsync, routing item paths and the new project
 * id back through the manager by session id, and closes finalization with the outcome. On success
 * it opens the browser URL. The static _sending source is shared by the commands: PDC_SEND sets it
 * for the duration of the send, PDC_CANCEL cancels it, and while it is set a second send is
 * refused.
 */
using System.Diagnostics;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using EvroTec.ProDoc.Session;
using EvroTec.ProDoc.Domain;
using EvroTec.UI.Dialogs;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace EvroTec.ProDoc.Cloud;

/// <summary>
/// Comandi di sviluppo dell'invio al cloud: niente UI Session Manager, lo scopo è
/// verificare end-to-end gli strati sotto e leggere l'esito nella riga di
/// comando.
///
///   PDC_SEND     invia la sessione di prova (bozza, fallita o in modifica)
///   PDC_CANCEL   annulla l'invio in corso
///   PDC_CRED     dimentica le credenziali salvate o ne salva di errate, per
///                provare subito LoginFailed senza riavviare AutoCAD
/// </summary>
public class ProDocCloudTestCommands
{
    /// <summary>
    /// Null means no send is running; it is static, so every invocation of these commands sees the
    /// same value.
    /// </summary>
    private static CancellationTokenSource? _sending;

    private static ProDocSessionManager Manager => ProDocSessionManager.Instance;
    private static Document? Doc => Application.DocumentManager.MdiActiveDocument;

    [CommandMethod("PDC_SEND")]
    public async void Send()
    {
        // The method is async void, so an exception escaping it would reach no caller; this outer
        // catch turns any failure into a command-line message.
        try
        {
            if (_sending is not null) { Write("Invio già in corso: PDC_CANCEL per annullarlo."); return; }

            var id = PickSession(Doc!);
            if (id is null) return;

            ProDocSession session;

            try
            {
                // Only InvalidOperationException counts as a refusal here; any other exception
                // falls through to the outer catch.
                session = Manager.BeginFinalize(id.Value);
            }
            catch (InvalidOperationException ex)
            {
                Write($"BeginFinalize rifiutato: {ex.Message}");
                return;
            }

            // The callbacks below work through the manager by this id rather than by writing to
            // the session object.
            var sessionId = session.Id;
            var projectName = ProDocProjectName.FromDrawing(Doc!.Name, DateTime.Now);

            // For an edit send, only the items returned by GetItemsToSend are counted against the
            // total.
            if (session.IsEditSend())
            {
                Write($"Modifica di \"{session.Name}\": {session.GetItemsToSend().Count} di {session.Items.Count} el. da inviare, chat {session.Outcome?.ChatIdentifier}. PDC_CANCEL per annullare.");
            }
            else
            {
                Write($"Invio di \"{session.Name}\": {session.Items.Count} el., progetto {session.Outcome?.ProjectId?.ToString() ?? "da creare"}. PDC_CANCEL per annullare.");
            }

            var sending = new CancellationTokenSource();
            // This is assigned before the await so that a PDC_CANCEL run while the send is
            // suspended finds the source to cancel.
            _sending = sending;

            // Progress captures the synchronization context current at construction and raises
            // each report there.
            var progress = new Progress<FinalizeProgress>(p => Write($"  {Describe(p)}"));

            FinalizeResult result;

            try
            {
                // Porte di scrittura: delega tutto al Session Manager, così il
                // file della bozza e quello della sessione non hanno mai percorsi
                // diversi e salvataggi concorrenti.
                result = await ProDocClientFactory
                    .Create(new ActivationFormCredentialsProvider())
                    .FinalizeAsync(
                        session,
                        item => Manager.GetItemPath(sessionId, item),
                        projectId =>
                        {
                            Manager.SetProjectId(sessionId, projectId);
                            Write($"  progetto {projectId} registrato nella sessione");
                        },
                        progress,
                        projectName,
                        sending.Token);
            }
            catch (Exception ex)
            {
                // Any exception from the client becomes a retryable Unknown error, so
                // CompleteFinalize below still receives an outcome and keeps the session's project
                // id.
                var error = new ProDocError(ProDocErrorKind.Unknown, ex.Message, Retryable: true, ex);
                result = FinalizeResult.Failed(error, session.Outcome?.ProjectId);
            }
            finally
            {
                // The field is cleared before Dispose so a later PDC_CANCEL cannot reach a
                // disposed source, and a new PDC_SEND is accepted again.
                _sending = null;
                sending.Dispose();
            }

            // The state and outcome printed below come from the session CompleteFinalize returns,
            // not from the one used for the send.
            var completed = Manager.CompleteFinalize(sessionId, result.Outcome);
            Write($"Stato finale {completed.State}, progetto {completed.Outcome?.ProjectId?.ToString() ?? "-"}, chat {completed.Outcome?.ChatIdentifier ?? "-"}");

            if (!result.IsSuccess)
            {
                var error = result.Error!;
                Write($"Errore {error.Kind}, riprovabile {(error.Retryable ? "sì" : "no")}: {error.Message}");

                if (completed.State == SessionState.Editing)
                {
                    Write("La sessione resta in modifica e il documento precedente resta valido (D-45).");
                }

                return;
            }

            Write($"URL nello storico: {completed.Outcome?.DocumentUrl} (dopo una modifica è quello del primo invio, D-55)");

            Write($"Elementi inviati: {completed.Items.Count(i => i.WasSent)} di {completed.Items.Count}, da reinviare {completed.Items.Count(i => i.NeedsResend)}");
            Write($"Token nello storico: {ProDocUrl.ContainsTokenParameter(completed.Outcome?.DocumentUrl)}, token nell'URL del browser: {ProDocUrl.ContainsTokenParameter(result.BrowserUrl)}");

            // UseShellExecute is needed for the URL to open in the default browser rather than
            // being run as an executable.
            Process.Start(new ProcessStartInfo { FileName = result.BrowserUrl, UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Write($"PDC_SEND: errore imprevisto {ex.GetType().Name}: {ex.Message}");
        }
    }

    [CommandMethod("PDC_CANCEL")]
    public void Cancel()
    {
        if (_sending is null)
        {
            Write("Nessun invio in corso.");
            return;
        }

        // This only requests cancellation; PDC_SEND reports the result when FinalizeAsync returns.
        _sending.Cancel();
        Write("Annullamento richiesto.");
    }

    [CommandMethod("PDC_CRED")]
    public void Credentials()
    {
        // The second argument lists the keywords separated by spaces, while the bracketed prompt
        // text shows them separated by slashes.
        var options = new PromptKeywordOptions("\nCredenziali salvate [Dimentica/Errata]", "Dimentica Errata")
        {
            AllowNone = false
        };

        var result = Doc!.Editor.GetKeywords(options);

        if (result.Status != PromptStatus.OK)
        {
            return;
        }

        var store = new LicenseCredentialStore();

        // With only two keywords and AllowNone false, any other OK result is "Errata".
        if (result.StringResult == "Dimentica")
        {
            store.Clear();
            // The token cache is also cleared so the next send cannot reuse a token obtained with
            // the old credentials.
            ProDocTokenCache.Clear();
            Write("Credenziali cancellate: al prossimo invio si apre il form.");
            return;
        }

        var saved = store.Load();

        if (saved is null)
        {
            Write("Nessuna credenziale salvata: esegui prima un invio riuscito.");
            return;
        }

        // The with expression creates a record that differs only in its password, which has a
        // suffix appended so that the server rejects it.
        store.Save(saved with { Password = saved.Password + "-errata" });
        ProDocTokenCache.Clear();
        Write($"Password di {saved.Username} resa errata: al prossimo invio il server la rifiuta e si apre il form.");
    }

    /// <summary>
    /// La sessione in bozza o, se non c'è e ne esiste una fallita, quella scelta.
    /// </summary>
    private static Guid? PickSession(Document doc)
    {
        var draft = Manager.GetDraft(doc);
        var listed = Manager.ListSessionsForDrawing(doc);
        // Only the first failed and the first editing session for the drawing are considered.
        var resend = listed.FirstOrDefault(s => s.State == SessionState.Failed);
        var editing = listed.FirstOrDefault(s => s.State == SessionState.Editing);
        // Only the editing entry is loaded as a full session, so CanFinalize is checked for the
        // draft and edit candidates but never for a failed one.
        var active = editing is null ? null : Manager.GetSession(editing.SessionId!.Value);

        // Candidates are added in the order draft, retry, edit; with a single candidate it is
        // taken without a prompt.
        var candidates = new List<(string Name, ProDocSession? Active, Guid Id)>();
        if (draft is not null) candidates.Add(("Bozza", draft, draft.Id));
        if (resend is not null) candidates.Add(("Riprova", null, resend.SessionId!.Value));
        if (active is not null) candidates.Add(("Modifica", active, active.Id));

        if (candidates.Count == 0)
        {
            Write("Nessuna bozza, sessione fallita o in modifica: creane una con PDS_ADD o PDS_ATTACH, oppure PDS_EDIT.");
            return null;
        }

        var chosen = candidates[0];

        if (candidates.Count > 1)
        {
            var labels = string.Join(" ", candidates.Select(c => c.Name));
            // For example, "Bozza Riprova" becomes the keyword list, and the prompt shows
            // [Bozza/Riprova].
            var options = new PromptKeywordOptions($"\nSessione da inviare [{labels.Replace(' ', '/')}]", labels) { AllowNone = false };
            var result = doc.Editor.GetKeywords(options);
            if (result.Status != PromptStatus.OK) return null;
            // The prompt accepts only these labels as keywords, so First finds a match.
            chosen = candidates.First(c => c.Name == result.StringResult);
        }
        else if (chosen.Name == "Riprova")
        {
            // resend is non-null here because the only candidate is the retry entry built from it.
            Write($"Riprovo \"{resend!.DisplayText}\".");
        }

        if (chosen.Active is not null && !chosen.Active.CanFinalize())
        {
            Write($"Sessione non inviabile: {string.Join(", ", chosen.Active.GetFinalizeIssues())}");
            return null;
        }

        return chosen.Id;
    }

    private static string Describe(FinalizeProgress p) => p.Stage switch
    {
        FinalizeStage.SigningIn => "accesso...",
        FinalizeStage.CreatingProject => "creazione del progetto...",
        FinalizeStage.Uploading => $"caricamento immagine {p.ItemIndex} di {p.ItemCount}...",
        FinalizeStage.Generating => "generazione del documento (Init) o salvataggio della modifica (SaveDataSet)...",
        // Forward-compatibility: uno stage aggiunto e non gestito qui mostra
        // il suo nome invece di un messaggio sbagliato.
        _ => p.Stage.ToString(),
    };

    /// <summary>
    /// When no document is active the message is dropped; each message starts on a new line.
    /// </summary>
    private static void Write(string message)
        => Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage($"\n{message}");
}
