/*
 * Implements two AutoCAD commands that share one static counter for numbering texts. CURCOUNTER
 * asks the user for the counter value. TEXT_COUNTER lets the user pick a single-line or multiline
 * text and passes it to ExecuteTextCounter. ExecuteTextCounter writes counter + 1 into that text
 * and advances the counter only after the transaction commits. Because the counter is a static
 * field, every open drawing in the session shares it, and it is not saved with any drawing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Globalization;
using AutoCADApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Commands
{
    public class CounterResult
    {
        /// <summary>
        /// Set to Ok only after a successful commit; on failure Fail sets it together with Message.
        /// </summary>
        public CounterStatus Status;
        public string        Message;
        public int           Value;     // valore scritto nel testo dopo l'operazione
    }

    public class CounterCommand
    {
        /// <summary>Valore attuale del CURCOUNTER (lo inizializzi col CURCOUNTER).</summary>
        private static int s_curCounter;

        /// <summary>Valore attuale del CURCOUNTER.</summary>
        public static int CurCounter
        {
            get { return s_curCounter; }
            // No validation is done, so any int is accepted; the next text written gets value + 1.
            set { s_curCounter = value;}
        }

        [CommandMethod("CURCOUNTER")]
        public void CurCounterSet()
        {
            Document doc = AutoCADApp.DocumentManager.MdiActiveDocument; 
            Editor   ed  = doc.Editor;

            PromptIntegerOptions opts = new PromptIntegerOptions("\nValore di CURCOUNTER");
            // Offering the current value as the default lets Enter keep it unchanged.
            opts.DefaultValue     = s_curCounter;
            opts.UseDefaultValue = true;
            PromptIntegerResult res = ed.GetInteger(opts);
            if (res.Status != PromptStatus.OK) return;

            s_curCounter = res.Value;
            // For example, entering 5 prints that the next text will receive 6.
            Msg(ed, "\n  CURCOUNTER = " + s_curCounter.ToString(CultureInfo.InvariantCulture) +
                    " (il prossimo testo riceverà " + (s_curCounter + 1).ToString(CultureInfo.InvariantCulture) + ")");
        }

        [CommandMethod("TEXT_COUNTER")]
        public void TextCounter()
        {
            Document doc = AutoCADApp.DocumentManager.MdiActiveDocument; 
            Editor   ed  = doc.Editor;

            PromptEntityOptions peo = new PromptEntityOptions("\nSeleziona testo o testo multilinea: ");
            peo.SetRejectMessage("\nEntità non valida: serve un testo o un testo multilinea.");
            // With exactMatch set to true, only DBText and MText themselves are accepted, not
            // classes derived from them.
            peo.AddAllowedClass(typeof(DBText), true);
            peo.AddAllowedClass(typeof(MText),  true);

            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            CounterResult res = ExecuteTextCounter(doc, per.ObjectId);
            if (res.Status != CounterStatus.Ok)
            {
                Msg(ed, "\n  " + res.Message);
            }
            else
            {
                Msg(ed, "\n  Contenuto = " + res.Value.ToString(CultureInfo.InvariantCulture) +
                        "  (CURCOUNTER = " + s_curCounter.ToString(CultureInfo.InvariantCulture) + ")");
            }
        }

        /// <summary>
        /// Logica di TEXT_COUNTER senza interazione col Editor. Usata dal wrapper interattivo.
        /// Scrive il prossimo numero (CurCounter + 1) nel testo o
        /// testo multilinea indicato e incrementa CurCounter.
        /// </summary>
        public static CounterResult ExecuteTextCounter(Document doc, ObjectId id)
        {
            CounterResult res = new CounterResult();
            Database db = doc.Database;

            // CURCOUNTER viene consumato solo a operazione riuscita: se l'oggetto non è accettabile
            // il valore non va "sprecato" saltando un numero in sequenza.
            int    next   = s_curCounter + 1;
            // For example, if the counter is 41, the text receives "42". The invariant culture
            // keeps the digits free of culture-specific formatting.
            string nextS  = next.ToString(CultureInfo.InvariantCulture);

            try
            {
                // The document lock lets this method write to the database even when it is called
                // outside a command context.
                using (doc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The "as" cast yields null for a non-Entity object, which then falls into the
                    // InvalidEntity branch.
                    Entity ent = tr.GetObject(id, OpenMode.ForWrite) as Entity;

                    if (ent is DBText dbText)
                    {
                        dbText.TextString = nextS;
                        // Recomputes the alignment point so that text which is not left-justified
                        // stays positioned correctly after its string changes.
                        dbText.AdjustAlignment(db);
                    }
                    else if (ent is MText mtext)
                    {
                        // Replaces the whole contents, including any inline formatting codes.
                        mtext.Contents = nextS;
                    }
                    else
                    {
                        Fail(res, CounterStatus.InvalidEntity, "L'entità non è un testo né un testo multilinea.");
                        // Returning here skips the counter update, so the number is not used up.
                        tr.Abort();
                        return res;
                    }

                    tr.Commit();
                }

                // This is reached only after the commit; if GetObject or the commit throws,
                // control goes to the catch and the counter keeps its old value.
                s_curCounter = next;
                res.Value = next;
                res.Status = CounterStatus.Ok;
            }
            catch (global::System.Exception ex)
            {
                // Every exception is reported with the Error status, with its message passed on to
                // the caller.
                Fail(res, CounterStatus.Error, "Errore: " + ex.Message);
            }
            return res;
        }

        // ---------- helpers ----------

        private static void Fail(CounterResult res, CounterStatus status, string msg)
        {
            res.Status = status;
            res.Message = msg;
        }

        private static void Msg(Editor ed, string text)
        {
            // Passing the text as an argument keeps braces in it from being read as format
            // placeholders.
            ed.WriteMessage("{0}", text);
        }
    }
}
