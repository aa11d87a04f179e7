/*
 * Turns a drawn open polyline or spline into a parametric stair, and a closed polyline, circle or
 * spline into a landing, through AutoCAD commands that store the parameters on the source entity
 * and generate plan and solid geometry from them. The add commands collect values through a chain
 * of editor prompts. They read stairs and landings already on the same layer to inherit elevations
 * and to number default names, then save the model and create the 2D plan entities in one
 * transaction. The 3D and edit commands first purge entities tagged with the source entity's hex
 * handle, then generate them again. Stairs and landings point at each other through stored handle
 * strings, and adding a landing that touches a stair writes the landing's handle back into that
 * stair's data.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Comandos geradores de rampas/escadas (.L) e patamares.
///
/// O usuário desenha um polyline simples (curva)
/// que representa o eixo central da escada ou o contorno do patamar.
/// O comando lê a geometria e gera a representação 3D automaticamente.
/// </summary>
public class StairCommands
{
    /// <summary>
    /// Length tolerance in drawing units. Curves shorter than this are rejected as zero-length, and
    /// slab thicknesses at or below it are left out of the stair summary.
    /// </summary>
    private const double TOLL = 0.001;
    /// <summary>
    /// Suffix added to a source layer name to form the layer for generated 3D solids. It is passed
    /// to the layer helpers and also joined directly onto the layer name in the summary lines.
    /// </summary>
    private const string SUFFIX_STL = "_STL";

    // ═══════════════════════════════════════════════════════════
    // STAIR_L_ADD — Criar/Atribuir dados de escada
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("STAIR_L_ADD")]
    public void StairLAdd()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;
        // Level data is loaded here because DoCreateStair later queries LevelManager.HasLevel and
        // Get for the curve's layer when it is entered from this command.
        LevelManager.EnsureLoaded(db);

        // 1. Selecionar a curva (linha ou polyline)
        var peo = new PromptEntityOptions("\n" + Properties.Resource.stairAddPrmSelectCurve) { AllowNone = false };
        peo.SetRejectMessage("\n  " + Properties.Resource.stairAddErrSelectCurveReject);
        // exactMatch limits the pick to these exact classes and not their subclasses. Whether the
        // curve is open is checked later in DoCreateStair.
        peo.AddAllowedClass(typeof(Polyline), exactMatch: true);
        peo.AddAllowedClass(typeof(Spline), exactMatch: true);
        var per = ed.GetEntity(peo);
        if (per.Status != PromptStatus.OK)
            return;

        // Only the ObjectId is passed on. DoCreateStair opens the curve itself and runs the whole
        // workflow, so it can also be called with an id obtained elsewhere.
        DoCreateStair(per.ObjectId);
    }

    /// <summary>
    /// Creates a stair attached to the open polyline or spline <paramref name="cId"/>.
    /// </summary>
    public void DoCreateStair(ObjectId cId)
    {
        // Works on the active document, so the id passed in must belong to the active drawing's
        // database for the transactions below to open it.
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        // This lock spans the whole prompt sequence. The save step further down takes a second
        // lock on the same document, nested inside this one.
        using (doc.LockDocument())
        {
            // Obter a camada ATUAL (para herdar base Z)
            string currentLayer;
            // The current layer is read only to compare it with the curve's layer. The stair data
            // and its 2D output always go to the curve's layer.
            using (var trTemp = db.TransactionManager.StartTransaction())
            {
                var ltrTemp = (LayerTableRecord)trTemp.GetObject(db.Clayer, OpenMode.ForRead);
                currentLayer = ltrTemp.Name;
                trTemp.Commit();
            }

            // ── Obter a curva ──
            Curve curve;
            // 2. Validar a curva aberta e obter seu comprimento
            double len;
            string curLayer;
            using (var trCurve = db.TransactionManager.StartTransaction())
            {
                var curObj = trCurve.GetObject(cId, OpenMode.ForRead);
                // Closed polylines and splines fail both tests and fall through to the error
                // branch, so only open curves go on.
                if (curObj is Polyline polyCurName && !polyCurName.Closed)
                    curve = polyCurName;
                else if (curObj is Spline splineCurName && !splineCurName.Closed)
                    curve = splineCurName;
                else
                {
                    ed.WriteMessage("\n  " + Properties.Resource.stairAddErrNotOpen);
                    trCurve.Abort();
                    return;
                }
                curLayer = curve.Layer;

                // A Polyline exposes Length directly. For a spline, the length is the distance
                // from the start to EndParam measured along the curve.
                len = curve is Polyline polyForLen ? polyForLen.Length : curve.GetDistanceAtParameter(curve.EndParam);
                trCurve.Commit();
            }

            // With a length under TOLL, the tread computed later as len / stepsCount would be
            // close to zero, so the command stops before any prompt.
            if (len < TOLL)
            {
                ed.WriteMessage("\n  " + Properties.Resource.stairAddErrZeroLength);
                return;
            }

            //Verificar se a curva está na mesma camada onde será a escada (caso contrário, avisar que a escada será criada na camada da curva)
            if (!string.Equals(curLayer, currentLayer, StringComparison.OrdinalIgnoreCase))
            {
                // This is only a warning. The command goes on and keeps the curve's layer for the
                // stored data and the 2D output.
                ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairAddWarnLayer, curLayer, currentLayer));
            }

            ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairAddMsgCurveLength, len));

            // ── Detectar landing (inherit top Z & handle) ──
            double inheritedTopZ = 0.0;
            // Stays empty when no landing touches the curve. The empty string is then stored as
            // ConnectedLandingHandle, and the list command tests it with IsNullOrEmpty.
            string inheritedLandingHandle = "";
            bool foundLanding = false;
            using (var trL = db.TransactionManager.StartTransaction())
            {
                // Only landings on the curve's own layer are candidates, so a landing on another
                // layer never supplies its TopZ.
                var landings = StairRepository.FindLandingsOnLayer(db, trL, curLayer);
                foreach (var (lid, lModel, lcurve) in landings)
                {
                    // The stair curve is reopened inside this transaction because the transaction
                    // that opened it earlier has already committed.
                    var stairCurve = trL.GetObject(cId, OpenMode.ForRead) as Curve;
                    if (stairCurve is null) continue;

                    // The first landing that touches the curve wins. The loop breaks, so later
                    // touching landings on the same layer are ignored.
                    if (StairLGenerator.StairTouchesLanding(stairCurve, lcurve))
                    {
                        inheritedTopZ = lModel.TopZ;
                        inheritedLandingHandle = lid.Handle.ToString();
                        foundLanding = true;
                        ed.WriteMessage($"\n  ✓ " + string.Format(Properties.Resource.stairAddMsgLandingBaseZ, lid.Handle, inheritedTopZ));
                        break;
                    }
                }
                trL.Commit();
            }

            // ── Detectar Level Z ou pedir se não existir ──
            double defaultBase = 0.0;
            // A touching landing supplies the base through inheritedTopZ. The level lookup and the
            // prompt are then both skipped, and defaultBase stays 0.
            if (!foundLanding)
            {
                if (LevelManager.HasLevel(curLayer))
                {
                    // The level's base elevation becomes the stair's start without a prompt.
                    defaultBase = LevelManager.Get(curLayer).BaseElevation;
                    ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairAddMsgLevelBase, defaultBase));
                }
                else
                {
                    ed.WriteMessage("\n  " + Properties.Resource.stairAddMsgNoLevel);
                    var pdo = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairAddPrmStartZ, 0.00))
                    {
                        AllowNegative = true, AllowZero = true, AllowNone = true,
                        DefaultValue = 0.0, UseDefaultValue = true
                    };
                    var pdr = ed.GetDouble(pdo);
                    // Cancel, or any status other than OK and None, ends the command before
                    // anything is written. None (Enter) is let through to the next line.
                    if (pdr.Status != PromptStatus.OK && pdr.Status != PromptStatus.None) return;
                    defaultBase = pdr.Value;
                }
            }

            // ── Nome ──
            int existing;
            using (var trCount = db.TransactionManager.StartTransaction())
            {
                // Counts the stairs already stored on this layer to number the default name. With
                // two existing stairs it proposes S3.
                var stairs = StairRepository.FindStairsOnLayer(db, trCount, curLayer);
                existing = stairs.Count;
                trCount.Commit();
            }
            string defaultName = $"S{existing + 1}";

            var psoName = new PromptStringOptions("\n" + string.Format(Properties.Resource.stairPrmName, defaultName))
            {
                AllowSpaces = false, DefaultValue = defaultName, UseDefaultValue = true
            };
            var psrName = ed.GetString(psoName);
            if (psrName.Status != PromptStatus.OK && psrName.Status != PromptStatus.None) return;
            // Enter or a blank entry keeps the default. Otherwise the text is trimmed, and
            // AllowSpaces = false ends input at the first space.
            string name = (psrName.Status == PromptStatus.None || string.IsNullOrWhiteSpace(psrName.StringResult))
                          ? defaultName : psrName.StringResult.Trim();

            // ── Keywords ──
            var kwLeft = Properties.Resource.stairKwLeft;
            var kwRight = Properties.Resource.stairKwRight;
            var psoSide = new PromptKeywordOptions("\n" + string.Format(Properties.Resource.stairAddPrmSide, kwLeft, kwRight), kwLeft + " " + kwRight)
            {
                AllowNone = true, AppendKeywordsToMessage = true
            };
            // Left is the default keyword, so it is the proposed answer.
            psoSide.Keywords.Default = kwLeft;
            var psrSide = ed.GetKeywords(psoSide);
            if (psrSide.Status != PromptStatus.OK && psrSide.Status != PromptStatus.None) return;
            // Any result other than the exact right keyword maps to Left, including the empty
            // result from Enter.
            var side = psrSide.StringResult == kwRight ? StairSide.Right : StairSide.Left;

            // ── Parâmetros numéricos ──
            var pdoWidth = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairAddPrmWidth, 1.20))
            {
                AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = 1.20, UseDefaultValue = true
            };
            var pdrW = ed.GetDouble(pdoWidth);
            if (pdrW.Status != PromptStatus.OK && pdrW.Status != PromptStatus.None) return;
            double width = pdrW.Value;

            var pioSteps = new PromptIntegerOptions("\n" + Properties.Resource.stairAddPrmSteps)
            {
                AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = 10, UseDefaultValue = true
            };
            var pirSteps = ed.GetInteger(pioSteps);
            if (pirSteps.Status != PromptStatus.OK && pirSteps.Status != PromptStatus.None) return;
            int stepsCount = pirSteps.Value;
            // AllowZero and AllowNegative already block values below 1 at the prompt. This guard
            // also covers the path where the status is None.
            if (stepsCount <= 0) { ed.WriteMessage("\n  " + Properties.Resource.stairAddErrInvalidSteps); return; }

            // The actual tread is the curve length shared equally among the steps. A 3.00 curve
            // with 10 steps gives 0.30, printed as 30 after scaling by 100.
            double actualTread = len / stepsCount;
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairAddMsgActualTread, actualTread * 100.0));

            // The computed tread is offered as the default nominal depth. A different value
            // entered here is only stored; it changes neither the step count nor the curve.
            var pdoTread = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairAddPrmNominalTread, actualTread))
            {
                AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = actualTread, UseDefaultValue = true
            };
            var pdrTread = ed.GetDouble(pdoTread);
            if (pdrTread.Status != PromptStatus.OK && pdrTread.Status != PromptStatus.None) return;
            double treadDepth = pdrTread.Value;

            // The total rise has no default and AllowNone is false, so only an OK result goes on.
            // It is the height climbed from base to top.
            var pdoRise = new PromptDoubleOptions("\n" + Properties.Resource.stairAddPrmRise)
            {
                AllowNegative = false, AllowZero = false, AllowNone = false
            };
            var pdrRise = ed.GetDouble(pdoRise);
            if (pdrRise.Status != PromptStatus.OK) return;
            double totalRise = pdrRise.Value;

            // When a landing was found, defaultBase is 0 and the stair starts at the landing top.
            // Otherwise inheritedTopZ is 0 and the level or typed base is used. Example: a landing
            // top of 1.50 with a rise of 1.70 gives baseZ 1.50 and topZ 3.20.
            double baseZ = inheritedTopZ + defaultBase;
            double topZ = baseZ + totalRise;
            // Rise per step: 1.70 over 10 steps is 0.17, printed as 17. Above 0.20 only a warning
            // is shown and the command goes on.
            double stepRise = totalRise / stepsCount;
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairAddMsgRiserTopZ, stepRise * 100.0, topZ));
            if (stepRise > 0.20)
                ed.WriteMessage("\n  ⚠ " + string.Format(Properties.Resource.stairAddWarnRiser, stepRise * 100.0));

            // The default tread thickness is a quarter of the step rise, capped at 0.04. A 0.17
            // rise gives min(0.04, 0.0425) = 0.04, and a 0.12 rise gives 0.03.
            double defThick = Math.Min(0.04, stepRise * 0.25);
            var pdoThick = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairAddPrmTreadThickness, defThick))
            {
                AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = defThick, UseDefaultValue = true
            };
            var pdrThick = ed.GetDouble(pdoThick);
            if (pdrThick.Status != PromptStatus.OK && pdrThick.Status != PromptStatus.None) return;
            double treadThick = pdrThick.Value;
            // The tread must be thinner than the step rise, because the visible riser is their
            // difference. For a 0.17 rise, a 0.04 tread leaves 0.13, while a thickness of 0.17 or
            // more is rejected.
            if (treadThick >= stepRise) { ed.WriteMessage("\n  " + Properties.Resource.stairAddErrTreadThickness); return; }
            double actualRiser = stepRise - treadThick;
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairAddMsgRiserTread, actualRiser * 100.0, treadThick * 100.0));

            var pdoOverhang = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairAddPrmOverhang, 0.02))
            {
                AllowNegative = false, AllowZero = true, AllowNone = true, DefaultValue = 0.02, UseDefaultValue = true
            };
            var pdrOverhang = ed.GetDouble(pdoOverhang);
            if (pdrOverhang.Status != PromptStatus.OK && pdrOverhang.Status != PromptStatus.None) return;
            double overhang = pdrOverhang.Value;

            var pdoSlabS = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairAddPrmSlabStart, 0.00))
            {
                AllowNegative = false, AllowZero = true, AllowNone = true, DefaultValue = 0.00, UseDefaultValue = true
            };
            var pdrSlabS = ed.GetDouble(pdoSlabS);
            if (pdrSlabS.Status != PromptStatus.OK && pdrSlabS.Status != PromptStatus.None) return;
            // The start slab thickness is clamped to the total rise, so entering 2.00 for a 1.70
            // rise stores 1.70.
            double slabStart = Math.Min(pdrSlabS.Value, totalRise);

            // The end thickness defaults to the start value. slabStart is already at most
            // totalRise, so this Min leaves it unchanged.
            double slabEndDef = Math.Min(slabStart, totalRise);
            var pdoSlabE = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairAddPrmSlabEnd, slabEndDef))
            {
                AllowNegative = false, AllowZero = true, AllowNone = true, DefaultValue = slabEndDef, UseDefaultValue = true
            };
            var pdrSlabE = ed.GetDouble(pdoSlabE);
            if (pdrSlabE.Status != PromptStatus.OK && pdrSlabE.Status != PromptStatus.None) return;
            // On Enter the computed default is used explicitly. Either way the result is clamped
            // to the total rise, like the start value.
            double slabEnd = Math.Min(pdrSlabE.Status == PromptStatus.None ? slabEndDef : pdrSlabE.Value, totalRise);

            // ── Criar modelo e gravar ──
            var model = new StairLModel
            {
                StairName = name,
                Side = side,
                Width = width,
                BaseZAbsolute = baseZ,
                TopZAbsolute = topZ,
                StepsCount = stepsCount,
                TreadDepth = treadDepth,
                Overhang = overhang,
                TreadThickness = treadThick,
                SlabThicknessStart = slabStart,
                SlabThicknessEnd = slabEnd,
                SourceLayer = curLayer,
                ConnectedLandingHandle = inheritedLandingHandle
            };

            // The curve's hex handle string tags the generated entities for this stair. STAIR_L_3D
            // and STAIR_L_EDIT pass the same string to their purge calls.
            string stairHandle = cId.Handle.ToString();
            int generated2D = 0;

            // Primeiro: salvar dados no XData
            using (doc.LockDocument())
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // Saving the model and generating the plan share one transaction, so an
                    // exception before Commit leaves neither the data nor the 2D entities in the
                    // drawing.
                    StairRepository.SaveStair(tr, cId, model);

                    // Segundo: gerar os degraus 2D + slab strips 2D por step + plan 2D
                    var stairCurve = tr.GetObject(cId, OpenMode.ForRead) as Curve;
                    // Only 2D plan entities are built here, on the curve's layer, and the returned
                    // count feeds the summary. Step solids and slab strips come from STAIR_L_3D or
                    // STAIR_L_EDIT.
                    generated2D = StairLGenerator.GeneratePlan2D(db, tr, stairCurve, model, curLayer, stairHandle);
                    tr.Commit();
                }
            }

            // ── Sumário final ──
            ed.WriteMessage("\n\n  ✓ " + string.Format(Properties.Resource.stairAddMsgTagged, cId.Handle));
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairSumName, name));
            // The target layer shown here is the curve layer joined with the suffix.
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairSumLayerTarget, curLayer, curLayer + SUFFIX_STL));
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairAddSumSide, StairSideLabel(side), width));
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairAddSumSteps, stepsCount, actualTread * 100.0, stepRise * 100.0));
            // Nosing is printed in millimetres by scaling by 1000, so 0.02 shows as 20mm.
            ed.WriteMessage($"\n    " + string.Format(Properties.Resource.stairAddSumThickness, treadThick * 100.0, actualRiser * 100.0) + $"\n    Z: {baseZ:F2} → {topZ:F2} m   " + $"Nosing: {overhang * 1000.0:F0}mm");
            // The slab line appears only when either thickness exceeds TOLL.
            if (slabStart > TOLL || slabEnd > TOLL)
                ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairAddSumSlab, slabStart * 100.0, slabEnd * 100.0));
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairAddSum2D, generated2D));
            if (foundLanding)
                ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairAddSumLanding, inheritedLandingHandle));
            ed.WriteMessage("\n    " + Properties.Resource.stairAddHint3D + "\n");
        }
    }

    // ═══════════════════════════════════════════════════════════
    // STAIR_L_LIST — Listar escadas definidas
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("STAIR_L_LIST")]
    public void StairLList()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        ed.WriteMessage("\n═══════════════════════════════════════════════════");
        ed.WriteMessage("\n  STAIR_L_LIST — " + Properties.Resource.stairListMsgTitle);
        ed.WriteMessage("\n═══════════════════════════════════════════════════");

        // This transaction only reads, and it is aborted on both exit paths because nothing is
        // modified.
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // GetAllStairs takes no layer argument, unlike FindStairsOnLayer used by the other
            // commands. Each tuple carries the layer to print.
            var stairs = StairRepository.GetAllStairs(db, tr);
            if (stairs.Count == 0)
            {
                ed.WriteMessage("\n  " + Properties.Resource.stairListMsgNone + "\n");
                tr.Abort();
                return;
            }

            // The column widths in the header and rule lines match the alignment specifiers in the
            // row format below. Changing one means changing the others to keep columns aligned.
            ed.WriteMessage($"\n  {"Handle",8} {Properties.Resource.stairListColName,-10} {"Layer",-20} {Properties.Resource.stairListColSide,8} {Properties.Resource.stairListColWidth,6} {"N",4} {Properties.Resource.stairListColRiser,5} {Properties.Resource.stairListColTreadTh,5} {"Slab",5} {"Z base",7} {"Z top",7}");
            ed.WriteMessage($"\n  {"────────",8} {"──────────",-10} {"─────────────────────",-20} {"────────",8} {"──────",6} {"────",4} {"─────",5} {"─────",5} {"─────",5} {"───────",7} {"───────",7}");

            foreach (var (id, model, layer) in stairs)
            {
                // Units differ by column. Width and Z are in metres, the riser is scaled to
                // centimetres, and the tread and slab thicknesses are scaled to millimetres, so a
                // 0.04 tread shows as 40mm.
                ed.WriteMessage($"\n  [{id.Handle,6}] {model.StairName,-10} {layer,-20} " + $"{StairSideLabel(model.Side),8} {model.Width,5:F2}m {model.StepsCount,4} " + $"{model.RiserHeight * 100.0,4:F0}cm {model.TreadThickness * 1000.0,4:F0}mm " + $"{model.SlabThicknessStart * 1000.0,3:F0}/{model.SlabThicknessEnd * 1000.0,3:F0}mm " + $"{model.BaseZAbsolute,6:F2}m {model.TopZAbsolute,6:F2}m");

                // A stored landing handle is appended after the row as a link marker.
                if (!string.IsNullOrEmpty(model.ConnectedLandingHandle))
                    ed.WriteMessage($"  ↔ [{model.ConnectedLandingHandle}]");
            }

            ed.WriteMessage("\n\n  " + string.Format(Properties.Resource.stairListMsgTotal, stairs.Count));
            ed.WriteMessage("\n═══════════════════════════════════════════════════\n");
            tr.Abort();
        }
    }

    // ═══════════════════════════════════════════════════════════
    // STAIR_L_3D — Gerar representação 3D de todas as escadas
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("STAIR_L_3D")]
    public void StairL3D()
    {
        // Delegates to the static worker, which takes the document explicitly.
        ExecuteStairL3D(Application.DocumentManager.MdiActiveDocument);
    }

    public static void ExecuteStairL3D(Document doc)
    {
        var db = doc.Database;
        var ed = doc.Editor;
        LevelManager.EnsureLoaded(db);

        string currentLayer;
        using (var trLayer = db.TransactionManager.StartTransaction())
        {
            var ltrLayer = (LayerTableRecord)trLayer.GetObject(db.Clayer, OpenMode.ForRead);
            currentLayer = ltrLayer.Name;
            trLayer.Commit();
        }
        // The solids layer derives from the current layer. The stairs are also looked up on the
        // current layer below, so both refer to the same layer.
        string targetLayer = BimLayerUtils.GetTargetLayer(currentLayer, SUFFIX_STL);
        ed.WriteMessage($"\n  STAIR_L_3D — \"{currentLayer}\" → \"{targetLayer}\"");

        // Coletar escadas da camada corrente
        List<(ObjectId, StairLModel, Curve)> stairs;
        using (var trQuery = db.TransactionManager.StartTransaction())
        {
            // Only stairs found on the current layer are processed. Stairs stored on other layers
            // are left untouched by this run.
            stairs = StairRepository.FindStairsOnLayer(db, trQuery, currentLayer);
            trQuery.Commit();
        }

        if (stairs.Count == 0)
        {
            ed.WriteMessage("\n  " + Properties.Resource.stair3dErrNoStairs);
            ed.WriteMessage("\n  " + Properties.Resource.stair3dHintUseStairLAdd + "\n");
            return;
        }

        ed.WriteMessage("\n  " + string.Format(Properties.Resource.stair3dMsgFound, stairs.Count));

        int gSolids = 0, gSlabs = 0, gAnns = 0;
        int removed = 0;

        // The write transaction runs under a document lock, and all stairs are rebuilt inside that
        // single transaction.
        using (doc.LockDocument())
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // The target layer is ensured once before the loop, because every stair's solids
                // go to the same layer.
                BimLayerUtils.EnsureTargetLayer(db, tr, currentLayer, SUFFIX_STL);
                foreach (var (id, model, curve) in stairs)
                {
                    string sHandle = id.Handle.ToString();

                    // Entities tagged with this stair's handle are purged before regeneration:
                    // solids and slab strips on the target layer, and 2D entities on the current
                    // layer. All three counts add up to the removed total.
                    removed += StairRepository.PurgeStairSolids(db, tr, targetLayer, sHandle);
                    removed += StairRepository.PurgeSlabSolids(db, tr, targetLayer, sHandle);
                    removed += StairRepository.Purge2DEntities(db, tr, currentLayer, sHandle);

                    // The curve is reopened in this transaction, because the one returned by the
                    // query belongs to a committed transaction. A stair whose object no longer
                    // opens as a Curve is skipped after its purge.
                    var c = tr.GetObject(id, OpenMode.ForRead) as Curve;
                    if (c is null) continue;

                    int sC = StairLGenerator.GenerateSteps(db, tr, c, model, targetLayer, sHandle);
                    gSolids += sC;

                    int lC = StairLGenerator.GenerateStructuralBase(db, tr, c, model, targetLayer, sHandle);
                    gSlabs += lC;

                    // The 2D plan is regenerated too, since Purge2DEntities above was called for
                    // this handle on the same layer.
                    int aC = StairLGenerator.GeneratePlan2D(db, tr, c, model, currentLayer, sHandle);
                    gAnns += aC;

                    ed.WriteMessage("\n  " + string.Format(Properties.Resource.stair3dMsgStairResult, sHandle, model.StairName, sC, lC, aC));
                }
                tr.Commit();
            }
        }

        ed.WriteMessage("\n\n  ✓ STAIR_L_3D " + Properties.Resource.stairMsgCompleted);
        var stairSummaryRows = new List<(string Label, string Value)>
        {
            (Properties.Resource.stairLblStairs, stairs.Count.ToString()),
            (Properties.Resource.stairLblStepSolids, gSolids.ToString()),
            (Properties.Resource.stairLblSlabStrips, gSlabs.ToString()),
            (Properties.Resource.stairLblEntities2D, gAnns.ToString())
        };
        // The purge row is shown only when something was removed.
        if (removed > 0)
            stairSummaryRows.Add((Properties.Resource.stairLblRemovedPurge, removed.ToString()));
        WriteSummaryRows(ed, stairSummaryRows);
        ed.WriteMessage("\n");
    }

    // ═══════════════════════════════════════════════════════════
    // STAIR_L_EDIT — Editar escada existente
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("STAIR_L_EDIT")]
    public void StairLEdit()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;
        LevelManager.EnsureLoaded(db);

        // The lock covers the whole edit, including the prompts. The save section takes a nested
        // lock again.
        using (doc.LockDocument())
        {
            var peo = new PromptEntityOptions("\n" + Properties.Resource.stairEditPrmSelect) { AllowNone = false };
            peo.SetRejectMessage("\n  " + Properties.Resource.stairEditErrSelectReject);
            peo.AddAllowedClass(typeof(Polyline), exactMatch: true);
            peo.AddAllowedClass(typeof(Spline), exactMatch: true);
            var per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            // ── Validar e carregar ──
            Curve curve;
            StairLModel? current;
            string curLayer;
            double len;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var obj = tr.GetObject(per.ObjectId, OpenMode.ForRead);
                if (obj is Polyline polyEdit && !polyEdit.Closed)
                    curve = polyEdit;
                else if (obj is Spline splineEdit && !splineEdit.Closed)
                    curve = splineEdit;
                else { ed.WriteMessage("\n  " + Properties.Resource.stairEditErrInvalidCurve); tr.Abort(); return; }

                // An open curve without stored stair data is rejected, so this command edits only
                // curves already set up by STAIR_L_ADD.
                current = StairRepository.LoadStair(tr, per.ObjectId);
                if (current is null)
                {
                    ed.WriteMessage("\n  " + Properties.Resource.stairEditErrNotTagged);
                    tr.Abort(); return;
                }

                curLayer = curve.Layer;
                // The length is kept only to report the new actual tread when the step count
                // changes.
                len = curve is Polyline polyLen2 ? polyLen2.Length : curve.GetDistanceAtParameter(curve.EndParam);
                tr.Commit();
            }

            ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairEditMsgHeader, per.ObjectId.Handle, current.StairName, curLayer));
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairEditMsgCurrent, StairSideLabel(current.Side), current.Width, current.StepsCount, current.RiserHeight * 100.0, current.TreadThickness * 100.0, current.SlabThicknessStart * 100.0, current.SlabThicknessEnd * 100.0));

            // ── Editar parâmetros ──
            var psoName = new PromptStringOptions("\n" + string.Format(Properties.Resource.stairPrmName, current.StairName)) { AllowSpaces = false, DefaultValue = current.StairName, UseDefaultValue = true };
            var psrName = ed.GetString(psoName);
            if (psrName.Status != PromptStatus.OK && psrName.Status != PromptStatus.None) return;
            // Enter or blank input keeps the existing name.
            if (psrName.Status == PromptStatus.OK && !string.IsNullOrWhiteSpace(psrName.StringResult))
                current.StairName = psrName.StringResult.Trim();

            // ── Keywords ──
            var kwLeft = Properties.Resource.stairKwLeft;
            var kwRight = Properties.Resource.stairKwRight;
            string currentSideStr = current.Side == StairSide.Left ? kwLeft : kwRight;
            var psoSide = new PromptKeywordOptions("\n" + string.Format(Properties.Resource.stairEditPrmSide, currentSideStr), kwLeft + " " + kwRight)
            {
                AllowNone = true,
                AppendKeywordsToMessage = false
            };
            // Side is reassigned only when the prompt returns OK. Any other accepted status leaves
            // the stored side as it was.
            psoSide.Keywords.Default = currentSideStr;
            var psrSide = ed.GetKeywords(psoSide);
            if (psrSide.Status != PromptStatus.OK && psrSide.Status != PromptStatus.None) return;
            if (psrSide.Status == PromptStatus.OK)
                current.Side = (psrSide.StringResult == kwRight) ? StairSide.Right : StairSide.Left;

            // PromptDouble calls the setter only on an OK result and returns null on Cancel. The
            // ?? keeps the same model, so a cancelled value prompt leaves that field unchanged and
            // the next prompt follows.
            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.stairEditPrmWidth, current.Width), current.Width, v => current!.Width = v, current) ?? current;

            // UseDefaultValue is not set here, so Enter returns None and the stored step count is
            // kept.
            var pioSteps = new PromptIntegerOptions("\n" + string.Format(Properties.Resource.stairEditPrmSteps, current.StepsCount)) { AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = current.StepsCount };
            var pirSteps = ed.GetInteger(pioSteps);
            if (pirSteps.Status != PromptStatus.OK && pirSteps.Status != PromptStatus.None) return;
            if (pirSteps.Status == PromptStatus.OK && pirSteps.Value > 0)
            {
                current.StepsCount = pirSteps.Value;
                // The tread shown is the curve length divided by the new count. For example, 3.00
                // over 12 steps gives 25. The stored nominal tread depth is not changed by this.
                ed.WriteMessage("\n  " + string.Format(Properties.Resource.stairEditMsgActualTread, (len / current.StepsCount) * 100.0));
            }

            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.stairEditPrmNominalTread, current.TreadDepth), current.TreadDepth, v => current!.TreadDepth = v, current) ?? current;
            // Base and top are edited as absolute elevations rather than as a rise. The check
            // below requires top above base before anything is saved.
            current = PromptDouble(ed, $"\nZ base [{current.BaseZAbsolute:F2} m]: ", current.BaseZAbsolute, v => current!.BaseZAbsolute = v, current, allowNegative: true, allowZero: true) ?? current;
            current = PromptDouble(ed, $"\nZ top [{current.TopZAbsolute:F2} m]: ", current.TopZAbsolute, v => current!.TopZAbsolute = v, current, allowNegative: true) ?? current;
            // Returning here discards every edit made so far, because the model has not been
            // written yet.
            if (current.TopZAbsolute <= current.BaseZAbsolute) { ed.WriteMessage("\n  " + Properties.Resource.stairEditErrTopBelowBase); return; }
            // RiserHeight is read only now, after the step count and Z values were edited, so the
            // thickness check uses the updated values.
            double riser = current.RiserHeight;
            var pdoThick = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.stairEditPrmTreadThickness, current.TreadThickness)) { AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = current.TreadThickness, UseDefaultValue = true };
            var pdrThick = ed.GetDouble(pdoThick);
            if (pdrThick.Status != PromptStatus.OK && pdrThick.Status != PromptStatus.None) return;
            if (pdrThick.Status == PromptStatus.OK)
            {
                // A thickness equal to or above the riser aborts the whole edit without saving.
                if (pdrThick.Value >= riser) { ed.WriteMessage("\n  " + Properties.Resource.stairEditErrTreadThickness); return; }
                current.TreadThickness = pdrThick.Value;
            }
            current = PromptDouble(ed, $"\nNosing [{current.Overhang:F3} m]: ", current.Overhang, v => current!.Overhang = v, current, allowNegative: false, allowZero: true) ?? current;
            // The slab limit is the model's TotalRise after the Z edits. It is captured once, so
            // both slab setters clamp to the same value.
            double maxSlab = current.TotalRise;
            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.stairEditPrmSlabStart, current.SlabThicknessStart), current.SlabThicknessStart, v => current!.SlabThicknessStart = Math.Min(v, maxSlab), current, allowNegative: false, allowZero: true) ?? current;
            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.stairEditPrmSlabEnd, current.SlabThicknessEnd), current.SlabThicknessEnd, v => current!.SlabThicknessEnd = Math.Min(v, maxSlab), current, allowNegative: false, allowZero: true) ?? current;

            // ── Salvar + regenerar ──
            string sHandle = per.ObjectId.Handle.ToString();
            // The target layer derives from the curve's own layer, not from the current layer.
            string targetLayer = BimLayerUtils.GetTargetLayer(curLayer, SUFFIX_STL);

            using (doc.LockDocument())
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // Saving the data, purging the old output and regenerating solids, slab strips
                    // and 2D all happen in one transaction, so the stored model and its geometry
                    // are committed together.
                    StairRepository.SaveStair(tr, per.ObjectId, current);
                    BimLayerUtils.EnsureTargetLayer(db, tr, curLayer, SUFFIX_STL);

                    int rem = StairRepository.PurgeStairSolids(db, tr, targetLayer, sHandle);
                    rem += StairRepository.PurgeSlabSolids(db, tr, targetLayer, sHandle);
                    rem += StairRepository.Purge2DEntities(db, tr, curLayer, sHandle);

                    var curveObj = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Curve;
                    int solids = StairLGenerator.GenerateSteps(db, tr, curveObj, current, targetLayer, sHandle);
                    int slabs = StairLGenerator.GenerateStructuralBase(db, tr, curveObj, current, targetLayer, sHandle);
                    int anns = StairLGenerator.GeneratePlan2D(db, tr, curveObj, current, curLayer, sHandle);
                    tr.Commit();

                    // The summary is written after Commit, so the counts refer to entities already
                    // in the drawing.
                    ed.WriteMessage("\n\n  ✓ STAIR_L_EDIT " + Properties.Resource.stairMsgCompleted);
                    WriteSummaryRows(
                        ed,
                        [
                            (Properties.Resource.stairLblStepSolids, solids.ToString()),
                            (Properties.Resource.stairLblSlabStrips, slabs.ToString()),
                            (Properties.Resource.stairLblEntities2D, anns.ToString()),
                            (Properties.Resource.stairLblRemoved, rem.ToString())
                        ]);
                    ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairEditMsgZRiser, current.BaseZAbsolute, current.TopZAbsolute, current.RiserHeight * 100.0) + "\n");
                }
            }
        }
    }

    // ═══════════════════════════════════════════════════════════
    // LANDING_ADD — Criar patamar a partir de polyline fechada
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("LANDING_ADD")]
    public void LandingAdd()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        using (doc.LockDocument())
        {
            // Level data is needed for the TopElevation fallback used when no stair touches the
            // landing.
            LevelManager.EnsureLoaded(db);

            string currentLayer;
            using (var t = db.TransactionManager.StartTransaction())
            {
                var l = (LayerTableRecord)t.GetObject(db.Clayer, OpenMode.ForRead);
                currentLayer = l.Name;
                t.Commit();
            }

            // ── Selecionar polyline / spline / circle fechada ──
            var ssf = new SelectionFilter(new[] {
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.Start,    "LWPOLYLINE"),
                new TypedValue((int)DxfCode.Start,    "CIRCLE"),
                new TypedValue((int)DxfCode.Start,    "SPLINE"),
                new TypedValue((int)DxfCode.Operator, "OR>"),
                new TypedValue((int)DxfCode.LayerName, currentLayer)
            });
            // The filter above accepts lightweight polylines, circles and splines, and only on the
            // current layer. Whether the picked shape is closed is checked separately below.
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.landingAddPrmSelect, currentLayer));
            // SingleOnly ends the selection after one pick, and only ids[0] is used.
            var pro = new PromptSelectionOptions { SingleOnly = true };
            var psr = ed.GetSelection(pro, ssf);
            if (psr.Status != PromptStatus.OK) return;

            var ids = psr.Value.GetObjectIds();
            if (ids.Length == 0) return;
            ObjectId polyId = ids[0];

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var entity = tr.GetObject(polyId, OpenMode.ForRead) as Entity;
                // Open shapes that pass the type filter are rejected by the IsClosedCurve test
                // before any data is gathered.
                if (!BimLayerUtils.IsClosedCurve(entity!))
                {
                    ed.WriteMessage("\n  " + Properties.Resource.landingAddErrNotClosed);
                    tr.Abort();
                    return;
                }
                tr.Commit();
            }

            // ── Detectar TopZ: de escada adjacente ou do Level ──
            double topZ = 0.0;
            bool inherited = false;
            string stairHandle = "";

            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Stairs on the current layer are tested against the landing outline. The first
                // one that touches supplies its TopZAbsolute and handle, and the loop stops.
                var stairs = StairRepository.FindStairsOnLayer(db, tr, currentLayer);
                // A direct cast is enough here, because the selection filter admits only types
                // that derive from Curve.
                var polyCurve = (Curve)tr.GetObject(polyId, OpenMode.ForRead);
                foreach (var (sid, sModel, sCurve) in stairs)
                {
                    if (StairLGenerator.StairTouchesLanding(sCurve, polyCurve))
                    {
                        topZ = sModel.TopZAbsolute;
                        inherited = true;
                        stairHandle = sid.Handle.ToString();
                        ed.WriteMessage($"\n  ✓ " + string.Format(Properties.Resource.landingAddMsgStairTopZ, sid.Handle, sModel.StairName, topZ));
                        break;
                    }
                }
                tr.Commit();
            }

            // Without a touching stair, the level's TopElevation becomes the prompt default, or 0
            // when the layer has no level. Unlike the stair base, which is taken from the level
            // without asking, this value is still offered for confirmation.
            if (!inherited)
            {
                if (LevelManager.HasLevel(currentLayer))
                    topZ = LevelManager.Get(currentLayer).TopElevation;

                var pdo = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.landingAddPrmTopZ, topZ))
                {
                    AllowNegative = true,
                    AllowZero = true,
                    AllowNone = true,
                    DefaultValue = topZ,
                    UseDefaultValue = true
                };
                var pdr = ed.GetDouble(pdo);
                if (pdr.Status != PromptStatus.OK && pdr.Status != PromptStatus.None) return;
                // Only an OK result replaces the default. Enter keeps it.
                if (pdr.Status == PromptStatus.OK) topZ = pdr.Value;
            }

            // ── Nome ──
            int count;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var landings = StairRepository.FindLandingsOnLayer(db, tr, currentLayer);
                count = landings.Count;
                tr.Commit();
            }
            // The default landing name is P followed by one more than the landings stored on this
            // layer, so P3 after two.
            string defName = $"P{count + 1}";
            var psoName = new PromptStringOptions("\n" + string.Format(Properties.Resource.landingAddPrmName, defName))
            {
                AllowSpaces = false,
                DefaultValue = defName,
                UseDefaultValue = true
            };
            var psrName = ed.GetString(psoName);
            if (psrName.Status != PromptStatus.OK && psrName.Status != PromptStatus.None) return;
            string name = (psrName.Status == PromptStatus.None || string.IsNullOrWhiteSpace(psrName.StringResult))
                          ? defName : psrName.StringResult.Trim();

            // ── Espessura ──
            var pdoThick = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.landingAddPrmThickness, 0.20))
            {
                AllowNegative = false,
                AllowZero = false,
                AllowNone = true,
                DefaultValue = 0.20,
                UseDefaultValue = true
            };
            var pdrThick = ed.GetDouble(pdoThick);
            if (pdrThick.Status != PromptStatus.OK && pdrThick.Status != PromptStatus.None) return;
            double thickness = pdrThick.Value;

            // ── Gravar e gerar ──
            var model = new LandingModel
            {
                LandingName = name,
                Thickness = thickness,
                TopZ = topZ,
                TopZInherited = inherited,
                SourceLayer = currentLayer,
                ConnectedStairHandle = stairHandle
            };

            string landingHandle = polyId.Handle.ToString();
            int gen = 0;

            // Estágio 1: gravar dados
            using (doc.LockDocument())
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // Saving the landing, writing its handle back into a touching stair and
                    // creating the 2D annotation all share one transaction.
                    StairRepository.SaveLanding(tr, polyId, model);

                    // Actualizar escada com handle do patamar
                    if (inherited && !string.IsNullOrEmpty(stairHandle))
                        UpdateStairLandingHandle(db, tr, stairHandle, landingHandle);
                    // Estágio 2: gerar 2D
                    var polyCurveForGen = tr.GetObject(polyId, OpenMode.ForRead) as Curve;
                    // Only the 2D annotation is produced here. The landing solid comes from
                    // LANDING_3D or LANDING_EDIT.
                    gen = StairLGenerator.GenerateLanding2DAnnotation(db, tr, polyCurveForGen, model, currentLayer, landingHandle);
                    tr.Commit();
                }
            }

            ed.WriteMessage("\n\n  ✓ " + string.Format(Properties.Resource.landingAddMsgTagged, polyId.Handle));
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairSumName, name));
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.stairSumLayerTarget, currentLayer, currentLayer + SUFFIX_STL));
            // The bottom is the top minus the thickness, so a top of 1.50 with a thickness of 0.20
            // prints a bottom of 1.30.
            ed.WriteMessage($"\n    TopZ    : {topZ:F2} m  " + $"BottomZ: {topZ - thickness:F2} m");
            ed.WriteMessage("\n    " + string.Format(Properties.Resource.landingAddSumThickness, thickness));
            ed.WriteMessage("\n    2D      : " + string.Format(Properties.Resource.landingTxtAnnotations, gen));
            if (inherited)
                ed.WriteMessage("\n    " + string.Format(Properties.Resource.landingAddSumStair, stairHandle));
            ed.WriteMessage("\n    " + Properties.Resource.landingAddHint3D + "\n");
        }
    }

    // ═══════════════════════════════════════════════════════════
    // LANDING_LIST — Listar patamares definidos
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("LANDING_LIST")]
    public void LandingList()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        ed.WriteMessage("\n═══════════════════════════════════════════════════");
        ed.WriteMessage("\n  LANDING_LIST — " + Properties.Resource.landingListMsgTitle);
        ed.WriteMessage("\n═══════════════════════════════════════════════════");

        // This transaction only reads, and it is aborted on both exit paths.
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var landings = StairRepository.GetAllLandings(db, tr);
            if (landings.Count == 0)
            {
                ed.WriteMessage("\n  " + Properties.Resource.landingListMsgNone + "\n");
                tr.Abort();
                return;
            }

            ed.WriteMessage($"\n  {"Handle",8} {Properties.Resource.stairListColName,-10} {"Layer",-20} {"TopZ",7} {"BotZ",7} {Properties.Resource.landingListColThickness,6}");
            ed.WriteMessage($"\n  {"────────",8} {"──────────",-10} {"─────────────────────",-20} {"───────",7} {"───────",7} {"──────",6}");

            foreach (var (id, model, layer) in landings)
            {
                // The inherited marker shows while TopZ still comes from a stair. LANDING_EDIT
                // clears the flag once TopZ is entered by hand.
                ed.WriteMessage($"\n  [{id.Handle,6}] {model.LandingName,-10} {layer,-20} {model.TopZ,6:F2}m {model.BottomZ,6:F2}m {model.Thickness,5:F2}m{(model.TopZInherited ? " [" + Properties.Resource.landingListTxtInherited + "]" : "")}");
                if (!string.IsNullOrEmpty(model.ConnectedStairHandle))
                    ed.WriteMessage($"  ↔ [{model.ConnectedStairHandle}]");
            }

            ed.WriteMessage("\n\n  " + string.Format(Properties.Resource.landingListMsgTotal, landings.Count));
            ed.WriteMessage("\n═══════════════════════════════════════════════════\n");
            tr.Abort();
        }
    }

    // ═══════════════════════════════════════════════════════════
    // LANDING_3D — Gerar representação 3D dos patamares
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("LANDING_3D")]
    public void Landing3D()
    {
        ExecuteLanding3D(Application.DocumentManager.MdiActiveDocument);
    }

    public static void ExecuteLanding3D(Document doc)
    {
        var db = doc.Database;
        var ed = doc.Editor;

        // The outer lock covers the whole run, and the write section below nests a second lock.
        using (doc.LockDocument())
        {
            LevelManager.EnsureLoaded(db);

            string currentLayer;
            using (var t = db.TransactionManager.StartTransaction())
            {
                var l = (LayerTableRecord)t.GetObject(db.Clayer, OpenMode.ForRead);
                currentLayer = l.Name;
                t.Commit();
            }
            string targetLayer = BimLayerUtils.GetTargetLayer(currentLayer, SUFFIX_STL);
            ed.WriteMessage($"\n  LANDING_3D — \"{currentLayer}\" → \"{targetLayer}\"");

            List<(ObjectId, LandingModel, Curve)> landings;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Landings are collected from the current layer only, as in ExecuteStairL3D.
                landings = StairRepository.FindLandingsOnLayer(db, tr, currentLayer);
                tr.Commit();
            }

            if (landings.Count == 0)
            {
                ed.WriteMessage("\n  " + Properties.Resource.landing3dErrNone + "\n");
                return;
            }

            int generated = 0, purged = 0;

            using (doc.LockDocument())
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    BimLayerUtils.EnsureTargetLayer(db, tr, currentLayer, SUFFIX_STL);

                    foreach (var (id, model, _) in landings)
                    {
                        string hex = id.Handle.ToString();
                        // Solids tagged with the landing's handle are purged before a new one is
                        // generated. 2D annotation is neither purged nor rebuilt by this command.
                        purged += StairRepository.PurgeLandingSolids(db, tr, targetLayer, hex);

                        var curve = tr.GetObject(id, OpenMode.ForRead) as Curve;
                        if (curve is null) continue;

                        // GenerateLanding reports success as a bool. A false result is reported
                        // for that landing, and the loop goes on with the rest in the same
                        // transaction.
                        bool ok = StairLGenerator.GenerateLanding(db, tr, curve, model, targetLayer, hex);
                        if (ok)
                        {
                            generated++;
                            ed.WriteMessage($"\n  [{hex}] \"{model.LandingName}\" → " + $"Z: {model.BottomZ:F2}→{model.TopZ:F2} m");
                        }
                        else
                            ed.WriteMessage("\n  " + string.Format(Properties.Resource.landing3dErrGeneration, hex));
                    }
                    tr.Commit();
                }
            }

            ed.WriteMessage("\n\n  ✓ LANDING_3D: " + string.Format(Properties.Resource.landing3dMsgDone, generated));
            if (purged > 0) ed.WriteMessage("  " + string.Format(Properties.Resource.landing3dMsgRemoved, purged));
            ed.WriteMessage("\n");
        }
    }

    // ═══════════════════════════════════════════════════════════
    // LANDING_EDIT — Editar patamar existente
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("LANDING_EDIT")]
    public void LandingEdit()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        using (doc.LockDocument())
        {
            LevelManager.EnsureLoaded(db);

            // No class filter is set, so any entity can be picked. Non-curves are rejected just
            // below, and curves without landing data after that.
            var peo = new PromptEntityOptions("\n" + Properties.Resource.landingEditPrmSelect) { AllowNone = false };
            var per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            LandingModel? current;
            string curLayer;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var curve = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Curve;
                if (curve is null)
                {
                    ed.WriteMessage("\n  " + Properties.Resource.msgInvalidentity);
                    tr.Abort();
                    return;
                }

                current = StairRepository.LoadLanding(tr, per.ObjectId);
                if (current is null)
                {
                    ed.WriteMessage("\n  " + Properties.Resource.landingEditErrNotTagged);
                    tr.Abort();
                    return;
                }

                curLayer = curve.Layer;
                tr.Commit();
            }

            ed.WriteMessage("\n  " + string.Format(Properties.Resource.landingEditMsgHeader, per.ObjectId.Handle, current.LandingName));

            var psoName = new PromptStringOptions("\n" + string.Format(Properties.Resource.landingEditPrmName, current.LandingName))
            {
                AllowSpaces = false,
                DefaultValue = current.LandingName,
                UseDefaultValue = true
            };
            var psrName = ed.GetString(psoName);
            if (psrName.Status != PromptStatus.OK && psrName.Status != PromptStatus.None) return;
            if (psrName.Status == PromptStatus.OK && !string.IsNullOrWhiteSpace(psrName.StringResult))
                current.LandingName = psrName.StringResult.Trim();

            // Entering TopZ by hand clears TopZInherited, so the list command stops marking the
            // landing as inherited. Enter or Cancel leaves both values untouched.
            current = PromptDouble(ed,
                $"\nTopZ [{current.TopZ:F2} m]: ", current.TopZ,
                v =>
                {
                    current!.TopZ = v;
                    current.TopZInherited = false;
                }, current, allowNegative: true, allowZero: true)
                ?? current;

            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.landingEditPrmThickness, current.Thickness), current.Thickness, v => current!.Thickness = v, current) ?? current;

            string sHex = per.ObjectId.Handle.ToString();
            // The target layer derives from the landing curve's own layer, not from the current
            // layer.
            string targetLayer = BimLayerUtils.GetTargetLayer(curLayer, SUFFIX_STL);
            using (doc.LockDocument())
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    StairRepository.SaveLanding(tr, per.ObjectId, current);
                    BimLayerUtils.EnsureTargetLayer(db, tr, curLayer, SUFFIX_STL);
                    // Both the solid and the 2D annotation are purged and regenerated here,
                    // whereas LANDING_3D handles only the solid.
                    int rem = StairRepository.PurgeLandingSolids(db, tr, targetLayer, sHex);
                    rem += StairRepository.PurgeLanding2D(db, tr, curLayer, sHex);

                    var curve = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Curve;
                    bool ok = StairLGenerator.GenerateLanding(db, tr, curve, current, targetLayer, sHex);
                    int anns = StairLGenerator.GenerateLanding2DAnnotation(db, tr, curve, current, curLayer, sHex);
                    tr.Commit();

                    ed.WriteMessage("\n\n  ✓ LANDING_EDIT:");
                    WriteSummaryRows(
                        ed,
                        [
                            (Properties.Resource.landingLblSolid, ok ? Properties.Resource.landingEditTxtRegenerated : Properties.Resource.landingEditTxtError),
                            ("2D", string.Format(Properties.Resource.landingTxtAnnotations, anns)),
                            (Properties.Resource.landingLblRemoved, rem.ToString())
                        ]);
                    ed.WriteMessage("\n    " + string.Format(Properties.Resource.landingEditMsgZThickness, current.BottomZ, current.TopZ, current.Thickness) + "\n");
                }
            }
        }
    }

    // ═══════════════════════════════════════════════════════════
    // HELPERS
    // ═══════════════════════════════════════════════════════════

    /// <summary>
    /// Returns a localized <see cref="StairSide"/> label for the user's locale.
    /// </summary>
    private static string StairSideLabel(StairSide side) => side switch
    {
        StairSide.Left => Properties.Resource.stairKwLeft,
        StairSide.Right => Properties.Resource.stairKwRight,
        _ => side.ToString()
    };

    /// <summary>
    /// Writes <paramref name="rows"/> as a column-aligned summary in the
    /// <c>            Label : value</c> layout.
    /// </summary>
    private static void WriteSummaryRows(Editor ed, List<(string Label, string Value)> rows)
    {
        // Finds the longest label so that every colon lines up. With labels of 6 and 11
        // characters, the shorter one is padded with 5 spaces.
        int wMax = 0;
        foreach (var (label, _) in rows)
            if (label.Length > wMax) wMax = label.Length;

        foreach (var (label, value) in rows)
            ed.WriteMessage("\n    " + label.PadRight(wMax) + " : " + value);
    }

    /// <summary>
    /// Prompt for an optional double field of a stair model. The setter runs only on OK, and Cancel
    /// returns null. None, or any other status, returns the model unchanged. Callers apply ?? so a
    /// null result never replaces their model.
    /// </summary>
    private static StairLModel? PromptDouble(Editor ed, string message, double defaultVal, Action<double> setter, StairLModel m, bool allowNegative = false, bool allowZero = false)
    {
        var pdo = new PromptDoubleOptions(message)
        {
            AllowNegative = allowNegative,
            AllowZero = allowZero,
            AllowNone = true,
            DefaultValue = defaultVal,
            UseDefaultValue = true
        };
        var pdr = ed.GetDouble(pdo);
        // Only an explicit Cancel yields null. Other non-OK statuses fall through and return m
        // without calling the setter.
        if (pdr.Status is PromptStatus.Cancel) return null;
        if (pdr.Status == PromptStatus.OK) setter(pdr.Value);
        return m;
    }

    /// <summary>
    /// Same behaviour as the StairLModel overload, but for landing models.
    /// </summary>
    private static LandingModel? PromptDouble(Editor ed, string message, double defaultVal, Action<double> setter, LandingModel m, bool allowNegative = false, bool allowZero = false)
    {
        var pdo = new PromptDoubleOptions(message)
        {
            AllowNegative = allowNegative,
            AllowZero = allowZero,
            AllowNone = true,
            DefaultValue = defaultVal,
            UseDefaultValue = true
        };
        var pdr = ed.GetDouble(pdo);
        if (pdr.Status is PromptStatus.Cancel) return null;
        if (pdr.Status == PromptStatus.OK) setter(pdr.Value);
        return m;
    }

    /// <summary>
    /// Writes landingHandle into the stored data of the stair identified by a hex handle string,
    /// which is parsed as a base-16 Int64. A missing object or a stair without stored data ends the
    /// call early. Any exception is swallowed, so the landing save in the calling transaction goes
    /// on.
    /// </summary>
    private static void UpdateStairLandingHandle(Database db, Transaction tr, string stairHandle, string landingHandle)
    {
        try
        {
            var hid = new Handle(Convert.ToInt64(stairHandle, 16));
            // TryGetObjectId returns false when the handle no longer resolves in this database,
            // and the call then returns without changes.
            if (!db.TryGetObjectId(hid, out ObjectId sid)) return;
            var m = StairRepository.LoadStair(tr, sid);
            if (m is null) return;
            m.ConnectedLandingHandle = landingHandle;
            StairRepository.SaveStair(tr, sid, m);
        }
        catch { }
    }
}
