/*
 * Provides the AutoCAD commands that create, list and regenerate named section and elevation
 * views, all stored as SectionModel records through SectionRepository. SEC_ADD and ELV_ADD share
 * RunAddFlow, which asks for a name and a cut line, optionally swaps the line for a cardinal one
 * on elevations, and draws the markers in a first committed transaction. It then asks for a plot
 * point and the hatch choice, saves the model with an empty block handle, builds the geometry, and
 * saves again with the new block reference handle. SEC_3D and ELV_3D pick a saved model by
 * keyword, erase its previous block and rebuild it the same way. SEC_LIST prints every saved model
 * as a table. The only state shared between commands is in the drawing database, where the stored
 * hex handle links a model to its last generated block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Properties;

namespace MelteRex.Core.BIM.Section
{
    /// <summary>
    /// Command class whose methods are registered as AutoCAD commands; the helpers are static and
    /// keep no state between calls.
    /// </summary>
    public class SectionCommands
    {
        /// <summary>
        /// Prefixes joined to a two-digit counter by PromptNameWithAutoIncrement, giving
        /// suggestions such as "S-01" or "E-01".
        /// </summary>
        private const string SecPrefix = "S";
        private const string ElvPrefix = "E";
        private const string CardNorth = "N";
        private const string CardSouth = "S";
        private const string CardEast = "E";
        private const string CardWest = "W";

        // ──────────────────────────────────────────────────────────────────────
        // SEC_ADD — coleta dados, grava XRecord, desenha geometria automática.
        //           Pergunta ponto de plotagem uma única vez no final.
        // ──────────────────────────────────────────────────────────────────────
        [CommandMethod("SEC_ADD")]
        public void CmdSecAdd()
        {
            // MdiActiveDocument can be null when no drawing is open, and the command then exits
            // without a message.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
                               .DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            ed.WriteMessage("\nEvroTec › SEC_ADD — " + Resource.secAddMsgTitle);

            // All prompting, drawing and saving for a new section happens in the shared flow.
            RunAddFlow(doc, ed, SectionViewType.Section);
        }

        // ──────────────────────────────────────────────────────────────────────
        // ELV_ADD — idêntico, mas cria uma elevação.
        // ──────────────────────────────────────────────────────────────────────
        [CommandMethod("ELV_ADD")]
        public void CmdElvAdd()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
                               .DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            ed.WriteMessage("\nEvroTec › ELV_ADD — " + Resource.secElvAddMsgTitle);

            RunAddFlow(doc, ed, SectionViewType.Elevation);
        }

        // ──────────────────────────────────────────────────────────────────────
        // SEC_3D / ELV_3D — gera a geometria 3D de uma entidade já cadastrada.
        // ──────────────────────────────────────────────────────────────────────
        [CommandMethod("SEC_3D")]
        public void CmdSec3D()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
                               .DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Execute3D(doc, doc.Editor, SectionViewType.Section);
        }

        [CommandMethod("ELV_3D")]
        public void CmdElv3D()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
                               .DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Execute3D(doc, doc.Editor, SectionViewType.Elevation);
        }

        // ──────────────────────────────────────────────────────────────────────
        // SEC_LIST
        // ──────────────────────────────────────────────────────────────────────
        [CommandMethod("SEC_LIST")]
        public void CmdSecList()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
                               .DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;

            // Reads every saved model, sections and elevations alike, so the table and the total
            // cover both kinds.
            var all = SectionRepository.LoadAll(doc.Database);

            if (all.Count == 0)
            {
                ed.WriteMessage("\n" + Resource.secListMsgNone);
                return;
            }

            ed.WriteMessage("\n┌──────────────┬────────────┬──────────┬─────────────────────────┐");
            // The alignment specifiers pad each value to the width drawn by the border strings,
            // but they do not cut longer values short.
            ed.WriteMessage($"\n│ {Resource.secListColName,-12} │ {Resource.secListColType,-10} │ {Resource.secListColHatch,-8} │ {Resource.secListColStatus,-23} │");
            ed.WriteMessage("\n├──────────────┼────────────┼──────────┼─────────────────────────┤");

            foreach (var m in all.OrderBy(x => x.Name))
            {
                string tipo   = m.ViewType == SectionViewType.Section ? Resource.secListTxtSection : Resource.secListTxtElevation;
                string hatch  = m.GenerateHatch ? Resource.msgYes  : Resource.msgNo;
                // An empty handle means the geometry was never built or the build returned
                // nothing, because RunAddFlow saves the model before building.
                string status = string.IsNullOrEmpty(m.BlockRefHandle)
                    ? Resource.secListTxtNotGenerated
                    : string.Format(Resource.secListTxtBlock, m.BlockRefHandle);
                ed.WriteMessage($"\n│ {m.Name,-12} │ {tipo,-10} │ {hatch,-8} │ {status,-23} │");
            }

            ed.WriteMessage("\n└──────────────┴────────────┴──────────┴─────────────────────────┘");
            ed.WriteMessage("\n  " + string.Format(Resource.secListMsgTotal, all.Count));
        }

        // ──────────────────────────────────────────────────────────────────────
        // RunAddFlow — fluxo unificado de criação para seção e elevação.
        // ──────────────────────────────────────────────────────────────────────
        private static void RunAddFlow(Document doc, Editor ed, SectionViewType viewType)
        {
            Database db = doc.Database;

            // ── 1. NOME ───────────────────────────────────────────────────────
            string name = PromptNameWithAutoIncrement(ed, db, viewType);
            // A null name means the prompt was cancelled; nothing has been drawn or saved yet.
            if (name == null) return;

            // ── 2. LINHA DE CORTE ─────────────────────────────────────────────
            var (startPt, endPt) = PromptCutLine(ed);
            // PromptCutLine returns both points null or both set, so checking the start alone is
            // enough for the later .Value reads.
            if (startPt == null) return;

            // ── 2b. DIREÇÃO CARDEAL FIXA (apenas para elevações) ──────────────
            if (viewType == SectionViewType.Elevation)
            {
                // A chosen direction replaces both picked points completely; Enter, cancel or the
                // free keyword keep the drawn line.
                string cardinal = PromptCardinalOverride(ed);
                if (cardinal != null)
                {
                    var overrideCut = ComputeCardinalCutLine(db, cardinal, ed);
                    startPt = overrideCut.start;
                    endPt   = overrideCut.end;
                }
            }

            // The points are never equal here: PromptCutLine rejects coincident picks, and a
            // cardinal line always spans at least 1000 units, so the normalisation has a nonzero
            // vector.
            Vector3d dv  = (endPt.Value - startPt.Value).GetNormal();
            // Rotates the cut direction 90° counterclockwise in the XY plane. A cut drawn from
            // (0,0) to (10,0) gives dv (1,0,0) and a viewing direction of (0,1,0), so it looks
            // toward +Y.
            Vector3d vdv = new Vector3d(-dv.Y, dv.X, 0);

            var markerHandles = new List<string>();

            // ── 3. DESENHA MARCADORES R (na transação inicial) ────────────────
            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The millimetre factor lets the marker builder size its symbols in drawing
                    // units, for example 0.001 in a drawing set to meters.
                    double mmScale = GetMmUnitScale(db);
                    // A temporary model holding only the name and cut geometry for the marker
                    // builder; it is not the one saved to the repository.
                    var tempModel = new SectionModel
                    {
                        Name             = name,
                        CutStart         = startPt.Value,
                        CutEnd           = endPt.Value,
                        ViewingDirection = vdv
                    };

                    // The marker handles are kept so the saved model can reference the marker
                    // entities.
                    SectionMarkerBuilder.MarkerResult mr = SectionMarkerBuilder.Draw(tr, db, tempModel, mmScale, viewType);
                    markerHandles.AddRange(mr.Handles);
                    // Committing here makes the markers visible while the user answers the
                    // remaining prompts.
                    tr.Commit();
                }
            }

            // ── 4. PERGUNTA PONTO DE APLICAÇÃO (antes de qualquer pergunta que
            //       não puder ser interrompida, para manter a sequência limpa) ──
            var lpOpts = new PromptPointOptions("\n" + string.Format(Resource.secPrmPlotPoint, name))
            {
                AllowNone = true
            };
            var lpRes = ed.GetPoint(lpOpts);
            // Enter or cancel gives a null point, and that null is passed to
            // SectionGeometryBuilder.Build as it is.
            Point3d? textPoint = lpRes.Status == PromptStatus.OK ? lpRes.Value : (Point3d?)null;

            // ── 5. PERGUNTA SE GERA HACHURAS (seção apenas) ───────────────────
            bool generateHatch = viewType == SectionViewType.Section &&
                PromptYesNo(ed,
                    "\n" + string.Format(Resource.secAddPrmHatch, Resource.msgYes, Resource.msgNo),
                    defaultYes: true);

            // ── 6. GRAVA XRecord COM HANDLES DE MARCADORES + BLOCO ANTERIOR ──
            using (doc.LockDocument())
            {
                // The full model is built here, with the vertical direction fixed to the world Z
                // axis and the block handle empty until geometry exists.
                var model = new SectionModel
                {
                    Name             = name,
                    ViewType   = viewType,
                    CutStart         = startPt.Value,
                    CutEnd           = endPt.Value,
                    ViewingDirection = vdv,
                    VerticalDirection = Vector3d.ZAxis,
                    HeightAbove      = 4000,
                    HeightBelow      = 1,
                    GenerateHatch    = generateHatch,
                    BlockRefHandle   = string.Empty   // BlocoS gerado no próximo passo
                };
                // The handles from the marker transaction are attached before the first save.
                model.SetMarkerHandles(markerHandles);

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The first save stores the model and its markers even if the geometry build
                    // below produces nothing.
                    SectionRepository.Save(tr, db, model);
                    tr.Commit();
                }

                bool hadSpecificPoint = textPoint.HasValue;
                // model.BlockRefHandle was just set to empty, so this call returns at its first
                // check.
                PurgeExistingBlock(doc, model.BlockRefHandle, ed);

                // ── 7. GERA GEOMETRIA AUTOMÁTICA (sem etapa de polyline) ──────
                ObjectId newBlockId = SectionGeometryBuilder.Build(doc, model, ed, textPoint);

                // With ObjectId.Null the model stays saved with an empty handle, and SEC_LIST
                // reports it as not generated.
                if (newBlockId != ObjectId.Null)
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // Handle.ToString() yields hex text, which is the form PurgeExistingBlock
                        // later parses with base 16.
                        var br = (BlockReference)tr.GetObject(newBlockId, OpenMode.ForRead);
                        model.BlockRefHandle = br.Handle.ToString();
                        SectionRepository.Save(tr, db, model);
                        tr.Commit();
                        ed.WriteMessage("\n" + string.Format(Resource.secAddMsgGenerated, name, model.BlockRefHandle));
                    }
                }
            }
        }

        // ──────────────────────────────────────────────────────────────────────
        // Execute3D — botão "Gerar 3D": limpa geometria anterior e regenera.
        // ──────────────────────────────────────────────────────────────────────
        public static void Execute3D(Document doc, Editor ed, SectionViewType viewType)
        {
            // Regenerates one existing model, picked by name, and replaces its earlier block with
            // a new one.
            Database db = doc.Database;
            bool isSection = viewType == SectionViewType.Section;

            var all = SectionRepository.LoadAll(db);
            // Only models of the requested view type are offered, so SEC_3D never lists elevations
            // and ELV_3D never lists sections.
            var entities = all
                .Where(m => m.ViewType == viewType)
                .OrderBy(m => m.Name)
                .ToList();

            if (entities.Count == 0)
            {
                string missingCmd = isSection ? "SEC_ADD" : "ELV_ADD";
                ed.WriteMessage("\n" + string.Format(
                    isSection ? Resource.secErrNoSection : Resource.secErrNoElevation,
                    missingCmd));
                return;
            }

            var kwOpts = new PromptKeywordOptions(
                "\n" + (isSection ? Resource.secPrmSelectSection : Resource.secPrmSelectElevation));
            // Each model name becomes a keyword, so the user can only pick an existing name.
            foreach (var m in entities) kwOpts.Keywords.Add(m.Name);
            // AllowNone false means Enter cannot leave the choice blank; Escape gives a non-OK
            // status and ends the command.
            kwOpts.AllowNone = false;

            PromptResult kRes = ed.GetKeywords(kwOpts);
            if (kRes.Status != PromptStatus.OK) return;

            // The result is one of the keywords added above, so First finds a match.
            var model = entities.First(m => m.Name == kRes.StringResult);

            var lpOpts = new PromptPointOptions(
                "\n" + string.Format(Resource.secPrmPlotPoint, model.Name))
            { AllowNone = true };
            var lpRes = ed.GetPoint(lpOpts);
            // As in RunAddFlow, Enter or cancel passes a null plot point to the builder.
            Point3d? plotPoint = lpRes.Status == PromptStatus.OK ? lpRes.Value : (Point3d?)null;

            using (doc.LockDocument())
            {
                // The previous block is erased before building so that regenerating does not leave
                // a second copy; if erasing fails, a warning is printed and the build still runs.
                PurgeExistingBlock(doc, model.BlockRefHandle, ed);

                ObjectId newBlockId = SectionGeometryBuilder.Build(doc, model, ed, plotPoint);

                if (newBlockId != ObjectId.Null)
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        var br = (BlockReference)tr.GetObject(newBlockId, OpenMode.ForRead);
                        model.BlockRefHandle = br.Handle.ToString();
                        // The model is saved again so that its stored handle points at the new
                        // block and the next regeneration erases that one.
                        SectionRepository.Save(tr, db, model);
                        tr.Commit();

                        ed.WriteMessage("\nEvroTec: " + string.Format(
                            isSection ? Resource.secMsgSectionGenerated : Resource.secMsgElevationGenerated,
                            model.Name, model.BlockRefHandle));
                    }
                }
            }
        }

        // ══════════════════════════════════════════════════════════════════════
        // HELPERS PRIVADOS
        // ══════════════════════════════════════════════════════════════════════

        /// <summary>
        /// Lê nomes existentes e sugere o próximo disponível com o prefixo correto:
        ///   Seção    → "S-01", "S-02", ...
        ///   Elevação → "E-01", "E-02", ...
        /// O usuário pode Enter para aceitar ou digitar outro nome.
        /// </summary>
        private static string PromptNameWithAutoIncrement(Editor ed, Database db, SectionViewType viewType)
        {
            // Sections and elevations are numbered independently, so "S-01" and "E-01" can both
            // exist.
            string prefix = viewType == SectionViewType.Section ? SecPrefix : ElvPrefix;

            // The set compares names case-insensitively, so a stored "s-02" still counts as taken.
            var existing = SectionRepository.LoadAll(db)
                                            .Where(m => m.ViewType == viewType)
                                            .Select(m => m.Name)
                                            .ToHashSet(StringComparer.OrdinalIgnoreCase);

            // The first unused number wins, so gaps are filled: with S-01, S-02 and S-04 stored,
            // the loop stops at 3 and suggests "S-03". D2 pads to two digits only, so the 100th
            // name is "S-100".
            int next = 1;
            while (existing.Contains($"{prefix}-{next:D2}")) next++;
            string suggestion = $"{prefix}-{next:D2}";

            var opts = new PromptStringOptions(
                "\n" + string.Format(
                    viewType == SectionViewType.Section
                        ? Resource.secPrmNameSection
                        : Resource.secPrmNameElevation,
                    suggestion))
            {
                AllowSpaces   = false,
                DefaultValue  = suggestion,
                UseDefaultValue = true
            };

            var res = ed.GetString(opts);
            // Enter returns the suggestion; cancel gives null, which stops RunAddFlow.
            if (res.Status == PromptStatus.None)  return suggestion;
            if (res.Status != PromptStatus.OK)    return null;

            // Typed names are trimmed and uppercased, so "s-05 " becomes "S-05".
            string value = res.StringResult.Trim().ToUpperInvariant();
            // An empty result still falls back to the suggested name.
            return string.IsNullOrEmpty(value) ? suggestion : value;
        }

        /// <summary>
        /// Solicita os dois pontos da linha de corte com PromptPointOptions,
        /// exibindo a linha elástica (RubberBand) enquanto o usuário move o mouse.
        /// </summary>
        private static (Point3d? start, Point3d? end) PromptCutLine(Editor ed)
        {
            var firstOpts = new PromptPointOptions("\n" + Resource.secPrmCutFirst);
            PromptPointResult firstRes = ed.GetPoint(firstOpts);

            // Escape at either point returns both values null, which the caller takes as
            // cancelling.
            if (firstRes.Status != PromptStatus.OK)
                return (null, null);

            var secondOpts = new PromptPointOptions("\n" + Resource.secPrmCutSecond)
            {
                // UseBasePoint converte o PromptPointOptions em modo RubberBand:
                // o AutoCAD desenha uma linha elástica da 1ª a 2ª posição.
                UseBasePoint = true,
                BasePoint    = firstRes.Value
            };
            PromptPointResult secondRes = ed.GetPoint(secondOpts);

            if (secondRes.Status != PromptStatus.OK)
                return (null, null);

            // Points closer than 1e-6 are rejected because they would give RunAddFlow a
            // zero-length cut direction to normalise.
            if (firstRes.Value.IsEqualTo(secondRes.Value,
                    new Tolerance(1e-6, 1e-6)))
            {
                ed.WriteMessage("\n" + Resource.secErrPointsCoincide);
                return (null, null);
            }

            return (firstRes.Value, secondRes.Value);
        }

        /// <summary>
        /// Pergunta uma direção cardeal fixa para a elevação.
        /// Enter ou Livre mantém a linha de corte indicada pelo usuário.
        /// </summary>
        private static string PromptCardinalOverride(Editor ed)
        {
            // The keywords come from the resources, so the comparisons below match whatever text
            // the current language shows.
            string kwNorte     = Resource.secKwNorth;
            string kwSul       = Resource.secKwSouth;
            string kwLeste     = Resource.secKwEast;
            string kwOeste     = Resource.secKwWest;
            string kwLivre     = Resource.secKwFree;

            var opts = new PromptKeywordOptions("\n" + string.Format(Resource.secPrmCardinal, kwNorte, kwSul, kwLeste, kwOeste, kwLivre));
            opts.Keywords.Add(kwNorte);
            opts.Keywords.Add(kwSul);
            opts.Keywords.Add(kwLeste);
            opts.Keywords.Add(kwOeste);
            opts.Keywords.Add(kwLivre);
            opts.AllowNone = true; // Enter = mantém a linha de corte indicada

            PromptResult res = ed.GetKeywords(opts);
            // Enter, cancel and the free keyword all return null, which keeps the cut line the
            // user drew.
            if (res.Status == PromptStatus.None)
                return null;
            if (res.Status != PromptStatus.OK)
                return null;
            if (res.StringResult == kwLivre)
                return null;

            // Localised keywords are mapped to the fixed one-letter codes that
            // ComputeCardinalCutLine switches on.
            if (res.StringResult == kwNorte)
                return "N";
            if (res.StringResult == kwSul)
                return "S";
            if (res.StringResult == kwLeste)
                return "E";
            if (res.StringResult == kwOeste)
                return "W";

            return null;
        }

        /// <summary>
        /// Pergunta Y/N com Enter como aceitação do padrão.
        /// </summary>
        private static bool PromptYesNo(Editor ed, string message, bool defaultYes)
        {
            // The yes and no words come from resources, the same strings used in the message and
            // in the final comparison.
            var kw = new PromptKeywordOptions(message);
            kw.Keywords.Add(Resource.msgYes);
            kw.Keywords.Add(Resource.msgNo);
            kw.AllowNone = true; // Enter = mantém o padrão

            PromptResult kRes = ed.GetKeywords(kw);

            // Enter (None) ou cancelamento → usa padrão
            if (kRes.Status == PromptStatus.None)
                return defaultYes;
            // Cancelling is treated like Enter and returns the default instead of stopping the
            // command.
            if (kRes.Status != PromptStatus.OK)
                return defaultYes;

            // Any result other than the yes keyword counts as no.
            return kRes.StringResult.Equals(Resource.msgYes, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Calcula a linha de corte cardinal a partir da extensão real dos objetos
        /// do banco de dados (Extents3d). Adiciona 500 unidades de margem em cada lado.
        /// Norte/sul → linha horizontal na face correspondente
        /// Leste/oeste → linha vertical na face correspondente
        /// </summary>
        private static (Point3d start, Point3d end) ComputeCardinalCutLine(
            Database db, string direction, Editor ed)
        {
            // ext starts empty; first records whether any entity has contributed extents yet.
            Extents3d ext = new Extents3d();
            bool first    = false;

            using (OpenCloseTransaction octa = db.TransactionManager.StartOpenCloseTransaction())
            {
                ObjectId msId = SymbolUtilityServices.GetBlockModelSpaceId(db);
                var msBtr     = (BlockTableRecord)octa.GetObject(msId, OpenMode.ForRead);
                foreach (ObjectId objId in msBtr)
                {
                    // Objects in model space that are not entities are skipped.
                    var ent = octa.GetObject(objId, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;
                    // Entities whose GeometricExtents throws are skipped instead of ending the
                    // scan.
                    try
                    {
                        var e = ent.GeometricExtents;
                        if (!first) { ext = e; first = true; }
                        else        ext.AddExtents(e);
                    }
                    catch { }
                }
                octa.Commit();
            }

            // An empty model space, or one where no entity gave extents, falls back to a 1000-unit
            // line along +X from the origin.
            if (!first)
                return (Point3d.Origin, new Point3d(1000, 0, 0));

            // Adds 500 units on each side. For extents from (0,0) to (10000,6000) this gives x0
            // -500, x1 10500, y0 -500 and y1 6500.
            double x0 = ext.MinPoint.X - 500.0;
            double x1 = ext.MaxPoint.X + 500.0;
            double y0 = ext.MinPoint.Y - 500.0;
            double y1 = ext.MaxPoint.Y + 500.0;
            // Every cardinal cut line is placed at the lowest Z of the extents.
            double z  = ext.MinPoint.Z;   // cota mínima da extensão

            switch (direction)
            {
                // The point order sets the viewing direction through the 90° rotation in
                // RunAddFlow. N runs toward -X and looks toward -Y, S runs toward +X and looks
                // toward +Y, E runs toward +Y and looks toward -X, and W runs toward -Y and looks
                // toward +X, so each line looks back across the model.
                case "N": return (new Point3d(x1, y1, z), new Point3d(x0, y1, z));
                case "S": return (new Point3d(x0, y0, z), new Point3d(x1, y0, z));
                case "E": return (new Point3d(x1, y0, z), new Point3d(x1, y1, z));
                case "W": return (new Point3d(x0, y1, z), new Point3d(x0, y0, z));
                default:  return (Point3d.Origin, new Point3d(1000, 0, 0));
            }
        }

        /// <summary>
        /// Apaga o BlockReference existente e sua BlockTableRecord de definição
        /// do banco de dados. Safe no-op se o handle não existir mais.
        /// </summary>
        private static void PurgeExistingBlock(Document doc, string handleHex, Editor ed)
        {
            // An empty handle, as for a model never built, means there is nothing to erase.
            if (string.IsNullOrEmpty(handleHex)) return;

            Database db = doc.Database;
            try
            {
                // Text that is not valid hex makes Convert throw; the catch below reports that as
                // a warning.
                var h = new Handle(Convert.ToInt64(handleHex, 16));
                // A handle no longer in the database is ignored without any message.
                if (!db.TryGetObjectId(h, out ObjectId brId)) return;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // If the handle now points at something other than a block reference, nothing
                    // is erased.
                    if (!(tr.GetObject(brId, OpenMode.ForWrite) is BlockReference br))
                    {
                        tr.Commit();
                        return;
                    }
                    ObjectId btrId = br.BlockTableRecord;
                    br.Erase();

                    // Apaga a definição se não houver mais instâncias
                    var btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForWrite);
                    // With both flags false, the query counts only direct, non-erased references,
                    // so the reference just erased is not counted and zero means no other inserts
                    // remain.
                    if (btr.GetBlockReferenceIds(false, false).Count == 0)
                        btr.Erase();

                    tr.Commit();
                }
            }
            catch (System.Exception ex)
            {
                // Failures are printed as warnings and not rethrown, so the callers go on to build
                // new geometry.
                ed.WriteMessage($"\n  [WARN] " + string.Format(Resource.secWarnPurge, ex.Message));
            }
        }

        /// <summary>
        /// Retorna o fator de escala para milímetros com base em Database.Insunits.
        /// </summary>
        private static double GetMmUnitScale(Database db)
        {
            // Returns how many drawing units make one millimetre, based on the drawing's INSUNITS
            // setting.
            switch (db.Insunits)
            {
                case UnitsValue.Millimeters: return 1.0;
                case UnitsValue.Centimeters: return 0.1;
                case UnitsValue.Meters:      return 0.001;
                // For inches the factor is 1/25.4, about 0.0394 drawing units per millimetre.
                case UnitsValue.Inches:      return 1.0 / 25.4;
                case UnitsValue.Feet:        return 1.0 / 304.8;
                // Unitless drawings and any unit not listed are treated as millimetres.
                default:                     return 1.0;
            }
        }
    }
}
