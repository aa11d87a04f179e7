/*
 * Runs an AutoCAD diagnostic command that reports, for the layers a user picks, which model-space
 * entities sit on the related generated layers and which geometry path each Solid3d would take.
 * Execute collects the layers of the picked entities. ExpandLayers maps them to source layers and
 * then to every generated layer whose source is among them. A first model-space pass groups entity
 * handles by layer and DXF type. A second pass uses GetSolidsOnLayer and tries TryExtractProfile
 * and then TryMesh2d, or TryMesh2d alone, and counters from both passes feed the closing summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM;
using EvroTec.Core.BIM.Model;

namespace MelteRex.Core.BIM.Export;

public class BimIfcDiagCommand
{
    /// <summary>
    /// Modal command that reads the active document's database through three separate read-only
    /// transactions, each committed once its reading is done.
    /// </summary>
    [CommandMethod("BIM_IFC_DIAG", CommandFlags.Modal)]
    public void Execute()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        ed.WriteMessage("\n\n════════════════════════════════════════");
        ed.WriteMessage("\n  BIM_IFC_DIAG");
        ed.WriteMessage("\n════════════════════════════════════════\n");

        // ─── SELECTION ────────────────────────────────────────────────────
        LevelManager.EnsureLoaded(db);

        var selOpts = new PromptSelectionOptions
        {
            MessageForAdding =
                "\n  Seleziona (stessa selezione di BIM_IFC_EXPORT): "
        };
        var selRes = ed.GetSelection(selOpts);
        // Cancelling the prompt ends the command after only the header has been printed.
        if (selRes.Status != PromptStatus.OK) return;

        // Case-insensitive, so layer names that differ only in case count once; the layer sets and
        // dictionaries below use the same comparer.
        var selectedLayers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        using (var tr = db.TransactionManager.StartTransaction())
        {
            foreach (SelectedObject so in selRes.Value)
            {
                if (so == null) continue;
                // Objects that cannot be opened are skipped silently instead of aborting the whole
                // selection.
                try
                {
                    if (tr.GetObject(so.ObjectId, OpenMode.ForRead)
                        is Entity ent)
                        selectedLayers.Add(ent.Layer);
                }
                catch { }
            }
            tr.Commit();
        }

        // Picking an entity on a source layer or on one of its generated layers leads to the same
        // generated layers; the two counts printed next show this mapping.
        var expanded = ExpandLayers(db, selectedLayers);
        ed.WriteMessage($"\n  Layer selezionati: {selectedLayers.Count}");
        ed.WriteMessage($"\n  Layer espansi:     {expanded.Count}\n");

        // ─── Q1: MAPPATURA LAYER → ENTITÀ ────────────────────────────────
        ed.WriteMessage("\n── Q1: ENTITÀ PER LAYER ──────────────────\n");

        var layerEnts = new Dictionary<string,
            Dictionary<string, List<string>>>(StringComparer.OrdinalIgnoreCase);
        // One empty type map is seeded per expanded layer, so every expanded layer appears in the
        // report even when nothing is drawn on it. Entities on any other layer are then dropped by
        // a failed lookup.
        foreach (var l in expanded) layerEnts[l] = new();

        using (var tr = db.TransactionManager.StartTransaction())
        {
            foreach (ObjectId id in GetModelSpace(db, tr))
            {
                try
                {
                    if (tr.GetObject(id, OpenMode.ForRead)
                        is not Entity ent) continue;
                    if (!layerEnts.TryGetValue(ent.Layer,
                            out var typeMap)) continue;

                    // DxfName comes from the object's runtime class, so grouping needs no per-type
                    // code; for example, one solid and two lines on a layer give 3DSOLID with one
                    // handle and LINE with two.
                    var typeName = id.ObjectClass.DxfName ?? "?";
                    if (!typeMap.TryGetValue(typeName, out var list))
                        typeMap[typeName] = list = [];
                    list.Add(id.Handle.ToString());
                }
                catch { }
            }
            tr.Commit();
        }

        int totalSolid = 0;
        foreach (var (lay, typeMap) in
                 layerEnts.OrderBy(k => k.Key))
        {
            int s3d = typeMap.TryGetValue("3DSOLID", out var sl)
                ? sl.Count : 0;
            int others = typeMap
                .Where(k => k.Key != "3DSOLID")
                .Sum(k => k.Value.Count);
            // Despite its name, totalSolid adds up the entities that are not 3DSOLID across all
            // expanded layers; it drives both the Q1 verdict and the closing warning.
            totalSolid += others;

            // A null suffix is shown as ?, and the per-type warning below is attached only when
            // the suffix is neither ? nor empty.
            string sfx = BimLayerUtils.GetSuffix(lay) ?? "?";
            ed.WriteMessage(
                $"\n  [{lay}]  suffix={sfx}  " +
                $"Solid3d={s3d}  altri={others}");

            foreach (var (t, h) in typeMap.Where(k => k.Key != "3DSOLID")
                                          .OrderBy(k => k.Key))
            {
                string warn = sfx is not ("?" or "") && t != "3DSOLID"
                    ? "  ⚠ NON-SOLID SU LAYER BIM" : "";
                ed.WriteMessage($"\n    {t}: {h.Count}{warn}");
                // At most five handles are listed per type; for 8 lines the output shows five
                // handles and then ...+3.
                foreach (var hh in h.Take(5))
                    ed.WriteMessage($"\n      handle={hh}");
                if (h.Count > 5)
                    ed.WriteMessage($"\n      ...+{h.Count - 5}");
            }
        }
        ed.WriteMessage(
            totalSolid > 0
            ? $"\n\n  ⚠ {totalSolid} entità non-Solid3d su layer BIM"
            : "\n\n  ✓ Nessuna entità non-Solid3d su layer BIM");

        // ─── Q2: PATH GEOMETRICO PER SOLID3D ─────────────────────────────
        ed.WriteMessage("\n\n── Q2: PATH GEOMETRICO PER SOLID3D ───────\n");

        int extrude = 0, mesh = 0, missing = 0;
        // The extractor's static setting is assigned before any Extract call in this pass; the
        // profile details reported later carry an mm label.
        BimProfileExtractor.UnitScale = 1000.0;

        using (var tr = db.TransactionManager.StartTransaction())
        {
            var ms = GetModelSpace(db, tr);

            // Walks the same sorted layer keys as Q1 but rescans model space once per layer
            // through GetSolidsOnLayer, so the cost grows with the layer count times the
            // model-space size.
            foreach (var (lay, _) in
                     layerEnts.OrderBy(k => k.Key))
            {
                var solids = GetSolidsOnLayer(ms, tr, lay);
                if (solids.Count == 0) continue;

                // Layers whose suffix the IFC builder treats as extrudable try the profile first
                // and fall back to the mesh; all other layers go straight to the mesh.
                bool expectExtrude = IfcModelBuilder.IsExtrudableSuffix(
                    BimLayerUtils.GetSuffix(lay) ?? "");

                foreach (ObjectId sid in solids)
                {
                    string hs = sid.Handle.ToString();
                    string path, detail;

                    // Outcomes are [E] when the profile succeeds, [F] when the profile fails but
                    // the mesh works, [M] for a mesh on a non-extrudable layer, and [X] when
                    // everything fails. Every outcome is counted, [F] and [M] both in mesh, but
                    // only [F] and [X] are printed per solid.
                    if (expectExtrude)
                    {
                        if (TryExtractProfile(tr, sid, out string extDetail))
                        { path = "[E]"; detail = extDetail; extrude++; }
                        else if (TryMesh2d(tr, sid, out string meshDetail))
                        {
                            path   = "[F]";
                            detail = $"→ExtrudeFail:{extDetail} →Mesh:{meshDetail}";
                            mesh++;
                        }
                        else
                        {
                            path   = "[X]";
                            detail = $"ExtrudeFail:{extDetail} MeshFail:{meshDetail}";
                            missing++;
                        }
                    }
                    else
                    {
                        if (TryMesh2d(tr, sid, out string meshDetail))
                        { path = "[M]"; detail = meshDetail; mesh++; }
                        else
                        { path = "[X]"; detail = $"MeshFail:{meshDetail}"; missing++; }
                    }

                    // Logga solo non-riusciti
                    if (path == "[X]" || path == "[F]")
                        ed.WriteMessage($"\n    {path} h={hs}  {detail}");
                }
            }
            tr.Commit();
        }

        ed.WriteMessage("\n\n── RIEPILOGO ──────────────────────────────");
        ed.WriteMessage($"\n  [E] IfcExtrudedAreaSolid : {extrude}");
        ed.WriteMessage($"\n  [F/M] FacetedBrep        : {mesh}");
        ed.WriteMessage($"\n  [X] Falliti (mancanti)   : {missing}");
        if (missing > 0)
            ed.WriteMessage("\n\n  ⚠ " + missing + " solidi [X] NON appaiono nell'IFC — "
                          + "verificare handle e causa sopra.");
        if (totalSolid > 0)
            ed.WriteMessage("\n\n  ⚠ " + totalSolid + " entità non-Solid3d su layer BIM "
                          + "→ probabile causa 'porte/finestre come muri'.");
        ed.WriteMessage("\n════════════════════════════════════════\n");
    }

    // ─── DIAGNOSTICA PROFILE ─────────────────────────────────────────────
    private static bool TryExtractProfile(
        Transaction tr, ObjectId id, out string detail)
    {
        try
        {
            var p = BimProfileExtractor.Extract(tr, id);
            // A null result and a polygon with fewer than three vertices both count as failure,
            // each with its own detail text. Exceptions are reported by type and message, so the
            // caller's loop keeps going.
            if (p is null) { detail = "Extract=null (nessuna faccia inferiore planare)"; return false; }
            if (p.Polygon.Count < 3) { detail = $"Polygon.Count={p.Polygon.Count} (<3)"; return false; }
            detail = $"verts={p.Polygon.Count} " +
                     $"baseZ={p.BaseZ:F0}mm h={p.Height:F0}mm";
            return true;
        }
        catch (System.Exception ex) { detail = "ex=" + ex.GetType().Name + ":" + ex.Message; return false; }
    }

    // ─── DIAGNOSTICA MESH ────────────────────────────────────────────────
    private static bool TryMesh2d(
        Transaction tr, ObjectId id, out string detail)
    {
        try
        {
            // Opened through the caller's transaction; an id that is not a Solid3d fails without
            // being tessellated.
            var s3d = tr.GetObject(id, OpenMode.ForRead) as Solid3d;
            if (s3d is null) { detail = "non è Solid3d"; return false; }
            // Uses Preview quality with an argument of 1.0; a result with zero triangles counts as
            // failure, and so does an exception.
            var d = Mesh2dTessellator.Tessellate(s3d,
                Mesh2dTessellator.Quality.Preview, 1.0);
            if (d.TriangleCount == 0)
            { detail = "Mesh2d: 0 triangoli"; return false; }
            detail = $"tris={d.TriangleCount} verts={d.VertexCount}";
            return true;
        }
        catch (System.Exception ex) { detail = "Mesh2d ex=" + ex.GetType().Name + ":" + ex.Message; return false; }
    }

    // ─── HELPERS ARCHITETTURALI ──────────────────────────────────────────
    private static List<ObjectId> GetSolidsOnLayer(
        BlockTableRecord btr, Transaction tr, string layer)
    {
        var r = new List<ObjectId>();
        foreach (ObjectId id in btr)
        {
            // The class check runs on the ObjectId before opening, so only objects derived from
            // Solid3d are opened to compare their layer.
            if (!id.ObjectClass.IsDerivedFrom(
                    Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Solid3d)))) continue;
            try
            {
                if (tr.GetObject(id, OpenMode.ForRead) is Entity ent
                    && ent.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase))
                    r.Add(id);
            }
            catch { }
        }
        return r;
    }

    /// <summary>
    /// Opens the block table and the model space record read-only in the caller's transaction, so
    /// the returned record is usable only until that transaction ends.
    /// </summary>
    private static BlockTableRecord GetModelSpace(
        Database db, Transaction tr)
    {
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        return (BlockTableRecord)tr.GetObject(
            bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
    }

    /// <summary>
    /// First each selected name is reduced to its source layer, using GetSourceLayer for generated
    /// names and the name itself otherwise, and null or empty results are dropped. Then every
    /// generated layer in the layer table whose source is in that set is returned. Source layers
    /// themselves never appear in the result, and a source with no generated layers contributes
    /// nothing.
    /// </summary>
    private static HashSet<string> ExpandLayers(
        Database db, HashSet<string> selected)
    {
        var source = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var l in selected)
        {
            string s = BimLayerUtils.IsGeneratedLayer(l)
                ? BimLayerUtils.GetSourceLayer(l) : l;
            if (!string.IsNullOrEmpty(s)) source.Add(s);
        }
        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // The using declaration disposes the transaction when the method returns, after the
        // commit.
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        foreach (ObjectId lid in lt)
        {
            var rec = (LayerTableRecord)tr.GetObject(lid, OpenMode.ForRead);
            if (!BimLayerUtils.IsGeneratedLayer(rec.Name)) continue;
            if (source.Contains(BimLayerUtils.GetSourceLayer(rec.Name)))
                result.Add(rec.Name);
        }
        tr.Commit();
        return result;
    }
}
