/*
 * Lets the user draw a chain of line segments in AutoCAD interactively and records each segment in
 * an in-memory model. RunMyCustomJig asks for a start point, then repeatedly drags a MySegmentJig
 * rubber-band line from the last committed point. Each accepted point clones the preview into
 * model space and adds a SegmentData to a PolylineDataModel, while keywords change the active
 * color or linetype, undo the last segment or end the loop. One transaction spans the whole loop
 * and is committed at the end, after which the callback receives the model. RunModelJig drives a
 * separate PolylineModelJig loop and raises the static EndProcess event.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Norrimex.Class.JIG_Interactive
{
    // Classe POCO pura — fondamentale per il Binding e il Databinding
    public class SegmentData
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public Color SegmentColor { get; set; }
        public LineState Style { get; set; }
        /// <summary>
        /// Name recorded for the segment's end point; RunMyCustomJig fills it from
        /// MockDatabaseQuery.
        /// </summary>
        public string DatabasePointName { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Left at its default by AddSegment and set by RunMyCustomJig once the matching Line has
        /// been appended to model space.
        /// </summary>
        public ObjectId ObjectId { get; set; }

        public SegmentData()
        {
            // Uses local time, not UTC, taken when the instance is constructed.
            Timestamp = DateTime.Now;
        }
    }

    /// <summary>
    /// Ordered list of committed segments plus the color and style that will be stamped on the next
    /// one; RunMyCustomJig keeps it in step with its own stack of line ids, so Undo removes the
    /// same segment from both.
    /// </summary>
    public class PolylineDataModel
    {
        private List<SegmentData> _segments = new List<SegmentData>();

        /// <summary>
        /// Starts at ACI index 1, the same index the Rosso keyword selects, so a fresh model draws
        /// as if Rosso had been chosen.
        /// </summary>
        public Color CurrentActiveColor { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 1);
        public LineState CurrentActiveStyle { get; set; }

        /// <summary>
        /// Copies the current active color and style into the new segment, so reassigning them
        /// later affects only segments added afterwards. The returned object is the one stored in
        /// the list, so setting its ObjectId afterwards updates the model.
        /// </summary>
        public SegmentData AddSegment(Point3d start, Point3d end, string dbName)
        {
            var segment = new SegmentData
            {
                StartPoint = start,
                EndPoint = end,
                SegmentColor = CurrentActiveColor,
                Style = CurrentActiveStyle,
                DatabasePointName = dbName
            };
            _segments.Add(segment);
            return segment;
        }

        public void RemoveLastSegment()
        {
            // On an empty list this returns without throwing and the list stays empty.
            if (_segments.Count > 0)
            {
                _segments.RemoveAt(_segments.Count - 1);
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers that add or remove items change
        /// the model.
        /// </summary>
        public List<SegmentData> GetFullModel() => _segments;

        public void ExportSummary()
        {
            foreach (var seg in _segments)
            {
                // Writes the color as its ACI index and the style through its ToString.
                Console.WriteLine($"Punto: {seg.DatabasePointName} | Colore: {seg.SegmentColor.ColorIndex} | Stile: {seg.Style}");
            }
        }
    }


    // --- Il Jig Rubber Band asservito al Model ---

    public class MySegmentJig : EntityJig
    {
        private Line _line;
        /// <summary>
        /// Last sampled cursor position. It starts at the line's end, which equals its start for a
        /// new preview, so an unmoved cursor reports NoChange.
        /// </summary>
        private Point3d _tempPoint;

        public MySegmentJig(Line line) : base(line)
        {
            _line = line;
            _tempPoint = line.EndPoint;
        }

        /// <summary>
        /// Keyword input returns OK without moving the point, so Drag can finish with a keyword
        /// result. A position within 0.001 drawing units of the last sample returns NoChange, which
        /// skips Update and the redraw.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts = new JigPromptPointOptions("\nProssimo punto [Undo/Rosso/Verde/Nero/Continuo/Tratteggiato/Punteggiato]: ");
            opts.Keywords.Add("Undo");
            opts.Keywords.Add("Rosso");
            opts.Keywords.Add("Verde");
            opts.Keywords.Add("Nero");
            opts.Keywords.Add("Continuo");
            opts.Keywords.Add("Tratteggiato");
            opts.Keywords.Add("Punteggiato");
            opts.Keywords.Add("Fine");
            // Accept3dCoordinates lets typed input include a Z value.
            opts.UserInputControls = UserInputControls.Accept3dCoordinates;

            PromptPointResult res = prompts.AcquirePoint(opts);
            if (res.Status == PromptStatus.Keyword)
                return SamplerStatus.OK;

            if (res.Value.DistanceTo(_tempPoint) < 0.001)
                return SamplerStatus.NoChange;

            _tempPoint = res.Value;
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Runs after Sampler returns OK; moving only the end point keeps the preview anchored at
        /// the last committed point.
        /// </summary>
        protected override bool Update()
        {
            _line.EndPoint = _tempPoint;
            return true;
        }

        /// <summary>
        /// Exposes the line's current endpoints so the caller can read the final position after
        /// Drag returns.
        /// </summary>
        public Point3d EndPoint => _line.EndPoint;
        public Point3d StartPoint => _line.StartPoint;
    }


    internal class PolylineJig
    {
        // --- Mock Database Query & Renderer ---

        private static string MockDatabaseQuery(Point3d pt) => $"Point_{pt.X:F0}_{pt.Y:F0}";


        /// <summary>
        /// Returns true if the linetype is already in the drawing's linetype table or can be loaded
        /// from anls.lin. Any exception from loading yields false, and the callers then fall back
        /// to Continuous.
        /// </summary>
        private static bool EnsureLinetypeExists(string linetypeName,Database db)
        {
            using (Transaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                LinetypeTable ltt = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                // Controlla se esiste già nel profilo attuale
                if (ltt.Has(linetypeName))
                {
                    return true;
                }

                try
                {
                    // Carica da file system (il percorso dovrebbe essere fornito dal tuo file .anls / setup)
                    db.LoadLineTypeFile(linetypeName, "anls.lin");

                    return true;
                }
                catch
                {
                    // Se non riesci a caricarlo dal file catastrale, cade l'operazione
                    return false;
                }
            }
        }


        /// <summary>
        /// Raised by RunModelJig with the finished model as sender; RunMyCustomJig instead calls
        /// the delegate passed to it.
        /// </summary>
        public static event EventHandler EndProcess;

        public static void RunMyCustomJig(EventHandler cEndProcess)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Imposta il fattore di scala base per la significatività delle righe personalizzate
            Application.SetSystemVariable("LTSCALE", 1.0);
            // Global linetype scaling is set to 1 here, so the pattern size of each committed line
            // comes from the LinetypeScale set on that line below.
            Application.SetSystemVariable("MSLTSCALE", 1);
            Application.SetSystemVariable("CELTSCALE", 1.0);


            PolylineDataModel model = new PolylineDataModel();
            // Runs parallel to the model's segment list: each commit pushes to both and each Undo
            // pops both, so the top id matches the last segment.
            List<ObjectId> committedLineIds = new List<ObjectId>(); // Stack per la funzione UNDO 

            // 1. Richiesta punto coordinata iniziale
            PromptPointResult startPres = ed.GetPoint("\nSeleziona punto di partenza: ");
            // Cancelling the first point returns before any lock, transaction or callback.
            if (startPres.Status != PromptStatus.OK) return;
            // Anchor for the next preview line; it advances on each commit and moves back on Undo.
            Point3d lastCommittedPoint = startPres.Value;

            bool continueLoop = true;

            using (Program.PromptMng.LockIfNeeded(doc))
            {
                // One transaction covers every segment and every undo in the session, and nothing
                // is committed to the database until the loop ends.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                    while (continueLoop)
                    {
                        // Crea geometria dummy per il Jig e applica stile attivo
                        Line tempLine = new Line(lastCommittedPoint, lastCommittedPoint);
                        // A new preview line is built on each pass, so a color or style keyword
                        // chosen on the previous pass shows at once.
                        tempLine.Color = model.CurrentActiveColor;


                        // The preview keeps the default LinetypeScale; the length-based scale is
                        // applied only to the committed clone below.
                        if (model.CurrentActiveStyle == LineState.Dashed && EnsureLinetypeExists("TRATTEGGIATA", db))
                        {
                            tempLine.Linetype = "TRATTEGGIATA";
                        }
                        else if (model.CurrentActiveStyle == LineState.Dotted && EnsureLinetypeExists("PUNTO", db))
                        {
                            tempLine.Linetype = "PUNTO";
                        }
                        else
                        {
                            tempLine.Linetype = "Continuous";
                        }

                        MySegmentJig jig = new MySegmentJig(tempLine);
                        // Drag returns OK for a picked point, Keyword for any of the sampler's
                        // keywords, and another status such as Cancel otherwise; each case is
                        // handled below.
                        PromptResult jigRes = ed.Drag(jig);

                        if (jigRes.Status == PromptStatus.OK)
                        {
                            // Mock query

                            string returnedDbName = MockDatabaseQuery(jig.EndPoint);

                            // Committa il segmento nel modello dati

                            SegmentData segObj = model.AddSegment(jig.StartPoint, jig.EndPoint, returnedDbName);

                            // Committa in AutoCAD finale
                            Line finalLine = (Line)tempLine.Clone();



                            // ---------------------------------------------------------
                            // Impostazione tipi linea custom

                            double segmentLength = jig.StartPoint.DistanceTo(jig.EndPoint);

                            // The scale grows with segment length, so each line shows the same
                            // number of pattern repeats. For example, a 50-unit dashed segment
                            // gets scale 5, a 50-unit dotted one gets scale 10, and continuous
                            // lines keep 1.
                            if (model.CurrentActiveStyle == LineState.Dashed && EnsureLinetypeExists("TRATTEGGIATA", db))
                            {
                                finalLine.Linetype = "TRATTEGGIATA";
                                // Nota: la variabile si chiama LinetypeScale
                                finalLine.LinetypeScale = segmentLength / 10.0;
                            }
                            else if (model.CurrentActiveStyle == LineState.Dotted && EnsureLinetypeExists("PUNTO", db))
                            {
                                finalLine.Linetype = "PUNTO";
                                finalLine.LinetypeScale = segmentLength / 5.0;
                            }
                            else
                            {
                                finalLine.Linetype = "Continuous";
                                finalLine.LinetypeScale = 1.0;
                            }
                            // ---------------------------------------------------------


                            ObjectId lineId = btr.AppendEntity(finalLine);
                            // Registers the new line with the transaction so it is saved when
                            // tr.Commit runs.
                            tr.AddNewlyCreatedDBObject(finalLine, true);
                            committedLineIds.Add(lineId);
                            segObj.ObjectId = lineId; // Il modello mantiene la traccia dell'oggetto

                            // Flush obbligatorio per il rendering
                            tr.TransactionManager.QueueForGraphicsFlush();
                            // Flushing and updating the screen make the committed line visible
                            // while the transaction is still open.
                            doc.TransactionManager.FlushGraphics();
                            ed.UpdateScreen();

                            // The next preview starts at this end, chaining the segments end to
                            // start.
                            lastCommittedPoint = jig.EndPoint;
                        }
                        else if (jigRes.Status == PromptStatus.Keyword)
                        {
                            // A keyword that matches no case leaves all state unchanged, and the
                            // loop simply prompts again.
                            string keyword = jigRes.StringResult;

                            // Comandi runtime concatenati
                            switch (keyword)
                            {
                                case "Rosso":
                                    // The color keywords store ACI indexes 1, 7 and 3, which apply
                                    // from the next preview onward.
                                    model.CurrentActiveColor = Color.FromColorIndex(ColorMethod.ByAci, 1);
                                    break;
                                case "Nero":
                                    model.CurrentActiveColor = Color.FromColorIndex(ColorMethod.ByAci, 7);
                                    break;
                                case "Verde":
                                    model.CurrentActiveColor = Color.FromColorIndex(ColorMethod.ByAci, 3);
                                    break;
                                case "Tratteggiato":
                                    model.CurrentActiveStyle = LineState.Dashed;
                                    break;
                                case "Punteggiato":
                                    model.CurrentActiveStyle = LineState.Dotted;
                                    break;
                                case "Continuo":
                                    model.CurrentActiveStyle = LineState.Continuous;
                                    break;
                                case "Fine":
                                    // Ends the loop after this pass; the lines already drawn are
                                    // still committed below.
                                    continueLoop = false;
                                    break;
                                case "Undo":
                                    // When nothing has been drawn, Undo does nothing.
                                    if (committedLineIds.Count > 0)
                                    {

                                        // -----   recupera e cancella oggetto  -----
                                        ObjectId lastId = committedLineIds[committedLineIds.Count - 1];
                                        // The line was created in this same transaction, so it can
                                        // be reopened for write and erased before the commit.
                                        Entity entityOfPoint = (Entity)tr.GetObject(lastId, OpenMode.ForWrite);
                                        entityOfPoint.Erase();

                                        committedLineIds.RemoveAt(committedLineIds.Count - 1);
                                        model.RemoveLastSegment();

                                        // The anchor returns to the end of the new last line, or
                                        // to the original start point once every segment is
                                        // undone. For example, after drawing A→B→C and undoing
                                        // once, the next preview starts at B.
                                        if (committedLineIds.Count > 0)
                                        {
                                            Line prevLine = (Line)tr.GetObject(committedLineIds[committedLineIds.Count - 1], OpenMode.ForRead);
                                            lastCommittedPoint = prevLine.EndPoint;
                                        }
                                        else
                                        {
                                            lastCommittedPoint = startPres.Value;
                                        }

                                        tr.TransactionManager.QueueForGraphicsFlush();
                                        doc.TransactionManager.FlushGraphics();
                                        // Regen redraws the whole drawing so the erased line
                                        // disappears from the display.
                                        ed.Regen();
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Cancel or any other status ends the session, but the segments
                            // already drawn are kept because the transaction is still committed.
                            continueLoop = false;
                        }
                    }
                    tr.Commit();
                }

                // Invocazione evento passando l'oggetto Model finito
                if (cEndProcess != null)
                {
                    // The callback receives the model as sender, after the transaction has been
                    // committed.
                    cEndProcess(model, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Runs the same kind of interactive drawing through PolylineModelJig, starting with an
        /// auto-contrast continuous style on layer 0.
        /// </summary>
        public static void RunModelJig()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptPointResult firstRes = ed.GetPoint("\nPrimo punto: ");
            if (firstRes.Status != PromptStatus.OK) return;

            PolylineStyleModel style = new PolylineStyleModel
            {
                ColorMode = LineColorMode.AutoContrast,
                LinePattern = LinePattern.Continuous
            };

            PolylineModelJig jig = new PolylineModelJig(ed, db, firstRes.Value, style, "0");

            // Example: a keyword such as Undo on an open model drags again; keyword F ends the
            // loop because its status is not OK; an OK pick on an open model commits
            // LastCommittedPoint and drags again.
            while (true)
            {
                var drag = ed.Drag(jig);

                // Undo, Colore and Linea are carried out by the sampler and the drag goes on;
                // Chiudi has closed the model there.
                if (drag.Status == PromptStatus.Keyword && drag.StringResult != "F" && !jig.Model.IsClosed)
                    continue;

                // The loop stops on any other non-OK drag or once the model is closed with at
                // least two points.
                if (drag.Status != PromptStatus.OK ||
                    (jig.Model.Points.Count >= 2 && jig.Model.IsClosed))
                    break;

                // The picked point is committed, which fixes it as a vertex before the next drag.
                if (jig.Model.Points.Count > 0 && !jig.Model.IsClosed)
                {
                    // This runs only once the model holds at least one point; with an empty point
                    // list nothing is committed on this pass.
                    jig.CommitPoint(jig.LastCommittedPoint);
                }
            }

            // Runs on every exit from the loop, including a cancel, and passes the model as
            // sender.
            EndProcess?.Invoke(jig.Model, EventArgs.Empty);
        }
    }

    public class PolylinePointModel
    {
        public int Order { get; set; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public string PointName { get; set; }

        public DateTime Timestamp { get; set; }

        // ------------------------------------------------------------
        // UTILITY
        // ------------------------------------------------------------
        public override string ToString()
        {
            // Coordinates show up to three decimals with the current culture's separator. For
            // example, Order 2 at (1.23456, 4, 0) named P gives "#2 (1.235, 4, 0) [P]".
            return $"#{Order} ({X:0.###}, {Y:0.###}, {Z:0.###}) [{PointName}]";
        }
    }
}
