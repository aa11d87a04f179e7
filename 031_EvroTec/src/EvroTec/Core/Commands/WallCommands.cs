/*
 * Implements the AutoCAD wall commands. WALL_DRAW draws chained wall segments with a jig that
 * snaps to existing walls. WALL_EDIT changes an existing wall's style, height, justification and
 * normal flip through command-line prompts, and ExecuteWallEditEX does the same through a modal
 * dialog. WALL_TEST_CURVE builds a wall along a fixed spline. Wall data is loaded and saved
 * through WallRepository inside transactions, and a missing style is created on demand by
 * EnsureStyleExists. After every change the overrule cache is cleared and TopologyOrchestrator
 * runs before the regen. GetWallProxies turns existing walls into disposable snap proxies, which
 * the draw loop rebuilds after each segment.
 */
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using EvroTec.Core.BIM.Factory;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Snap;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Commands;
using EvroTec.Gui.Wizard.PBWallEditDialog;
using WallStyle = EvroTec.Core.Styles.WallStyle;
using Res = EvroTec.Properties.Resource;

namespace EvroTec.Core.Commands
{
    /// <summary>
    /// The instance methods are the command entry points; each takes the active document and passes
    /// it to a static Execute method that can also be called directly.
    /// </summary>
    public class WallCommands
    {
        /// <summary>
        /// Comando primario per disegnare muri in sequenza: l'utente indica il punto iniziale e i punti
        /// successivi, che vengono agganciati ai muri esistenti tramite <see cref="BimSnapEngine"/>.
        /// Stile, altezza e justification derivano dai parametri correnti.
        /// </summary>
        [CommandMethod("WALL_DRAW")]
        public void WallDraw()
        {
            // The parameters are built from the current style, so a plain WALL_DRAW uses whatever
            // style, height and justification were last set.
            ExecuteWallDraw(Application.DocumentManager.MdiActiveDocument, WallAddParams.FromCurrentStyle());
        }

        /// <summary>Esegue il comando WALL_DRAW con i parametri indicati.</summary>
        public static void ExecuteWallDraw(Document doc, WallAddParams p)
        {
            Editor ed = doc.Editor;
            Database db = doc.Database;


            // Valida che lo stile esista, altrimenti avvia la procedura di creazione guidata
            var targetStyle = EnsureStyleExists(ed, db, p.StyleName);
            // A null style means either a blank name or a cancelled thickness prompt in
            // EnsureStyleExists; in both cases nothing is drawn.
            if (targetStyle == null)
                return; // Utente ha abbandonato (ESC)

            // Applica i parametri allo stile corrente e salva gli stili nel database.
            p.ApplyToCurrentStyle();
            StyleManager.EnsureLoadedAndSave(db);

            // Raccoglie i proxy dei muri gia presenti per lo snap.
            var existingProxies = GetWallProxies(db);

            // The finally block below disposes whatever proxy list is current at exit, including
            // lists rebuilt inside the loop.
            try
            {
                // 1. Richiede il punto iniziale
                var resFirst = ed.GetPoint(Res.msgWallStart);
                if (resFirst.Status != PromptStatus.OK)
                    return;

                // Z is forced to 0 so that every wall starts on the XY plane, whatever elevation
                // the picked point had.
                Point3d rawFirst = new Point3d(resFirst.Value.X, resFirst.Value.Y, 0);

                var startRes    = BimSnapEngine.EvaluateStartPoint(rawFirst, existingProxies);
                // If the snap engine finds nothing, the raw picked point is used unchanged as the
                // first vertex.
                Point3d snappedFirst = startRes.IsActive ? startRes.SnappedPoint : rawFirst;

                // 2. Mostra il riepilogo dello stile corrente.
                ed.WriteMessage("\n  " + string.Format(Res.wallMsgStyleSummary, WallCurrentStyle.Summary()));

                // 3. Il layer corrente identifica il livello da cui ricavare l'altezza del muro.
                string levelName;
                // An open-close transaction is used only to read the current layer name, which
                // then serves as the level name for height lookup and for the created walls.
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    levelName = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                    tr.Commit();
                }

                var levelData = LevelManager.Get(levelName);
                // The requested height wins only if it is positive and the level is unknown or has
                // a different height; otherwise the level height is used. For example, with
                // p.WallHeight 3.0 on a level of 2.7 the wall is 3.0 high, and with p.WallHeight 0
                // it takes 2.7.
                double wallHeight = p.WallHeight > 0 && (!LevelManager.HasLevel(levelName) || p.WallHeight != levelData.LevelHeight)
                                    ? p.WallHeight
                                    : levelData.LevelHeight;

                // La justification parte dai parametri correnti.
                double workingJust = p.JustificationOffset;

                // Each pass draws one segment and chains the next one from its end point; the loop
                // ends only through a return on cancel or error.
                while (true)
                {
                    // Linea di lavoro del jig
                    Line jigLine = new Line(snappedFirst, snappedFirst);

                    // A fresh model is built per segment, carrying the justification chosen so
                    // far, so a flip made on one segment carries over to the following ones.
                    var wallModel = new WallModel
                    {
                        Style  = { StyleName = p.StyleName },
                        Params = { WallHeight = wallHeight, BaseHeight = 0, JustificationOffset = workingJust }
                    };

                    // Draw con JIG che calcola l'allineamento
                    PromptResult drag;
                    // Any exception from the jig ends the command without a message; the outer
                    // finally still releases the proxies.
                    try
                    {
                        // Una risposta vuota inverte la justification e ripete il jig.
                        do
                        {
                            // A new jig is created for every drag, so after a flip it starts from
                            // the updated model.
                            var jigger = new BimLineJig(jigLine, wallModel, existingProxies);
                            drag = ed.Drag(jigger);
                            // An empty answer (None) does not end drawing: it flips the
                            // justification and the do-while repeats the drag.
                            if (drag.Status == PromptStatus.None)
                            {
                                double jk = wallModel.Params.JustificationOffset;
                                // The flip is binary: an offset below 0.5 becomes 1.0 and anything
                                // else becomes 0.0. For example, 0.0 becomes 1.0, 1.0 becomes 0.0,
                                // and a centred 0.5 becomes 0.0.
                                wallModel.Params.JustificationOffset = jk < 0.5 ? 1.0 : 0.0;
                                workingJust = wallModel.Params.JustificationOffset;
                                // The updated model is also stored in the jig's static field
                                // before the next drag starts.
                                BimLineJig.CurrentJigModel = wallModel;
                            }
                        }
                        while (drag.Status == PromptStatus.None);
                    }
                    catch
                    {
                        return;
                    }

                    // Cancel or any other non-OK status ends the command; the segments already
                    // created stay in the drawing.
                    if (drag.Status != PromptStatus.OK)
                        return;

                    // Aggancia il punto finale (proiettato sul piano XY) ai muri esistenti
                    var snapRes = BimSnapEngine.Evaluate(new Point3d(jigLine.EndPoint.X, jigLine.EndPoint.Y, 0), snappedFirst, existingProxies);
                    // The end point is snapped to existing walls, and the snapped point is only
                    // accepted if it stays at least 0.001 from the start.
                    if (snapRes.IsActive)
                    {
                        // This keeps a snap from collapsing a real segment onto its own start
                        // point.
                        if (snapRes.SnappedPoint.DistanceTo(snappedFirst) >= 0.001)
                        {
                            jigLine.EndPoint = snapRes.SnappedPoint;
                        }
                    }

                    // Ignora i segmenti di lunghezza nulla
                    if (jigLine.EndPoint.DistanceTo(snappedFirst) < 0.001)
                    {
                        // A segment shorter than 0.001 creates no wall; the start is set to the
                        // end point and the loop asks again from there.
                        snappedFirst = jigLine.EndPoint;
                        continue;
                    }

                    try
                    {
                        // The wall is created from the jig line inside its own transaction, with
                        // the model's style, height (base 0), justification and the current layer
                        // as level.
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            new WallFactory(db)
                                .WithStyle(wallModel.Style.StyleName)
                                .WithHeight(wallModel.Params.WallHeight, 0d)
                                .WithJustification(wallModel.Params.JustificationOffset)
                                .WithLevel(levelName)
                                .Create(jigLine, tr);
                            // If creation throws, the command ends; the transaction is disposed
                            // without being committed.
                            tr.Commit();
                        }
                    }
                    catch { return; }

                    // Once the wall exists, the overrule returns to idle and its geometric cache
                    // is cleared before topology runs, so the next display uses the new shape.
                    BimOverruleContext.EnterIdle();
                    // Invalida il cache proxy geometrico (forma fisica cambiata dall'aggiunta del muro)
                    BimOverrule.ClearCache();
                    TopologyOrchestrator.Run(db);

                    ed.Regen();

                    // The next segment starts exactly where this one ended, so consecutive walls
                    // share their vertices.
                    snappedFirst = jigLine.EndPoint;
                    // Ricostruisce i proxy per lo snap includendo il nuovo muro
                    foreach (var pr in existingProxies) pr.Dispose();
                    // The proxies are disposed and rebuilt so the next snap also sees the wall
                    // just created.
                    existingProxies = GetWallProxies(db);
                }
            }
            finally
            {
                // The overrule is set to idle on every exit path, including cancel and error
                // returns.
                BimOverruleContext.EnterIdle();
                // Rilascia i proxy temporanei
                foreach (var pr in existingProxies) pr.Dispose();
            }
        }

        /// <summary>
        /// Comando per modificare i parametri di un muro esistente (Stile, Altezza, Allineamento,
        /// Normale) tramite prompt da riga di comando.
        /// </summary>
        [CommandMethod("WALL_EDIT")]
        public void WallEdit()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // WALL_EDIT uses the prompt-based ExecuteWallEdit, not the dialog-based
            // ExecuteWallEditEX.
            ExecuteWallEdit(doc);
        }

        /// <summary>
        /// Dialog-based edit: it selects a wall or its solid, loads its model, lets
        /// PBWallEditDialog change the four parameters, saves them, marks the wall dirty and
        /// regenerates its 3D solid.
        /// </summary>
        public static void ExecuteWallEditEX(Document doc)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Carica livelli e stili del disegno
            LevelManager.EnsureLoaded(db);
            // Levels and styles are loaded first so that the dialog's style list and the style
            // lookups below see this drawing's data.
            StyleManager.EnsureLoadedAndSave(db);

            // 1. Selezione del muro esistente
            PromptEntityOptions peo = new PromptEntityOptions("\n" + Res.cmdStrSelectWallToModify);
            peo.SetRejectMessage("\n" + Res.cmdStrSelectWallToModifyReject);
            // The filter accepts lines, arcs, splines and 3D solids; the true flag also admits
            // derived classes.
            peo.AddAllowedClass(typeof(Line), true);
            peo.AddAllowedClass(typeof(Arc), true);
            peo.AddAllowedClass(typeof(Spline), true);
            peo.AddAllowedClass(typeof(Solid3d), true);
            peo.AllowNone = false;

            var peres = ed.GetEntity(peo);
            if (peres.Status != PromptStatus.OK)
                return;

            // Se l'utente ha selezionato il solido 3D derivato dal muro, risale alla curva sorgente
            // che contiene i dati BIM. In caso contrario usa direttamente l'entità.
            ObjectId wallId;
            WallModel wallModel;
            string   wallLayer;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The as-cast returns null for any curve, so only a selected solid goes through
                // source lookup; a curve is used as the wall itself.
                var selectedEnt = tr.GetObject(peres.ObjectId, OpenMode.ForRead) as Solid3d;
                if (selectedEnt != null)
                {
                    // L'utente ha selezionato il solido 3D: risale alla curva sorgente
                    wallId = Wall3DCommand.ResolveWallSourceFromSolid(tr, db, selectedEnt);
                    // A solid with no resolvable, live source curve is rejected with a message and
                    // the transaction is aborted.
                    if (wallId.IsNull || wallId.IsErased)
                    {
                        ed.WriteMessage("\n" + Res.cmdStrWallToModifySolidNoRef);
                        tr.Abort();
                        return;
                    }
                }
                else
                {
                    wallId = peres.ObjectId;
                }

                // The chosen entity must carry BIM wall data; a plain curve is rejected here
                // before any model is loaded.
                if (!WallRepository.HasBimData(wallId, tr))
                {
                    ed.WriteMessage("\n" + Res.cmdStrSelectWallToModifyReject);
                    tr.Abort();
                    return;
                }
                tr.Commit();
            }

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // A second transaction loads the full model and the layer; a null model ends the
                // command with a message.
                wallModel = WallRepository.Load(tr, wallId);
                if (wallModel == null)
                {
                    ed.WriteMessage("\n" + Res.cmdStrSelectWallToModifyWallModelNotFind);
                    tr.Abort();
                    return;
                }

                var wallEntity = tr.GetObject(wallId, OpenMode.ForRead) as Entity;
                // The layer is kept for the dirty tracker and for the 3D regeneration, which works
                // per source layer.
                wallLayer = wallEntity.Layer;
                tr.Commit();
            }

            // 3. Apri la Dialog di Editing passando i valori pre-caricati
            var dialog = new PBWallEditDialog(
                new PBWallEditDialogDTO(
                    wallModel.Style.StyleName,
                    wallModel.Params.WallHeight,
                    wallModel.Params.JustificationOffset,
                    wallModel.Params.FlipNormal),
                new PBWallEditDialogOptions(StyleManager.GetStyleNames()));

            // Any dialog result other than OK leaves the wall untouched.
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dialog) != global::System.Windows.Forms.DialogResult.OK)
                return;

            // The style chosen in the dialog goes through EnsureStyleExists, which may prompt for
            // a thickness and create it; cancelling there also aborts the edit.
            var targetStyle2 = EnsureStyleExists(ed, db, dialog.result.StyleName);
            if (targetStyle2 == null)
                return;

            // 5. Aggiorna i dati nel modello di muro in memoria
            wallModel.Style.StyleName         = dialog.result.StyleName;
            wallModel.Params.WallHeight       = dialog.result.WallHeight;
            wallModel.Params.JustificationOffset = dialog.result.JustificationOffset;
            wallModel.Params.FlipNormal       = dialog.result.FlipNormal;

            // The write transaction runs inside an explicit document lock.
            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The BIM type is looked up by the classification "EvroTec.WallStyle" and the
                    // style name; if none is registered, the wall keeps its previous TypeId.
                    var newTypeId = BimTypeRegistry.FindByClassification(tr, db, "EvroTec.WallStyle", dialog.result.StyleName);
                    if (!newTypeId.IsNull) wallModel.BimType.TypeId = newTypeId;
                    WallRepository.Save(tr, wallId, wallModel);
                    tr.Commit();
                }
            }

            // Segna il muro come modificato e salva subito nel DWG.
            BimDirtyTracker.EnsureLoaded(db);
            // The wall is keyed by layer and handle string, and flagged for both geometry and
            // parameter changes before the tracker is flushed to the DWG.
            BimDirtyTracker.MarkDirty(db, wallLayer, wallId.Handle.ToString(),
                BimDirtyTracker.DirtyFlags.Geometry | BimDirtyTracker.DirtyFlags.Params);
            BimDirtyTracker.FlushToDwg(db);

            // Invalida cache proxy PRIMA del regen (forma fisica cambiata).
            BimOverruleContext.EnterIdle();
            // The cache is cleared and topology recomputed before the 3D rebuild and regen, so
            // they work from the edited parameters.
            BimOverrule.ClearCache();
            TopologyOrchestrator.Run(db);

            // 6. Rigenerazione automatica del solido 3D
            try
            {
                // A failure while rebuilding the solids is only reported; the edited parameters
                // stay saved.
                Wall3DCommand.ExecuteWall3D(doc, new WallParams { SourceLayer = wallLayer });
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage("\n  " + string.Format(Res.wallWarnRegen3DFailed, ex.Message));
            }

            ed.Regen();
        }
        /// <summary>
        /// Prompt-based edit: shows the wall's current values, then asks in turn for style, height,
        /// justification and normal flip. Pressing Enter keeps each current value, and cancelling
        /// any prompt leaves the wall unchanged.
        /// </summary>
        public static void ExecuteWallEdit(Document doc)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Carica livelli e stili del disegno
            LevelManager.EnsureLoaded(db);
            StyleManager.EnsureLoadedAndSave(db);

            // 1. Selezione del muro esistente o del solido derivato
            PromptEntityOptions peo = new PromptEntityOptions("\n" + Res.wallPrmSelectWallOrSolid);
            peo.SetRejectMessage("\n  " + Res.wallErrSelectWallReject);
            peo.AddAllowedClass(typeof(Line), true);
            peo.AddAllowedClass(typeof(Arc), true);
            peo.AddAllowedClass(typeof(Spline), true);
            peo.AddAllowedClass(typeof(Solid3d), true);
            peo.AllowNone = false;

            var peres = ed.GetEntity(peo);
            if (peres.Status != PromptStatus.OK)
                return;

            // Se l'utente ha selezionato il solido 3D derivato dal muro, risale alla curva sorgente
            // che contiene i dati BIM. In caso contrario usa direttamente l'entità.
            ObjectId wallId;

            // The same solid-to-source resolution and BIM-data check as in the dialog variant,
            // with more detailed messages.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var selectedEnt = tr.GetObject(peres.ObjectId, OpenMode.ForRead) as Solid3d;
                if (selectedEnt != null)
                {
                    // L'utente ha selezionato il solido 3D: risale alla curva sorgente
                    wallId = Wall3DCommand.ResolveWallSourceFromSolid(tr, db, selectedEnt);
                    if (wallId.IsNull || wallId.IsErased)
                    {
                        ed.WriteMessage("\n  " + Res.wallErrSolidNoSrcRef + "\n  " + Res.wallHintSelectCurveOrRegen);
                        tr.Abort();
                        return;
                    }
                }
                else
                {
                    wallId = peres.ObjectId;
                }

                if (!WallRepository.HasBimData(wallId, tr))
                {
                    ed.WriteMessage("\n  " + Res.wallErrNotBimWall);
                    tr.Abort();
                    return;
                }
                tr.Commit();
            }

            // 2. Lettura dei dati attuali del muro
            WallModel wall;
            string wallLayer;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The wall data is read in a separate transaction after validation; a null model
                // stops the edit before any prompt.
                wall = WallRepository.Load(tr, wallId);
                if (wall == null)
                {
                    ed.WriteMessage("\n  " + Res.wallErrCannotReadWallData);
                    tr.Abort();
                    return;
                }

                var wEnt = tr.GetObject(wallId, OpenMode.ForRead) as Entity;
                wallLayer = wEnt.Layer;
                tr.Commit();
            }

            // Recupera lo spessore dello stile
            double thickness = StyleManager.Get(wall.Style.StyleName)?.Thickness ?? 0.0;

            // Etichette correnti di justification e normale.
            string labelJustLeft   = wall.Params.JustificationOffset < 0.25 ? Res.wallKwJustRight
                                   : wall.Params.JustificationOffset > 0.75 ? Res.wallKwJustLeft
                                   : Res.strJustificationCenter;
            // Flip label: Yes when the normal is flipped, No otherwise; it is used both in the
            // info line and as the flip prompt's default.
            string labelFlipNormal = wall.Params.FlipNormal
                                   ? Res.msgYes : Res.msgNo;

            // The header identifies the wall by handle and layer, then the parameters line shows
            // the style thickness (0 if the style is unknown) and the current values.
            ed.WriteMessage("\n  " + string.Format(Res.wallMsgWallInfoHeader, wallId.Handle, wallLayer));
            ed.WriteMessage(
                "\n  " + string.Format(
                    Res.wallMsgWallInfoParams,
                    wall.Style.StyleName, thickness,
                    wall.Params.WallHeight, wall.Params.BaseHeight,
                    labelJustLeft, wall.Params.JustificationOffset,
                    labelFlipNormal));

            // 3. Prompt Styling
            PromptStringOptions styleOpts = new PromptStringOptions("\n" + string.Format(Res.wallPrmStyle, wall.Style.StyleName))
            {
                AllowSpaces = false,
                DefaultValue = wall.Style.StyleName,
                UseDefaultValue = true
            };
            var resultStyle = ed.GetString(styleOpts);
            // Both OK and None continue; any other status ends the command with the wall
            // unchanged.
            if (resultStyle.Status != PromptStatus.OK && resultStyle.Status != PromptStatus.None)
                return;

            // A blank answer falls back to the current style name.
            string resolvedStyleName = string.IsNullOrWhiteSpace(resultStyle.StringResult) ? wall.Style.StyleName : resultStyle.StringResult;
            // A name with no style behind it triggers creation of the style through a thickness
            // prompt; declining ends the edit.
            var targetStyle = EnsureStyleExists(ed, db, resolvedStyleName);
            if (targetStyle == null)
                return; // Utente ha rifiutato o annullato

            // 4. Prompt Altezza 
            var optsH = new PromptDoubleOptions("\n" + string.Format(Res.wallPrmWallHeight, wall.Params.WallHeight))
            {
                AllowNegative = false,
                AllowZero = false,
                AllowNone = true,
                DefaultValue = wall.Params.WallHeight,
                UseDefaultValue = true
            };
            // The prompt refuses zero and negative values and offers the current height as
            // default.
            var resH = ed.GetDouble(optsH);
            if (resH.Status != PromptStatus.OK && resH.Status != PromptStatus.None)
                return;
            double resolvedHeight = resH.Value;

            // 5. Prompt Justification
            var optsJ = new PromptKeywordOptions("\n" + string.Format(Res.wallPrmJustification, labelJustLeft))
            {
                AllowNone = true
            };
            optsJ.AppendKeywordsToMessage = true;
            optsJ.Keywords.Add(Res.wallKwJustRight);
            optsJ.Keywords.Add(Res.strJustificationCenter);
            optsJ.Keywords.Add(Res.wallKwJustLeft);
            // The default keyword is the label of the current offset: below 0.25 it is the right
            // keyword, above 0.75 the left one, otherwise centre. For example, 0.9 defaults to the
            // left keyword and 0.5 to centre.
            optsJ.Keywords.Default = labelJustLeft;

            var resJ = ed.GetKeywords(optsJ);
            if (resJ.Status != PromptStatus.OK && resJ.Status != PromptStatus.None)
                return;

            // A None answer keeps the exact stored offset; only an explicit keyword replaces it
            // with 0.0, 0.5 or 1.0. For example, a stored 0.3 survives Enter but becomes 0.5 if
            // centre is typed.
            double resolvedJust = wall.Params.JustificationOffset;
            if (resJ.Status == PromptStatus.OK)
            {
                // The keyword mapping matches the label thresholds: right is 0.0, centre 0.5, left
                // 1.0.
                if (resJ.StringResult == Res.wallKwJustRight) resolvedJust = 0.0;
                else if (resJ.StringResult == Res.strJustificationCenter) resolvedJust = 0.5;
                else if (resJ.StringResult == Res.wallKwJustLeft) resolvedJust = 1.0;
            }

            // 6. Prompt Flip Normale
            var optsN = new PromptKeywordOptions("\n" + string.Format(Res.wallPrmFlipNormal, labelFlipNormal))
            {
                AllowNone = true
            };
            optsN.AppendKeywordsToMessage = true;
            optsN.Keywords.Add(Res.msgYes);
            optsN.Keywords.Add(Res.msgNo);
            optsN.Keywords.Default = labelFlipNormal;

            var resN = ed.GetKeywords(optsN);
            if (resN.Status != PromptStatus.OK && resN.Status != PromptStatus.None)
                return;

            bool resolvedFlipNormal = wall.Params.FlipNormal;
            if (resN.Status == PromptStatus.OK)
            {
                // Only the Yes keyword sets the flip; any other OK keyword clears it.
                resolvedFlipNormal = resN.StringResult == Res.msgYes;
            }

            // 7. Aggiorna il modello del muro
            wall.Style.StyleName = resolvedStyleName;
            wall.Params.WallHeight = resolvedHeight;
            wall.Params.JustificationOffset = resolvedJust;
            wall.Params.FlipNormal = resolvedFlipNormal;

            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Associa il tipo BIM corrispondente allo stile, se registrato.
                    var newTypeId = BimTypeRegistry.FindByClassification(tr, db, "EvroTec.WallStyle", resolvedStyleName);
                    // If no BIM type is registered for the new style, the previous TypeId is kept.
                    if (!newTypeId.IsNull) wall.BimType.TypeId = newTypeId;
                    WallRepository.Save(tr, wallId, wall);
                    tr.Commit();
                }
            }

            // Segna il muro come modificato e salva subito nel DWG.
            BimDirtyTracker.EnsureLoaded(db);
            // The wall is flagged dirty for geometry and parameters under its layer and handle,
            // and the flag is written to the DWG at once.
            BimDirtyTracker.MarkDirty(db, wallLayer, wallId.Handle.ToString(),
                BimDirtyTracker.DirtyFlags.Geometry | BimDirtyTracker.DirtyFlags.Params);
            BimDirtyTracker.FlushToDwg(db);

            // Invalida cache proxy PRIMA del regen (forma fisica cambiata).
            BimOverruleContext.EnterIdle();
            // The cache is cleared and topology recomputed before the 3D rebuild and regen, so
            // they see the new parameters.
            BimOverrule.ClearCache();
            TopologyOrchestrator.Run(db);

            // 8. Rigenerazione automatica del solido 3D
            try
            {
                // The solids of the wall's source layer are rebuilt; on failure the user is told
                // to run the 3D command by hand, and the saved parameters stay.
                Wall3DCommand.ExecuteWall3D(doc, new WallParams { SourceLayer = wallLayer });
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage("\n  " + string.Format(Res.wallWarnRegen3DFailed, ex.Message));
                ed.WriteMessage("\n  " + Res.wallHintRunWall3DManually);
            }

            ed.WriteMessage("\n\n  ✓ " + Res.wallMsgEditDone);
            // Riepilogo finale.
            ed.WriteMessage(
                "\n    " + string.Format(Res.wallMsgEditResult,
                    resolvedStyleName, targetStyle.Thickness,
                    resolvedHeight, resolvedJust,
                    resolvedFlipNormal ? Res.msgYes : Res.msgNo));
            ed.Regen();
        }

        /// <summary>
        /// Comando di test interno: crea un muro lungo una Spline di prova di 3 m.
        /// </summary>
        [CommandMethod("WALL_TEST_CURVE")]
        public void WallTestCurve()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            ExecuteWallTestCurve(doc);
        }

        /// <summary>Versione programmatica del comando WALL_TEST_CURVE.</summary>
        public static void ExecuteWallTestCurve(Document doc)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Point3dCollection fitPts = new Point3dCollection();
                fitPts.Add(new Point3d(0, 0, 0));
                fitPts.Add(new Point3d(1, 0.5, 0));
                fitPts.Add(new Point3d(2, -0.5, 0));
                fitPts.Add(new Point3d(3, 0, 0));

                // The spline is created from the fit points with degree 3 and fit tolerance 0, so
                // it passes through every point.
                Spline curve = new Spline(fitPts, 3, 0);

                // The style name is passed as given without EnsureStyleExists, so no thickness
                // prompt is shown here.
                new WallFactory(db)
                    .WithStyle("CLS_30")
                    .WithHeight(2.7, 0.0)
                    .WithJustification(0.0)
                    .Create(curve, tr);

                tr.Commit();
                // The regen runs after the commit, while the transaction is still open.
                ed.Regen();
            }
        }

        /// <summary>
        /// Collects snap proxies for the walls in model space: every curve with wall data whose
        /// style is known. Each proxy holds a clone of the curve and the style thickness, and the
        /// caller must dispose every proxy.
        /// </summary>
        internal static global::System.Collections.Generic.List<BimWallProxy> GetWallProxies(Database db)
        {
            var result = new global::System.Collections.Generic.List<BimWallProxy>();

            // An open-close transaction is used because the entities are only read and then
            // copied.
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var btr = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (var objId in btr)
                {
                    // The object class is checked first, so non-curve entities are skipped without
                    // being opened.
                    if (!objId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Curve))))
                        continue;

                    var ent = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;

                    // Curves without wall data are skipped.
                    var wallModel = WallRepository.Peek(ent, false);
                    if (wallModel == null) continue;

                    var style = StyleManager.Get(wallModel.Style.StyleName);
                    // Walls whose style is not loaded are skipped, since their thickness is
                    // unknown.
                    if (style == null) continue;

                    // The curve is cloned so the proxy keeps a copy that stays usable after the
                    // transaction ends.
                    result.Add(new BimWallProxy((Curve)ent.Clone(), style.Thickness));
                }
                return result;
            }
        }

        // Garantisce l'esistenza dello stile nel database
        internal static WallStyle EnsureStyleExists(Editor ed, Database db, string styleName)
        {
            // A null, empty or blank name is refused with a message, and the null return makes
            // callers abort.
            if (string.IsNullOrWhiteSpace(styleName))
            {
                ed.WriteMessage("\n  " + Res.wallErrStyleNameInvalid);
                return null;
            }

            var existingStyle = StyleManager.Get(styleName);
            // An existing style is returned as is, without any prompt.
            if (existingStyle != null)
                return existingStyle;

            // Stile non trovato: chiede lo spessore per crearlo
            ed.WriteMessage("\n  " + string.Format(Res.wallMsgStyleNotFoundCreating, styleName));
            
            // The thickness prompt refuses zero and negative values and offers 0.3 as default.
            var optsT = new PromptDoubleOptions("\n" + string.Format(Res.wallPrmStyleThickness, styleName, 0.3))
            {
                AllowNegative = false,
                AllowZero = false,
                AllowNone = true,
                DefaultValue = 0.3,
                UseDefaultValue = true
            };
            
            var resT = ed.GetDouble(optsT);
            // Only OK and None go on to create the style; a cancel returns null and nothing is
            // created.
            if (resT.Status != PromptStatus.OK && resT.Status != PromptStatus.None)
            {
                return null; // Operazione annullata
            }

            double t = resT.Value;

            // Crea e registra il nuovo stile in memoria e sul database persistente
            var newStyle = new WallStyle(styleName, t, 100, 256, (short)256);
            StyleManager.AddStyleAndPersist(db, newStyle);

            // The message receives the thickness times 100, so the default 0.3 is shown as 30.
            ed.WriteMessage("\n  " + string.Format(Res.wallMsgStyleCreated, styleName, t * 100));
            return newStyle;
        }

    }
}
