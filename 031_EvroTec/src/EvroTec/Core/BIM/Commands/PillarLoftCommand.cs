/*
 * Provides AutoCAD commands that build lofted pillar solids from closed curves on a BIM level
 * layer, list and diagnose the stored loft groups, remove a group, and change a group's shell
 * setting. Creation works either from command-line prompts or from a dialog. It collects at least
 * two sections, each with a Z offset relative to the level's base elevation, and saves a
 * PillarLoftModel through PillarLoftRepository. It then writes a shell entry through
 * PillarLoftShellApplicator and generates the solid with PillarLoft3DGenerator on a target layer
 * derived from the source layer and the "_PI3D" suffix. Every write path runs under a document
 * lock in one transaction, and every path that reads level data or regenerates solids calls
 * LevelManager.EnsureLoaded before it. A successful creation records a PILLAR_LOFT step in the
 * source layer's timeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AcadApp = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Comandi PILLAR_LOFT — Loft di sezioni su layer BIM.
    /// Registra lo step nella timeline del livello.
    /// </summary>
    public class PillarLoftCommand
    {
        private const double TOLL = 0.001;

        /// <summary>
        /// Dialog mode that PillarLoftEX receives from its caller and passes unchanged to the
        /// PBRoofAndPillarLoftDialog constructor; the two members have the values 0 and 1.
        /// </summary>
        public enum TypeLoftPillarOrRoof
        {
            _TypeLoftPillar = 0,
            _TypeLoftRoof = 1,
        }

        // ════════════════════════════════════════════════
        //  PILLAR_LOFT — Loft diretto
        // ════════════════════════════════════════════════
        [CommandMethod("PILLAR_LOFT")]
        public void PillarLoft()
        {
            // Interactive command that creates one loft. It reads the current layer and asks for
            // closed curves on that layer one at a time, each with a Z offset. It then asks for
            // the loft type and for a solid or shell form, and finally creates and stores the loft
            // group. Cancelling the first or second pick, an offset, the form or the thickness
            // prompt ends the command with "Annullato." before anything is written.
            Document doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // ── Layer corrente ──────────────────────────
            string currentLayer;
            // A short read-only transaction resolves the current layer's name; if Clayer does not
            // open as a LayerTableRecord, the name falls back to "0".
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                currentLayer = tr.GetObject(db.Clayer, OpenMode.ForRead)
                                 is LayerTableRecord ltr ? ltr.Name : "0";
                tr.Commit();
            }

            // Level data must be loaded before Get. The returned LevelData supplies BaseElevation
            // for absolute Z values and LevelHeight for the default offset of every section after
            // the first.
            LevelManager.EnsureLoaded(db);
            LevelData currentLevelData = LevelManager.Get(currentLayer);

            ed.WriteMessage("\n══════════════════════════════════════════");
            ed.WriteMessage("\n  PILLAR_LOFT — Loft tra sezioni");
            ed.WriteMessage("\n  Layer: \"" + currentLayer + "\"" +
                             "  Base: " + currentLevelData.BaseElevation.ToString("F2") + "m");
            ed.WriteMessage("\n══════════════════════════════════════════");

            // ── Selezione sezioni con mouse ─────────────
            var selSections = new List<(ObjectId Id, double OffsetZ)>();
            // Tracks the section being asked for. Each rejected pick decrements it, so the same
            // number is asked again and numero - 1 always equals the number of accepted sections.
            int numero = 0;

            while (true)
            {
                numero++;
                // The first two picks cannot be skipped; from the third on, the prompt also offers
                // ENTER to finish.
                string prompt = numero <= 2
                    ? "\n  Seleziona sezione " + numero + ": "
                    : "\n  Seleziona sezione " + numero + " (INVIO=termina): ";

                PromptEntityOptions peo = new PromptEntityOptions(prompt);
                peo.SetRejectMessage("\n  Deve essere una curva chiusa.");
                // Only these four curve classes can be picked (exactMatch is false, so classes
                // derived from them are accepted too); whether the curve is closed is checked
                // later.
                peo.AddAllowedClass(typeof(Polyline), false);
                peo.AddAllowedClass(typeof(Circle), false);
                peo.AddAllowedClass(typeof(Ellipse), false);
                peo.AddAllowedClass(typeof(Spline), false);
                // AllowNone is switched on only from the third pick, so an empty ENTER is accepted
                // only once two sections are already collected.
                if (numero > 2)
                    peo.AllowNone = true; // INVIO per terminare

                PromptEntityResult per = ed.GetEntity(peo);

                // INVIO = termina (solo dalla terza in poi)
                if (per.Status == PromptStatus.None && numero > 2)
                    break;

                // From the third pick on, any other non-OK status, such as Cancel, also ends the
                // loop and keeps the sections already collected; before that, it ends the whole
                // command.
                if (per.Status != PromptStatus.OK)
                {
                    if (numero > 2)
                        break; // termina con INVIO
                    else
                    {
                        ed.WriteMessage("\n  Annullato.");
                        return;
                    }
                }

                ObjectId selId = per.ObjectId;
                bool isClosed = false;
                string curveType = "";

                // Valida proprietà dentro transazione read-only
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The entity is opened read-only only to check its layer, closure and
                    // duplicates; the transaction is committed on every exit from this block.
                    Entity ent = tr.GetObject(selId, OpenMode.ForRead) as Entity;

                    // Verifica layer — solo layer del livello corrente
                    if (!ent.Layer.Equals(currentLayer,
                            StringComparison.OrdinalIgnoreCase))
                    {
                        ed.WriteMessage("\n  ✗ La curva è su layer \"" + ent.Layer + "\"" +
                                        " — deve essere su \"" + currentLayer + "\". Ignorata.");
                        tr.Commit();
                        numero--;
                        continue;
                    }

                    // Verifica curva chiusa
                    if (BimLayerUtils.IsClosedCurve(ent))
                    {
                        isClosed = true;
                        if (ent is Polyline) curveType = "Polyline chiusa";
                        else if (ent is Circle ci) curveType = "Circle R=" + ci.Radius.ToString("F3");
                        else if (ent is Ellipse) curveType = "Ellipse";
                        else if (ent is Spline) curveType = "Spline chiusa";
                    }

                    // Skip duplicato
                    if (selSections.Any(s => s.Id == selId))
                    {
                        ed.WriteMessage("\n  ✗ Curva già selezionata. Ignorata.");
                        tr.Commit();
                        numero--;
                        continue;
                    }

                    tr.Commit();
                }

                // This rejection happens outside the transaction but also decrements numero, so an
                // open curve never uses up a section number.
                if (!isClosed)
                {
                    ed.WriteMessage("\n  ✗ La curva non è chiusa. Ignorata.");
                    numero--;
                    continue;
                }

                ed.WriteMessage("\n    ✓ " + curveType + " [" + selId.Handle + "]");

                // Default Z: Prima sezione = 0, altre = LevelHeight del layer
                double defaultZ = (numero == 1) ? 0.0 : currentLevelData.LevelHeight;

                PromptDoubleOptions pdo = new PromptDoubleOptions(
                    "\n    Offset Z da base (" + currentLevelData.BaseElevation.ToString("F2") + "m) " +
                    "[" + defaultZ.ToString("F2") + "]: ");
                // Negative and zero offsets are allowed, so a section may sit below or exactly at
                // the base elevation.
                pdo.AllowNegative = true;
                pdo.AllowZero = true;
                pdo.AllowNone = true; // INVIO = accetta default
                pdo.DefaultValue = defaultZ;
                pdo.UseDefaultValue = true;

                PromptDoubleResult pdr = ed.GetDouble(pdo);
                // Both OK and None are accepted as input, and pdr.Value is used in either case;
                // any other status cancels the command and discards the sections picked so far.
                if (pdr.Status != PromptStatus.OK && pdr.Status != PromptStatus.None)
                {
                    ed.WriteMessage("\n  Annullato.");
                    return;
                }

                double offsetZ = pdr.Value;
                // Only the relative offsetZ is kept. The absolute value is computed for display
                // only, for example base 2.50 + offset 3.00 = 5.50 m.
                double quotaZ = currentLevelData.BaseElevation + offsetZ;
                ed.WriteMessage("    → Quota Z assoluta: " + quotaZ.ToString("F2") + "m");

                selSections.Add((selId, offsetZ));
            }

            // ── Validazione minimo ──────────────────────
            if (selSections.Count < 2)
            {
                // The command needs at least two sections before any database write takes place.
                ed.WriteMessage("\n  Servono almeno 2 sezioni. Annullato.\n");
                return;
            }

            // ── Loft Type ───────────────────────────────
            PromptKeywordOptions pko = new PromptKeywordOptions(
                "\n  Tipo loft [Smooth/Ruled] <Smooth>: ", "Smooth Ruled");
            // ENTER or any other non-OK result keeps the Smooth default; only an explicit Ruled
            // keyword switches the type.
            pko.AllowNone = true;
            PromptResult pr = ed.GetKeywords(pko);

            LoftType loftType = LoftType.Smooth;
            if (pr.Status == PromptStatus.OK &&
                pr.StringResult.Equals("Ruled", StringComparison.OrdinalIgnoreCase))
                loftType = LoftType.Ruled;

            // ── Shell ───────────────────────────────────
            PromptKeywordOptions pkoShell = new PromptKeywordOptions(
                "\n  Forma [Pieno/Shell] <Pieno>: ", "Pieno Shell");
            pkoShell.AllowNone = true;

            PromptResult prShell = ed.GetKeywords(pkoShell);

            bool shellEnabled = false;

            // The keyword list is "Pieno Shell", so a result starting with S can only be Shell.
            // ENTER keeps the solid form, and only a status other than OK or None cancels.
            if (prShell.Status == PromptStatus.OK &&
                !string.IsNullOrEmpty(prShell.StringResult) &&
                prShell.StringResult.StartsWith(
                    "S",
                    StringComparison.OrdinalIgnoreCase))
            {
                shellEnabled = true;
            }
            else if (prShell.Status != PromptStatus.OK &&
                     prShell.Status != PromptStatus.None)
            {
                ed.WriteMessage("\n  Annullato.");
                return;
            }

            // Default thickness in metres. It is used on ENTER and is also stored in the model and
            // the shell entry when shell is off.
            double shellThickness = 0.20;

            if (shellEnabled)
            {
                PromptDoubleOptions pdoShell = new PromptDoubleOptions(
                    "\n  Spessore shell [m] <0.20>: ");

                // The prompt itself refuses zero and negative values, so a thickness typed here is
                // always positive.
                pdoShell.AllowNegative = false;
                pdoShell.AllowZero = false;
                pdoShell.AllowNone = true;

                pdoShell.DefaultValue = 0.20;
                pdoShell.UseDefaultValue = true;

                PromptDoubleResult prShellDepth = ed.GetDouble(pdoShell);

                // ENTER sets 0.20 explicitly. Any status other than OK or None cancels the command
                // even though all sections were already picked.
                if (prShellDepth.Status == PromptStatus.None)
                {
                    // INVIO = accetta default
                    shellThickness = 0.20;
                }
                else if (prShellDepth.Status == PromptStatus.OK)
                {
                    shellThickness = prShellDepth.Value;
                }
                else
                {
                    ed.WriteMessage("\n  Annullato.");
                    return;
                }
            }

            // ── Riepilogo ───────────────────────────────
            ed.WriteMessage("\n\n  Riepilogo:");
            ed.WriteMessage("\n  Sezioni: " + selSections.Count);
            ed.WriteMessage("\n  Tipo:    " + loftType);
            ed.WriteMessage("\n  Forma:   " + (shellEnabled
                ? "Shell — spessore=" + shellThickness.ToString("F3") + "m"
                : "Pieno"));
            // The summary lists sections in pick order; the saved model reorders them by offset.
            for (int i = 0; i < selSections.Count; i++)
            {
                double quotaZ = currentLevelData.BaseElevation + selSections[i].OffsetZ;
                ed.WriteMessage("\n    [" + (i + 1) + "] Handle " + selSections[i].Id.Handle +
                                "  OffsetZ=" + selSections[i].OffsetZ.ToString("F2") + "m" +
                                "  (Z=" + quotaZ.ToString("F2") + "m)");
            }

            // ── Genera loft ─────────────────────────────
            ed.WriteMessage("\n\n  Generazione in corso...");

            // Starts as Null, so the error branch below is taken when generation yields no solid.
            ObjectId solidId = ObjectId.Null;
            string groupIdStr = "";
            string targetLayerName = "";

            // The document is locked for writing. Target layer, group id, model save, shell entry
            // and solid generation share one transaction, and none of them persists unless the
            // Commit below is reached.
            using (DocumentLock dl = doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Creates or retrieves the layer for the generated solid, derived from the
                    // current layer and the "_PI3D" suffix.
                    targetLayerName = BimLayerUtils.EnsureTargetLayer(
                        db, tr, currentLayer, "_PI3D");
                    // Model space is opened ForWrite and passed to the generator together with the
                    // model.
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                    // The group id is generated for the current layer within this transaction,
                    // before the model that carries it is built.
                    groupIdStr = PillarLoftRepository.GenerateGroupId(db, tr, currentLayer);

                    PillarLoftModel plModel = new PillarLoftModel
                    {
                        GroupId = groupIdStr,
                        Type = loftType,
                        SourceLayer = currentLayer,
                        ShellEnabled = shellEnabled,
                        ShellThickness = shellThickness
                    };

                    int order = 0;
                    // Sections are sorted by OffsetZ in ascending order and numbered from 0, so
                    // Order follows height, not pick order: picks at 3.0, 0.0 and 1.5 are stored
                    // as orders 2, 0 and 1. Equal offsets keep their pick order because OrderBy is
                    // stable, and curves are referenced by handle value.
                    foreach (var sec in selSections.OrderBy(s => s.OffsetZ))
                    {
                        plModel.Sections.Add(new LoftSectionRef
                        {
                            CurveHandle = sec.Id.Handle.Value,
                            OffsetZ = sec.OffsetZ,
                            Order = order++
                        });
                    }

                    // The model and the shell entry are written before generation, in the same
                    // transaction, so the Commit below makes them permanent whether or not a solid
                    // was produced.
                    PillarLoftRepository.Save(tr, db, plModel);
                    PillarLoftShellApplicator.WriteNodEntry(
                        db,
                        tr,
                        groupIdStr,
                        shellEnabled,
                        shellThickness);

                    // Generate receives the model, the level's base elevation and the target layer
                    // name; the id it returns is kept outside the transaction for the shell step
                    // and the result check.
                    solidId = PillarLoft3DGenerator.Generate(
                        db, tr, btr, plModel,
                        currentLevelData.BaseElevation, targetLayerName);

                    tr.Commit();
                }
            }

            // The shell is applied only after the transaction has committed, in a separate call on
            // the database. A false return only prints a warning with the error text; nothing here
            // undoes the committed loft.
            if (shellEnabled && !solidId.IsNull)
            {
                if (!PillarLoftShellApplicator.ApplyShell(doc.Database,
                    solidId,
                    shellThickness,
                    out string shellErr))
                {
                    ed.WriteMessage("\n  ⚠ Shell non applicato [" + groupIdStr + "]: " + shellErr);
                }
            }
            // ─── Risultato ──────────────────────────────
            if (!solidId.IsNull)
            {
                // On success the command prints a report, regenerates the display and records one
                // PILLAR_LOFT timeline step, even when the shell warning above was printed.
                ed.WriteMessage("\n\n  ✓ Pilastro loftato " + groupIdStr + " generato");
                ed.WriteMessage("\n    Layer:   " + targetLayerName);
                ed.WriteMessage("\n    Sezioni: " + selSections.Count);
                ed.WriteMessage("\n    Forma:   " + (shellEnabled
                    ? "Shell " + shellThickness.ToString("F3") + "m"
                    : "Pieno"));
                ed.WriteMessage("\n    Shell params: NOD[EVROTEC_LOFT_SHELL/" + groupIdStr + "]");
                ed.WriteMessage("\n    Edit parametrico: PILLAR_LOFT_SHELL_EDIT");
                ed.Regen();

                TimelineStep plStep = new TimelineStep { Command = "PILLAR_LOFT" };
                // The step is recorded against the source layer, not the "_PI3D" target layer.
                TimelineManager.RecordStep(db, currentLayer, plStep);
            }
            else
            {
                // A null solid id means no solid was produced; the model and shell entry written
                // in the same transaction were still committed at that point.
                ed.WriteMessage("\n\n  ✗ Errore nella generazione del loft.");
                ed.WriteMessage("\n    Verificare che le sezioni siano compatibili.");
                ed.WriteMessage("\n    (Tip: usare curve dello stesso tipo, es. tutte Circle o tutte Polyline)\n");
            }
        }

        // ════════════════════════════════════════════════
        //  PILLAR_LOFT_EX - Loft da dialogo
        // ════════════════════════════════════════════════
        public void PillarLoftEX(TypeLoftPillarOrRoof typOfEntity)
        {
            // Dialog-driven variant of PillarLoft. PBRoofAndPillarLoftDialog supplies the sections
            // with their offsets, the loft type and the shell settings. The save, generation,
            // shell and timeline steps then follow the same order as in PillarLoft. This method
            // has no CommandMethod attribute here and takes its dialog mode from the caller.
            Document doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // ── Layer corrente ──────────────────────────
            string currentLayer;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                currentLayer = tr.GetObject(db.Clayer, OpenMode.ForRead)
                                 is LayerTableRecord ltr ? ltr.Name : "0";
                tr.Commit();
            }

            // check current layer
            if (!Support.Manager.AnLevelMngr.IsBIM(currentLayer))
            {
                if (Support.Manager.AnLevelMngr.HaveAtLeastABIMLevel())
                {
                    global::System.Windows.Forms.MessageBox.Show(Properties.ResCtrls.strSelectBIMLevel);
                    return;
                }
                if (Support.Manager.AnLevelMngr.CreateNewBIMLevelAndSetCurrent() == false)
                {
                    return;
                }
                currentLayer = Support.Manager.AnLevelMngr.CurrentLayer();
            }

            // EnsureLoaded runs after the possible level creation above and before Get reads the
            // level for currentLayer.
            LevelManager.EnsureLoaded(db);
            LevelData currentLevelData = LevelManager.Get(currentLayer);

            Gui.Wizard.PBRoofAndPillarLoftDialog dlg = new Gui.Wizard.PBRoofAndPillarLoftDialog(typOfEntity);
            // Any dialog result other than OK ends the method without changes.
            if (dlg.ShowDialog() != global::System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // This method repeats none of PillarLoft's layer, closure or duplicate checks on the
            // dialog's sections; it enforces only the two-section minimum.
            var sectionParam = dlg.GetOutputParam();
            var selSections = sectionParam.prmEntities;
            if (selSections.Count < 2)
            {
                ed.WriteMessage(Properties.Resource.hintPillLoftMinTwoSection);
                return;
            }
            LoftType loftType = sectionParam.prmLoftType;
            // The thickness is read whether or not shell is enabled, and it is stored in the model
            // and the shell entry either way.
            double shellThickness = sectionParam.prmShellThickness;

            // ── Riepilogo ───────────────────────────────
            ed.WriteMessage("\n\n  " + Properties.Resource.msgSummary + ":");
            ed.WriteMessage("\n  " + Properties.Resource.msgSections + ": " + selSections.Count);
            ed.WriteMessage("\n  " + Properties.Resource.msgType + ":    " + loftType);
            // The ?? "" guards against a null resource string in the solid-form label.
            ed.WriteMessage("\n  " + Properties.Resource.msgShape + ":   " + (sectionParam.prmShellEnabled
                ? "Shell — " + Properties.Resource.msgThickness + "=" + shellThickness.ToString("F3") + "m"
                : Properties.Resource.prmFrameTypeFill ?? ""));
            for (int i = 0; i < selSections.Count; i++)
            {
                double quotaZ = currentLevelData.BaseElevation + selSections[i].OffsetZ;
                ed.WriteMessage("\n    [" + (i + 1) + "] Handle " + selSections[i].Id.Handle +
                                "  OffsetZ=" + selSections[i].OffsetZ.ToString("F2") + "m" +
                                "  (Z=" + quotaZ.ToString("F2") + "m)");
            }

            // ── Genera loft ─────────────────────────────
            ed.WriteMessage("\n\n  Generazione in corso...");

            ObjectId solidId = ObjectId.Null;
            string groupIdStr = "";
            string targetLayerName = "";

            using (DocumentLock dl = doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    targetLayerName = BimLayerUtils.EnsureTargetLayer(
                        db, tr, currentLayer, "_PI3D");
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                    groupIdStr = PillarLoftRepository.GenerateGroupId(db, tr, currentLayer);

                    PillarLoftModel plModel = new PillarLoftModel
                    {
                        GroupId = groupIdStr,
                        Type = loftType,
                        SourceLayer = currentLayer,
                        ShellEnabled = sectionParam.prmShellEnabled,
                        ShellThickness = shellThickness
                    };

                    int order = 0;
                    // Same ordering rule as in PillarLoft: Order follows ascending OffsetZ, not
                    // the order in which the dialog returned the sections.
                    foreach (var sec in selSections.OrderBy(s => s.OffsetZ))
                    {
                        plModel.Sections.Add(new LoftSectionRef
                        {
                            CurveHandle = sec.Id.Handle.Value,
                            OffsetZ = sec.OffsetZ,
                            Order = order++
                        });
                    }

                    PillarLoftRepository.Save(tr, db, plModel);
                    PillarLoftShellApplicator.WriteNodEntry(
                        db,
                        tr,
                        groupIdStr,
                        sectionParam.prmShellEnabled,
                        shellThickness);

                    solidId = PillarLoft3DGenerator.Generate(
                        db, tr, btr, plModel,
                        currentLevelData.BaseElevation, targetLayerName);

                    tr.Commit();
                }
            }

            // Shell handling uses the dialog's flag and thickness. As in PillarLoft, it runs after
            // the Commit and only warns on failure.
            if (sectionParam.prmShellEnabled && !solidId.IsNull)
            {
                if (!PillarLoftShellApplicator.ApplyShell(doc.Database,
                    solidId,
                    shellThickness,
                    out string shellErr))
                {
                    ed.WriteMessage("\n  " + Properties.Resource.hintShellNotApplied + " [" + groupIdStr + "]: " + shellErr);
                }
            }
            // ─── Risultato ──────────────────────────────
            if (!solidId.IsNull)
            {
                // Unlike PillarLoft, this success report prints neither the group id nor the shell
                // dictionary path.
                ed.WriteMessage("\n    Layer:   " + targetLayerName);
                ed.WriteMessage("\n    " + Properties.Resource.msgSections + ": " + selSections.Count);
                ed.WriteMessage("\n    " + Properties.Resource.msgShape + ":   " + (sectionParam.prmShellEnabled
                    ? "Shell " + shellThickness.ToString("F3") + "m"
                    : Properties.Resource.prmFrameTypeFill ?? ""));
                ed.Regen();

                TimelineStep plStep = new TimelineStep { Command = "PILLAR_LOFT" };
                TimelineManager.RecordStep(db, currentLayer, plStep);
            }
            else
            {
                ed.WriteMessage("\n\n  ✗ " + Properties.Resource.msgError + ".");
                ed.WriteMessage("\n    " + Properties.Resource.hintVerifySections + ".");
            }
        }

        // ════════════════════════════════════════════════
        //  PILLAR_LOFT_REGEN — Rigenera tutti i loft sul layer corrente
        // ════════════════════════════════════════════════
        [CommandMethod("PILLAR_LOFT_REGEN")]
        public void PillarLoftRegen()
        {
            // Rebuilds the loft solids stored for the current layer onto its "_PI3D" target layer
            // and reports the count returned by the generator; the display is regenerated only
            // when that count is positive. PillarLoftShellEdit also queues this command.
            Document doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Level data is loaded before regeneration, as it is on every path in this class that
            // calls RegenerateLayer.
            LevelManager.EnsureLoaded(db);

            string currentLayer;
            string targetLayer;
            int regenerated = 0;

            using (DocumentLock dl = doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Here the current layer is read inside the locked write transaction, rather
                    // than in a separate read-only transaction as in the other commands.
                    currentLayer = tr.GetObject(db.Clayer, OpenMode.ForRead)
                                   is LayerTableRecord ltr ? ltr.Name : "0";

                    targetLayer = BimLayerUtils.EnsureTargetLayer(
                        db, tr, currentLayer, "_PI3D");

                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                    // The returned count drives both the message and the conditional Regen below.
                    regenerated = PillarLoft3DGenerator.RegenerateLayer(
                        db, tr, btr, currentLayer, targetLayer);

                    tr.Commit();
                }
            }

            ed.WriteMessage("\n  PILLAR_LOFT_REGEN: " + regenerated + " pilastri loftati" +
                             " rigenerati su " + targetLayer);

            if (regenerated > 0)
                ed.Regen();
        }

        // ════════════════════════════════════════════════
        //  PILLAR_LOFT_LIST — Diagnostica
        // ════════════════════════════════════════════════
        [CommandMethod("PILLAR_LOFT_LIST")]
        public void PillarLoftList()
        {
            // Read-only listing of the loft groups on the current layer, with their shell state
            // and each section's handle, offset and absolute Z. The transaction is aborted on both
            // exits because nothing is modified.
            Document doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            string currentLayer;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                currentLayer = tr.GetObject(db.Clayer, OpenMode.ForRead)
                               is LayerTableRecord ltr ? ltr.Name : "0";
                tr.Commit();
            }

            ed.WriteMessage("\n══════════════════════════════════════════");
            ed.WriteMessage("\n  PILLAR_LOFT_LIST — Pilastri Loftati");
            ed.WriteMessage("\n══════════════════════════════════════════");

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Only groups stored for the current layer are returned, so groups of other levels
                // are not listed.
                var groups = PillarLoftRepository.GetGroupsOnLayer(db, tr, currentLayer);

                if (groups.Count == 0)
                {
                    ed.WriteMessage("\n  Nessun gruppo loft su \"" + currentLayer + "\".");
                    ed.WriteMessage("\n  Usa PILLAR_LOFT per creare.\n");
                    tr.Abort();
                    return;
                }

                // Level data is needed only to turn OffsetZ into absolute Z, so it is loaded after
                // the empty-list exit.
                LevelManager.EnsureLoaded(db);
                LevelData ld = LevelManager.Get(currentLayer);

                foreach (var g in groups)
                {
                    var shell = PillarLoftShellApplicator.ReadNodEntry(
                        db, tr, g.GroupId);

                    // A missing shell entry (null) is shown as legacy with an implicit solid form.
                    // Otherwise the entry's flag chooses between Shell with its thickness and
                    // Pieno.
                    string shellText = shell == null
                        ? "legacy (Pieno implicito)"
                        : shell.Value.enabled
                            ? "Shell " +
                              shell.Value.thickness.ToString("F3") + "m"
                            : "Pieno";
                    ed.WriteMessage("\n\n  Gruppo: " + g.GroupId +
                                     "  Tipo: " + g.Type +
                                     "  Sezioni: " + g.Sections.Count
                                     + "  Forma: " + shellText);
                    foreach (var sec in g.Sections)
                    {
                        double z = ld.BaseElevation + sec.OffsetZ;
                        // Handles are printed in hexadecimal, for example a CurveHandle of 255
                        // prints as 0xFF, the form AutoCAD uses to show handles.
                        ed.WriteMessage("\n    [" + sec.Order + "] Handle 0x" + sec.CurveHandle.ToString("X") +
                                         "  OffsetZ=" + sec.OffsetZ.ToString("F2") + "m" +
                                         "  (Z=" + z.ToString("F2") + "m)");
                    }
                }
                ed.WriteMessage("\n\n  Totale: " + groups.Count + " gruppi loft");
                ed.WriteMessage("\n══════════════════════════════════════════\n");
                tr.Abort();
            }
        }

        // ════════════════════════════════════════════════
        //  PILLAR_LOFT_REMOVE — Rimuove un gruppo loft
        // ════════════════════════════════════════════════
        [CommandMethod("PILLAR_LOFT_REMOVE")]
        public void PillarLoftRemove()
        {
            // Removes the loft group that owns a picked curve: its stored record, the solids on
            // its target layer and its shell entry, all in one locked transaction. The picked
            // curve is used only to look up the group.
            Document doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptEntityOptions peo = new PromptEntityOptions(
                "\n  Seleziona una curva del gruppo da rimuovere: ");
            // Unlike creation, closure is not required here; any of the four curve classes can be
            // picked.
            peo.SetRejectMessage("\n  Deve essere una curva.");
            peo.AddAllowedClass(typeof(Polyline), false);
            peo.AddAllowedClass(typeof(Circle), false);
            peo.AddAllowedClass(typeof(Ellipse), false);
            peo.AddAllowedClass(typeof(Spline), false);

            PromptEntityResult per = ed.GetEntity(peo);
            // Any non-OK pick status ends the command with no message.
            if (per.Status != PromptStatus.OK) return;

            using (DocumentLock dl = doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Trova il gruppo dalla curva selezionata
                    var group = PillarLoftRepository.LoadFromCurve(tr, per.ObjectId);
                    // A null result means the curve belongs to no loft group; the transaction is
                    // aborted because nothing has changed.
                    if (group == null)
                    {
                        ed.WriteMessage("\n  La curva non appartiene a un gruppo loft.");
                        tr.Abort();
                        return;
                    }

                    // The group's own SourceLayer is used rather than the current layer, so a
                    // group can be removed while another layer is current.
                    string groupId = group.Value.gid;
                    string groupLayer = group.Value.model.SourceLayer;

                    // The group record is removed from the group's own layer first, then its
                    // solids, then its shell entry, all in one transaction.
                    PillarLoftRepository.PurgeGroup(tr, db, groupLayer, groupId);

                    // Purge solidi sul layer _PI3D
                    string targetLayer = BimLayerUtils.GetTargetLayer(
                        groupLayer, "_PI3D");
                    // The target layer name comes from GetTargetLayer here, whereas the creation
                    // paths call EnsureTargetLayer.
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    // PurgeSolidsOnLayer is given only the layer, not the group id, so the other
                    // groups of the layer are rebuilt; the message reports the difference.
                    int purged = BimLayerUtils.PurgeSolidsOnLayer(
                        btr, tr, targetLayer);
                    LevelManager.EnsureLoaded(db);
                    // Example: three groups with one solid each; PurgeSolidsOnLayer returns 3, and
                    // rebuilding the two remaining groups returns 2, so the message reports 1.
                    // PurgeGroup has already run in this same transaction before the layer is
                    // rebuilt.
                    purged -= PillarLoft3DGenerator.RegenerateLayer(
                        db, tr, btr, groupLayer, targetLayer);

                    // Remove NOD entry
                    PillarLoftShellApplicator.DeleteNodEntry(db, tr, groupId);

                    // The Commit makes the removal of the group record, the solids and the shell
                    // entry permanent together.
                    tr.Commit();

                    ed.WriteMessage("\n  ✓ Gruppo " + groupId + " rimosso" +
                                     " (" + purged + " solidi cancellati).\n");
                }
            }
        }

        /// <summary>
        /// Changes the shell setting of the group that owns a picked curve. It reads the current
        /// state through an OpenCloseTransaction and prompts for form and thickness, using the
        /// current values as defaults. If nothing changed, it returns; otherwise it writes the
        /// shell entry, rebuilds the group's layer and queues PILLAR_LOFT_REGEN.
        /// </summary>
        [CommandMethod("PILLAR_LOFT_SHELL_EDIT")]
        public void PillarLoftShellEdit()
        {
            Document doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n══════════════════════════════════════════");
            ed.WriteMessage("\n  PILLAR_LOFT_SHELL_EDIT");
            ed.WriteMessage("\n══════════════════════════════════════════");

            PromptEntityOptions peo = new PromptEntityOptions(
                "\n  Seleziona curva sorgente del gruppo loft: ");

            peo.SetRejectMessage("\n  Deve essere una curva chiusa.");

            peo.AddAllowedClass(typeof(Polyline), false);
            peo.AddAllowedClass(typeof(Circle), false);
            peo.AddAllowedClass(typeof(Ellipse), false);
            peo.AddAllowedClass(typeof(Spline), false);

            PromptEntityResult per = ed.GetEntity(peo);

            if (per.Status != PromptStatus.OK)
                return;

            // ─── Legge gruppo e Shell corrente ────────────────────────────────────

            string groupId;
            string groupLayer;

            // These defaults apply when the group has no shell entry: solid form with 0.20 m
            // thickness.
            bool shellEnabled = false;

            double shellThickness = 0.20;

            // The read uses an OpenCloseTransaction that is never committed or aborted explicitly;
            // it is disposed on both the early return and the normal path.
            using (OpenCloseTransaction oct = db.TransactionManager.StartOpenCloseTransaction())
            {
                var group = PillarLoftRepository.LoadFromCurve(oct, per.ObjectId);
                if (group == null)
                {
                    ed.WriteMessage("\n  ✗ La curva non appartiene a un gruppo loft.");
                    return;
                }

                // groupLayer holds the group's SourceLayer, and that layer is rebuilt later,
                // whichever layer is current.
                groupId = group.Value.gid;
                groupLayer = group.Value.model.SourceLayer;

                var shell = PillarLoftShellApplicator.ReadNodEntry(
                    db,
                    oct,
                    groupId);

                if (shell != null)
                {
                    shellEnabled = shell.Value.enabled;
                    shellThickness = shell.Value.thickness;
                }
            }

            ed.WriteMessage("\n  Gruppo:  " + groupId);
            ed.WriteMessage("\n  Corrente: " + (shellEnabled
                ? "Shell " + shellThickness.ToString("F3") + "m"
                : "Pieno"));

            // ─── Prompt Shell ─────────────────────────────────────────────────────

            string defaultKeyword =
                shellEnabled
                ? "Shell*/Pieno"
                : "Pieno*/Shell";

            // The prompt text lists the current form first, marked with an asterisk; the keyword
            // list stays "Pieno Shell", and ENTER leaves newShellEnabled equal to the current
            // value.
            PromptKeywordOptions pko =
                new PromptKeywordOptions(
                    "\n  Forma [" + defaultKeyword + "]: ",
                    "Pieno Shell");

            pko.AllowNone = true;

            PromptResult pr = ed.GetKeywords(pko);

            bool newShellEnabled = shellEnabled;

            // As in PillarLoft, a keyword starting with S means Shell, and any other keyword from
            // the list means solid.
            if (pr.Status == PromptStatus.OK &&
                !string.IsNullOrEmpty(pr.StringResult))
            {
                newShellEnabled =
                    pr.StringResult.StartsWith(
                        "S",
                        StringComparison.OrdinalIgnoreCase);
            }
            else if (pr.Status != PromptStatus.OK &&
                     pr.Status != PromptStatus.None)
            {
                ed.WriteMessage("\n  Annullato.");
                return;
            }

            // ─── Prompt spessore Shell ────────────────────────────────────────────

            double newThickness = shellThickness;

            // Thickness is asked for only when shell will be on. When switching to solid,
            // newThickness keeps the old value and only the flag changes.
            if (newShellEnabled)
            {
                PromptDoubleOptions pdo =
                    new PromptDoubleOptions(
                        "\n  Spessore shell [m] <" +
                        shellThickness.ToString("F3") + ">: ");

                pdo.AllowNegative = false;
                pdo.AllowZero = false;
                pdo.AllowNone = true;

                // The default is the group's current thickness, so ENTER leaves it unchanged.
                pdo.DefaultValue = shellThickness;
                pdo.UseDefaultValue = true;

                PromptDoubleResult pdr =
                    ed.GetDouble(pdo);

                if (pdr.Status == PromptStatus.None)
                {
                    // INVIO = mantiene valore corrente
                    newThickness = shellThickness;
                }
                else if (pdr.Status == PromptStatus.OK)
                {
                    newThickness = pdr.Value;
                }
                else
                {
                    ed.WriteMessage("\n  Annullato.");
                    return;
                }
            }

            // ─── Nessuna modifica ─────────────────────────────────────────────────

            if (newShellEnabled == shellEnabled &&
                Math.Abs(newThickness - shellThickness) < 0.000001)
            {
                // Reached when the flag is unchanged and the thickness differs by less than
                // 0.000001, for example 0.2 entered again as 0.200, or solid kept as solid;
                // nothing is written.
                ed.WriteMessage(
                    "\n  Nessuna modifica. " +
                    "Operazione non necessaria.");

                return;
            }

            // ─── Scrive NOD ───────────────────────────────────────────────────────

            using (doc.LockDocument())
            {
                // The write runs under a document lock. Within it, the group's SourceLayer is
                // rebuilt onto a target layer that is ensured first, not the current layer.
                using (Transaction tr =
                    db.TransactionManager.StartTransaction())
                {
                    // The NOD entry is changed here, and the edited group's layer is rebuilt
                    // in this transaction.
                    PillarLoftShellApplicator.WriteNodEntry(
                        db,
                        tr,
                        groupId,
                        newShellEnabled,
                        newThickness);

                    LevelManager.EnsureLoaded(db);
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    PillarLoft3DGenerator.RegenerateLayer(db, tr, btr, groupLayer,
                        BimLayerUtils.EnsureTargetLayer(db, tr, groupLayer, "_PI3D"));

                    tr.Commit();
                }
            }
            // The display regen runs after the lock and the transaction have been released.
            ed.Regen();

            ed.WriteMessage(
                "\n  ✓ Shell aggiornato: " +
                (newShellEnabled
                    ? "attivo — " + newThickness.ToString("F3") + "m"
                    : "non attivo (pieno)"));

            ed.WriteMessage(
                "\n  NOD: EVROTEC_LOFT_SHELL/" + groupId);

            ed.WriteMessage(
                "\n  Rigenerazione layer...\n");

            // Queues PILLAR_LOFT_REGEN to run after this command ends; it rebuilds whichever layer
            // is current at that time, which need not be groupLayer. The three false arguments
            // mean: do not activate the document, do not wrap up an inactive document, and do not
            // echo the command.
            doc.SendStringToExecute(
                "PILLAR_LOFT_REGEN ",
                false,
                false,
                false);
        }

        /// <summary>
        /// Read-only report of each loft group on the current layer with the state of its shell
        /// entry. It counts groups with shell on, groups marked explicitly solid, and groups with
        /// no entry; every group falls into exactly one count, so the three always add up to the
        /// total.
        /// </summary>
        [CommandMethod("PILLAR_LOFT_SHELL_DIAG")]
        public void PillarLoftShellDiag()
        {
            Document doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            string currentLayer;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                currentLayer = tr.GetObject(db.Clayer, OpenMode.ForRead)
                               is LayerTableRecord ltr ? ltr.Name : "0";
                tr.Commit();
            }

            ed.WriteMessage("\n══════════════════════════════════════════");
            ed.WriteMessage("\n  PILLAR_LOFT_SHELL_DIAG");
            ed.WriteMessage("\n  Layer: \"" + currentLayer + "\"");
            ed.WriteMessage("\n══════════════════════════════════════════");

            // The report reads through an OpenCloseTransaction that is only disposed, never
            // committed, including on the empty-list return.
            using (OpenCloseTransaction oct =
                db.TransactionManager.StartOpenCloseTransaction())
            {
                var groups = PillarLoftRepository.GetGroupsOnLayer(
                    db, oct, currentLayer);

                if (groups.Count == 0)
                {
                    ed.WriteMessage(
                        "\n  Nessun gruppo su \"" +
                        currentLayer + "\".");

                    ed.WriteMessage(
                        "\n══════════════════════════════════════════\n");

                    return;
                }

                int shellCount = 0;
                int solidCount = 0;
                int legacyCount = 0;

                foreach (var g in groups)
                {
                    var shell = PillarLoftShellApplicator.ReadNodEntry(
                        db,
                        oct,
                        g.GroupId);

                    string shellText;

                    // Three-way split: a null entry counts as legacy, an enabled entry as shell,
                    // and a disabled entry as explicit solid.
                    if (shell == null)
                    {
                        shellText =
                            "NOD: nessuna entry — legacy pieno implicito";

                        legacyCount++;
                    }
                    else if (shell.Value.enabled)
                    {
                        shellText =
                            "NOD: Shell attivo — " +
                            shell.Value.thickness.ToString("F3") + "m";

                        shellCount++;
                    }
                    else
                    {
                        shellText =
                            "NOD: Pieno (esplicito)";

                        solidCount++;
                    }

                    // Each group line shows its id, loft type, section count and shell state, in
                    // the order GetGroupsOnLayer returned the groups.
                    ed.WriteMessage(
                        "\n  " + g.GroupId + "  " +
                        "[" + g.Type + "  " +
                        g.Sections.Count + "sez]" +
                        "  " + shellText);
                }

                ed.WriteMessage(
                    "\n\n  Totale:  " +
                    groups.Count + " gruppi");

                ed.WriteMessage(
                    "\n  Shell:   " +
                    shellCount);

                ed.WriteMessage(
                    "\n  Pieno:   " +
                    solidCount);

                ed.WriteMessage(
                    "\n  Legacy:  " +
                    legacyCount);

                ed.WriteMessage(
                    "\n══════════════════════════════════════════\n");
            }
        }
    }
}
