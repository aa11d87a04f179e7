/*
 * Registers an AutoCAD command that asks the user to pick one Solid3d and prints its boundary
 * representation to the command line. It walks the solid complex by complex, shell by shell and
 * face by face, reporting each face's surface type along with its loops and edges. Loops are
 * classed as exterior or inner. Each edge is described by its curve type and an
 * endpoint-coincidence test, plus radius and parameter interval for circular arcs. Only faces with
 * more than one loop, plus the first three faces, are printed, but every face and loop is counted
 * for the closing totals. The solid is opened read-only inside a transaction that stays open for
 * the whole walk.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.BoundaryRepresentation;

namespace MelteRex.Core.BIM.Export
{
    public class BrepDiagCommand
    {
        [CommandMethod("BIM_BREP_DIAG")]
        public void Run()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed  = doc.Editor;
            var db  = doc.Database;

            var opts = new PromptEntityOptions(
                "\nSeleziona Solid3d da ispezionare: ");
            opts.SetRejectMessage("\nDeve essere un Solid3d.");
            // With exactMatch set, the prompt accepts Solid3d itself and rejects classes derived
            // from it.
            opts.AddAllowedClass(typeof(Solid3d), exactMatch: true);
            var res = ed.GetEntity(opts);
            if (res.Status != PromptStatus.OK) return;

            using var tr = db.TransactionManager.StartTransaction();
            var solid = tr.GetObject(res.ObjectId, OpenMode.ForRead)
                        as Solid3d;
            if (solid == null) { ed.WriteMessage("\nNon è un Solid3d."); return; }

            ed.WriteMessage($"\n\n═══ BREP DIAGNOSTICS: {res.ObjectId.Handle} ═══\n");

            int faceIdx  = 0;
            int innerOk  = 0;
            int outers   = 0;

            // Using declarations dispose in reverse order, so this Brep is released before the
            // transaction that keeps the solid open.
            using var brep = new Brep(solid);
            foreach (var complex in brep.Complexes)
            foreach (var shell in complex.Shells)
            foreach (var face in shell.Faces)
            {
                string surfType = "?";
                try { surfType = face.Surface?.GetType().Name ?? "null"; }
                catch { surfType = "ERR"; }

                // Conta loop outer vs inner e dettaglio edge
                var loopInfos = new System.Collections.Generic.List<string>();
                int loopIdx = 0;
                foreach (var loop in face.Loops)
                {
                    bool isOuter = loop.LoopType == LoopType.LoopExterior;
                    // Every loop that is not LoopExterior counts as inner, so any other loop type
                    // also lands in innerOk.
                    if (isOuter) outers++; else innerOk++;

                    int edgeCount = 0;
                    var edgeInfos = new System.Collections.Generic.List<string>();
                    foreach (var edge in loop.Edges)
                    {
                        edgeCount++;
                        string curveType = "?";
                        bool isClosed    = false;
                        try
                        {
                            curveType = edge.Curve?.GetType().Name ?? "null";
                            // A missing vertex falls back to the origin, so an edge with neither
                            // vertex reports closed=true; the 1e-5 gap is in drawing units.
                            var v1 = edge.Vertex1?.Point ?? Point3d.Origin;
                            var v2 = edge.Vertex2?.Point ?? Point3d.Origin;
                            isClosed = v1.DistanceTo(v2) < 1e-5;

                            // CircularArc3d: raggio e intervallo parametrico
                            if (edge.Curve is CircularArc3d arc)
                            {
                                var iv = arc.GetInterval();
                                edgeInfos.Add(
                                    $"CircArc r={arc.Radius:F4} " +
                                    $"interval=[{iv.LowerBound:F4},{iv.UpperBound:F4}] " +
                                    $"closed={isClosed} " +
                                    $"v1=v2={isClosed}");
                            }
                            else
                                edgeInfos.Add(
                                    $"{curveType} closed={isClosed}");
                        }
                        catch (System.Exception curveEx)
                        {
                            edgeInfos.Add($"ERR: {curveEx.Message}");
                        }
                    }

                    string loopStr = isOuter ? "OUTER" : "INNER ← foro";
                    loopInfos.Add($"    Loop[{loopIdx}] {loopStr} edges={edgeCount}");
                    foreach (var ei in edgeInfos)
                        loopInfos.Add($"      → {ei}");
                    loopIdx++;
                }

                // Stampa solo facce interessanti (più loop) e le prime 3
                if (loopIdx > 1 || faceIdx < 3)
                {
                    ed.WriteMessage($"\n  Face[{faceIdx}] surf={surfType}");
                    foreach (var li in loopInfos)
                        ed.WriteMessage($"\n{li}");
                }
                faceIdx++;
            }

            ed.WriteMessage($"\n\n  TOTALE: {faceIdx} facce, "
                          + $"{outers} outer, {innerOk} inner (fori)");
            ed.WriteMessage($"\n═══════════════════════════\n");

            // Commit just ends the transaction; nothing was opened for write.
            tr.Commit();
        }
    }
}
