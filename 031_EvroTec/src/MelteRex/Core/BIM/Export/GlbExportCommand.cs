/*
 * Exports the visible model-space geometry of the active drawing to a .glb file placed next to the
 * drawing. Run under a document lock and a single read transaction, the export makes two passes.
 * The first unions the extents of the exportable entities to find a centering offset. The second
 * turns solids, 3D faces and supported linework into one mesh and one untransformed node each,
 * with the offset already subtracted from their coordinates. Each block definition is tessellated
 * once and cached by name, and every reference becomes a node pointing at that mesh, with the
 * offset folded into its instance matrix.
 */
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;

namespace MelteRex.Core.BIM.Export;

/// <summary>
/// ═══════════════════════════════════════════════════════════════════════
///  BIM GLB Export Command
///
///  Esporta file GLB con mesh triangolate: solidi, facce 3D, linework
///  e istanze blocco (una mesh per definizione, un nodo per istanza).
/// ═══════════════════════════════════════════════════════════════════════
/// </summary>
public static class GlbExportCommand
{
    /// <summary>
    /// Tessellation quality handed to every BlockEntityTessellator call during an export. It is
    /// static, so a change applies to all later runs in the session.
    /// </summary>
    public static Mesh2dTessellator.Quality Quality { get; set; } = Mesh2dTessellator.Quality.High;
    /// <summary>Centra la scena sull'origine sottraendo il baricentro della
    /// bounding box. Necessario per evitare la perdita di precisione float32
    /// nei viewer (Three.js, model-viewer) che trasformano le coordinate in
    /// trasformazioni di float32 per il rendering — con UTM (centinaia di
    /// migliaia di metri) le vertici collassavano. Spegnibile per export
    /// "stato statico in coordinate originali" (es. interoperabilità con
    /// software CAD che importano il GLB nel suo sistema di riferimento).</summary>
    public static bool CenterOnCentroid { get; set; } = true;

    /// <summary>
    /// Abilita l'esportazione dei contorni 2D/3D non-solidi:
    /// LINE, PolyLine, PolylineBulge, ARC, CIRCLE, ELLIPSE, SPLINE.
    /// Spegnibile (es. se serve solo l'involucro 3D).
    /// </summary>
    public static bool ExportLinework { get; set; } = true;

    [CommandMethod("BIM_GLB_EXPORT")]
    public static void Execute()
    {
        // The active document is read again inside DoExecute; here only its file name is taken.
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        var ed = doc.Editor;

        string dwgPath =  doc.Database.Filename;
        // The returned output path is discarded when run as a command.
        DoExecute(dwgPath);
    }

    public static string DoExecute(string dwgPath)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        var ed = doc.Editor;
        var db = doc.Database;

        ed.WriteMessage("\n─────────────────────────────────────\n");
        ed.WriteMessage("  BIM GLB EXPORT  (Mesh2d + Instancing)\n");
        ed.WriteMessage("─────────────────────────────────────\n");

        // For "D:\prj\site.dwg" this gives "D:\prj\site.glb". An unsaved drawing with an empty
        // file name falls back to "C:\export.glb".
        string outDir  = string.IsNullOrEmpty(dwgPath) ? @"C:\" : Path.GetDirectoryName(dwgPath)!;
        string outBase = string.IsNullOrEmpty(dwgPath) ? "export" : Path.GetFileNameWithoutExtension(dwgPath);
        string outPath = Path.Combine(outDir, outBase + ".glb");

        // The lock is held for the whole scan and the file write, so the database cannot change
        // between the two passes.
        using (doc.LockDocument())
        {
            ed.WriteMessage($"\n  Output:  {outPath}");
            ed.WriteMessage($"\n  Qualità: {Quality}");

            // The two lists are indexed in step: each node stores the position its mesh had in
            // meshes at the moment it was added.
            var meshes      = new List<GlbWriter.SceneMesh>();
            var nodes       = new List<GlbWriter.SceneNode>();
            int nSolid      = 0, nFace = 0, nBlocks = 0, nInstances = 0, nSkipped = 0, nErrors = 0;
            int nLinework   = 0;
            // Keyed by block name, ignoring case. The value is the mesh index, or -1 for a
            // definition that produced no geometry.
            var blockMeshes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // Stays at the origin when centering is off or no extents were found. Every processor
            // then sees an all-zero offset and leaves coordinates unchanged.
            Point3d centerOffset = Point3d.Origin;

            ed.WriteMessage($"\n  CenterOnCentroid = {CenterOnCentroid} " +
                            (CenterOnCentroid ? "" : "  ⚠ centraggio DISATTIVATO (stato statico)"));
            using var tr = db.TransactionManager.StartTransaction();
            var ms = tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db),
                                              OpenMode.ForRead) as BlockTableRecord;


            // ── PASS 1: bounding box della scena per il centraggio ─────
            // Unione delle estensioni di tutte le entità esportabili su
            // layer visibili; il centro diventa l'offset sottratto.

            if (CenterOnCentroid)
            {
                // Null until the first entity with readable extents; from then on it grows through
                // Union.
                Extents3d? sceneExt = null;
                foreach (ObjectId entId in ms)
                {
                    Entity? ent;
                    try { ent = tr.GetObject(entId, OpenMode.ForRead) as Entity; }
                    catch { continue; }
                    if (ent == null) continue;
                    // Uses the same filters as pass 2 (visible layer, supported type), so only
                    // exported entities influence the centre.
                    if (!IsLayerVisible(ent.LayerId, tr)) continue;

                    bool isLinework = ExportLinework && LineworkTessellator.IsSupported(ent);
                    if (!(ent is Solid3d || ent is Face || ent is BlockReference || isLinework)) continue;
                    // Entities whose extents cannot be computed are left out of the box silently;
                    // they are still exported in pass 2.
                    try
                    {
                        Extents3d entExt = ent.GeometricExtents;
                        sceneExt = sceneExt.HasValue ? Union(sceneExt.Value, entExt) : entExt;
                    }
                    catch { }
                }
                if (sceneExt.HasValue)
                {
                    Extents3d bounds = sceneExt.Value;
                    // The offset is the box centre. Extents from (500000, 4600000, 0) to (500200,
                    // 4600100, 30) give (500100, 4600050, 15).
                    centerOffset = new Point3d((bounds.MinPoint.X + bounds.MaxPoint.X) / 2.0,
                                               (bounds.MinPoint.Y + bounds.MaxPoint.Y) / 2.0,
                                               (bounds.MinPoint.Z + bounds.MaxPoint.Z) / 2.0);
                    ed.WriteMessage($"\n  Centroide scena (coord. originali): " +
                                    $"X={centerOffset.X:F3} Y={centerOffset.Y:F3} Z={centerOffset.Z:F3}");
                    ed.WriteMessage("\n  → Traslazione applicata per compatibilità float32 (Three.js). Disabilitabile: CenterOnCentroid=false.");
                }
            }

            // ── PASS 2: geometria ──────────────────────────────────────

            ed.WriteMessage("\n\n  Scansione ModelSpace...");

            foreach (ObjectId entId in ms)
            {
                Entity? ent;
                // Unreadable objects count as errors; non-entity objects are skipped without
                // counting.
                try { ent = tr.GetObject(entId, OpenMode.ForRead) as Entity; }
                catch
                { nErrors++; continue; }
                if (ent == null) continue;

                // Only hidden-layer entities are counted as skipped. Visible entities of an
                // unsupported type fall through every branch below without touching any counter.
                if (!IsLayerVisible(ent.LayerId, tr)) { nSkipped++; continue; }

                try
                {
                    // The branch order decides the handler: an entity matching more than one test
                    // is handled by the first match only.
                    if (ent is Solid3d solid)
                    {
                        ProcessSolid(solid, tr, meshes, nodes, centerOffset);
                        nSolid++;
                    }
                    else if (ent is Face face)
                    {
                        ProcessFace(face, tr, meshes, nodes, centerOffset);
                        nFace++;
                    }
                    else if (ExportLinework && LineworkTessellator.IsSupported(ent))
                    {
                        ProcessLinework(ent, tr, meshes, nodes, centerOffset);
                        nLinework++;
                    }
                    else if (ent is BlockReference bref)
                    {
                        // The instance counter rises for every reference that reaches here,
                        // including references whose block is empty and so add no node.
                        ProcessBlockReference(bref, tr, db, meshes, nodes, blockMeshes, ref nBlocks, ref nErrors, centerOffset);
                        nInstances++;
                    }
                }
                catch (System.Exception ex)
                {
                    nErrors++;
                    ed.WriteMessage($"\n  [WARN] {entId.Handle}: {ex.Message}");
                }
            }

            // All tessellated arrays are in the lists by now, so the write below needs no database
            // access.
            tr.Commit();

            ed.WriteMessage($"\n\n  Solid3d standalone: {nSolid}");
            ed.WriteMessage($"\n  Face (3DFACE) standalone: {nFace}");
            ed.WriteMessage($"\n  Linework (line/arc/circle/ellipse/spline/polyline): {nLinework}");
            ed.WriteMessage($"\n  Definizioni blocco uniche: {nBlocks}");
            ed.WriteMessage($"\n  Istanze blocco (INSERT): {nInstances}");
            ed.WriteMessage($"\n  Saltati (layer off/frozen): {nSkipped}");
            ed.WriteMessage($"\n  Errori: {nErrors}");
            ed.WriteMessage($"\n  Mesh totali: {meshes.Count}");
            ed.WriteMessage($"\n  Nodi totali: {nodes.Count}");

            // No file is written when nothing produced a node; callers get an empty string instead
            // of a path.
            if (nodes.Count == 0)
            {
                ed.WriteMessage($"\n\n  [WARN] Nessuna geometria da esportare.\n");
                return string.Empty;
            }

            // ── Scrittura GLB ──────────────────────────────────────
            ed.WriteMessage("\n\n  Scrittura GLB...");
            // A write failure is only reported in the editor; outPath is still returned below.
            try
            {
                GlbWriter.WriteScene(outPath, meshes, nodes, true);
                var fi = new FileInfo(outPath);
                ed.WriteMessage($"\n  ✓ {outPath}  ({fi.Length / 1024.0:F1} KB)");
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\n  [ERRORE] {ex.Message}");
            }

            ed.WriteMessage("\n─────────────────────────────────────\n");
            return outPath;
        }
    }

    // -------------------------------------------------------- Entity processors

    static void ProcessSolid(Solid3d solid, Transaction tr,
                             List<GlbWriter.SceneMesh> meshes, List<GlbWriter.SceneNode> nodes,
                             Point3d centerOffset)
    {
        // An exact comparison is enough, because the offset is either the untouched origin or a
        // computed centre.
        bool needsOffset = centerOffset.X != 0 || centerOffset.Y != 0 || centerOffset.Z != 0;
        Solid3d? tmp = null;
        Solid3d target = solid;
        try
        {
            if (needsOffset)
            {
                // The clone is moved in double precision before tessellation, so float positions
                // come out small. The drawing's solid, opened for read, is never modified.
                tmp = (Solid3d)solid.Clone();
                tmp.TransformBy(Matrix3d.Displacement(
                    new Vector3d(-centerOffset.X, -centerOffset.Y, -centerOffset.Z)));
                target = tmp;
            }

            var entMeshes = BlockEntityTessellator.TessellateEntity(target, tr, null, Quality);
            if (entMeshes.Count == 0) return;

            // All tessellated pieces of one solid, possibly in different colours, become
            // primitives of a single mesh.
            var mi = new GlbWriter.SceneMesh { Name = $"Solid_{solid.Handle}" };
            foreach (var em in entMeshes)
            {
                mi.Primitives.Add(new GlbWriter.ScenePrimitive {
                    Positions = em.Mesh.Positions,
                    Normals   = em.Mesh.Normals,
                    Indices   = em.Mesh.Indices,
                    Color     = em.Color
                });
            }
            // The index is taken before Add, so it equals the new mesh's position in the list.
            int idx = meshes.Count;
            meshes.Add(mi);
            // A null matrix is enough because the vertices are already in centred world
            // coordinates.
            nodes.Add(new GlbWriter.SceneNode
            {
                Name      = $"Solid_{solid.Handle}",
                MeshIndex = idx, Matrix = null
            });
        }
        finally
        {
            // Disposes the temporary clone even if tessellation throws; the original solid is not
            // disposed.
            tmp?.Dispose();
        }
    }

    static void ProcessFace(Face face, Transaction tr,
                            List<GlbWriter.SceneMesh> meshes, List<GlbWriter.SceneNode> nodes,
                            Point3d centerOffset)
    {
        // Tessellazione via BlockEntityTessellator
        bool needsOffset = centerOffset.X != 0 || centerOffset.Y != 0 || centerOffset.Z != 0;
        using Face? tmp = needsOffset ? (Face)face.Clone() : null;
        // Runs only when a clone exists; otherwise the face is tessellated where it lies.
        tmp?.TransformBy(Matrix3d.Displacement(
            new Vector3d(-centerOffset.X, -centerOffset.Y, -centerOffset.Z)));
        // Tessellates the moved clone when one exists, else the original face.
        var entMeshes = BlockEntityTessellator.TessellateEntity(tmp ?? face, tr, null, Quality, 1.0);
        // Faces, like solids, are moved on a clone before tessellation, in double precision.
        if (entMeshes.Count == 0) return;

        // Naming follows the solid path, with the face handle so each node stays unique.
        var mi = new GlbWriter.SceneMesh { Name = $"Face_{face.Handle}" };
        foreach (var em in entMeshes)
        {
            // Offset di centraggio già applicato prima della tessellazione
            float[] positions = em.Mesh.Positions;
            mi.Primitives.Add(new GlbWriter.ScenePrimitive {
                Positions = positions,
                Normals   = em.Mesh.Normals,
                Indices   = em.Mesh.Indices,
                Color     = em.Color
            });
        }
        // Same mesh and node pairing as for solids: one of each per face.
        int idx = meshes.Count;
        meshes.Add(mi);
        nodes.Add(new GlbWriter.SceneNode
        {
            Name      = $"Face_{face.Handle}",
            MeshIndex = idx, Matrix = null
        });
    }

    /// <summary>
    /// Entità 2D/3D non-solide (line / polyline / arc / circle / ellipse /
    /// spline) → emessa come LINE_LOOP (Closed=true, Mode 2) o LINE_STRIP
    /// (Closed=false, Mode 3) nel GLB, con colore flat dell'entità.
    /// </summary>
    static void ProcessLinework(Entity ent, Transaction tr,
                                List<GlbWriter.SceneMesh> meshes, List<GlbWriter.SceneNode> nodes,
                                Point3d centerOffset)
    {
        // Tessellation returns world points in double precision; centering happens below, before
        // the cast to float.
        var ld = LineworkTessellator.Tessellate(ent, tr);
        // A null result or a single point is dropped silently: a strip or loop needs at least two
        // vertices.
        if (ld == null || ld.Points.Count < 2) return;

        // Costruzione primitiva
        int count = ld.Points.Count;

        float[] pos = new float[count * 3];
        for (int i = 0; i < count; i++)
        {
            var p = ld.Points[i];
            // Subtracting before the cast keeps precision: X=500123.4 with offset 500100 becomes
            // 23.4f, instead of rounding the large value first.
            pos[i*3]   = (float)(p.X - centerOffset.X);
            pos[i*3+1] = (float)(p.Y - centerOffset.Y);
            pos[i*3+2] = (float)(p.Z - centerOffset.Z);
        }
        // Linee: normale irrilevante (0,0,1 default)
        float[] nrm = new float[count * 3];
        // Only every third entry is set, giving (0,0,1) per vertex; the array starts zeroed.
        for (int i = 0; i < count; i++) nrm[i*3+2] = 1f;

        int[] idx = new int[count];
        // Indices simply run 0..count-1 in point order; closing a loop relies on the mode, not on
        // a repeated first index.
        for (int i = 0; i < count; i++) idx[i] = i;

        // Resolved on the entity itself with no parent reference, as one flat colour for the whole
        // primitive.
        var color = BlockEntityTessellator.ResolveColor(ent, tr, null);

        var mi = new GlbWriter.SceneMesh
        {
            Name = $"Line_{ent.Handle}"
        };
        mi.Primitives.Add(new GlbWriter.ScenePrimitive
        {
            Positions = pos, Normals = nrm, Indices = idx, Color = color,
            // Closed=true → LINE_LOOP ; false → LINE_STRIP
            Mode = ld.Closed ? 2 : 3
        });
        // Index captured before Add so the node refers to this mesh.
        int meshIdx = meshes.Count;
        meshes.Add(mi);
        nodes.Add(new GlbWriter.SceneNode
        {
            Name = $"Line_{ent.Handle}",
            MeshIndex = meshIdx, Matrix = null
        });
    }

    static void ProcessBlockReference(
        BlockReference bref, Transaction tr, Database db,
        List<GlbWriter.SceneMesh> meshes, List<GlbWriter.SceneNode> nodes,
        Dictionary<string, int> blockMeshCache, ref int nBlocks, ref int nErrors,
        Point3d centerOffset)
    {
        // For a dynamic block the base definition is used, so its variants share one name and
        // therefore one cached mesh.
        ObjectId refId = bref.IsDynamicBlock
            ? bref.DynamicBlockTableRecord
            : bref.BlockTableRecord;

        // A reference whose definition cannot be read as a block record adds nothing.
        if (tr.GetObject(refId, OpenMode.ForRead) is not BlockTableRecord btr) return;

        string blockName = btr.Name;

        // The first reference met for a name decides the geometry that all later references to
        // that name reuse.
        if (!blockMeshCache.TryGetValue(blockName, out int meshIdx))
        {
            // Prima volta: tessella l'intera definizione blocco
            var entityMeshes = BlockEntityTessellator.TessellateBlock(btr, tr, bref, Quality, 1.0);


            // Caching -1 stops later references from tessellating an empty definition again.
            if (entityMeshes.Count == 0) { blockMeshCache[blockName] = -1; return; }

            // Crea una mesh con un primitive per ogni entità del blocco
            var blockMesh = new GlbWriter.SceneMesh { Name = blockName };
            // The vertices stay in block definition coordinates; placement and centering come only
            // from each node's matrix.
            foreach (var em in entityMeshes)
            {
                blockMesh.Primitives.Add(new GlbWriter.ScenePrimitive {
                    Positions = em.Mesh.Positions,
                    Normals   = em.Mesh.Normals,
                    Indices   = em.Mesh.Indices,
                    Color     = em.Color
                });
            }

            meshIdx = meshes.Count;
            meshes.Add(blockMesh);
            blockMeshCache[blockName] = meshIdx;
            // Counts distinct definitions that produced a mesh; empty ones are not counted.
            nBlocks++;
        }
        else if (meshIdx < 0) return; // blocco senza geometria

        // Matrice istanza (con offset di centraggio se attivo)
        double[] mat = ComputeInstanceMatrix(bref, yUp: true, centerOffset);

        // Unlike solids and faces, instance nodes carry a matrix, and many nodes may share one
        // mesh index.
        nodes.Add(new GlbWriter.SceneNode
        {
            Name      = $"{blockName}_{bref.Handle}",
            MeshIndex = meshIdx,
            Matrix    = mat
        });
    }

    static double[] ComputeInstanceMatrix(BlockReference bref, bool yUp, Point3d centerOffset)
    {
        // The reference's block transform, from definition space to world space.
        Matrix3d m = bref.BlockTransform;

        // Applica offset di centraggio nel componente traslazione se attivo
        if (centerOffset.X != 0 || centerOffset.Y != 0 || centerOffset.Z != 0)
        {
            // Only the translation column is shifted. With an insertion at (500010, 4600020, 0)
            // and offset (500000, 4600000, 0) the translation becomes (10, 20, 0).
            m = new Matrix3d(new double[]
            {
                m.get_ElementAt(0,0), m.get_ElementAt(0,1), m.get_ElementAt(0,2), m.get_ElementAt(0,3) - centerOffset.X,
                m.get_ElementAt(1,0), m.get_ElementAt(1,1), m.get_ElementAt(1,2), m.get_ElementAt(1,3) - centerOffset.Y,
                m.get_ElementAt(2,0), m.get_ElementAt(2,1), m.get_ElementAt(2,2), m.get_ElementAt(2,3) - centerOffset.Z,
                0,0,0,1
            });
        }

        // ── Rimozione scala non uniforme ──
        // AutoCAD gestisce scale diverse per X, Y, Z: un cerchio diventa ellisse.
        // glTF/Three.js usa trasformazioni uniformi: stessa scala su tutti gli assi.
        // Calcoliamo la lunghezza media delle colonne e la usiamo per tutti.
        double lenX = Math.Sqrt(m.get_ElementAt(0,0)*m.get_ElementAt(0,0)
                              + m.get_ElementAt(1,0)*m.get_ElementAt(1,0)
                              + m.get_ElementAt(2,0)*m.get_ElementAt(2,0));
        // Each length is the norm of a matrix column, the scale the transform gives that axis
        // including any rotation.
        double lenY = Math.Sqrt(m.get_ElementAt(0,1)*m.get_ElementAt(0,1)
                              + m.get_ElementAt(1,1)*m.get_ElementAt(1,1)
                              + m.get_ElementAt(2,1)*m.get_ElementAt(2,1));
        double lenZ = Math.Sqrt(m.get_ElementAt(0,2)*m.get_ElementAt(0,2)
                              + m.get_ElementAt(1,2)*m.get_ElementAt(1,2)
                              + m.get_ElementAt(2,2)*m.get_ElementAt(2,2));

        // The three lengths are compared in pairs with a 1e-9 tolerance, so tiny rounding
        // differences do not count as non-uniform.
        bool nonUniform = Math.Abs(lenX-lenY) > 1e-9 || Math.Abs(lenY-lenZ) > 1e-9
                       || Math.Abs(lenX-lenZ) > 1e-9;

        // A zero-length column would make the divisions below infinite, so degenerate scales are
        // passed through unchanged.
        if (nonUniform && lenX > 1e-10 && lenY > 1e-10 && lenZ > 1e-10)
        {
            // Fattore di correzione: normalizza ogni colonna alla scala media
            double avgLen = (lenX + lenY + lenZ) / 3.0;
            // With scales (1, 2, 3) the average is 2, so the factors are 2, 1 and 2/3 and every
            // column ends with length 2. Positive factors keep directions and mirroring.
            double fX = avgLen / lenX;
            double fY = avgLen / lenY;
            double fZ = avgLen / lenZ;

            m = new Matrix3d(new double[]
            {
                m.get_ElementAt(0,0)*fX, m.get_ElementAt(0,1)*fY, m.get_ElementAt(0,2)*fZ, m.get_ElementAt(0,3),
                m.get_ElementAt(1,0)*fX, m.get_ElementAt(1,1)*fY, m.get_ElementAt(1,2)*fZ, m.get_ElementAt(1,3),
                m.get_ElementAt(2,0)*fX, m.get_ElementAt(2,1)*fY, m.get_ElementAt(2,2)*fZ, m.get_ElementAt(2,3),
                0,0,0,1
            });
        }

        // The adjusted matrix is handed to GlbWriter with the Y-up flag that the caller passes in.
        return GlbWriter.XformToGltf(m, yUp);
    }

    // ------------------------------------------------------------ Helpers
    public static void DoExecute()
    {
        // Parameterless overload: runs the command path, so the export uses the active drawing's
        // file name.
        Execute();
    }

    /// <summary>
    /// Min and max are taken per component, giving the smallest box that holds both inputs.
    /// </summary>
    static Extents3d Union(Extents3d a, Extents3d b) =>
        new Extents3d(
            new Point3d(Math.Min(a.MinPoint.X, b.MinPoint.X),
                        Math.Min(a.MinPoint.Y, b.MinPoint.Y),
                        Math.Min(a.MinPoint.Z, b.MinPoint.Z)),
            new Point3d(Math.Max(a.MaxPoint.X, b.MaxPoint.X),
                        Math.Max(a.MaxPoint.Y, b.MaxPoint.Y),
                        Math.Max(a.MaxPoint.Z, b.MaxPoint.Z)));

    /// <summary>
    /// Off and frozen layers both count as hidden.
    /// </summary>
    static bool IsLayerVisible(ObjectId layerId, Transaction tr)
    {
        // A layer that cannot be read is treated as visible, so its entities are still exported.
        try
        {
            var layer = tr.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
            return layer != null && !layer.IsOff && !layer.IsFrozen;
        }
        catch { return true; }
    }
}
