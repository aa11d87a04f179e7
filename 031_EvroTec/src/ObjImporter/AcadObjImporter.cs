/*
 * Imports a parsed OBJ model into an AutoCAD database as SubDMesh entities. Import resolves or
 * creates the target layer and, if asked, creates one color-only material per OBJ material. It
 * then groups faces by material name, splits each group into chunks of at most MaxFacesPerMesh
 * faces, and builds each chunk into one mesh in the current space, all inside a single
 * transaction. After the commit, texture paths can be pushed onto those materials by name through
 * the COM automation objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace ObjImporter;

public static class AcadObjImporter
{
    /// <summary>
    /// Throws when model or db is null, or when the model has no faces, before any transaction
    /// starts.
    /// </summary>
    public static void Import(ObjModel            model,
                               Database           db,
                               ObjImportOptions   options)
    {
        if (model == null) throw new ArgumentNullException(nameof(model));
        if (db   == null) throw new ArgumentNullException(nameof(db));

        if (model.Faces.Count == 0)
            throw new InvalidOperationException("Il modello OBJ non contiene facce.");

        // Null when no document is active; every message uses ?. so output is then silently
        // dropped.
        var ed = Application.DocumentManager.MdiActiveDocument?.Editor;
        int entCreated = 0;

        using (var tr = db.TransactionManager.StartTransaction())
        {
            // 1. Assicurati che il layer esista
            var layerId = EnsureLayer(db, tr, options);
            // The layer name is read back so each mesh can be assigned by name, whether the layer
            // was found, created or fell back to "0".
            var layerRecord = (LayerTableRecord)tr.GetObject(layerId, OpenMode.ForRead);
            string layerName = layerRecord.Name;

            // 2. Material → materiali AcDbMaterial (solo colori baked-in)
            var objectIdMap = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
            // The map uses the same case-insensitive comparer as the face grouping below, so a
            // face's material name finds its material regardless of case.
            if (options.ImportMaterials)
            {
                foreach (var kvp in model.Materials)
                    objectIdMap[kvp.Key] = CreateMaterialColorsOnly(db, tr, kvp.Value);
            }

            // 3. Block table per lo spazio corrente
            var btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

            // 4. Raggruppa le facce per materiale e crea SubDMesh chunked
            var groupedByMaterial = model.Faces
                .GroupBy(f => f.MaterialName, StringComparer.OrdinalIgnoreCase);

            // Faces with a null or empty material name form their own group and get no material.
            foreach (var group in groupedByMaterial)
            {
                var faces = group.ToList();
                ObjectId matId = ObjectId.Null;

                if (options.ImportMaterials &&
                    !string.IsNullOrEmpty(group.Key) &&
                    objectIdMap.ContainsKey(group.Key))
                {
                    matId = objectIdMap[group.Key];
                }

                // Chunking: divide le facce in gruppi di MaxFacesPerMesh
                int maxPerMesh = options.MaxFacesPerMesh;
                int totalFaces = faces.Count;
                // Ceiling division: 2500 faces with a maximum of 1000 gives (2500 + 999) / 1000 =
                // 3 chunks of 1000, 1000 and 500.
                int numChunks  = (totalFaces + maxPerMesh - 1) / maxPerMesh;

                if (numChunks > 1)
                {
                    ed?.WriteMessage($"\n  Materiale '{(string.IsNullOrEmpty(group.Key) ? "(default)" : group.Key)}': {totalFaces:N0} facce -> {numChunks} chunk da ~{maxPerMesh:N0}");
                }

                for (int ci = 0; ci < numChunks; ci++)
                {
                    var chunk = faces.Skip(ci * maxPerMesh).Take(maxPerMesh).ToList();
                    var mesh = BuildSubDMesh(model, chunk, options);
                    // A chunk whose faces were all rejected yields null; it is skipped and not
                    // counted in entCreated.
                    if (mesh == null) continue;

                    mesh.Layer = layerName;
                    if (matId != ObjectId.Null)
                        mesh.MaterialId = matId;

                    btr.AppendEntity(mesh);
                    // Registering the appended mesh with the transaction lets the single commit
                    // below persist all meshes, the layer and the materials together; leaving the
                    // using block without a commit discards them all.
                    tr.AddNewlyCreatedDBObject(mesh, add: true);
                    entCreated++;
                }
            }

            tr.Commit();
        }

        ed?.WriteMessage($"\n  SubDMesh creati: {entCreated}");

        // 5. Texture: applicazione post-commit (le texture sono opzionali)
        if (options.ImportTextures && options.ImportMaterials)
        {
            // Runs only after the transaction is committed and disposed, so the materials it looks
            // up by name are already in the database; it needs ImportMaterials because it only
            // decorates materials created above.
            ApplyTexturesViaCom(model.Materials, db);
        }
    }

    // ── SubDMesh ─────────────────────────────────────────────────────────────

    private static SubDMesh BuildSubDMesh(ObjModel model, List<ObjFace> faces, ObjImportOptions opts)
    {
        // Builds one mesh from one chunk, remapping global 1-based OBJ indices to compact 0-based
        // indices so the mesh stores only the vertices its faces use.
        if (faces.Count == 0) return null;

        // Dedup vertici usati da questo sottogruppo
        var indexMap = new Dictionary<int, int>();
        var verts    = new Point3dCollection();
        var faceCol  = new Int32Collection();

        int totalPos = model.Positions.Count;

        foreach (var face in faces)
        {
            // Faces with fewer than three vertices, or with any index outside 1..Positions.Count,
            // are dropped whole, so the face list never points at a missing vertex.
            if (face.Vertices.Count < 3) continue;

            bool validFace = true;
            foreach (var fv in face.Vertices)
            {
                if (fv.VertexIndex < 1 || fv.VertexIndex > totalPos)
                {
                    validFace = false;
                    break;
                }
            }
            if (!validFace) continue;

            // Ogni faccia: numero di vertici come prefix count, poi gli indici.
            faceCol.Add(face.Vertices.Count);
            foreach (var fv in face.Vertices)
            {
                int objIdx = fv.VertexIndex;  // 1-based
                if (!indexMap.TryGetValue(objIdx, out int dedupIdx))
                {
                    // Each vertex is scaled, then offset: X = 2 with scale 10 and insertion X = 5
                    // becomes 25.
                    var p = model.Positions[objIdx - 1];
                    var dp = new Point3d(
                        p.X * opts.ScaleFactor + opts.InsertionPoint.X,
                        p.Y * opts.ScaleFactor + opts.InsertionPoint.Y,
                        p.Z * opts.ScaleFactor + opts.InsertionPoint.Z);
                    dedupIdx = verts.Count;
                    verts.Add(dp);
                    indexMap[objIdx] = dedupIdx;
                }
                faceCol.Add(dedupIdx);
            }
        }

        // Any accepted face adds at least three vertices and four entries, so this rejects chunks
        // where every face was skipped.
        if (verts.Count < 3 || faceCol.Count < 4)
            return null;

        var mesh = new SubDMesh();
        // Subdivision level 0 keeps the mesh unsmoothed.
        mesh.SetSubDMesh(verts, faceCol, 0);

        return mesh;
    }

    // ── Materials creation ───────────────────────────────────────────────────

    private static ObjectId CreateMaterialColorsOnly(Database db, Transaction tr, ObjMaterial mat)
    {
        var matDict = (DBDictionary)tr.GetObject(db.MaterialDictionaryId, OpenMode.ForWrite);

        // An existing material with the same name is returned unchanged, so repeated imports reuse
        // it and ignore the new colors.
        if (matDict.Contains(mat.Name))
            return matDict.GetAt(mat.Name);

        var amat = new Material();
        amat.Name = mat.Name;

        // Diffuse
        var dc  = new MaterialColor(Method.Override, 1.0, ToEntityColor(mat.DiffuseColor));
        // One empty map is shared by the diffuse, specular and opacity components; only colors are
        // set here.
        var map = new MaterialMap();
        amat.Diffuse = new MaterialDiffuseComponent(dc, map);

        // Ambient
        amat.Ambient = new MaterialColor(
            Method.Override, 1.0, ToEntityColor(mat.AmbientColor));

        // Specular
        var sc   = new MaterialColor(Method.Override, 1.0, ToEntityColor(mat.SpecularColor));
        // The OBJ specular exponent is mapped to glossiness in 0..1: 250 gives 0.25, and 1000 or
        // more gives 1.
        amat.Specular = new MaterialSpecularComponent(sc, map, Math.Clamp(mat.SpecularExponent / 1000.0, 0.0, 1.0));

        // Opacity
        if (mat.Opacity < 1.0)
            amat.Opacity = new MaterialOpacityComponent(mat.Opacity, map);

        // The material is stored under its own Name, the same key the duplicate check above uses.
        var id = matDict.SetAt(mat.Name, amat);
        tr.AddNewlyCreatedDBObject(amat, true);
        return id;
    }

    private static void ApplyTexturesViaCom(Dictionary<string, ObjMaterial> materials, Database db)
    {
        var ed = Application.DocumentManager.MdiActiveDocument?.Editor;
        try
        {
            dynamic acadApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            dynamic acadDoc = acadApp.ActiveDocument;
            dynamic matsColl = acadDoc.Materials;

            int applied = 0;
            // Walks every material in the active document and matches it by name against the OBJ
            // materials.
            for (int i = 0; i < (int)matsColl.Count; i++)
            {
                dynamic cm = matsColl.Item(i);
                string matName = (string)cm.Name;
                if (materials.TryGetValue(matName, out var objMat))
                {
                    bool hasTexture = false;
                    if (!string.IsNullOrWhiteSpace(objMat.DiffuseMapPath))
                    {
                        // Each assignment has its own empty catch so one failing map doesn't stop
                        // the others; a material counts as textured if at least one assignment
                        // succeeded.
                        try { cm.TextureMapDiffuse = objMat.DiffuseMapPath; hasTexture = true; } catch { }
                    }
                    if (!string.IsNullOrWhiteSpace(objMat.BumpMapPath))
                    {
                        try { cm.TextureMapBump = objMat.BumpMapPath; hasTexture = true; } catch { }
                    }
                    if (!string.IsNullOrWhiteSpace(objMat.SpecularMapPath))
                    {
                        try { cm.TextureMapSpecular = objMat.SpecularMapPath; hasTexture = true; } catch { }
                    }
                    if (!string.IsNullOrWhiteSpace(objMat.OpacityMapPath))
                    {
                        try { cm.TextureMapOpacity = objMat.OpacityMapPath; hasTexture = true; } catch { }
                    }
                    if (hasTexture) applied++;
                }
            }

            if (applied > 0)
                ed?.WriteMessage($"\n  Texture applicate via COM a {applied} materiali.");
            else
                ed?.WriteMessage("\n  Avviso: nessuna texture applicata via COM. Usare MATERIALMAP.");
        }
        catch (Exception ex)
        {
            // Any failure reaching the COM objects is only reported, so the committed meshes and
            // materials stay in place.
            ed?.WriteMessage($"\n  Avviso COM texture: {ex.Message}");
            ed?.WriteMessage("\n  Le texture possono essere assegnate manualmente con MATERIALMAP.");
        }
    }

    /// <summary>
    /// Each 0..1 channel is scaled to a byte with clamping: 0.5 becomes 127.5 and truncates to 127,
    /// and values above 1 become 255. The array needs at least three elements.
    /// </summary>
    private static EntityColor ToEntityColor(double[] rgb) =>
        new EntityColor(
            (byte)Math.Clamp(rgb[0] * 255.0, 0, 255),
            (byte)Math.Clamp(rgb[1] * 255.0, 0, 255),
            (byte)Math.Clamp(rgb[2] * 255.0, 0, 255));

    // ── Layer helper ─────────────────────────────────────────────────────────

    private static ObjectId EnsureLayer(Database db, Transaction tr, ObjImportOptions opts)
    {
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        // LayerName takes precedence over TargetLayer whenever it is not null.
        string name = opts.LayerName ?? opts.TargetLayer;

        if (lt.Has(name))
            return lt[name];

        // Without permission to create a layer, a missing name falls back to layer "0".
        if (!opts.CreateNewLayer)
            return lt["0"];

        // The table was opened for read, so it must be upgraded before a record can be added.
        lt.UpgradeOpen();
        var ltr = new LayerTableRecord { Name = name };
        var id  = lt.Add(ltr);
        tr.AddNewlyCreatedDBObject(ltr, add: true);
        return id;
    }
}
