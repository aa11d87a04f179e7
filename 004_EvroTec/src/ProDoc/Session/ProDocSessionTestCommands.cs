/*
 * Provides AutoCAD command-line commands that drive the session manager on the active drawing.
 * They add generated sample images as captures or attachments, change the last item's intent,
 * remove or replace it, rename, finalize with a simulated outcome, reopen a completed session,
 * mark an item for resend, duplicate a historical session and discard the draft. Most commands
 * choose their session through Target, so a session in Editing state takes priority over the
 * drawing's draft. Sample images go to the temp folder through WriteSample and are handed to the
 * manager. Manager events are subscribed once and echoed to the command line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Session;

/// <summary>Comandi di prova per le sessioni dal prompt dei comandi.</summary>
public class ProDocSessionTestCommands
{
    /// <summary>
    /// Keeps HookEvents to a single subscription; without it, every PDS_LIST, PDS_ADD, PDS_ATTACH
    /// or PDS_EDIT run would add another pair of handlers, and each event would print once per run.
    /// </summary>
    private static bool _eventsHooked;
    /// <summary>
    /// Rotating index used when PDS_INTENT gets an empty answer; it only grows and is reduced
    /// modulo the catalogue size where it is read.
    /// </summary>
    private static int _nextModel;

    private static ProDocSessionManager Manager => ProDocSessionManager.Instance;

    /// <summary>
    /// Read again on every access, so each command acts on whichever drawing is active when it
    /// runs, not the one active at load.
    /// </summary>
    private static Document Doc => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

    private static Editor Ed => Doc.Editor;

    [CommandMethod("PDS_LIST")]
    public void List()
    {
        // Subscribes before reading, so changes made by later commands are echoed.
        HookEvents();
        Ed.WriteMessage($"\nDrawingId: {Manager.GetDrawingId(Doc)}");
        foreach (var entry in Manager.ListSessionsForDrawing(Doc))
        {
            Ed.WriteMessage($"\n  [{entry.Kind}] {entry.DisplayText}  {entry.State} {entry.ItemCount} el. {entry.SessionId}");
        }
        var draft = Manager.GetDraft(Doc);
        if (draft != null) PrintSession("Bozza", draft);
        // Prints the draft and the session in Editing state in full detail, separately from the
        // one-line list above.
        var editing = Editing();
        if (editing != null) PrintSession("In modifica", editing);
    }

    private static void PrintSession(string label, ProDocSession s)
    {
        Ed.WriteMessage($"\n{label} \"{s.Name}\", finalizzabile {s.CanFinalize()} ({string.Join(", ", s.GetFinalizeIssues())}), da inviare {s.GetItemsToSend().Count}, chat {s.Outcome?.ChatIdentifier ?? "-"}");
        var error = s.LastEditError;
        if (error != null)
        {
            Ed.WriteMessage($"\n  ultima modifica non riuscita: {error.ErrorKind} \"{error.ErrorMessage}\" ({error.At:g})");
        }
        // Built once so each item's "da inviare" flag is a set lookup rather than a fresh
        // GetItemsToSend call per item.
        var toSend = new HashSet<Guid>(s.GetItemsToSend().Select(i => i.Id));
        foreach (var item in s.Items)
        {
            var sentAt = item.SentAt?.ToString("g") ?? "-";
            // Shows only the first 8 characters of the item Guid. File.Exists checks the manager's
            // stored copy, not the original file that was added.
            Ed.WriteMessage($"\n  {item.Id.ToString().Substring(0, 8)} {item.Source} {item.FileName} \"{item.Intent}\" valido {item.IsValid()} file {File.Exists(Manager.GetItemPath(s.Id, item))} sentAt {sentAt} needsResend {item.NeedsResend} da inviare {toSend.Contains(item.Id)}");
        }
    }

    [CommandMethod("PDS_ADD")]
    public void AddCapture()
    {
        HookEvents();
        // A null result means the prompt was cancelled. An empty answer takes the display label of
        // catalogue id "rendering".
        var intent = AskIntent(ModelLabel("rendering"));
        if (intent == null) return;
        var path = Path.Combine(Path.GetTempPath(), $"pds_capture_{Guid.NewGuid():N}.png");
        WriteSample(path, 1600, 900, Color.SteelBlue, ImageFormat.Png);
        // Only the drawing file name and the "Model" layout are filled in. View height, twist,
        // centre and pixel size keep their defaults.
        var context = new CaptureContext { DrawingName = Path.GetFileName(Doc.Name), LayoutName = "Model" };
        try
        {
            var editing = Editing();
            // With a session in Editing state, the item goes to that session by id. Otherwise the
            // document overload is used.
            var item = editing == null
                ? Manager.AddItem(Doc, path, ItemSource.Capture, intent, context)
                : Manager.AddItem(editing.Id, path, ItemSource.Capture, intent, context);
            if (editing != null)
            {
                Ed.WriteMessage("\nAggiunta alla sessione in modifica \"" + editing.Name + "\".");
            }
            // Reports whether the temp file is gone once AddItem has returned.
            Ed.WriteMessage($"\nAggiunta acquisizione {item.Id} \"{item.Intent}\", temporaneo rimosso {!File.Exists(path)}");
        }
        catch (ArgumentException ex)
        {
            // Only the rejection path deletes the temp file here; the success path leaves it to
            // whatever AddItem did with it.
            File.Delete(path);
            Ed.WriteMessage("\nRifiutata: " + ex.Message);
        }
    }

    [CommandMethod("PDS_ATTACH")]
    public void AddAttachment()
    {
        HookEvents();
        var intent = AskIntent(ModelLabel("urban-context"));
        if (intent == null) return;
        var path = Path.Combine(Path.GetTempPath(), $"pds_attachment_{Guid.NewGuid():N}.jpg");
        // Portrait 900x1600 JPEG, so attachments differ visibly from the landscape PNG captures.
        WriteSample(path, 900, 1600, Color.DarkOrange, ImageFormat.Jpeg);
        try
        {
            var editing = Editing();
            // The cast gives the null a type so the call binds to the overload taking a
            // CaptureContext.
            var item = editing == null
                ? Manager.AddItem(Doc, path, ItemSource.Attachment, intent, (CaptureContext?)null)
                : Manager.AddItem(editing.Id, path, ItemSource.Attachment, intent, (CaptureContext?)null);
            if (editing != null)
            {
                Ed.WriteMessage("\nAggiunto alla sessione in modifica \"" + editing.Name + "\".");
            }
            Ed.WriteMessage($"\nAggiunto allegato {item.Id} \"{item.Intent}\", originale presente {File.Exists(path)}");
        }
        catch (ArgumentException ex)
        {
            Ed.WriteMessage("\nRifiutato: " + ex.Message);
        }
        // Unlike PDS_ADD, the temp file is deleted on both paths, after the message reporting
        // whether it still existed.
        File.Delete(path);
    }

    [CommandMethod("PDS_INTENT")]
    public void ChangeIntent()
    {
        var session = Target();
        var item = session?.Items.LastOrDefault();
        if (session == null || item == null)
        {
            Ed.WriteMessage("\nNessun elemento.");
            return;
        }
        Ed.WriteMessage("\nTesto attuale: \"" + item.Intent + "\"");
        // AllowSpaces lets the intent contain blanks. Pressing Enter alone returns an empty
        // string, which appends the next catalogue model instead.
        var result = Ed.GetString(new PromptStringOptions("\nNuovo testo [Invio = accoda il modello successivo]: ") { AllowSpaces = true });
        if (result.Status != PromptStatus.OK) return;
        var text = result.StringResult;
        if (text.Length == 0)
        {
            var models = StaticIntentCatalog.Instance.GetAll();
            // Post-increment reads and then advances the index. With 3 models, successive empty
            // answers pick indices 0, 1, 2, 0, and so on.
            var model = models[_nextModel++ % models.Count].Label;
            // For example, "A" plus "B" gives "A, B", and "A," plus "B" also gives "A, B". If the
            // result would exceed 1000 characters, TryAppend returns false and nothing is sent to
            // the manager.
            if (!IntentText.TryAppend(item.Intent, model, out text))
            {
                Ed.WriteMessage($"\nAccodando \"{model}\" si supererebbero 1000 caratteri: nessuna modifica.");
                return;
            }
        }
        try
        {
            // The raw text goes to the manager. The echo below shows the Normalize form, which is
            // only the trimmed text.
            Manager.SetIntent(session.Id, item.Id, text);
            Ed.WriteMessage("\nIntent dell'ultimo elemento: \"" + IntentText.Normalize(text) + "\"");
        }
        catch (ArgumentException ex)
        {
            Ed.WriteMessage("\nRifiutato: " + ex.Message);
        }
    }

    [CommandMethod("PDS_REMOVE")]
    public void RemoveLast()
    {
        var session = Target();
        var item = session?.Items.LastOrDefault();
        if (session == null || item == null)
        {
            Ed.WriteMessage("\nNessun elemento.");
            return;
        }
        // Resolved before removal, so the check afterwards can tell whether the stored file was
        // deleted.
        var path = Manager.GetItemPath(session.Id, item);
        try
        {
            Manager.RemoveItem(session.Id, item.Id);
            Ed.WriteMessage($"\nEliminato {item.Id}, file rimosso {!File.Exists(path)}");
        }
        catch (InvalidOperationException ex)
        {
            Ed.WriteMessage("\nRifiutato (D-44): " + ex.Message);
        }
    }

    [CommandMethod("PDS_RENAME")]
    public void Rename()
    {
        var draft = Manager.GetDraft(Doc);
        // The draft wins. Otherwise the first historical entry in list order is renamed.
        Guid? id = draft == null ? LastHistorical()?.SessionId : draft.Id;
        if (!id.HasValue)
        {
            Ed.WriteMessage("\nNessuna sessione.");
            return;
        }
        var result = Ed.GetString(new PromptStringOptions("\nNuovo nome: ") { AllowSpaces = true });
        if (result.Status != PromptStatus.OK) return;
        try
        {
            Manager.Rename(id.Value, result.StringResult);
            Ed.WriteMessage($"\nRinominata {id}.");
        }
        catch (InvalidOperationException ex)
        {
            Ed.WriteMessage("\nRifiutata (D-56): " + ex.Message);
        }
    }

    [CommandMethod("PDS_FINALIZE")]
    public void FinalizeSimulated()
    {
        var session = Target();
        if (session == null)
        {
            Ed.WriteMessage("\nNessuna bozza né sessione in modifica.");
            return;
        }
        Ed.WriteMessage($"\nSessione \"{session.Name}\" ({session.State}), da inviare {session.GetItemsToSend().Count}.");
        // AllowNone false means an empty Enter does not count as an answer; one of the two
        // keywords must be chosen.
        var options = new PromptKeywordOptions("\nEsito simulato [Successo/Errore]", "Successo Errore") { AllowNone = false };
        var choice = Ed.GetKeywords(options);
        if (choice.Status != PromptStatus.OK) return;
        ProDocSession sending;
        try
        {
            // If BeginFinalize refuses with InvalidOperationException, the command stops before
            // any outcome is built or completed.
            sending = Manager.BeginFinalize(session.Id);
        }
        catch (InvalidOperationException ex)
        {
            Ed.WriteMessage("\nRifiutata: " + ex.Message);
            return;
        }
        Ed.WriteMessage($"\nStato: {sending.State}, invio di una modifica {sending.IsEditSend()}");
        // The keyword selects the simulated result. Success carries a fixed number, a document
        // address and a chat id made random with 8 hex characters of a new Guid. Failure carries a
        // Network-kind error.
        var outcome = choice.StringResult == "Successo"
            ? SessionOutcome.Success(4242, "https://example.invalid/doc/1?_tk=SEGRETO", "chat-simulata-" + Guid.NewGuid().ToString("N").Substring(0, 8))
            : SessionOutcome.Failure(new ProDocError(ProDocErrorKind.Network, "Errore simulato", true, null), 4242);
        var final = Manager.CompleteFinalize(session.Id, outcome);
        // Prefers the outcome's error message, then the last edit error, then "-".
        var error = final.Outcome?.ErrorMessage ?? final.LastEditError?.ErrorMessage ?? "-";
        Ed.WriteMessage($"\nStato finale: {final.State}, URL {final.Outcome?.DocumentUrl ?? "-"}, chat {final.Outcome?.ChatIdentifier ?? "-"}, errore {error}");
    }

    [CommandMethod("PDS_EDIT")]
    public void BeginEdit()
    {
        HookEvents();
        // Takes the first historical entry in list order whose nullable State is Completed.
        var entry = Manager.ListSessionsForDrawing(Doc)
            .FirstOrDefault(e => e.Kind == SessionListEntryKind.Historical && e.State.GetValueOrDefault() == SessionState.Completed);
        if (!(entry?.SessionId).HasValue)
        {
            Ed.WriteMessage("\nNessuna sessione completata.");
            return;
        }
        // The null-forgiving operators rely on the HasValue check just above.
        var session = Manager.GetSession(entry!.SessionId!.Value);
        Ed.WriteMessage($"\n\"{entry.DisplayText}\": riapribile {session?.CanBeginEdit()}, chat {session?.Outcome?.ChatIdentifier ?? "-"}");
        // BeginEdit reports a status rather than throwing; the state is read back from a fresh
        // GetSession afterwards.
        var status = Manager.BeginEdit(entry.SessionId!.Value);
        Ed.WriteMessage($"\nBeginEdit: {status}, stato {Manager.GetSession(entry.SessionId!.Value)?.State}");
    }

    [CommandMethod("PDS_RESEND")]
    public void MarkLastForResend()
    {
        var session = Editing();
        // Only items for which IsSent is true are candidates, and only in a session in Editing
        // state.
        var item = session?.Items.LastOrDefault(i => i.IsSent());
        if (session == null || item == null)
        {
            Ed.WriteMessage("\nNessuna sessione in modifica con elementi inviati.");
            return;
        }
        var marked = Manager.MarkForResend(session.Id, item.Id);
        // The count is re-read from a fresh session so it reflects the resend mark.
        Ed.WriteMessage($"\nElemento {item.Id}: segnato {marked}, da inviare {Manager.GetSession(session.Id)?.GetItemsToSend().Count}");
    }

    [CommandMethod("PDS_REPLACE")]
    public void ReplaceLast()
    {
        var session = Target();
        var item = session?.Items.LastOrDefault();
        if (session == null || item == null)
        {
            Ed.WriteMessage("\nNessun elemento.");
            return;
        }
        // Captured before the replacement, so the old stored file can be checked afterwards.
        var oldPath = Manager.GetItemPath(session.Id, item);
        var path = Path.Combine(Path.GetTempPath(), $"pds_replace_{Guid.NewGuid():N}.jpg");
        WriteSample(path, 1200, 800, Color.SeaGreen, ImageFormat.Jpeg);
        try
        {
            var replaced = Manager.ReplaceImage(session.Id, item.Id, path, ItemSource.Attachment, null);
            Ed.WriteMessage($"\nSostituita: stesso ID {replaced.Id == item.Id}, {item.FileName} -> {replaced.FileName}, {replaced.ContentType}, vecchio file rimosso {!File.Exists(oldPath)}, needsResend {replaced.NeedsResend}");
        }
        catch (System.Exception ex) when (ex is InvalidOperationException || ex is ArgumentException || ex is IOException)
        {
            Ed.WriteMessage("\nRifiutata: " + ex.Message);
        }
        File.Delete(path);
    }

    [CommandMethod("PDS_DUP")]
    public void DuplicateLast()
    {
        var entry = LastHistorical();
        if (!(entry?.SessionId).HasValue)
        {
            Ed.WriteMessage("\nNessuna storica.");
            return;
        }
        // The first call never replaces. On DraftExists the user is asked, and only "Si" retries
        // with replacement allowed.
        var result = Manager.Duplicate(Doc, entry!.SessionId!.Value, false);
        if (result.Status == DuplicateStatus.DraftExists)
        {
            var options = new PromptKeywordOptions("\nIl disegno ha già una bozza. Sostituirla? [Si/No]", "Si No");
            var answer = Ed.GetKeywords(options);
            if (answer.Status != PromptStatus.OK || answer.StringResult != "Si")
            {
                Ed.WriteMessage("\nDuplicazione annullata: bozza esistente intatta.");
                return;
            }
            result = Manager.Duplicate(Doc, entry.SessionId!.Value, true);
        }
        Ed.WriteMessage($"\nDuplicazione: {result.Status}, elementi {result.Session?.Items.Count ?? 0}, saltati {result.SkippedItems}");
    }

    [CommandMethod("PDS_DISCARD")]
    public void Discard()
    {
        // Read before Discard, because its id is needed afterwards to check whether the session
        // folder is still there.
        var draft = Manager.GetDraft(Doc);
        var discarded = Manager.Discard(Doc);
        Ed.WriteMessage(discarded && draft != null
            ? $"\nBozza eliminata, cartella presente {Directory.Exists(Manager.Store.Paths.GetSessionDirectory(draft.Id))}"
            : discarded ? "\nBozza eliminata." : "\nNessuna bozza.");
    }

    private static string? AskIntent(string defaultModel)
    {
        // Shows the default between angle brackets. Cancel returns null, and an empty answer
        // returns the default.
        var result = Ed.GetString(new PromptStringOptions("\nTesto dell'intent <" + defaultModel + ">: ") { AllowSpaces = true });
        if (result.Status != PromptStatus.OK) return null;
        return result.StringResult.Length != 0 ? result.StringResult : defaultModel;
    }

    private static string ModelLabel(string id) => StaticIntentCatalog.Instance.GetDisplayLabel(id);

    private static ProDocSession? Editing()
    {
        var id = Manager.ListSessionsForDrawing(Doc)
            .FirstOrDefault(e => e.State == SessionState.Editing)?.SessionId;
        return id.HasValue ? Manager.GetSession(id.Value) : null;
    }

    private static ProDocSession? Target() => Editing() ?? Manager.GetDraft(Doc);

    private static SessionListEntry? LastHistorical() =>
        Manager.ListSessionsForDrawing(Doc).FirstOrDefault(e => e.Kind == SessionListEntryKind.Historical);

    private static void HookEvents()
    {
        if (_eventsHooked) return;
        _eventsHooked = true;
        // Each handler looks up the active document when the event fires; the null-conditional
        // call skips output when no document is open.
        Manager.SessionsChanged += (s, e) =>
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage($"\n  [evento] SessionsChanged {e.DrawingId}");
        Manager.SessionChanged += (s, e) =>
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage($"\n  [evento] SessionChanged {e.Kind} {e.SessionId}");
    }

    private static void WriteSample(string path, int width, int height, Color color, ImageFormat format)
    {
        using var bitmap = new Bitmap(width, height);
        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(color);
            // Stamps the current time at (20, 20), so successive samples differ in content as well
            // as name.
            graphics.DrawString(DateTime.Now.ToString("HH:mm:ss"), SystemFonts.DefaultFont, Brushes.White, 20f, 20f);
        }
        bitmap.Save(path, format);
    }
}
