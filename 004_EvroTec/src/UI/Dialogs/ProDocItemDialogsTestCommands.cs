/*
 * Defines manual AutoCAD commands that exercise the ProDoc item dialogs and print the outcome to
 * the command line. Two commands open the attach dialog: one targets the drawing's draft, the
 * other a session in the Editing state. A third opens the intent editor for the most recently
 * added item. After each dialog, the affected session or draft is listed item by item. The
 * "editing" session is the first session for the active drawing whose state is Editing.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Session;
using DocumentSessionState = EvroTec.ProDoc.Domain.SessionState;

namespace EvroTec.UI.Dialogs
{
    /// <summary>
    /// Comandi di verifica manuale delle ProDoc Item Dialogs (aggiunta e modifica).
    /// </summary>
    public class ProDocItemDialogsTestCommands
    {
        private static ProDocSessionManager Manager => ProDocSessionManager.Instance;

        [CommandMethod("PDA_ATTACH")]
        public void Attach()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            AttachImagesResult result = ProDocItemDialogs.AttachImages(doc);
            // Prints the added and failed counts and the cancel flag, then lists the draft, since
            // this call passes no session id.
            doc.Editor.WriteMessage($"\nEsito: aggiunte {result.AddedCount}, fallite {result.Failed.Count}, annullato {result.Cancelled}");
            ListDraft(doc);
        }

        [CommandMethod("PDA_ATTACHEDIT")]
        public void AttachEditing()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            ProDocSession session = Editing(doc);
            // Nothing opens when the drawing has no session in the Editing state.
            if (session == null) { doc.Editor.WriteMessage("\nNessuna sessione in modifica."); return; }
            AttachImagesResult result = ProDocItemDialogs.AttachImages(doc, session.Id);
            doc.Editor.WriteMessage($"\nEsito: aggiunte {result.AddedCount}, fallite {result.Failed.Count}, annullato {result.Cancelled}");
            // The session is fetched again by id, so the listing shows its state after the dialog.
            ListSession(doc, Manager.GetSession(session.Id));
        }

        [CommandMethod("PDA_EDITLAST")]
        public void EditLast()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // An Editing session is preferred; otherwise the drawing's draft is used, and either
            // may be null.
            ProDocSession session = Editing(doc) ?? Manager.GetDraft(doc);
            // The "last" item is the one with the latest AddedAt; an empty session gives null.
            SessionItem last = session?.Items.OrderBy(i => i.AddedAt).LastOrDefault();
            if (session == null || last == null) { doc.Editor.WriteMessage("\nNessun elemento."); return; }
            bool changed = ProDocItemDialogs.EditIntent(session.Id, last.Id);
            // The name before comes from the item fetched before the dialog, and the name after
            // from a fresh lookup by id; after is null if the session or item is gone.
            string before = last.FileName;
            string after = Manager.GetSession(session.Id)?.Items.FirstOrDefault(i => i.Id == last.Id)?.FileName;
            doc.Editor.WriteMessage($"\nCambiato {changed}, file {before} -> {after}");
            ListSession(doc, Manager.GetSession(session.Id));
        }

        private static ProDocSession Editing(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            // Takes the first matching session in the order the manager returns them; with none,
            // id is null and the method returns null.
            Guid? id = Manager.ListSessionsForDrawing(doc).FirstOrDefault(s => s.State == DocumentSessionState.Editing)?.SessionId;
            return id.HasValue ? Manager.GetSession(id.Value) : null;
        }

        private static void ListSession(Autodesk.AutoCAD.ApplicationServices.Document doc, ProDocSession s)
        {
            if (s == null) return;
            doc.Editor.WriteMessage($"\n{s.State} \"{s.Name}\": {s.Items.Count} elementi, da inviare {s.GetItemsToSend().Count}");
            foreach (var i in s.Items.OrderBy(x => x.AddedAt))
                doc.Editor.WriteMessage($"\n  {i.Id.ToString().Substring(0, 8)} {i.Source} {i.FileName} {i.ContentType} \"{i.Intent}\" inviato {i.IsSent()} reinvio {i.NeedsResend}");
        }

        private static void ListDraft(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            ProDocSession draft = Manager.GetDraft(doc);
            if (draft == null) { doc.Editor.WriteMessage("\nNessuna bozza."); return; }
            doc.Editor.WriteMessage($"\nBozza \"{draft.Name}\": {draft.Items.Count} elementi");
            foreach (var i in draft.Items.OrderBy(x => x.AddedAt))
                doc.Editor.WriteMessage($"\n  {i.Source} {i.OriginalFileName ?? i.FileName} {i.ContentType} \"{i.Intent}\"");
        }
    }
}
