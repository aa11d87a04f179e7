using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Geometry;

/// <summary>
/// Generatore 3D del Pillar Loft = colonna formata da curve chiuse
/// poste a quote diverse e unite con CreateLoftedSolid.
///
/// Workflow standard:
///   - N sezioni alle rispettive quote
///   - Cross-sections = clone curve sorgente traslate lungo Z alla quota target
///   - CreateLoftedSolid sulle cross-sections
///   - Nessun path (loft solo per sezioni)
/// </summary>
public static class PillarLoft3DGenerator
{
    /// <summary>
    /// Elevations within 1 mm of zero are left untranslated.
    /// </summary>
    private const double TOLL = 0.001;

    /// <summary>
    /// Genera un Pillar Loft 3D. Le sezioni sono definite dalla collection di
    /// LoftSectionRef che puntano a curve chiuse (rettangoli/cerchi/poligoni).
    ///
    /// Le curve clone-source vengono traslate lungo Z alla quota definita dalla
    /// section (BaseElevation + OffsetZ).
    /// </summary>
    public static ObjectId Generate(
        Database db,
        Transaction tr,
        BlockTableRecord btr,
        PillarLoftModel model,
        double baseElevation,
        string targetLayer)
    {
        // A loft needs at least two sections; below that nothing is purged or created.
        if (model == null || model.Sections == null || model.Sections.Count < 2) return ObjectId.Null;

        // Purge solid orfani prima di rigenerare
        PurgeSolidsForGroup(btr, tr, targetLayer, model.GroupId);

        var crossSections = new List<Entity>();
        try
        {
            // 1) Clone + translate per ogni sezione alla quota del proprio livello
            foreach (var sec in model.Sections)
            {
                var srcId = PillarLoftRepository.HandleToObjectId(db, sec.CurveHandle);
                // One missing source curve stops the whole pillar; the clones made so far were
                // never added to the database, so they are disposed here.
                if (srcId.IsNull) { DisposeClones(crossSections); return ObjectId.Null; }
                var src = tr.GetObject(srcId, OpenMode.ForRead) as Entity;
                if (src == null || !BimLayerUtils.IsClosedCurve(src)) { DisposeClones(crossSections); return ObjectId.Null; }

                var clone = (Entity)src.Clone();
                double sectionElevation = baseElevation + sec.OffsetZ;
                // The clone is moved by the absolute elevation, not by a difference, so source
                // curves are expected to lie at Z 0. For example, base 3.0 with OffsetZ 0.5 puts
                // the section at Z 3.5.
                if (Math.Abs(sectionElevation) > TOLL)
                {
                    clone.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, sectionElevation)));
                }
                crossSections.Add(clone);
            }

            if (crossSections.Count < 2) { DisposeClones(crossSections); return ObjectId.Null; }

            // 2) CreateLoftedSolid (Ruled: N-1 solid concatenate via BooleanOperation.Union)
            bool alreadyInBtr;
            var solid = CreateLoftSolid(tr, btr, crossSections, model.Type, out alreadyInBtr);

            // The clones already added by the loft methods were erased there; clones of failed
            // ruled pairs stay as they are.
            if (solid == null) return ObjectId.Null;

            if (alreadyInBtr)
            {
                // CreateRuledLoft ha già aggiunto e appeso al btr dentro il metodo
                if (!solid.IsWriteEnabled) solid.UpgradeOpen();
                solid.Layer = targetLayer;
            }
            else
            {
                solid.Layer = targetLayer;
                btr.AppendEntity(solid);
                tr.AddNewlyCreatedDBObject(solid, true);
            }

            // Tagging NOD per ricerca futura
            PillarLoftRepository.TagSolid(tr, solid.ObjectId, model.GroupId);

            return solid.ObjectId;
        }
        catch
        {
            // Any exception yields Null; the purge above has already happened by then.
            return ObjectId.Null;
        }
    }

    /// <summary>Dispatch di creazione solid in base alla modalità.</summary>
    private static Solid3d CreateLoftSolid(
        Transaction tr, BlockTableRecord btr,
        List<Entity> sections, LoftType type,
        out bool alreadyInBtr)
    {
        // Ruled con N>2 sezioni → N-1 loft incrementali concatenati via Boolean Union.
        if (type == LoftType.Ruled && sections.Count > 2)
        {
            alreadyInBtr = true;   // CreateRuledLoft gestisce già btr.AppendEntity
            return CreateRuledLoft(tr, btr, sections);
        }

        alreadyInBtr = false;
        return CreateSmoothLoft(tr, btr, sections);
    }

    /// <summary>Smooth loft standard: tutte le sezioni in un loft N-way.</summary>
    private static Solid3d CreateSmoothLoft(Transaction tr, BlockTableRecord btr, List<Entity> sections)
    {
        var tempIds = new List<ObjectId>();
        try
        {
            var sectionEntities = new Entity[sections.Count];
            for (int i = 0; i < sections.Count; i++)
            {
                // The sections are added to the database so they can be erased as ordinary objects
                // afterwards; on success they are not disposed.
                btr.AppendEntity(sections[i]);
                tr.AddNewlyCreatedDBObject(sections[i], true);
                sectionEntities[i] = sections[i];
                tempIds.Add(sections[i].ObjectId);
            }

            var loft = new Solid3d();
            // No guide curves and no path are used: the shape depends only on the order of the
            // sections.
            loft.CreateLoftedSolid(sectionEntities, new Entity[0], null, new LoftOptions());

            foreach (var id in tempIds)
            {
                var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                // The temporary sections are erased after the loft; the returned solid is not yet
                // in the database.
                ent.Erase();
            }

            return loft;
        }
        catch
        {
            CleanupTempEntities(tr, tempIds);
            return null;
        }
    }

    /// <summary>Ruled: N-1 loft incrementali 2-section uniti via BooleanOperation.Union.</summary>
    private static Solid3d CreateRuledLoft(Transaction tr, BlockTableRecord btr, List<Entity> sections)
    {
        Solid3d accumulator = null;
        for (int i = 0; i < sections.Count - 1; i++)
        {
            // Clone self-contained per ogni loft: source non erased, indipendente
            var s0 = (Entity)sections[i].Clone();
            var s1 = (Entity)sections[i + 1].Clone();
            var twoSections = new List<Entity> { s0, s1 };

            // Loft 2-sections con tipo Smooth
            var pair = CreateSmoothLoft(tr, btr, twoSections);
            // A failed segment is skipped, so the result may have a gap between levels without any
            // error.
            if (pair == null) continue;

            if (accumulator == null)
            {
                // Primo solid diventa accumulator e viene aggiunto al btr
                pair.Layer = "0";
                btr.AppendEntity(pair);
                tr.AddNewlyCreatedDBObject(pair, true);
                accumulator = pair;
            }
            else
            {
                try
                {
                    btr.AppendEntity(pair);
                    tr.AddNewlyCreatedDBObject(pair, true);
                    // The union requires both solids to be database-resident in the same
                    // transaction, which is why the pair is appended first.
                    accumulator.BooleanOperation(BooleanOperationType.BoolUnite, pair);
                    // Il pair, svuotato dall'unione, viene cancellato
                    pair.Erase();
                }
                catch
                {
                    // If the union fails the pair may already be in the database, and it is
                    // disposed rather than erased.
                    pair.Dispose();
                }
            }
        }
        // Null only when every pair failed.
        return accumulator;
    }

    private static void CleanupTempEntities(Transaction tr, List<ObjectId> tempIds)
    {
        foreach (var id in tempIds)
        {
            try
            {
                // Ids already erased during a partial success are skipped; errors are ignored so
                // cleanup finishes.
                if (!id.IsNull && !id.IsErased)
                {
                    var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                    ent.Erase();
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Purga tutti i Solid3d sul target layer appartenenti al gruppo.
    /// Il layer sorgente NON viene toccato.
    /// </summary>
    private static int PurgeSolidsForGroup(
        BlockTableRecord btr,
        Transaction tr,
        string targetLayer,
        string groupId)
    {
        if (string.IsNullOrEmpty(groupId)) return 0;

        var toErase = new List<ObjectId>();
        foreach (ObjectId id in btr)
        {
            // The class filter avoids opening every entity; only solids are read.
            if (!id.ObjectClass.IsDerivedFrom(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Solid3d))))
                continue;
            var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
            // Layer and group id are compared ignoring case, to match how the solids are tagged
            // and looked up.
            if (!ent.Layer.Equals(targetLayer, StringComparison.OrdinalIgnoreCase)) continue;
            string sg = PillarLoftRepository.ReadSolidGroupId(tr, id);
            if (!string.Equals(sg, groupId, StringComparison.OrdinalIgnoreCase)) continue;
            toErase.Add(id);
        }

        // Erasing happens after the scan so the block table record is not changed while it is
        // being enumerated.
        foreach (var id in toErase)
        {
            var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
            ent.Erase();
        }
        return toErase.Count;
    }

    /// <summary>Rigenera tutte le colonne di un layer sorgente sul target layer.</summary>
    public static int RegenerateLayer(
        Database db, Transaction tr, BlockTableRecord btr,
        string sourceLayer, string targetLayer)
    {
        var groups = PillarLoftRepository.GetGroupsOnLayer(db, tr, sourceLayer);
        if (groups.Count == 0) return 0;

        var level = LevelManager.Get(sourceLayer);
        // All groups on the source layer share the base elevation of that layer's level.
        double baseElev = level.BaseElevation;

        int n = 0;
        foreach (var model in groups)
        {
            var id = Generate(db, tr, btr, model, baseElev, targetLayer);
            if (!id.IsNull) n++;
        }
        return n;
    }

    private static void DisposeClones(List<Entity> clones)
    {
        foreach (var clone in clones)
        {
            try
            {
                // Clones may already be disposed; errors are ignored so that every clone gets its
                // turn.
                if (clone != null && !clone.IsDisposed)
                {
                    clone.Dispose();
                }
            }
            catch { }
        }
        clones.Clear();
    }
}
