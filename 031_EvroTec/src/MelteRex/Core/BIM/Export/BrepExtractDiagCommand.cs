/*
 * Prompts for a single Solid3d, opens it read-only in a transaction, and prints three diagnostic
 * sections to the command line. The first walks the solid's boundary representation complex by
 * complex, shell by shell and face by face, and prints each face's surface type and the edges of
 * each of its loops. The second runs BrepMeshExtractor.Extract on the same object and prints, for
 * each output face, its outer point count, hole count and Z span. The last classifies the
 * extracted faces as flat or not by their Z span and counts those with inner boundaries, and it
 * runs only if Extract returned without throwing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Linq;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Comando diagnostico: esegue sia l'estrazione BREP raw (faccia per faccia)
    /// sia l'output di BrepMeshExtractor sullo stesso oggetto — stampa tutto.
    /// Uso: seleziona un Solid3d, lancia BIM_EXTRACT_DIAG.
    /// </summary>
    public class BrepExtractDiagCommand
    {
        [CommandMethod("BIM_EXTRACT_DIAG")]
        public void Run()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptEntityOptions opt = new PromptEntityOptions("\nSeleziona Solid3d: ");
            opt.SetRejectMessage("\nDeve essere un Solid3d.");
            // Passing true asks for an exact type match, so the prompt takes only Solid3d entities
            // and no derived classes.
            opt.AddAllowedClass(typeof(Solid3d), true);
            PromptEntityResult sel = ed.GetEntity(opt);
            // A cancel or any other non-OK prompt result exits before a transaction is started.
            if (sel.Status != PromptStatus.OK) return;

            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                Solid3d solid = t.GetObject(sel.ObjectId, OpenMode.ForRead) as Solid3d;
                // Returning here leaves the using block without Commit, so the transaction is
                // disposed and aborted.
                if (solid == null) return;

                ed.WriteMessage($"\n\n═══ EXTRACT DIAGNOSTICS: {sel.ObjectId.Handle} ═══\n");

                // 1 ─── BREP RAW: faccia per faccia, geometria esposta da AutoCAD ───
                ed.WriteMessage("\n─── 1. BREP RAW ───\n");
                // Declared outside the complex and shell loops, so the F labels run on across the
                // whole solid rather than restarting per shell.
                int fIdx = 0;
                // The using block disposes the Brep before the extractor runs in section 2.
                using (Brep brep = new Brep(solid))
                {
                    foreach (Complex complex in brep.Complexes)
                    {
                        foreach (Shell shell in complex.Shells)
                        {
                            foreach (Autodesk.AutoCAD.BoundaryRepresentation.Face face in shell.Faces)
                            {
                                int lIdx = 0;
                                string surfType = "?";
                                // If reading the surface throws, the face is labelled ERR and the
                                // walk goes on; a null surface prints as null.
                                try { surfType = face.Surface?.GetType().Name ?? "null"; }
                                catch { surfType = "ERR"; }

                                // Loop lines are buffered so that each face's header, written only
                                // after all its loops are read, comes before them in the output.
                                System.Collections.Generic.List<string> loopLines = new();

                                foreach (BoundaryLoop loop in face.Loops)
                                {
                                    // Every loop type other than exterior is labelled IN, padded
                                    // to three characters so that it lines up with OUT.
                                    string lt = loop.LoopType == LoopType.LoopExterior ? "OUT" : "IN ";
                                    int eIdx = 0;
                                    System.Collections.Generic.List<string> edgeInfo = new();

                                    foreach (Edge edge in loop.Edges)
                                    {
                                        eIdx++;
                                        string curveInfo = "?";
                                        bool closed = false;
                                        try
                                        {
                                            Curve3d c = edge.Curve;
                                            // Unwrapping an external curve to its native curve
                                            // lets the arc and line checks below match the
                                            // geometry it holds.
                                            if (c is ExternalCurve3d ec && ec.NativeCurve != null)
                                                c = ec.NativeCurve;

                                            curveInfo = c?.GetType().Name ?? "null";

                                            // A missing vertex falls back to the origin, so an
                                            // edge with both vertices missing has distance 0 and
                                            // is reported as closed.
                                            Point3d v1 = edge.Vertex1?.Point ?? Point3d.Origin;
                                            Point3d v2 = edge.Vertex2?.Point ?? Point3d.Origin;
                                            // An edge counts as closed when its end points lie
                                            // within 1e-5 drawing units of each other, as with a
                                            // full circle that starts and ends on one vertex.
                                            closed = v1.DistanceTo(v2) < 1e-5;

                                            if (c is CircularArc3d arc)
                                            {
                                                Interval iv = arc.GetInterval();
                                                // For example, a full circle of radius 5 with a
                                                // parameter range of 0 to 2π prints as "CircArc
                                                // r=5.000 iv=[0.000,6.283] cl=True".
                                                curveInfo = $"CircArc r={arc.Radius:F3} iv=[{iv.LowerBound:F3},{iv.UpperBound:F3}] cl={closed}";
                                            }
                                            else if (c is LinearEntity3d)
                                                curveInfo = $"Line cl={closed}";
                                            else
                                                curveInfo = $"{curveInfo} cl={closed}";
                                        }
                                        catch (System.Exception ex) { curveInfo = "ERR:" + ex.Message; }

                                        edgeInfo.Add(curveInfo);
                                    }

                                    // e is the edge count of the loop, giving lines such as "L0
                                    // OUT e=4: Line cl=False | Line cl=False | …".
                                    loopLines.Add($"    L{lIdx} {lt} e={eIdx}: {string.Join(" | ", edgeInfo)}");
                                    lIdx++;
                                }

                                ed.WriteMessage($"\n  F{fIdx} surf={surfType}");
                                foreach (var ll in loopLines) ed.WriteMessage($"\n{ll}");
                                fIdx++;
                            }
                        }
                    }
                }

                // 2 ─── EXTRACT OUTPUT ───
                ed.WriteMessage("\n\n─── 2. EXTRACT OUTPUT ───\n");
                // Each element pairs an outer boundary of (x, y, z) points with a list of inner
                // boundaries. The variable stays null if Extract throws, and section 3 then skips
                // its analysis.
                System.Collections.Generic.List<(System.Collections.Generic.List<(double, double, double)>, System.Collections.Generic.List<System.Collections.Generic.List<(double, double, double)>>)> faces = null;
                try
                {
                    faces = BrepMeshExtractor.Extract(t, sel.ObjectId);
                    ed.WriteMessage($"  Totale facce output: {faces.Count}\n");

                    int outIdx = 0;
                    foreach (var (outer, inners) in faces)
                    {
                        double zMin = outer.Min(p => p.Item3);
                        double zMax = outer.Max(p => p.Item3);
                        double zSpan = zMax - zMin;
                        // This span is printed in the extractor's output coordinates as they are;
                        // section 3 divides by UnitScale before it applies its threshold.
                        ed.WriteMessage($"\n  OUT[{outIdx}] outerPts={outer.Count} inners={inners.Count} " +
                                        $"zSpan={zSpan:F1}mm");
                        if (inners.Count > 0)
                            ed.WriteMessage($" innerPts[0]={inners[0].Count}");
                        outIdx++;
                    }
                }
                catch (System.Exception ex)
                {
                    // faces is still null at this point, so section 3 prints only its header.
                    ed.WriteMessage($"\n  *** EXCEPTION in Extract: {ex.Message}\n{ex.StackTrace}\n");
                }

                // 3 ─── SOMMARIO DIAGNOSI ───
                ed.WriteMessage("\n\n─── 3. ANALISI FORI CIRCOLARI ───\n");

                if (faces != null)
                {
                    int cilinInner = 0, dischiFace = 0;
                    foreach (var (outer, _) in faces)
                    {
                        double zMin = outer.Min(p => p.Item3);
                        double zMax = outer.Max(p => p.Item3);
                        // As an example, if UnitScale were 1000, an output span of 0.5 would
                        // become 0.0005 and the face would be counted as flat.
                        double zSpan = (zMax - zMin) / BrepMeshExtractor.UnitScale;
                        // Any face with a span of 0.001 or more is counted as vertical, whatever
                        // its actual surface type.
                        if (zSpan < 0.001) dischiFace++;
                        else cilinInner++;
                    }
                    ed.WriteMessage($"  Facce piatte (dischi): {dischiFace}\n");
                    ed.WriteMessage($"  Facce verticali (possibili cilindri): {cilinInner}\n");

                    int withInners = faces.Count(f => f.Item2.Count > 0);
                    ed.WriteMessage($"  Facce con inner bounds (fori): {withInners}\n");
                    if (withInners == 0)
                        ed.WriteMessage($"  *** ATTENZIONE: nessun foro negli inner bounds — il problema è in BrepMeshExtractor\n");
                }

                ed.WriteMessage("\n═══════════════════════════\n");
                // Commit closes the transaction; the solid was only opened for reading, so nothing
                // is written.
                t.Commit();
            }
        }
    }
}
