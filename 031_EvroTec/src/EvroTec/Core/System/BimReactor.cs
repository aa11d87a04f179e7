/*
 * Turns AutoCAD command events from every open document into deferred, batched work on the BIM
 * model. Start attaches handlers to the documents open now and to each one created later, and Stop
 * detaches them. Grip-edit commands put BimOverruleContext into grip-edit mode with the selected
 * wall when they start, and back to idle when they end or fail. Geometry and undo/redo commands
 * only set flags and subscribe one Idle handler. Under a document lock, that handler rebuilds the
 * caches, applies a pending window grip move, optionally runs topology and window repositioning,
 * then regenerates.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Graphics;
using EvroTec.Core.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.System
{
    /// <summary>
    /// Gestisce gli eventi globali di AutoCAD per triggerare l'unità topologica.
    /// </summary>
    public static class BimReactor
    {
        /// <summary>
        /// Makes Start and Stop idempotent, so each open document gets one set of handlers.
        /// </summary>
        private static bool _isActive = false;

        // Debounce: se più comandi di modifica (es. MOVE) attivati di seguito,
        // schedula un solo Regen + topologia al termine del ciclo Idle.
        private static bool _pendingRecalc = false;

        // Comandi che cambiano la geometria delle entità → ricalcolo completo
        private static readonly HashSet<string> _geometryCommands = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "MOVE", "STRETCH", "ROTATE", "SCALE", "MIRROR",
            "GRIP_STRETCH", "GRIP_MOVE", "GRIP_ROTATE", "GRIP_SCALE",
            "ERASE", "DELETE",
            "WALL_DRAW", "WALL_EDIT", "WINDOW_ADD"
        };

        // Comandi undo/redo → solo Regen
        private static readonly HashSet<string> _undoRedoCommands = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "U", "UNDO", "REDO"
        };

        // Comandi grip-edit: entrano in modalità GripEditing per il guard
        private static readonly HashSet<string> _gripCommands = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "GRIP_STRETCH", "GRIP_MOVE", "GRIP_ROTATE", "GRIP_SCALE"
        };

        // Flag: se true, aggiunge TopologyOrchestrator al Regen programmato.
        private static bool _fullRecalcPending = false;

        public static void Start()
        {
            // _isActive is set only after every current document is attached and the collection
            // events are hooked.
            if (_isActive) return;

            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated += OnDocumentCreated;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDestroyed += OnDocumentDestroyed;

            foreach (Autodesk.AutoCAD.ApplicationServices.Document doc in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                AttachDocument(doc);
            }

            _isActive = true;
        }

        public static void Stop()
        {
            if (!_isActive) return;

            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated -= OnDocumentCreated;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDestroyed -= OnDocumentDestroyed;

            foreach (Autodesk.AutoCAD.ApplicationServices.Document doc in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                DetachDocument(doc);
            }

            _isActive = false;
        }

        private static void OnDocumentCreated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            if (e.Document != null) AttachDocument(e.Document);
        }

        private static void OnDocumentDestroyed(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            if (e.Document != null) DetachDocument(e.Document);
        }

        /// <summary>
        /// Each call adds one more subscription per event, so a document must be attached only
        /// once. Start and OnDocumentCreated rely on that.
        /// </summary>
        private static void AttachDocument(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            doc.CommandWillStart += OnCommandWillStart;
            doc.CommandEnded += OnCommandEnded;
            doc.CommandFailed += OnCommandFailed;
        }

        private static void DetachDocument(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            doc.CommandWillStart -= OnCommandWillStart;
            doc.CommandEnded -= OnCommandEnded;
            doc.CommandFailed -= OnCommandFailed;
        }

        // ------------------------------------------------------------------ //
        //  CommandWillStart: entra in GripEditing se è un comando grip.
        //  Usa SelectImplied() per leggere le selezioni appena confermate
        //  (non ancora modificate dal comando).
        // ------------------------------------------------------------------ //
        private static void OnCommandWillStart(object sender, CommandEventArgs e)
        {
            // A null command name becomes empty, which matches none of the command sets.
            string cmd = e.GlobalCommandName ?? string.Empty;
            if (!_gripCommands.Contains(cmd)) return;

            try
            {
                var doc = sender as Autodesk.AutoCAD.ApplicationServices.Document;
                if (doc?.Database == null) return;

                // Identifica l'ObjectId del muro in grip-edit
                WallModel  gripWall    = null;
                ObjectId   gripId      = ObjectId.Null;

                try
                {
                    // Reads the pickfirst selection as the grip command starts. Only the first
                    // selected object is used; with two walls selected, only the first enters
                    // grip-edit.
                    var selResult = doc.Editor.SelectImplied();
                    if (selResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK &&
                        selResult.Value != null && selResult.Value.Count > 0)
                    {
                        gripId = selResult.Value[0].ObjectId;
                        if (!gripId.IsNull)
                        {
                            // Prova prima cache muri (cheap check)
                            gripWall = BimOverrule.GetLastKnown(gripId);
                            if (gripWall == null)
                            {
                                using (var ent = gripId.Open(OpenMode.ForRead) as Entity)
                                    gripWall = BIM.Data.WallRepository.Peek(ent, false);
                            }
                        }
                    }
                }
                catch { /* ignora selection failures */ }

                // Grip-edit mode is entered only when the selection resolved to a wall model. Any
                // other selection leaves the context unchanged.
                if (gripWall != null && !gripId.IsNull)
                {
                    Graphics.BimOverruleContext.EnterGripEdit(gripWall, gripId);
                }
            }
            catch { /* non bloccare AutoCAD per un errore nel reattore */ }
        }

        // ------------------------------------------------------------------
        //  OnCommandEnded: logica decisionale unificata.
        // ------------------------------------------------------------------
        private static void OnCommandEnded(object sender, CommandEventArgs e)
        {
            // Grip commands are also in the geometry set. Ending a grip edit therefore first
            // returns the context to idle, then schedules a full recalculation. Commands in
            // neither set are ignored.
            string cmd = e.GlobalCommandName ?? string.Empty;

            // Uscita immediata da GripEditing per tutti i comandi grip
            if (_gripCommands.Contains(cmd))
                Graphics.BimOverruleContext.EnterIdle();

            if (_geometryCommands.Contains(cmd))
            {
                ScheduleRecalc(fullRecalc: true);   // move/stretch/delete → ricalcolo completo
                return;
            }

            if (_undoRedoCommands.Contains(cmd))
            {
                ScheduleRecalc(fullRecalc: false);  // undo/redo → solo regen, nessuna topologia
                return;
            }
        }

        // ------------------------------------------------------------------
        //  OnCommandFailed: ESC durante un grip-edit o comando geometria.
        // ------------------------------------------------------------------
        private static void OnCommandFailed(object sender, CommandEventArgs e)
        {
            // A failed command never requests topology. Even so, a full request already pending
            // from an earlier command still runs in the same Idle pass.
            string cmd = e.GlobalCommandName ?? string.Empty;

            // Grip-edit cancellato: uscita forzata da GripEditing
            if (_gripCommands.Contains(cmd))
                Graphics.BimOverruleContext.EnterIdle();

            // Qualsiasi tentativo di modifica fallito: ripristina stato
            if (_geometryCommands.Contains(cmd) || _undoRedoCommands.Contains(cmd))
                ScheduleRecalc(fullRecalc: false);
        }

        // ------------------------------------------------------------------
        //  ScheduleRecalc: mette in coda il recalc senza bloccare il comando.
        //  Il lock viene acquisito in OnIdleExecuteTopology, NON qui nell'evento.
        //  Se fullRecalc=true, OnIdleExecuteTopology esegue anche TopologyOrchestrator.
        // ------------------------------------------------------------------
        private static void ScheduleRecalc(bool fullRecalc)
        {
            // Only ever raises the flag. If MOVE ends and UNDO follows before the next Idle, one
            // pass runs and it includes topology.
            if (fullRecalc) _fullRecalcPending = true;

            // The Idle handler is added once per pending pass. Further requests before it runs
            // only merge into the flags.
            if (!_pendingRecalc)
            {
                _pendingRecalc = true;
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += OnIdleExecuteTopology;
            }
        }

        // ------------------------------------------------------------------
        //  OnIdleExecuteTopology: copre move/reshape/undo distinguendo l'ambito.
        //  fullRecalc=true  → rescan + TopologyOrchestrator + WindowReposition.
        //  fullRecalc=false → solo rescan + Regen (undo/redo/grip cancel).
        // ------------------------------------------------------------------
        private static void OnIdleExecuteTopology(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= OnIdleExecuteTopology;
            // The pending flag is cleared before any work, so a request made after this point
            // subscribes a fresh pass.
            _pendingRecalc = false;

            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Returning here leaves _fullRecalcPending untouched, so a full request carries over
            // to the next scheduled pass.
            if (doc == null) return;

            bool fullRecalc = _fullRecalcPending;
            _fullRecalcPending = false;

            try
            {
                // The lock is taken here in the Idle event, not in the command event that
                // scheduled the work.
                using (doc.LockDocument())
                {
                    // Invalida cache muri
                    BimOverrule.ClearCache();

                    // Ricostruisci le cache di finestre e aperture dal DB attivo.
                    WindowRepository.RebuildCache(doc.Database);
                    // Caches are rebuilt from the active database before the pending grip update,
                    // so the window load below sees current data.
                    OpeningBlockRepository.RebuildCache(doc.Database);

                    // Applica lo spostamento finestra accumulato durante il grip
                    if (WindowGripOverrule.ConsumePendingUpdate(out ObjectId pendingId, out double pendingCenter))
                        ApplyPendingWindowGrip(doc.Database, pendingId, pendingCenter);

                    if (fullRecalc)
                    {
                        // Topology runs first, then windows are realigned to their host walls.
                        TopologyOrchestrator.Run(doc.Database);
                        WindowReposition.RunAll(doc.Database); // riallinea all'HostWall
                    }

                    // Regen runs on every pass, whether light or full.
                    doc.Editor.Regen();
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported to the command line. The using block has already
                // released the lock.
                doc.Editor.WriteMessage("\n[EvroTec] Errore reattore: " + ex.Message);
            }
        }

        // ------------------------------------------------------------------
        //  ApplyPendingWindowGrip: salva il nuovo centro della finestra
        //  e ridisegna la sua polilinea sul muro ospite.
        // ------------------------------------------------------------------
        private static void ApplyPendingWindowGrip(Database db, ObjectId windowId, double newCenter)
        {
            // A null or erased window id makes this a no-op.
            if (windowId.IsNull || windowId.IsErased) return;

            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    WindowModel window = WindowRepository.Load(tr, windowId);
                    if (window == null) { tr.Commit(); return; }

                    // The unclamped center is saved first. If any lookup below fails, the early
                    // Commit keeps that value.
                    window.CenterParam = newCenter;
                    WindowRepository.Save(tr, windowId, window);

                    WindowStyle windowStyle = WindowStyleManager.Get(window.StyleName);
                    if (windowStyle == null) { tr.Commit(); return; }

                    ObjectId wallId = WindowRepository.HandleToObjectId(db, window.HostWallHandle);
                    if (wallId.IsNull || wallId.IsErased) { tr.Commit(); return; }

                    var wallCurve = (Curve)tr.GetObject(wallId, OpenMode.ForRead);
                    WallModel wall = WallRepository.Load(tr, wallId);
                    if (wall == null) { tr.Commit(); return; }

                    Styles.WallStyle wallStyle = Styles.StyleManager.Get(wall.Style.StyleName);
                    if (wallStyle == null) { tr.Commit(); return; }

                    // Derives the two side offsets of the wall from the style thickness and the
                    // justification offset.
                    BimGeomUtils.ComputeOffsets(wallStyle.Thickness, wall.Params.JustificationOffset, out double offsetA, out double offsetB);
                    double halfWidth = windowStyle.Width / 2.0;
                    // This is the straight distance between the curve's endpoints. For a curved
                    // wall it is shorter than the arc.
                    double wallLength = wallCurve.StartPoint.DistanceTo(wallCurve.EndPoint);
                    // The requested center is clamped using half the window width and that length,
                    // then saved again over the raw value.
                    double center = WindowGeomUtils.ClampCenterParam(newCenter, halfWidth, wallLength);
                    window.CenterParam = center;
                    WindowRepository.Save(tr, windowId, window);
                    Point3d[] corners = WindowGeomUtils.ComputeRectangle(wallCurve, center, windowStyle.Width, offsetA, offsetB);

                    // The window id refers to the outline polyline itself, which is rewritten with
                    // the new rectangle corners.
                    var outline = (Polyline)tr.GetObject(windowId, OpenMode.ForWrite);
                    WindowGeomUtils.UpdatePolyline(outline, corners);
                    // Flags the outline's graphics as changed so the new shape is redrawn.
                    outline.RecordGraphicsModified(true);
                    tr.Commit();
                }
            }
            catch { /* non bloccare AutoCAD per un errore nel reattore */ }
        }
    }
}
