/*
 * Implements an AutoCAD command that clips drawing entities against a closed lightweight polyline
 * boundary. It prompts for the boundary and an inside or outside mode, then tessellates the
 * boundary into vertices. Next it selects all entities of the supported types and passes each one
 * to EntityClipper within a single transaction, tallying clipped, erased and skipped results.
 * Either all changes commit together or any exception aborts them all, and a summary line reports
 * the counts and whether the boundary was found convex.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace PolylineClipper
{
    // --- COMANDO PRINCIPALE ---
    public sealed class ClipBoundaryCommand
    {
        /// <summary>
        /// Both prompts run before the document is locked and the transaction starts, so cancelling
        /// either one leaves the database untouched.
        /// </summary>
        public void Execute()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // With no active document there is no editor to prompt, so the command quietly does
            // nothing.
            if (doc == null) return;

            Database db = doc.Database;
            Editor ed = doc.Editor;

            // 1. SELEZIONE POLILINEA CONFINE
            PromptEntityOptions boundaryOpt = new PromptEntityOptions("\nSeleziona la POLILINEA CHIUSA di confine: ");
            boundaryOpt.SetRejectMessage("\n[Errore] Seleziona solo una LWPOLYLINE chiusa.");
            // exactMatch accepts only the Polyline class itself and no class derived from it.
            boundaryOpt.AddAllowedClass(typeof(Polyline), exactMatch: true);

            PromptEntityResult boundaryRes = ed.GetEntity(boundaryOpt);
            if (boundaryRes.Status != PromptStatus.OK) return;

            // 2. MODALITÀ CLIPPING
            PromptKeywordOptions pko = new PromptKeywordOptions("\nModalità clipping [Interno/Esterno] <Interno>: ") { AllowNone = true };
            pko.Keywords.Add("Interno");
            pko.Keywords.Add("Esterno");
            pko.Keywords.Default = "Interno";

            PromptResult kwRes = ed.GetKeywords(pko);
            // None is accepted because AllowNone lets the user press Enter to take the default
            // keyword; any other status, such as a cancel, ends the command.
            if (kwRes.Status != PromptStatus.OK && kwRes.Status != PromptStatus.None) return;

            // Pressing Enter or choosing Interno clips inside; only Esterno selects outside mode.
            bool clipInside = (kwRes.Status == PromptStatus.None || kwRes.StringResult == "Interno");

            using (DocumentLock dl = doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // Estrai confine
                    Polyline boundaryPoly = tr.GetObject(boundaryRes.ObjectId, OpenMode.ForRead) as Polyline;
                    if (boundaryPoly == null) throw new InvalidOperationException("Entità non è una Polyline.");
                    if (!boundaryPoly.Closed) throw new InvalidOperationException("La polilinea di confine deve essere chiusa.");

                    // At least three vertices are needed to enclose an area, so a degenerate
                    // boundary is rejected here and the catch block aborts the transaction.
                    var boundaryVerts = BoundaryHelper.TessellatePolyline(boundaryPoly, 36);
                    if (boundaryVerts.Count < 3) throw new InvalidOperationException("Il confine deve avere almeno 3 vertici.");

                    // Selezione Globale delle entità supportate
                    PromptSelectionResult selRes = ed.SelectAll(BuildFilter());
                    // When nothing matches the filter, the empty transaction is committed and the
                    // command returns without printing a summary.
                    if (selRes.Status != PromptStatus.OK)
                    {
                        tr.Commit();
                        return;
                    }

                    // The current space is opened for write and shared with the processor together
                    // with the same transaction, so every change it makes commits or aborts as one
                    // unit.
                    BlockTableRecord ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    EntityClipper processor = new EntityClipper(boundaryVerts, clipInside, tr, ms, db);

                    int processed = 0;
                    int clipped = 0;
                    int erased = 0;
                    int skipped = 0;

                    foreach (SelectedObject selObj in selRes.Value)
                    {
                        if (selObj == null) continue;
                        // Escludiamo il confine stesso se incluso per errore nel select all (caso limite)
                        if (selObj.ObjectId == boundaryRes.ObjectId) continue;

                        // Every non-boundary object counts as processed, so any result the switch
                        // does not match is reflected only in this total.
                        processed++;
                        ClipResult res = processor.Process(selObj.ObjectId);

                        switch (res)
                        {
                            case ClipResult.Clipped: clipped++; break;
                            case ClipResult.Erased: erased++; break;
                            case ClipResult.Skipped: skipped++; break;
                        }
                    }

                    tr.Commit();

                    ed.WriteMessage($"\n[CLIPBOUNDARY] {(clipInside ? "Interno" : "Esterno")} | " +
                                    $"{(processor.IsConvexBoundary ? "Convex" : "Concave")} | " +
                                    $"Elaborate: {processed} | Clippate: {clipped} | Eliminate: {erased}" +
                                    (skipped > 0 ? $" | Saltate (errori): {skipped}" : ""));
                }
                catch (System.Exception ex)
                {
                    // Aborting also rolls back entities that were already clipped or erased
                    // earlier in the loop, so a failure partway through leaves the drawing
                    // unchanged.
                    tr.Abort();
                    ed.WriteMessage("\n[CLIPBOUNDARY] Errore: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The OR group matches any entity whose DXF type name is one of the listed types.
        /// </summary>
        private static SelectionFilter BuildFilter()
        {
            return new SelectionFilter(new[] {
                new TypedValue((int)DxfCode.Operator, "<OR"),
                    new TypedValue((int)DxfCode.Start, "LINE"),
                    new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                    new TypedValue((int)DxfCode.Start, "ARC"),
                    new TypedValue((int)DxfCode.Start, "CIRCLE"),
                    new TypedValue((int)DxfCode.Start, "ELLIPSE"),
                    new TypedValue((int)DxfCode.Start, "TEXT"),
                    new TypedValue((int)DxfCode.Start, "MTEXT"),
                    new TypedValue((int)DxfCode.Start, "INSERT"),
                    new TypedValue((int)DxfCode.Start, "SPLINE"),
                new TypedValue((int)DxfCode.Operator, "OR>")
            });
        }
    }
}
