/*
 * Keeps, for each AutoCAD document keyed by its name, a loaded triangle mesh and a list of section
 * definitions, and turns a chosen section into drawing entities. LoadMeshAsync builds a
 * TriangleMesh from one file or a detected file sequence and swaps it into the document's entry.
 * The CRUD methods edit the section list under one lock, then raise SectionsChanged with a copy
 * and write the list to the drawing through NodStorage. RebuildSectionAsync reads the mesh and
 * section under the lock, intersects them on a worker thread, chains the segments into loops and
 * hands them to CadGenerator inside one undo group. A per-mesh use count keeps a mesh that is
 * replaced or unloaded during an intersection alive until that intersection finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using IxriVo.Core;
using IxriVo.Cad;
using IxriVo.Helpers;
using IxriVo.Persistence;
using Autodesk.AutoCAD.ApplicationServices;

namespace IxriVo.Section;

/// <summary>Definición persistible de una sección.</summary>
public sealed class SectionDefinition
{
    /// <summary>
    /// New definitions start with this SchemaVersion, while Clone copies the source's value
    /// instead.
    /// </summary>
    public const int CurrentSchemaVersion = 1;

    /// <summary>
    /// Each instance gets a fresh Guid, and the manager finds sections by this Id rather than by
    /// Name.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; } = "Section_01";
    /// <summary>
    /// Mode picks which property group GetCuttingPlane and GetBoxPlanes read; the other group is
    /// kept but ignored.
    /// </summary>
    public SectionMode Mode { get; set; } = SectionMode.Plane;

    // ---- Sección Plano -------------------------------------------------------
    /// <summary>Punto por el que pasa el plano de corte.</summary>
    public Vector3 Origin { get; set; } = Vector3.Zero;
    /// <summary>Normal N del plano de corte, en coordenadas de mundo.</summary>
    public Vector3 Normal { get; set; } = Vector3.UnitZ;

    // ---- Sección Box ---------------------------------------------------------
    public Vector3 Center { get; set; } = Vector3.Zero;
    /// <summary>Tres ejes de la box (AxisW se usa como normal del plano de corte).</summary>
    public Vector3 AxisU { get; set; } = Vector3.UnitX;
    public Vector3 AxisV { get; set; } = Vector3.UnitY;
    public Vector3 AxisW { get; set; } = Vector3.UnitZ;
    /// <summary>Semilados en cada eje.</summary>
    public float ExtentX { get; set; } = 5f;
    public float ExtentY { get; set; } = 5f;
    public float ExtentZ { get; set; } = 5f;

    // ---- Estado --------------------------------------------------------------
    public bool IsActive  { get; set; } = true;
    /// <summary>
    /// Defaults to true, so every newly created section starts active alongside any others until
    /// SetActive runs. GetActiveSection returns the first active one in list order.
    /// </summary>
    public bool IsVisible { get; set; } = true;
    /// <summary>
    /// When set, RebuildSectionAsync throws instead of regenerating this section.
    /// </summary>
    public bool IsLocked  { get; set; }

    // ---- Parámetros de dibujo ------------------------------------------------
    public string Layer       { get; set; } = "AT_SECTIONS";
    public string HatchPattern{ get; set; } = "ANSI31";
    public double HatchScale  { get; set; } = 1.0;
    public string BlockPrefix { get; set; } = "SEZ";

    // ---- Tracking ------------------------------------------------------------
    public List<long> GeneratedHandles { get; set; } = new();
    public int SchemaVersion { get; set; } = CurrentSchemaVersion;
    /// <summary>
    /// Stays null until GenerateBlockName runs.
    /// </summary>
    public string BlockName  { get; set; }

    /// <summary>Obtiene el plano de corte según el modo.</summary>
    public GeoPlane GetCuttingPlane()
    {
        // Plane mode passes Normal and Origin to GeoPlane. Box mode passes AxisW and Center, so a
        // box is cut through its middle. Any other Mode value throws.
        return Mode switch
        {
            SectionMode.Plane => new GeoPlane(Normal, Origin),
            SectionMode.Box   => new GeoPlane(AxisW, Center),
            _ => throw new InvalidOperationException()
        };
    }

    /// <summary>Obtiene los 6 planos de la caja con un vector Vector4(Normal.X, Normal.Y, Normal.Z, Offset).</summary>
    public Vector4[] GetBoxPlanes()
    {
        // Outside Box mode an empty array is returned, and RebuildSectionAsync passes it on to
        // IntersectPlane unchanged.
        if (Mode != SectionMode.Box) return Array.Empty<Vector4>();
        // Faces come in pairs per axis, with normals pointing toward Center. With Center at the
        // origin, AxisU = UnitX and ExtentX = 5, the first plane is (-1,0,0,5), so n·p + d = 5 - x
        // is non-negative for x ≤ 5. The second is (1,0,0,5), non-negative for x ≥ -5.
        return new Vector4[]
        {
            MakePlane(-AxisU, Center + AxisU * ExtentX),
            MakePlane( AxisU, Center - AxisU * ExtentX),
            MakePlane(-AxisV, Center + AxisV * ExtentY),
            MakePlane( AxisV, Center - AxisV * ExtentY),
            MakePlane(-AxisW, Center + AxisW * ExtentZ),
            MakePlane( AxisW, Center - AxisW * ExtentZ),
        };
    }

    private static Vector4 MakePlane(Vector3 normal, Vector3 pointOnPlane)
    {
        // Only the normal is normalized. The face point uses the raw axis times the extent, so an
        // axis of length 2 with extent 5 puts the face 10 units from Center.
        var n = Vector3.Normalize(normal);
        // This d makes n·p + d zero for every point p on the plane.
        float d = -Vector3.Dot(n, pointOnPlane);
        return new Vector4(n.X, n.Y, n.Z, d);
    }

    public string GenerateBlockName(int sequenceNumber)
    {
        // D2 pads the number to at least two digits: prefix SEZ, name Section_01 and number 3 give
        // SEZ_Section_01_03, while 123 stays 123. The result is also stored in BlockName.
        BlockName = $"{BlockPrefix}_{Name}_{sequenceNumber:D2}";
        return BlockName;
    }

    /// <summary>
    /// The copy gets a new Id and a _copy suffix, and starts inactive and unlocked.
    /// GeneratedHandles and BlockName are not copied, so the copy owns no drawing entities.
    /// </summary>
    public SectionDefinition Clone() => new()
    {
        Id = Guid.NewGuid(),
        Name = Name + "_copy",
        Mode = Mode,
        Origin = Origin, Normal = Normal,
        Center = Center, AxisU = AxisU, AxisV = AxisV, AxisW = AxisW,
        ExtentX = ExtentX, ExtentY = ExtentY, ExtentZ = ExtentZ,
        IsActive = false, IsVisible = IsVisible, IsLocked = false,
        Layer = Layer, HatchPattern = HatchPattern, HatchScale = HatchScale,
        BlockPrefix = BlockPrefix, SchemaVersion = SchemaVersion,
    };
}

// ===========================================================================

/// <summary>Contenedor de secciones y malla por documento.</summary>
public sealed class SectionManager : IDisposable
{
    /// <summary>
    /// Holds per-document state keyed by Document.Name; every public method looks the document up
    /// by that name.
    /// </summary>
    private readonly Dictionary<string, DocumentSections> _docSections = new();
    /// <summary>
    /// Guards _docSections, the contents of each DocumentSections, and both mesh-tracking
    /// collections.
    /// </summary>
    private readonly object _lock = new();
    // Meshes in use by a running intersection, and those replaced or unloaded while in use.
    private readonly Dictionary<TriangleMesh, int> _meshUsers = new();
    /// <summary>
    /// A mesh lands here only if it has users at the moment it is replaced or unloaded. ReleaseMesh
    /// disposes it when its count reaches zero.
    /// </summary>
    private readonly HashSet<TriangleMesh> _meshRetired = new();

    /// <summary>
    /// Raised outside the lock with a fresh copy of the list, on whichever thread made the change.
    /// </summary>
    public event Action<List<SectionDefinition>>? SectionsChanged;

    // =========================================================================
    // Carga del modelo (asíncrona, con IProgress<float>)
    // =========================================================================
    public async Task LoadMeshAsync(Document doc, string objPath,
        IProgress<float>? progress = null, CancellationToken ct = default)
    {
        var textureDir = ProjectPaths.GetTexturesDir();

        // When more than one file is returned, the files are loaded and merged as a sequence. A
        // null result or a single entry falls through to loading objPath alone.
        var sequenceFiles = MeshSequenceDetector.TryDetect(objPath);
        string loaderUsed;
        ObjLoader.ObjLoadResult result;

        if (sequenceFiles != null && sequenceFiles.Length > 1)
        {
            loaderUsed = $"Sequence ({sequenceFiles.Length} files)";

            result = await Task.Run(() =>
            {
                var parts = new ObjLoader.ObjLoadResult[sequenceFiles.Length];
                for (int i = 0; i < sequenceFiles.Length; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    // Each file gets an equal share of the first 90% of progress. With 3 files,
                    // index 1 starts at 0.3 and spans 0.3, so its own 0.5 is reported as 0.45.
                    float baseP = 0.9f * i / sequenceFiles.Length;
                    float scale = 0.9f / sequenceFiles.Length;
                    var p = progress == null ? null : new Progress<float>(
                        v => progress.Report(baseP + scale * v));
                    parts[i] = LoadSingleFile(sequenceFiles[i], p, ct, textureDir);
                }
                // Merging covers the 0.90 to 0.92 range.
                progress?.Report(0.92f);
                return ObjLoadResultMerger.Merge(parts);
            }, ct);
        }
        else
        {
            // The lambda captures loader and changes it when Assimp throws, so loaderUsed names
            // the loader that actually produced the result.
            string loader = "Assimp";
            result = await Task.Run(() =>
            {
                // Any exception from Assimp, cancellation included, falls back to ObjLoader with
                // the same token.
                try   { return AssimpMeshLoader.Load(objPath, progress, ct, textureDir); }
                catch { loader = "ObjLoader (fallback)"; return ObjLoader.Load(objPath, progress, ct); }
            }, ct);
            loaderUsed = loader;
        }

        progress?.Report(0.95f);

        var triMesh = new TriangleMesh();
        // The mesh is built on the continuation after the await, not inside Task.Run.
        triMesh.Build(result.Vertices, result.Indices, result.TriangleMaterialIndices,
                      result.Materials, result.VertexColorsRgba, 300000);

        // The old mesh is disposed now, or later by ReleaseMesh if an intersection is still using
        // it.
        lock (_lock)
        {
            var ds = GetOrCreateDocSections(doc);
            RetireMesh(ds.Mesh);
            ds.Mesh       = triMesh;
            ds.LoaderUsed = loaderUsed;
        }

        progress?.Report(1.0f);
    }

    private static ObjLoader.ObjLoadResult LoadSingleFile(string path, IProgress<float>? progress,
        CancellationToken ct, string? textureDir = null)
    {
        // Uses the same Assimp-then-ObjLoader fallback per sequence file, but which loader served
        // each file is not recorded.
        try   { return AssimpMeshLoader.Load(path, progress, ct, textureDir); }
        catch { return ObjLoader.Load(path, progress, ct); }
    }

    public string GetLoaderUsed(Document doc)
    {
        // Returns an empty string when the document has no entry yet.
        lock (_lock) return _docSections.TryGetValue(doc.Name, out var ds) ? ds.LoaderUsed : "";
    }

    public TriangleMesh? GetMesh(Document doc)
    {
        lock (_lock) return _docSections.TryGetValue(doc.Name, out var ds) ? ds.Mesh : null;
    }

    public string? GetTexturePath(Document doc)
    {
        var mesh = GetMesh(doc);
        if (mesh == null) return null;
        // Only the first material with a texture path is used, and other textured materials are
        // ignored.
        return mesh.Materials.FirstOrDefault(m => m.TexturePath != null)?.TexturePath;
    }

    // =========================================================================
    // CRUD Secciones
    // =========================================================================

    public SectionDefinition CreatePlaneSection(Document doc, string name,
        Vector3 origin, Vector3 normal)
    {
        var sec = new SectionDefinition { Name = name, Mode = SectionMode.Plane, Origin = origin, Normal = normal };
        AddSection(doc, sec);
        return sec;
    }

    public SectionDefinition CreateBoxSection(Document doc, string name,
        Vector3 center, float extX, float extY, float extZ)
    {
        var sec = new SectionDefinition
        {
            Name = name, Mode = SectionMode.Box,
            Center = center, ExtentX = extX, ExtentY = extY, ExtentZ = extZ,
        };
        AddSection(doc, sec);
        return sec;
    }

    private void AddSection(Document doc, SectionDefinition section)
    {
        // Only the list edit holds the lock. Notification and saving run afterwards, so handlers
        // and NodStorage run without _lock held.
        lock (_lock) GetOrCreateDocSections(doc).Sections.Add(section);
        NotifySectionsChanged(doc);
        SaveToDocument(doc);
    }

    public void RemoveSection(Document doc, Guid sectionId)
    {
        // Removes every section with that Id. The entities listed in its GeneratedHandles are not
        // erased here.
        lock (_lock) GetOrCreateDocSections(doc).Sections.RemoveAll(s => s.Id == sectionId);
        NotifySectionsChanged(doc);
        SaveToDocument(doc);
    }

    public void UpdateSection(Document doc, SectionDefinition updated)
    {
        lock (_lock)
        {
            var ds = GetOrCreateDocSections(doc);
            int idx = ds.Sections.FindIndex(s => s.Id == updated.Id);
            // An unknown Id is ignored, yet listeners are still notified and the list is still
            // saved. The passed object itself is stored, so later edits to it reach the manager.
            if (idx >= 0) ds.Sections[idx] = updated;
        }
        NotifySectionsChanged(doc);
        SaveToDocument(doc);
    }

    public List<SectionDefinition> GetSections(Document doc)
    {
        // The list is copied but its SectionDefinition objects are shared, so editing one changes
        // the stored section without a notification or save.
        lock (_lock)
            return _docSections.TryGetValue(doc.Name, out var ds)
                ? new List<SectionDefinition>(ds.Sections)
                : new List<SectionDefinition>();
    }

    public SectionDefinition? GetSection(Document doc, Guid id)
    {
        lock (_lock)
            return _docSections.TryGetValue(doc.Name, out var ds)
                ? ds.Sections.FirstOrDefault(s => s.Id == id)
                : null;
    }

    public SectionDefinition? GetActiveSection(Document doc)
    {
        lock (_lock)
            return _docSections.TryGetValue(doc.Name, out var ds)
                ? ds.Sections.FirstOrDefault(s => s.IsActive)
                : null;
    }

    /// <summary>
    /// Only sections whose Id matches stay active, and an unknown Id leaves none active. Unlike the
    /// CRUD methods, this change is not saved to the drawing.
    /// </summary>
    public void SetActive(Document doc, Guid sectionId)
    {
        lock (_lock)
            foreach (var s in GetOrCreateDocSections(doc).Sections)
                s.IsActive = s.Id == sectionId;
        NotifySectionsChanged(doc);
    }

    // =========================================================================
    // Rebuild geometría
    // =========================================================================

    public async Task RebuildSectionAsync(Document doc, Guid sectionId,
        IProgress<string>? status = null, CancellationToken ct = default)
    {
        TriangleMesh mesh;
        SectionDefinition section;

        // Throws InvalidOperationException when the document has no entry, no mesh or no such
        // section.
        lock (_lock)
        {
            if (!_docSections.TryGetValue(doc.Name, out var ds))
                throw new InvalidOperationException("No document data.");
            mesh    = ds.Mesh ?? throw new InvalidOperationException("No mesh loaded.");
            section = ds.Sections.FirstOrDefault(s => s.Id == sectionId)
                      ?? throw new InvalidOperationException("Section not found.");
        }

        if (section.IsLocked) throw new InvalidOperationException("Section is locked.");

        status?.Report("Computing intersection...");

        // Both plane sets are taken from the section's values before the intersection starts.
        var plane    = section.GetCuttingPlane();
        var boxPlanes = section.GetBoxPlanes();

        lock (_lock)
        {
            // The mesh must still be the document's current one, otherwise it may already be disposed.
            if (!_docSections.TryGetValue(doc.Name, out var cur) || cur.Mesh != mesh)
                throw new InvalidOperationException("No mesh loaded.");
            // Counting the mesh as used before leaving the lock means a later reload or unload
            // only retires it, so it stays undisposed while IntersectPlane runs.
            _meshUsers[mesh] = _meshUsers.TryGetValue(mesh, out var users) ? users + 1 : 1;
        }

        // Started without ct so the delegate always runs and releases the mesh; ct still reaches IntersectPlane.
        var segments = await Task.Run(() =>
        {
            // The finally block releases the count even when IntersectPlane throws or is
            // cancelled.
            try { return mesh.IntersectPlane(plane, boxPlanes, ct); }
            finally { ReleaseMesh(mesh); }
        });

        // An empty result ends the rebuild quietly: no sequence number is taken and nothing is
        // drawn or saved.
        if (segments.Count == 0) { status?.Report("No intersection found."); return; }

        status?.Report($"Chaining {segments.Count} segments...");
        // BuildLoops gets only the cutting plane; the box planes take part only in the
        // intersection step.
        var sliceResult = await Task.Run(
            () => MeshSlicer.BuildLoops(segments, plane, ct),
            ct);

        if (sliceResult.Loops.Count == 0)
        {
            status?.Report("No closed loops found.");
            return;
        }

        status?.Report($"Generating {sliceResult.Loops.Count} loops in DWG...");

        int seq;
        lock (_lock)
        {
            var ds = _docSections[doc.Name];
            // The counter starts at 1 and advances only when loops exist, so rebuilds with no
            // result use up no block numbers.
            seq = ds.SequenceCounter++;
        }

        // UNDO Begin/End wrap generation so all created entities undo as one step; the End call is
        // sent even if GenerateSection throws.
        await doc.Editor.CommandAsync("_.UNDO", "_BE");
        try
        {
            // The document lock is held only while CadGenerator writes, and the UNDO commands are
            // sent outside it.
            using (doc.LockDocument())
            {
                var handles = CadGenerator.GenerateSection(doc.Database, section, sliceResult, seq);
                // The previous handle list is replaced, not merged. The section is the stored
                // object, so the new handles are visible before SaveToDocument persists them.
                section.GeneratedHandles = handles;
            }
        }
        finally
        {
            await doc.Editor.CommandAsync("_.UNDO", "_E");
        }

        SaveToDocument(doc);

        status?.Report("Done.");
    }

    // =========================================================================
    // Persistencia NOD
    // =========================================================================

    public void LoadFromDocument(Document doc)
    {
        try
        {
            // If Load throws, the catch leaves the current list untouched and no event is raised.
            var secs = NodStorage.Load(doc.Database);
            lock (_lock)
            {
                var ds = GetOrCreateDocSections(doc);
                // Clearing first makes a reload replace the sections rather than append to them.
                ds.Sections.Clear();
                ds.Sections.AddRange(secs);
            }
            NotifySectionsChanged(doc);
        }
        catch { /* sin datos previos */ }
    }

    public void SaveToDocument(Document doc)
    {
        try
        {
            List<SectionDefinition> secs;
            lock (_lock)
            {
                // Documents the manager has never touched are not written.
                if (!_docSections.TryGetValue(doc.Name, out var ds)) return;
                secs = new List<SectionDefinition>(ds.Sections);
            }
            // The copy is saved under the document lock but outside _lock. Failures are reported
            // on the command line rather than thrown.
            using (doc.LockDocument()) NodStorage.Save(doc.Database, secs);
        }
        catch (Exception ex)
        {
            doc.Editor?.WriteMessage($"\n[IxriVo] Save error: {ex.Message}");
        }
    }

    /// <summary>
    /// Drops the entry and retires its mesh, so a running intersection keeps the mesh until it
    /// finishes. Section data already saved in the drawing is left as is.
    /// </summary>
    public void UnloadDocument(Document doc)
    {
        lock (_lock)
        {
            if (_docSections.TryGetValue(doc.Name, out var ds))
            {
                RetireMesh(ds.Mesh);
                _docSections.Remove(doc.Name);
            }
        }
    }

    // =========================================================================
    // Privado
    // =========================================================================

    private sealed class DocumentSections
    {
        public string DocName { get; init; } = "";
        public TriangleMesh? Mesh { get; set; }
        public List<SectionDefinition> Sections { get; } = new();
        /// <summary>
        /// Starts at 1 and advances once per rebuild that yields loops; it supplies the seq passed
        /// to CadGenerator.
        /// </summary>
        public int SequenceCounter { get; set; } = 1;
        public string LoaderUsed { get; set; } = "";
    }

    /// <summary>
    /// Runs under _lock and inserts an entry for a document seen for the first time.
    /// </summary>
    private DocumentSections GetOrCreateDocSections(Document doc)
    {
        if (!_docSections.TryGetValue(doc.Name, out var ds))
        {
            ds = new DocumentSections { DocName = doc.Name };
            _docSections[doc.Name] = ds;
        }
        return ds;
    }

    // Called under _lock; a mesh still in use is disposed when its last user releases it.
    private void RetireMesh(TriangleMesh? mesh)
    {
        if (mesh == null) return;
        // A mesh with a live user count is deferred; any other is disposed at once.
        if (_meshUsers.ContainsKey(mesh)) _meshRetired.Add(mesh);
        else mesh.Dispose();
    }

    private void ReleaseMesh(TriangleMesh mesh)
    {
        lock (_lock)
        {
            // Returns early while other intersections still hold the mesh. The last release
            // removes the count and disposes the mesh only if it was retired meanwhile, so the
            // document's current mesh is kept.
            if (--_meshUsers[mesh] > 0) return;
            _meshUsers.Remove(mesh);
            if (_meshRetired.Remove(mesh)) mesh.Dispose();
        }
    }

    private void NotifySectionsChanged(Document doc)
    {
        // Handlers receive a copy, so changing that list does not change the stored sections.
        var list = GetSections(doc);
        SectionsChanged?.Invoke(list);
    }

    public void Dispose()
    {
        lock (_lock)
        {
            // Disposes each document's current mesh and drops all entries; retired meshes still
            // waiting on a release are left to ReleaseMesh.
            foreach (var ds in _docSections.Values) ds.Mesh?.Dispose();
            _docSections.Clear();
        }
    }
}
