/*
 * Turns one AutoCAD Solid3d into a list of polygon records for IFC export, each an outer ring of
 * scaled coordinate tuples plus a list of hole rings. Extract reads every Brep face once. Faces
 * whose edges hold no arc, ellipse or NURBS curve go through ProcessFace, which chains and samples
 * the loop edges. ProcessFace then emits either a flat polygon with holes or triangles from the
 * loft, cylinder, sphere, torus or fan routines. If any face was counted as curved, the whole
 * solid is meshed again with Mesh2d, and only elements not lying on a plane of an already emitted
 * flat face are appended. Every output point passes through ToTuple, so the static UnitScale,
 * MeshPrecision and DiagLog settings are shared by all calls and must be set before Extract runs.
 */
namespace MelteRex.Core.BIM.Export;

/// <summary>
/// Estrae il Brep di un Solid3d di AutoCAD e produce la mesh triangolare
/// usata per l’esportazione IFC: faccette planari fedeli (normale esatta)
/// e tessellazione analitica delle ZONE CURVE (cilindri, sfere, tori).
/// </summary>
public static class BrepMeshExtractor
{
    /// <summary>
    /// Angular step in radians for sampling curves: a full circle of 2π gives ceil(6.2832 /
    /// 0.05236) = 120 segments.
    /// </summary>
    private const double TESS_ANGLE = 0.05236;    // ~3 gradi, di default
    /// <summary>
    /// Lower bound on every angular segment count, so an arc of 0.3 rad, which would need only 6
    /// steps, still gets 16.
    /// </summary>
    private const int TESS_MIN_SEGS = 16;         // Segmenti minimi per tondi meno facettati
    /// <summary>
    /// Distance in Brep units under which two points count as one vertex. It is used to chain
    /// edges, to spot closed edges whose two vertices coincide, and to drop closing duplicates.
    /// </summary>
    private const double VERTEX_TOL = 1e-5;
    /// <summary>
    /// Largest distance, in unscaled Brep units, that AreCoplanar allows between a point and the
    /// fitted plane.
    /// </summary>
    private const double COPLANAR_TOL = 0.00001;

    /// <summary>
/// Scala opzionale: quanti mm equivalgono a 1 unità del Brep.
/// Default 1000 (da metri a mm — IFC è in mm).
/// </summary>
public static double UnitScale { get; set; } = 1000.0;

    /// <summary>
    /// Precisione della maglia Mesh2d: numero di suddivisioni della
    /// diagonale del solido usato come passo massimo fra i nodi (default 50).
    /// </summary>
    public static double MeshPrecision { get; set; } = 50.0;

    /// <summary>
/// Callback di diagnostica opzionale.
/// Riceve messaggi di debug come stringhe.
/// </summary>
public static Action<string>? DiagLog { get; set; } = null;

    /// <summary>
/// Estrae il Brep e produce triangoli+buchi + piani d'appartenenza.
/// 
/// STRATEGIA IBRIDA:
///   - Le FACCE PIANE si processano da Loops dell'API BrepApi (vertici
///     esatti, normali esatte).
///   - Se il solido ha FACCE CURVE, l'intero solido viene magliato con
///     Mesh2d e si tengono solo i triangoli che non giacciono sui piani
///     delle facce piane gia' emesse.
/// </summary>
public static List<(List<(double x, double y, double z)> outer, List<List<(double x, double y, double z)>> inners)>
    Extract(Autodesk.AutoCAD.DatabaseServices.Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.ObjectId     solidId)
{
    // The as-cast yields null for any entity that is not a Solid3d, and that case is turned into
    // an ArgumentException rather than an empty result.
    var solid = tr.GetObject(solidId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
               as Autodesk.AutoCAD.DatabaseServices.Solid3d;
    if (solid is null)
        throw new ArgumentException("Non è un Solid3d.");

    // Collects every emitted polygon: records for flat faces come first, and Mesh2d triangles are
    // appended after them.
    var result   = new List<(List<(double x, double y, double z)> outer,
                             List<List<(double x, double y, double z)>> inners)>();
    // Only this flag decides whether the Mesh2d pass below runs at all.
    bool hasCurved  = false;   // segnala se trovate facce non planari
    int planarFaces = 0, curvedFaces = 0;

    // Piani delle facce piane: servono a scartare i triangoli Mesh2d che
    // giacciono su facce gia' emesse.
    var planes = new List<(Autodesk.AutoCAD.Geometry.Vector3d n, double d)>();

    // Un solo passaggio sulle facce: piane subito, curve contate e
    // lasciate a Mesh2d.
    using (var brep = new Autodesk.AutoCAD.BoundaryRepresentation.Brep(solid))
    using (var complexes = brep.Complexes.GetEnumerator())
    while (complexes.MoveNext())
    using (var shells = complexes.Current.Shells.GetEnumerator())
    while (shells.MoveNext())
    using (var faces = shells.Current.Faces.GetEnumerator())
    while (faces.MoveNext())
    {
        var fc = faces.Current;
        // Classification here looks only at edge curve types, so a flat face bounded by any
        // circular arc is counted as curved, and its area then depends on the Mesh2d pass.
        bool isPlanarAPI = AreCoplanarFace(fc);
        DiagLog?.Invoke($"  Face: isPlanar={isPlanarAPI}");
        if (isPlanarAPI)
        {
            // Taking the count before the call lets the first record of this face be found,
            // however many records ProcessFace appends.
            int mark = result.Count;
            ProcessFace(fc, result);
            planarFaces++;
            // Piano della faccia: normale DA TRIANGOLI (non dai vertici),
            // e' cio' che serve per filtrare le edge interne in Mesh2d.
            if (result.Count > mark)
            {
                // Only the first record's first three points define the plane. For a polygon with
                // holes these come from the outer ring, already scaled by UnitScale, so the plane
                // is stored in output units.
                var pp = result[mark].outer;
                if (pp.Count >= 3)
                {
                    var v0 = new Autodesk.AutoCAD.Geometry.Vector3d(pp[0].x, pp[0].y, pp[0].z);
                    var v1 = new Autodesk.AutoCAD.Geometry.Vector3d(pp[1].x, pp[1].y, pp[1].z);
                    var v2 = new Autodesk.AutoCAD.Geometry.Vector3d(pp[2].x, pp[2].y, pp[2].z);
                    var ed = v1 - v0;
                    var cr2 = ed.CrossProduct(v2 - v0);
                    // Collinear leading points give a cross product near zero, and such a face
                    // then adds no plane at all.
                    if (cr2.Length > 1e-10)
                    {
                        cr2 = cr2.GetNormal();
                        // The plane is kept as unit normal n and offset d = n·v0, so a point q
                        // lies on it when n·q equals d.
                        planes.Add((cr2, cr2.DotProduct(v0)));
                    }
                }
            }
        }
        else
        {
            // The face is only counted here; its geometry is expected from the Mesh2d pass.
            hasCurved = true;
            curvedFaces++;
        }
    }

    DiagLog?.Invoke($"  [{solidId.Handle}] planar={planarFaces} curved={curvedFaces} " +
                    $"planes={planes.Count} resultSoFar={result.Count}");

    // Niente facce curve → la mesh emessa e' gia' fedele (BrepApi).
    if (!hasCurved)
    {
        // With only planar faces, the records from ProcessFace are complete and Mesh2d is skipped.
        DiagLog?.Invoke($"  [{solidId.Handle}] nessuna faccia curva → solo BRep");
        return result;
    }

    // Mesh2d sull'intero solido: i triangoli che giacciono sui piani delle
    // facce piane (gia' emesse) vengono scartati; restano quelli curvi.
    try
    {
        // Extents della solid per dimensionare la maglia
        var ext = solid.GeometricExtents;
        // Bounding-box diagonal in Brep units. A degenerate box falls back to 1, so the node
        // spacing below is never zero.
        var diag = ext.MinPoint.GetVectorTo(solid.GeometricExtents.MaxPoint).Length;
        if (diag < 1e-10) diag = 1.0;

        // A second Brep is built because the one used for the face pass was disposed when that
        // pass ended.
        using var mBrep = new Autodesk.AutoCAD.BoundaryRepresentation.Brep(solid);
        // With the default MeshPrecision of 50 and a diagonal of 2.0, MaxNodeSpacing becomes 0.04
        // and MaxSubdivisions becomes 10000 × 50 = 500000. A precision below 1 is raised to 1 for
        // the subdivision count only.
        using var ctl   = new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dControl();
        // MaxNodeSpacing: controlla il passo massimo fra nodi (unita` del Brep)
        ctl.MaxNodeSpacing = diag / MeshPrecision;
        // MaxSubdivisions: subdivisioni massime totali per faccia
        ctl.MaxSubdivisions = (uint)(10000 * (int)Math.Max(1, MeshPrecision));
        using var filter = new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dFilter();
        // Inserting the Brep with its control into the filter is what makes the Mesh2d constructor
        // below mesh this solid with these settings.
        filter.Insert(mBrep, ctl);

        int emitted = 0, filteredOut = 0;
        using (var mesh2d = new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2d(filter))
        using (var elEnum = mesh2d.Element2ds.GetEnumerator())
        while (elEnum.MoveNext())
        {
            var el = elEnum.Current;
            // Vertici dell'elemento della maglia.
            var pts = new List<Autodesk.AutoCAD.Geometry.Point3d>();
            // Node points are copied out as Point3d values, so each node, and then the element,
            // can be disposed right after reading.
            using (var nE = el.Nodes.GetEnumerator())
            while (nE.MoveNext())
            {
                var nd = nE.Current;
                pts.Add(nd.Point);
                nd.Dispose();
            }
            el.Dispose();
            // Elements with fewer than three nodes, or whose first three nodes are collinear
            // (cross length below 1e-10), are skipped. No zero-area triangle from Mesh2d reaches
            // the output, and only the survivors are tested against the stored planes.
            if (pts.Count < 3) continue;
            var v1m = pts[1] - pts[0];
            var v2m = pts[2] - pts[0];
            var cqm = v1m.CrossProduct(v2m);
            if (cqm.Length < 1e-10) continue;

            // Elemento sul piano di una faccia piana gia' emessa: scartato.
            if (IsOnPlanarFace(pts, planes)) { filteredOut++; continue; }

            // Triangolo tale quale; quadrilatero diviso in due triangoli.
            if (pts.Count == 3)
            {
                // Mesh2d points are still in Brep units; ToTuples scales them like every other
                // output point.
                result.Add((
                    outer:  ToTuples(new List<Autodesk.AutoCAD.Geometry.Point3d>{pts[0],pts[1],pts[2]}),
                    inners: new List<List<(double x,double y,double z)>>()
                ));
                emitted++;
            }
            else if (pts.Count == 4)
            {
                // A quad is split along its 0–2 diagonal into (0,1,2) and (0,2,3), keeping the
                // node order's winding. Elements with five or more nodes add nothing.
                result.Add((
                    outer:  ToTuples(new List<Autodesk.AutoCAD.Geometry.Point3d>{pts[0],pts[1],pts[2]}),
                    inners: new List<List<(double x,double y,double z)>>()
                ));
                result.Add((
                    outer:  ToTuples(new List<Autodesk.AutoCAD.Geometry.Point3d>{pts[0],pts[2],pts[3]}),
                    inners: new List<List<(double x,double y,double z)>>()
                ));
                emitted += 2;
            }
        }

        // Reports how many Mesh2d triangles were added and how many were rejected as lying on flat
        // faces.
        DiagLog?.Invoke($"  [{solidId.Handle}] Mesh2d: emitted={emitted} " +
                        $"filtered={filteredOut} total={result.Count}");
    }
    catch (Exception em2) { DiagLog?.Invoke($"  [{solidId.Handle}] Mesh2d ECCEZIONE: {em2.GetType().Name} {em2.Message}"); }

    // An exception in the Mesh2d pass is only logged, so the caller still receives the planar
    // records gathered before it.
    return result;
}


    /// <summary>
    /// Verifica se tutti i vertici di un elemento della maglia Mesh2d
    /// appartengono ad uno dei piani delle facce PIANE del Brep
    /// (tolleranza 0.1 in unita` IFC).
    /// </summary>
    private static bool IsOnPlanarFace(
        List<Autodesk.AutoCAD.Geometry.Point3d> pts,
        List<(Autodesk.AutoCAD.Geometry.Vector3d n, double d)> planes)
    {
        // With no planes stored, nothing can be rejected and every Mesh2d element is kept.
        if (planes.Count == 0) return false;
        double sc = UnitScale;
        // An element is rejected only when all of its nodes lie within 0.1 output units of one
        // single plane. Nodes split across two planes do not count as on a plane.
        foreach (var (n, d) in planes)
        {
            bool onPlane = true;
            foreach (var p in pts)
            {
                // Piano memorizzato in unita` IFC (d = n . v0 * sc); i
                // punti della maglia sono ancora nelle unita` del Brep.
                var q = new Autodesk.AutoCAD.Geometry.Vector3d(
                    p.X * sc, p.Y * sc, p.Z * sc);
                // With UnitScale 1000, a node at Z = 0.0501 scales to 50.1, which is within 0.1 of
                // the plane n = (0,0,1), d = 50, so it counts as on the plane.
                if (Math.Abs(n.DotProduct(q) - d) > 0.1) { onPlane = false; break; }
            }
            if (onPlane) return true;
        }
        return false;
    }

    /// <summary>
    /// Verifica se una faccia Brep e' PIANA controllando le CURVE DEI
    /// BORDI (accesso dinamico): nessun arco di cerchio, ellisse o NURBS
    /// → faccia piana. In caso di errore la faccia e' considerata piana.
    /// </summary>
    private static bool AreCoplanarFace(object faceObj)
    {
        // Any failure while reading loops or edges lands in the catch and classes the face as
        // planar.
        try
        {
            // The face comes in as object and is read through dynamic, so member lookup happens at
            // run time.
            dynamic face = faceObj;
            foreach (dynamic loop in face.Loops)
            {
                foreach (dynamic edge in loop.Edges)
                {
                    dynamic curve = edge.Curve;
                    // External curves are unwrapped to their native curve so the type tests below
                    // see the real geometry.
                    if (curve is Autodesk.AutoCAD.Geometry.ExternalCurve3d ext &&
                        ext.NativeCurve is not null)
                    {
                        curve = ext.NativeCurve;
                    }
                    // The first arc, ellipse or NURBS edge on any loop marks the whole face as
                    // curved. Lines and any other curve type leave it planar.
                    if (curve is Autodesk.AutoCAD.Geometry.CircularArc3d) return false; // TANGENT/arco
                    if (curve is Autodesk.AutoCAD.Geometry.EllipticalArc3d) return false;
                    if (curve is Autodesk.AutoCAD.Geometry.NurbCurve3d) return false;     // NURBS → curva
                }
            }
            return true;
        }
        catch { return true; }
    }
    /// <summary>
    /// Elabora una singola faccia del Brep e aggiunge i triangoli
    /// (o la tassellazione curva) alla lista result.
    /// </summary>
    private static void ProcessFace(
        object faceObj,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        // outerPts stays null until the first usable exterior loop is found; every later kept loop
        // is treated as a hole.
        dynamic face = faceObj;
        List<Autodesk.AutoCAD.Geometry.Point3d>? outerPts = null;
        var innerPtsList = new List<List<Autodesk.AutoCAD.Geometry.Point3d>>();

        try
        {
            // Loops are visited in Brep order. A second exterior loop also lands in innerPtsList
            // because outerPts is already set.
            foreach (dynamic loop in face.Loops)
            {
                bool isExterior = loop.LoopType ==
                    Autodesk.AutoCAD.BoundaryRepresentation.LoopType.LoopExterior;

                // Each edge is kept as (start vertex, end vertex, curve, orientation);
                // BuildLoopPoints later chains this raw list.
                var pts = new List<(Autodesk.AutoCAD.Geometry.Point3d, Autodesk.AutoCAD.Geometry.Point3d, Autodesk.AutoCAD.Geometry.Curve3d, bool)>();
                foreach (dynamic edge in loop.Edges)
                {
                    bool fwd = true;
                    // If the orientation cannot be read, the edge keeps the default forward
                    // direction.
                    try { fwd = (bool)edge.IsOrientToLoop; } catch { }

                    pts.Add((edge.Vertex1.Point, edge.Vertex2.Point, edge.Curve, fwd));
                }

                // Caso speciale: cilindro con archi su giunture (2 regioni, 4 edge)
                if (isExterior && outerPts == null && IsSeamCylinderLoop(pts))
                {
                    // A closed edge has coinciding end vertices. The first two such edges found
                    // are the two rims of the seam cylinder.
                    int arc1 = -1, arc2 = -1;
                    for (int i = 0; i < pts.Count; i++)
                    {
                        var (v1, _, _, _) = pts[i];
                        if (v1.DistanceTo(pts[i].Item2) < VERTEX_TOL)
                        {
                            if (arc1 < 0) arc1 = i;
                            else arc2 = i;
                        }
                    }
                    if (arc1 >= 0 && arc2 >= 0)
                    {
                        var ring1 = ExtractSeamArc(pts, arc1);
                        var ring2 = ExtractSeamArc(pts, arc2);
                        if (ring1 != null && ring1.Count >= 3 && ring2 != null && ring2.Count >= 3)
                        {
                            // Both rims are lofted straight into a tube of triangles, and the
                            // method returns, skipping any further loops of this face.
                            LoftRings(ring1, ring2, result);
                            return;
                        }
                    }
                }

                // A loop that cannot be chained into at least three points is dropped without
                // ending the face.
                var loopPts = BuildLoopPoints(pts);
                if (loopPts == null || loopPts.Count < 3) continue;

                if (isExterior && outerPts == null)
                    outerPts = loopPts;
                else
                    innerPtsList.Add(loopPts);
            }
        }
        catch { }

        // If loop reading failed or no exterior loop survived, the face contributes nothing.
        if (outerPts == null || outerPts.Count < 3) return;

        // Se ci sono inner loop → l'outer deve avere orientamento opposto.
        if (innerPtsList.Count > 0)
        {
            // Holes must wind opposite to the outer ring. A hole whose Newell normal has a
            // positive dot product with the outer normal is reversed in place.
            var outerN = RingNormal(outerPts);
            for (int l = 0; l < innerPtsList.Count; l++)
            {
                var innerN = RingNormal(innerPtsList[l]);
                if (innerN.DotProduct(outerN) > 0)  // stessa direzione → inverti
                    innerPtsList[l].Reverse();
            }
        }

        // Determina se la faccia e' PIANA o curva (cilindro/sfera/toro/nurbs).
        Autodesk.AutoCAD.Geometry.Surface? surface2 = null;
        bool isPlanar;
        try
        {
            // If the surface cannot be read, the catch decides flatness from the outer points
            // alone.
            surface2 = face.Surface as Autodesk.AutoCAD.Geometry.Surface;
            isPlanar = surface2 is Autodesk.AutoCAD.Geometry.Plane ||
                        AreCoplanar(outerPts);
        }
        catch { isPlanar = AreCoplanar(outerPts); }
        DiagLog?.Invoke($"  Face: surface={surface2?.GetType().Name ?? "null"} " +
                        $"isPlanar={isPlanar} outerPts={outerPts.Count} " +
                        $"innerLoops={innerPtsList.Count}");

        // Piano con un solo loop interno non complanare all'esterno:
        // LOFT outer->inner.
        if (isPlanar && innerPtsList.Count == 1)
        {
            // A flat face with exactly one hole is tested again with outer and hole points
            // together. If they are not coplanar, the two rings are lofted into triangles instead
            // of forming a flat polygon with a hole.
            var mixed = new List<Autodesk.AutoCAD.Geometry.Point3d>(outerPts);
            mixed.AddRange(innerPtsList[0]);
            if (!AreCoplanar(mixed))
            {
                LoftRings(outerPts, innerPtsList[0], result);
                return;
            }
        }

        // Faccia piana: outer + Hole per ogni loop interno, niente
        // triangoli attraverso l'apertura.
        if (isPlanar)
        {
            // The flat face becomes one record with all its holes, scaled, and no triangulation is
            // done here.
            var holes = innerPtsList.ConvertAll(ToTuples);
            result.Add((
                outer:  ToTuples(outerPts),
                inners: holes
            ));
            return;
        }

        // FACCIA CURVA: tassellazione analitica dal loop esterno.
        TesdraviNourved(outerPts, surface2, result);
    }

    /// <summary>
    /// Tassella una faccia curva: Cylinder, Sphere e Torus analiticamente,
    /// altrimenti fan triangulation dal centroide.
    /// </summary>
    private static void TesdraviNourved(
        List<Autodesk.AutoCAD.Geometry.Point3d> outerPts,
        Autodesk.AutoCAD.Geometry.Surface? surface,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        // CILINDRI (anche INCLINATI): loft di due ANELLI a quote assiali
        // minima e massima e posizioni angolari UGUALI, con ref_axis dal
        // cilindro.
        if (surface is Autodesk.AutoCAD.Geometry.Cylinder bcyl)
        {
            // Dispatch depends on the surface's runtime type. A null surface, or any type other
            // than these three, reaches the fan fallback.
            TesdraviNoylinder(outerPts, bcyl, result);
            return;
        }
        if (surface is Autodesk.AutoCAD.Geometry.Sphere bsph)
        {
            TessellateSphere(outerPts, bsph, result);
            return;
        }
        if (surface is Autodesk.AutoCAD.Geometry.Torus btor)
        {
            TessellateTorus(outerPts, btor, result);
            return;
        }

        // Fallback: fan triangulation.
        FanTriangulate(outerPts, surface, result);
    }

    /// <summary>
    /// Tassella un Cylinder generando spicchi lungo l’asse.
    /// Per ogni segmento, 2 triangoli formano il quadrilatero radiale.
    /// </summary>
    private static void TesdraviNoylinder(
        List<Autodesk.AutoCAD.Geometry.Point3d> outerPts,
        Autodesk.AutoCAD.Geometry.Cylinder cyl,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        // Local frame: the axis as a unit vector, the cylinder's reference axis as x, and y = axis
        // × x, so angles follow the cylinder's own reference direction.
        var axis = cyl.AxisOfSymmetry.GetNormal();
        var axPt = cyl.Origin;
        var r    = cyl.Radius;
        var xAxis = cyl.ReferenceAxis.GetNormal();
        var yAxis = axis.CrossProduct(xAxis).GetNormal();

        // Signed distance of each loop point from the origin along the axis. Its minimum and
        // maximum give the heights of the two rims.
        var axialPositions = new List<double>(outerPts.Count);
        foreach (var p in outerPts)
            axialPositions.Add((p - axPt).DotProduct(axis));

        double minA = double.MaxValue;
        double maxA = double.MinValue;
        foreach (var a in axialPositions)
        {
            if (a < minA) minA = a;
            if (a > maxA) maxA = a;
        }

        // Phi per vertice proiettato sul piano radiale dell'asse.
        var phis = new List<double>(outerPts.Count);
        foreach (var p in outerPts)
        {
            var v = p - axPt;
            var a = v.DotProduct(axis);
            // Removing the axial part leaves the radial vector, whose angle in the x/y frame is
            // phi.
            var radial = v - a * axis;        // componente ORTOGONALE all'asse
            phis.Add(Math.Atan2(radial.DotProduct(yAxis), radial.DotProduct(xAxis)));
        }
        // Unwrap example: phi0 = 3.0 and a raw phi of −3.0 is below 3.0 − π, so it becomes −3.0 +
        // 2π ≈ 3.283. The range then stays contiguous instead of spanning almost 2π.
        double phi0 = phis[0];
        // SALTO DI RAMO: atan2 salta a +/-180 gradi. Normalizza ogni phi
        // sul ramo del primo vertice (unwrap): spicchi sempre coerenti.
        double phiLo = phi0, phiHi = phi0;
        for (int i = 1; i < phis.Count; i++)
        {
            double ph = phis[i];
            while (ph < phi0 - Math.PI) ph += 2 * Math.PI;
            while (ph > phi0 + Math.PI) ph -= 2 * Math.PI;
            phis[i] = ph;
            if (ph < phiLo) phiLo = ph;
            if (ph > phiHi) phiHi = ph;
        }
        // A span near zero, as for a loop whose points share one angle, and a span within 0.1 of
        // 2π are both treated as a full turn.
        double dphi = phiHi - phiLo;
        if (Math.Abs(dphi) < 1e-4) dphi = 2 * Math.PI;
        // Cerchio (quasi) chiuso: giro completo.
        if (Math.Abs(Math.Abs(dphi) - 2 * Math.PI) < 0.1) dphi = 2 * Math.PI;

        // A quarter turn of π/2 gives ceil(1.5708 / 0.05236) = 30 segments, and anything under 16
        // is raised to 16.
        int segments = Math.Max(TESS_MIN_SEGS, (int)Math.Ceiling(Math.Abs(dphi) / TESS_ANGLE));

        var ring1 = new List<Autodesk.AutoCAD.Geometry.Point3d>(segments);
        var ring2 = new List<Autodesk.AutoCAD.Geometry.Point3d>(segments);

        for (int i = 0; i < segments; i++)
        {
            // Angles start at phiLo and step by dphi/segments, so the angle phiLo + dphi itself is
            // never generated. For a full turn that angle is the first point again.
            double phi = phiLo + dphi * i / segments;
            var rv = r * (Math.Cos(phi) * xAxis + Math.Sin(phi) * yAxis);

            // Both rims use the same angle for each index, so index i on one rim sits straight
            // above index i on the other.
            ring1.Add(axPt + minA * axis + rv);
            ring2.Add(axPt + maxA * axis + rv);
        }

        // LoftRings joins the two rims with wrap-around indices, giving 2 × segments triangles.
        LoftRings(ring1, ring2, result);
    }


    /// <summary>
    /// Tassella una Sphere con una griglia longitudine/latitudine sul
    /// range coperto dai punti del loop; ogni cella = 2 triangoli.
    /// </summary>
    private static void TessellateSphere(
        List<Autodesk.AutoCAD.Geometry.Point3d> outerPts,
        Autodesk.AutoCAD.Geometry.Sphere sph,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        var center = sph.Center;
        // Points are rebuilt with world Z as the pole, starting from the sphere's center and
        // radius only.
        var r      = sph.Radius;

        // Punto su sfera: center + r*(cos(lat)cos(lon), cos(lat)sin(lon), sin(lat))
        // con asse Z come "up"
        Autodesk.AutoCAD.Geometry.Point3d PointOnSphere(double lon, double lat)
            => new(
                center.X + r * Math.Cos(lat) * Math.Cos(lon),
                center.Y + r * Math.Cos(lat) * Math.Sin(lon),
                center.Z + r * Math.Sin(lat));

        // Bounding box dei dati per scegliere bande significative
        double minLat = double.MaxValue;
        // These bounds set the longitude and latitude range to cover. Longitude comes from Atan2
        // and so lies in (−π, π].
        double maxLat = double.MinValue;
        double minLon = double.MaxValue;
        double maxLon = double.MinValue;
        foreach (var p in outerPts)
        {
            var v = p - center;
            // The ratio is clamped to [−1, 1] before Asin, so a point slightly off the radius
            // cannot produce NaN.
            double lat = Math.Asin(Math.Max(-1, Math.Min(1, v.Z / r)));
            double lon = Math.Atan2(v.Y, v.X);
            if (lat < minLat) minLat = lat;
            if (lat > maxLat) maxLat = lat;
            if (lon < minLon) minLon = lon;
            if (lon > maxLon) maxLon = lon;
        }

        // A latitude span of 0.5 rad gives ceil(0.5 / 0.05236) = 10, which is raised to 16. Both
        // counts are at least 16.
        int nLon = Math.Max(TESS_MIN_SEGS, (int)Math.Ceiling((maxLon - minLon) / TESS_ANGLE));
        int nLat = Math.Max(TESS_MIN_SEGS, (int)Math.Ceiling((maxLat - minLat) / TESS_ANGLE));

        // Each grid cell adds two triangles, so with both counts at 16 the face yields 512
        // records.
        for (int la = 0; la < nLon; la++)
        {
            for (int lo = 0; lo < nLat; lo++)
            {
                // Cell corners are found by linear interpolation between the bounds, so the first
                // and last cells reach minLon/maxLon and minLat/maxLat exactly.
                double lon1 = minLon + (maxLon - minLon) * la / nLon;
                double lon2 = minLon + (maxLon - minLon) * (la + 1) / nLon;
                double lat1 = minLat + (maxLat - minLat) * lo / nLat;
                double lat2 = minLat + (maxLat - minLat) * (lo + 1) / nLat;

                AddTri(PointOnSphere(lon1, lat1), PointOnSphere(lon2, lat1),
                       PointOnSphere(lon2, lat2), result);
                AddTri(PointOnSphere(lon1, lat1), PointOnSphere(lon2, lat2),
                       PointOnSphere(lon1, lat2), result);
            }
        }
    }

    /// <summary>
    /// Tassella un Torus (ciambella) con una griglia sull’arco principale
    /// e sull’arco secondario, orientata come il loop esterno.
    /// </summary>
    private static void TessellateTorus(
        List<Autodesk.AutoCAD.Geometry.Point3d> outerPts,
        Autodesk.AutoCAD.Geometry.Torus tor,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        var center = tor.Center;
        // The axis is normalised so that a = v·axis below is a true distance along it.
        var axis   = tor.AxisOfSymmetry.GetNormal();
        var R      = tor.MajorRadius;
        var r      = tor.MinorRadius;

        // Asse di riferimento arbitrario ma ortogonale
        var refX = Math.Abs(axis.DotProduct(Autodesk.AutoCAD.Geometry.Vector3d.ZAxis)) < 0.9
            ? Autodesk.AutoCAD.Geometry.Vector3d.ZAxis
            : Autodesk.AutoCAD.Geometry.Vector3d.XAxis;
        // The helper vector is world Z unless the axis lies within about 25.8° of Z (|dot| ≥ 0.9),
        // in which case it is world X, so the cross product cannot vanish. x and y then span the
        // plane of the major circle.
        var xAxis = axis.CrossProduct(refX).GetNormal();
        var yAxis = axis.CrossProduct(xAxis).GetNormal();

        // phi turns around the symmetry axis and theta turns around the tube. theta = 0 is the
        // outer equator, at distance R + r from the axis.
        Autodesk.AutoCAD.Geometry.Point3d TorusPoint(double phi, double theta)
            => center
               + (R + r * Math.Cos(theta)) * (Math.Cos(phi) * xAxis + Math.Sin(phi) * yAxis)
               + r * Math.Sin(theta) * axis;

        double minPhi = double.MaxValue;
        double maxPhi = double.MinValue;
        double minTheta = double.MaxValue;
        double maxTheta = double.MinValue;
        foreach (var p in outerPts)
        {
            var v = p - center;
            double a = v.DotProduct(axis);
            var radial = v - a * axis;
            double rad = radial.Length;
            double phi = Math.Atan2(radial.DotProduct(yAxis), radial.DotProduct(xAxis));
            // theta comes from the axial height a/r and the radial offset (rad − R)/r; only the
            // second term is clamped to [−1, 1].
            double theta = Math.Atan2(a / r, Math.Max(-1, Math.Min(1, (rad - R) / r)));
            if (phi < minPhi) minPhi = phi;
            if (phi > maxPhi) maxPhi = phi;
            if (theta < minTheta) minTheta = theta;
            if (theta > maxTheta) maxTheta = theta;
        }

        double spanPhi = maxPhi - minPhi;
        double spanTheta = maxTheta - minTheta;
        // A zero phi span falls back to a full turn, and a zero theta span falls back to a quarter
        // turn.
        if (Math.Abs(spanPhi) < 1e-6) spanPhi = 2 * Math.PI;
        if (Math.Abs(spanTheta) < 1e-6) spanTheta = Math.PI / 2;

        // nPhi grows with R/r. With R = 5, r = 1 and a span of π/2 it is ceil(1.5708 × 5 /
        // 0.05236) = 150. nTheta reduces to ceil(spanTheta / 0.05236), with a floor of 4.
        int nPhi = Math.Max(TESS_MIN_SEGS, (int)Math.Ceiling(Math.Abs(spanPhi) * R / (r * TESS_ANGLE)));
        int nTheta = Math.Max(4, (int)Math.Ceiling(Math.Abs(spanTheta) * r / (r * TESS_ANGLE)));

        // The winding of the first grid cell is compared with the outer loop's Newell normal. All
        // cells then share the resulting flip, so the triangles face the same way as the loop.
        var refN = RingNormal(outerPts);
        bool flip = false;
        {
            var pA = TorusPoint(minPhi, minTheta);
            var pB = TorusPoint(minPhi + spanPhi / nPhi, minTheta);
            var pC = TorusPoint(minPhi, minTheta + spanTheta / nTheta);
            var cr = (pB - pA).CrossProduct(pC - pA);
            // A degenerate first cell leaves flip false.
            if (cr.Length > 1e-10) flip = cr.DotProduct(refN) < 0;
        }

        for (int ph = 0; ph < nPhi; ph++)
        {
            for (int th = 0; th < nTheta; th++)
            {
                double ph1 = minPhi + spanPhi * ph / nPhi;
                double ph2 = minPhi + spanPhi * (ph + 1) / nPhi;
                double th1 = minTheta + spanTheta * th / nTheta;
                double th2 = minTheta + spanTheta * (th + 1) / nTheta;

                var pA = TorusPoint(ph1, th1);
                var pB = TorusPoint(ph2, th1);
                var pC = TorusPoint(ph2, th2);
                var pD = TorusPoint(ph1, th2);

                // Flipping swaps the two later corners of each triangle, which reverses its
                // winding and so its normal.
                if (flip)
                {
                    AddTri(pA, pC, pB, result);
                    AddTri(pA, pD, pC, result);
                }
                else
                {
                    AddTri(pA, pB, pC, result);
                    AddTri(pA, pC, pD, result);
                }
            }
        }
    }

    /// <summary>
    /// Verifica se i 4 edge di un loop alternano due archi chiusi e due
    /// edge aperte (cilindro con giunture).
    /// </summary>
    private static bool IsSeamCylinderLoop(
        List<(Autodesk.AutoCAD.Geometry.Point3d v1, Autodesk.AutoCAD.Geometry.Point3d v2, Autodesk.AutoCAD.Geometry.Curve3d cur, bool fwd)> edges)
    {
        // Only loops of exactly four edges can match the seam pattern.
        if (edges.Count != 4) return false;

        var isArc = new bool[4];
        for (int i = 0; i < 4; i++)
        {
            // An edge whose two vertices coincide is a closed curve, such as a full circular rim.
            isArc[i] = edges[i].v1.DistanceTo(edges[i].v2) < VERTEX_TOL;
        }

        for (int i = 0; i < 4; i++)
        {
            // The pattern must be closed, open, closed, open in cyclic order, and it may start at
            // any index.
            if (isArc[i] && !isArc[(i + 1) % 4] && isArc[(i + 2) % 4] && !isArc[(i + 3) % 4])
                return true;
        }

        return false;
    }

    /// <summary>
    /// Estrae i punti di un arco di giunzione.
    /// </summary>
    private static List<Autodesk.AutoCAD.Geometry.Point3d>? ExtractSeamArc(
        List<(Autodesk.AutoCAD.Geometry.Point3d v1, Autodesk.AutoCAD.Geometry.Point3d v2, Autodesk.AutoCAD.Geometry.Curve3d cur, bool fwd)> edges,
        int arcIndex)
    {
        // External curves are unwrapped first so TessellateEdge can pick the matching sampler.
        var (v1, v2, cur, _) = edges[arcIndex];
        var cecc = cur as Autodesk.AutoCAD.Geometry.ExternalCurve3d;
        var effective = (cecc is not null && cecc.NativeCurve is not null)
            ? cecc.NativeCurve : cur;
        // Start and end coincide and the single-edge-loop flag is set, so the whole parameter
        // interval is sampled and the repeated closing point is dropped.
        return TessellateEdge(effective, v1, v2, true, isSingleEdgeLoop: true);
    }

    /// <summary>
    /// Crea una mesh di tipo lofting (tubo) connettendo due anelli congruenti
    /// di punti, allineando ring2 al punto piu' vicino a ring1[0].
    /// </summary>
    private static void LoftRings(
        List<Autodesk.AutoCAD.Geometry.Point3d> ring1,
        List<Autodesk.AutoCAD.Geometry.Point3d> ring2,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        // Both rings are resampled to the larger count, so rings of 30 and 60 points both become
        // 60 and can be paired index by index.
        int n = Math.Max(ring1.Count, ring2.Count);
        ring1 = ResampleRing(ring1, n);
        ring2 = ResampleRing(ring2, n);

        // Trova la migliore allineazione (offset di ring2 per partire dal punto più vicino a ring1[0])
        int bestOffset = 0;
        // Brute-force search for the ring2 point nearest to ring1[0], which becomes ring2's new
        // start.
        double minDist = double.MaxValue;
        for (int i = 0; i < n; i++)
        {
            double d = ring1[0].DistanceTo(ring2[i]);
            if (d < minDist)
            {
                minDist = d;
                bestOffset = i;
            }
        }

        // Ruota ring2
        var ring2Aligned = new List<Autodesk.AutoCAD.Geometry.Point3d>(n);
        for (int i = 0; i < n; i++)
        {
            // The rotation keeps ring2's order and only moves its starting index.
            ring2Aligned.Add(ring2[(i + bestOffset) % n]);
        }

        // Se il primo segmento di ring2 va all'indietro (dot<0 rispetto a
        // ring1) si ribalta l'anello intero e si ri-aggancia sul nuovo
        // vertice di partenza piu' vicino.
        if (n > 2)
        {
            // If the first steps of the two rings point against each other, the rings run in
            // opposite directions. For example, d1 = (1,0,0) and d2 = (−1,0,0) give a dot of −1.
            var d1d = ring1[1] - ring1[0];
            var d2d = ring2Aligned[1] - ring2Aligned[0];
            bool bd = d1d.DotProduct(d2d) < 0;
            DiagLog?.Invoke($"  LoftRings n={n} offset={bestOffset}");
            DiagLog?.Invoke($"    ring1[0]={ring1[0]:F3} ring1[1]={ring1[1]:F3}");
            DiagLog?.Invoke($"    ring2a[0]={ring2Aligned[0]:F3} ring2a[1]={ring2Aligned[1]:F3}");
            DiagLog?.Invoke($"    dir1={d1d:F4} dir2={d2d:F4} dot={d1d.DotProduct(d2d):F6} reversed={bd}");
            if (bd)
            {
                // After reversing, the nearest point to ring1[0] moves, so the start is searched
                // and rotated again.
                ring2Aligned.Reverse();
                int nb = 0; double mn = double.MaxValue;
                for (int i = 0; i < n; i++)
                {
                    double d = ring1[0].DistanceTo(ring2Aligned[i]);
                    if (d < mn) { mn = d; nb = i; }
                }
                if (nb != 0)
                {
                    var ra = new List<Autodesk.AutoCAD.Geometry.Point3d>(n);
                    for (int i = 0; i < n; i++) ra.Add(ring2Aligned[(i + nb) % n]);
                    ring2Aligned = ra;
                }
            }
            DiagLog?.Invoke($"    ring2a[1]={ring2Aligned[1]:F3} (after fix)");
        }

        // ORIENTAMENTO dei triangoli: verso uscente rispetto al centroide
        // di ring1.
        var centro = Centroid(ring1);
        // The outward reference runs from ring1's centroid to ring1[0]. If that vector has zero
        // length, world Z is used instead.
        var radial2 = (ring1[0] - centro).Length > 1e-10
            ? (ring1[0] - centro).GetNormal()
            : Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;

        bool flipWinding = false;
        if (n > 1)
        {
            // The normal of the first quad (along ring1, then toward ring2) is compared with the
            // outward direction. Winding flips when that normal points inward.
            var segDir = ring1[1] - ring1[0];
            var test   = segDir.CrossProduct(ring2Aligned[0] - ring1[0]);
            flipWinding = test.DotProduct(radial2) < 0;
            DiagLog?.Invoke($"    radial={radial2:F3} testNorm={test:F3} flip={flipWinding}");
        }

        // Index next wraps to 0, closing the tube, so n points per ring always give 2n triangles.
        for (int i = 0; i < n; i++)
        {
            int next = (i + 1) % n;
            if (flipWinding)
            {
                AddTri(ring1[i], ring2Aligned[i], ring1[next], result);
                AddTri(ring1[next], ring2Aligned[i], ring2Aligned[next], result);
            }
            else
            {
                AddTri(ring1[i], ring1[next], ring2Aligned[next], result);
                AddTri(ring1[i], ring2Aligned[next], ring2Aligned[i], result);
            }
        }
    }

    /// <summary>
    /// Calcola il vettore normale di un anello di punti (Newell's formula).
    /// </summary>
    private static Autodesk.AutoCAD.Geometry.Vector3d RingNormal(
        List<Autodesk.AutoCAD.Geometry.Point3d> ring)
    {
        // Newell's sum stays stable for nonconvex or slightly nonplanar rings. A unit square
        // (0,0,0), (1,0,0), (1,1,0), (0,1,0) gives nz = 2, normalised to (0,0,1).
        double nx = 0, ny = 0, nz = 0;
        int n = ring.Count;
        for (int i = 0; i < n; i++)
        {
            var p1 = ring[i];
            var p2 = ring[(i + 1) % n];
            nx += (p1.Y - p2.Y) * (p1.Z + p2.Z);
            ny += (p1.Z - p2.Z) * (p1.X + p2.X);
            nz += (p1.X - p2.X) * (p1.Y + p2.Y);
        }
        var len = Math.Sqrt(nx * nx + ny * ny + nz * nz);
        // A degenerate ring, such as collinear or coincident points, returns world Z rather than
        // dividing by zero.
        if (len < 1e-10) return Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
        return new Autodesk.AutoCAD.Geometry.Vector3d(nx / len, ny / len, nz / len);
    }

    /// <summary>
    /// Ricampiona un anello di punti per avere esattamente n punti uniformemente distribuiti.
    /// </summary>
    private static List<Autodesk.AutoCAD.Geometry.Point3d> ResampleRing(
        List<Autodesk.AutoCAD.Geometry.Point3d> ring, int n)
    {
        // When the count already matches, the same list instance is returned, not a copy.
        if (ring.Count == n) return ring;

        var result = new List<Autodesk.AutoCAD.Geometry.Point3d>(n);
        int m = ring.Count;
        for (int i = 0; i < n; i++)
        {
            // Linear interpolation along the closed polyline by index. With m = 4 and n = 8, i = 1
            // gives t = 0.5, the midpoint of ring[0] and ring[1]. i = 7 gives t = 3.5, between
            // ring[3] and ring[0].
            double t = (double)i / n * m;
            int i1    = (int)t;
            double f  = t - i1;
            var p0    = ring[i1 % m];
            var p1    = ring[(i1 + 1) % m];
            result.Add(new Autodesk.AutoCAD.Geometry.Point3d(
                p0.X + (p1.X - p0.X) * f,
                p0.Y + (p1.Y - p0.Y) * f,
                p0.Z + (p1.Z - p0.Z) * f));
        }
        return result;
    }

    /// <summary>
    /// Fan triangulation dal centroide proiettato sulla superficie base —
    /// utilizzata come fallback per forme NURBS o loop
    /// malformati che non si riescono a tassellare analiticamente.
    /// </summary>
    private static void FanTriangulate(
        List<Autodesk.AutoCAD.Geometry.Point3d> outerPts,
        Autodesk.AutoCAD.Geometry.Surface? surface,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        // Fewer than three points cannot form a fan, so nothing is emitted.
        if (outerPts.Count < 3) return;

        // Centroide proiettato sulla faccia (per avere punto dentro alla base)
        var c = ProjectOnSurface(Centroid(outerPts), surface);
        // The hub is the centroid pushed onto a cylinder or sphere surface. Winding is taken from
        // the first non-degenerate hub triangle against the loop's Newell normal.
        var surfaceNormal = RingNormal(outerPts);
        bool wind = false;
        for (int i = 0; i < outerPts.Count; i++)
        {
            var dir1 = outerPts[i] - c;
            var dir2 = outerPts[(i + 1) % outerPts.Count] - c;
            var cr = dir1.CrossProduct(dir2);
            if (cr.Length > 1e-10)
            {
                wind = cr.DotProduct(surfaceNormal) < 0;
                break;
            }
        }

        // One triangle per loop edge, wrapping from the last point back to the first, all sharing
        // the hub c.
        for (int i = 0; i < outerPts.Count; i++)
        {
            int next = (i + 1) % outerPts.Count;
            if (wind)
                AddTri(c, outerPts[next], outerPts[i], result);
            else
                AddTri(c, outerPts[i], outerPts[next], result);
        }
    }

    /// <summary>
    /// Appends one triangle record with no holes. Points go through ToTuple, so callers pass
    /// unscaled Brep points.
    /// </summary>
    private static void AddTri(
        Autodesk.AutoCAD.Geometry.Point3d a,
        Autodesk.AutoCAD.Geometry.Point3d b,
        Autodesk.AutoCAD.Geometry.Point3d c,
        List<(List<(double x, double y, double z)> outer,
               List<List<(double x, double y, double z)>> inners)> result)
    {
        result.Add((
            outer:  new List<(double x, double y, double z)> { ToTuple(a), ToTuple(b), ToTuple(c) },
            inners: new List<List<(double x, double y, double z)>>()
        ));
    }

    /// <summary>
    /// Concatena i punti di una catena di spigoli edge rispettando il winding.
    /// </summary>
    private static List<Autodesk.AutoCAD.Geometry.Point3d>? BuildLoopPoints(
        List<(Autodesk.AutoCAD.Geometry.Point3d v1, Autodesk.AutoCAD.Geometry.Point3d v2, Autodesk.AutoCAD.Geometry.Curve3d cur, bool fwd)> edges)
    {
        // An empty edge list gives null, and ProcessFace then skips the loop.
        if (edges.Count == 0) return null;

        // Caso speciale: singola edge (possibile cerchio/ellisse)
        if (edges.Count == 1)
        {
            // A loop made of one edge is a closed curve such as a circle, sampled over its whole
            // parameter range.
            var (v1, v2, cur, fwd) = edges[0];
            return TessellateEdge(cur, v1, v2, fwd, isSingleEdgeLoop: true);
        }

        // Edges are first reordered into head-to-tail order; null or fewer than two edges abandons
        // the loop.
        var chain = SortEdgesIntoChain(edges);
        if (chain is null || chain.Count < 2) return null;

        // Sequenza del loop concatenando le polilinee delle edges
        var orderedPts = new List<Autodesk.AutoCAD.Geometry.Point3d>();
        for (int i = 0; i < chain.Count; i++)
        {
            var (v1, v2, cur, fwd, startPt) = chain[i];
            // Start and end are chosen from the edge's own orientation flag.
            var start2 = fwd ? v1 : v2;
            var end2   = fwd ? v2 : v1;

            // If the chosen start does not meet the chain point recorded by SortEdgesIntoChain,
            // the edge is walked the other way and its flag is inverted for sampling.
            if (start2.DistanceTo(startPt) > VERTEX_TOL)
            {
                start2 = fwd ? v2 : v1;
                end2   = fwd ? v1 : v2;
                fwd    = !fwd;
            }

            var segPts = TessellateEdge(cur, start2, end2, fwd);
            if (segPts is not null && segPts.Count > 1)
            {
                // The last point of each edge polyline equals the next edge's start, so it is
                // dropped. A square of four lines, two points each, therefore gives four points.
                orderedPts.AddRange(segPts.GetRange(0, segPts.Count - 1));
            }
            else
            {
                // A polyline of fewer than two points adds only its start vertex.
                orderedPts.Add(start2);
            }
        }

        // Rimuovi duplicato chiusura
        if (orderedPts.Count > 1)
        {
            // If the final point has come back onto the first, the closing duplicate is removed.
            if (orderedPts[0].DistanceTo(orderedPts[^1]) < VERTEX_TOL)
                orderedPts.RemoveAt(orderedPts.Count - 1);
        }

        // Fewer than three distinct points cannot form a ring, so null is returned.
        return orderedPts.Count >= 3 ? orderedPts : null;
    }

    /// <summary>
    /// Greedy chaining: starting from the first edge's v1, each step takes the first unused edge
    /// that has an endpoint within VERTEX_TOL of the current end. The far endpoint then becomes the
    /// new end.
    /// </summary>
    private static List<(Autodesk.AutoCAD.Geometry.Point3d v1, Autodesk.AutoCAD.Geometry.Point3d v2, Autodesk.AutoCAD.Geometry.Curve3d cur, bool fwd, Autodesk.AutoCAD.Geometry.Point3d startPt)>? SortEdgesIntoChain(
        List<(Autodesk.AutoCAD.Geometry.Point3d v1, Autodesk.AutoCAD.Geometry.Point3d v2, Autodesk.AutoCAD.Geometry.Curve3d cur, bool fwd)> edges)
    {
        int n = edges.Count;
        var used = new bool[n];
        var sorted = new List<(Autodesk.AutoCAD.Geometry.Point3d v1, Autodesk.AutoCAD.Geometry.Point3d v2, Autodesk.AutoCAD.Geometry.Curve3d cur, bool fwd, Autodesk.AutoCAD.Geometry.Point3d startPt)>(n);

        // The chain starts at the first edge's v1, so that edge is normally matched forward on
        // step one.
        var currentEnd = edges[0].v1;

        for (int step = 0; step < n; step++)
        {
            int foundIdx = -1;
            bool foundFwd = true;
            Autodesk.AutoCAD.Geometry.Point3d foundEnd = default;

            for (int i = 0; i < n; i++)
            {
                if (used[i]) continue;
                var (v1, v2, cur, fwd) = edges[i];

                // A match on v1 means the edge is walked forward, and a match on v2 means it is
                // walked backward.
                if (v1.DistanceTo(currentEnd) < VERTEX_TOL)
                {
                    foundIdx = i;
                    foundFwd = true;
                    foundEnd = v2;
                    break;
                }
                if (v2.DistanceTo(currentEnd) < VERTEX_TOL)
                {
                    foundIdx = i;
                    foundFwd = false;
                    foundEnd = v1;
                    break;
                }
            }

            // When no edge touches the current end, the first unused edge is taken forward,
            // bridging the gap rather than stopping.
            if (foundIdx < 0)
            {
                for (int i = 0; i < n; i++)
                {
                    if (!used[i])
                    {
                        foundIdx = i;
                        foundFwd = true;
                        foundEnd = edges[i].v2;
                        break;
                    }
                }
                if (foundIdx < 0) break;
            }

            used[foundIdx] = true;
            var (v1e, v2e, cure, fwde) = edges[foundIdx];
            // The point where this edge joins the chain is stored, so BuildLoopPoints can orient
            // the edge whatever its own flag says.
            var startPt = foundFwd ? v1e : v2e;
            sorted.Add((v1e, v2e, cure, fwde, startPt));
            currentEnd = foundEnd;
        }

        // A chain shorter than the input is reported as null.
        if (sorted.Count != n)
            return null;

        return sorted;
    }

    /// <summary>
    /// Tassella una singola edge (retta/arco/ellisse/nurbs).
    /// Accetta anche ExternalCurve3d estraendo NativeCurve.
    /// </summary>
    private static List<Autodesk.AutoCAD.Geometry.Point3d> TessellateEdge(
        Autodesk.AutoCAD.Geometry.Curve3d curve,
        Autodesk.AutoCAD.Geometry.Point3d start,
        Autodesk.AutoCAD.Geometry.Point3d end,
        bool forward,
        bool isSingleEdgeLoop = false)
    {
        // External curves are unwrapped so the type tests below see the native geometry.
        if (curve is Autodesk.AutoCAD.Geometry.ExternalCurve3d ext && ext.NativeCurve is not null)
            curve = ext.NativeCurve;

        var pts = new List<Autodesk.AutoCAD.Geometry.Point3d>();

        // A straight edge needs only its two end vertices.
        if (curve is Autodesk.AutoCAD.Geometry.LinearEntity3d)
        {
            pts.Add(start);
            pts.Add(end);
            return pts;
        }

        if (curve is Autodesk.AutoCAD.Geometry.CircularArc3d arc)
            return TessellateArc(arc, start, end, forward, isSingleEdgeLoop);
        if (curve is Autodesk.AutoCAD.Geometry.EllipticalArc3d ell)
            return TessellateEllipse(ell, start, end, forward, isSingleEdgeLoop);
        if (curve is Autodesk.AutoCAD.Geometry.NurbCurve3d nurbs)
            return TessellateNurbs(nurbs, start, end, forward);

        // Any other curve type is reduced to its straight chord.
        pts.Add(start);
        pts.Add(end);
        return pts;
    }

    /// <summary>
    /// Tassella un arco di cerchio.
    /// </summary>
    private static List<Autodesk.AutoCAD.Geometry.Point3d> TessellateArc(
        Autodesk.AutoCAD.Geometry.CircularArc3d arc,
        Autodesk.AutoCAD.Geometry.Point3d start,
        Autodesk.AutoCAD.Geometry.Point3d end,
        bool forward,
        bool isSingleEdgeLoop = false)
    {
        // Coinciding endpoints mean a closed arc, which is sampled over its whole parameter
        // interval.
        bool seam = start.DistanceTo(end) < VERTEX_TOL;
        var pts = new List<Autodesk.AutoCAD.Geometry.Point3d>();
        try
        {
            double p1, p2, span;
            if (seam)
            {
                var interval = arc.GetInterval();
                p1 = interval.LowerBound;
                p2 = interval.UpperBound;
                span = p2 - p1;
                // An empty interval on a closed arc is treated as a full 2π turn.
                if (span < 1e-10) span = 2 * Math.PI;
            }
            else
            {
                p1 = arc.GetParameterOf(start);
                p2 = arc.GetParameterOf(end);
                // Spans wrap through 2π in the walking direction. Forward with p1 = 5.5 and p2 =
                // 0.5 gives 0.5 − 5.5 + 2π ≈ 1.283.
                span = forward
                    ? (p2 >= p1 ? p2 - p1 : p2 - p1 + 2 * Math.PI)
                    : (p1 >= p2 ? p1 - p2 : p1 - p2 + 2 * Math.PI);
            }
            // For a span of 1.283 this gives ceil(1.283 / 0.05236) = 25 segments, so 26 points
            // including both ends.
            int segs = Math.Max(TESS_MIN_SEGS, (int)Math.Ceiling(Math.Abs(span) / TESS_ANGLE));
            for (int i = 0; i <= segs; i++)
            {
                // Going backward, the parameter decreases from p1, so the points run from start
                // toward end.
                double t = seam ? p1 + span * i / segs
                                : p1 + (forward ? 1 : -1) * span * i / segs;
                // A point that fails to evaluate is skipped and leaves a slightly longer step.
                try { pts.Add(arc.EvaluatePoint(t)); } catch { }
            }

            // For a closed single-edge loop, the last point repeats the first and is dropped.
            if (isSingleEdgeLoop && pts.Count > 1)
            {
                if (pts[0].DistanceTo(pts[^1]) < VERTEX_TOL)
                    pts.RemoveAt(pts.Count - 1);
            }
        }
        catch
        {
            // On any failure the arc degrades to its straight chord.
            pts.Clear();
            pts.Add(start);
            pts.Add(end);
        }
        // The result always has at least the two end vertices.
        return pts.Count > 0 ? pts : new List<Autodesk.AutoCAD.Geometry.Point3d> { start, end };
    }

    /// <summary>
    /// Tassella una curva NURBS campionando uniformemente.
    /// </summary>
    private static List<Autodesk.AutoCAD.Geometry.Point3d> TessellateNurbs(
        Autodesk.AutoCAD.Geometry.NurbCurve3d nurbs,
        Autodesk.AutoCAD.Geometry.Point3d start,
        Autodesk.AutoCAD.Geometry.Point3d end,
        bool forward)
    {
        // As with arcs, coinciding endpoints select the curve's full parameter interval.
        bool seam = start.DistanceTo(end) < VERTEX_TOL;
        var pts = new List<Autodesk.AutoCAD.Geometry.Point3d>();
        try
        {
            double t1, t2;
            if (seam)
            {
                var interval = nurbs.GetInterval();
                t1 = interval.LowerBound;
                t2 = interval.UpperBound;
            }
            else
            {
                t1 = nurbs.GetParameterOf(start);
                t2 = nurbs.GetParameterOf(end);
            }
            double span = Math.Abs(t2 - t1);
            if (span < 1e-10) span = 1.0;
            // The count follows the parameter span, not an angle. A span of 2 gives 40 segments,
            // and a span of 0.5 gives 10, raised to 16.
            int segs = Math.Max(TESS_MIN_SEGS, (int)(span * 20));
            // Walking backward swaps the bounds, so points run from t2 down to t1.
            double tStart = seam ? t1 : (forward ? t1 : t2);
            double tEnd   = seam ? t2 : (forward ? t2 : t1);
            for (int i = 0; i <= segs; i++)
            {
                try { pts.Add(nurbs.EvaluatePoint(tStart + (tEnd - tStart) * i / segs)); }
                catch { }
            }

            // Only closed curves lose their repeated last point.
            if (seam && pts.Count > 1)
            {
                if (pts[0].DistanceTo(pts[^1]) < VERTEX_TOL)
                    pts.RemoveAt(pts.Count - 1);
            }
        }
        catch
        {
            // On failure the curve degrades to its straight chord.
            pts.Clear();
            pts.Add(start);
            pts.Add(end);
        }
        return pts.Count > 0 ? pts : new List<Autodesk.AutoCAD.Geometry.Point3d> { start, end };
    }

    /// <summary>
    /// Tassella un’arco di ellisse.
    /// </summary>
    private static List<Autodesk.AutoCAD.Geometry.Point3d> TessellateEllipse(
        Autodesk.AutoCAD.Geometry.EllipticalArc3d ell,
        Autodesk.AutoCAD.Geometry.Point3d start,
        Autodesk.AutoCAD.Geometry.Point3d end,
        bool forward,
        bool isSingleEdgeLoop = false)
    {
        var pts = new List<Autodesk.AutoCAD.Geometry.Point3d>();
        try
        {
            double p1, p2;
            // Coinciding endpoints select the full interval, as for arcs.
            if (start.DistanceTo(end) < VERTEX_TOL)
            {
                var interval = ell.GetInterval();
                p1 = interval.LowerBound;
                p2 = interval.UpperBound;
            }
            else
            {
                p1 = ell.GetParameterOf(start);
                p2 = ell.GetParameterOf(end);
            }
            // Points run from p1 toward p2 with span p2 − p1, which may be negative. The segment
            // count uses its absolute value, and a near-zero span is taken as a full turn.
            double span = p2 - p1;
            if (Math.Abs(span) < 1e-10) span = 2 * Math.PI;
            int segs = Math.Max(TESS_MIN_SEGS, (int)Math.Ceiling(Math.Abs(span) / TESS_ANGLE));
            for (int i = 0; i <= segs; i++)
                pts.Add(ell.EvaluatePoint(p1 + span * i / segs));

            // For a closed single-edge loop the repeated last point is dropped.
            if (isSingleEdgeLoop && pts.Count > 1)
            {
                if (pts[0].DistanceTo(pts[^1]) < VERTEX_TOL)
                    pts.RemoveAt(pts.Count - 1);
            }
        }
        catch
        {
            // On failure the ellipse degrades to its straight chord.
            pts.Clear();
            pts.Add(start);
            pts.Add(end);
        }
        return pts.Count > 0 ? pts : new List<Autodesk.AutoCAD.Geometry.Point3d> { start, end };
    }

    /// <summary>
    /// Three or fewer points, or points that are all collinear with pts[0], count as coplanar.
    /// Otherwise the normal comes from the first non-degenerate triple (pts[0], pts[i], pts[i+1]),
    /// and every point must lie within COPLANAR_TOL of that plane, so a point 2e-5 off fails.
    /// </summary>
    private static bool AreCoplanar(List<Autodesk.AutoCAD.Geometry.Point3d> pts)
    {
        if (pts.Count <= 3) return true;
        var n1 = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
        bool found = false;
        for (int i = 1; i < pts.Count - 1 && !found; i++)
        {
            var cross = (pts[i] - pts[0]).CrossProduct(pts[i + 1] - pts[0]);
            if (cross.Length > 1e-10) { n1 = cross.GetNormal(); found = true; }
        }
        if (!found) return true;
        foreach (var p in pts)
            if (Math.Abs((p - pts[0]).DotProduct(n1)) > COPLANAR_TOL) return false;
        return true;
    }

    /// <summary>
    /// Plain average of the points, so a point listed twice weighs twice as much.
    /// </summary>
    private static Autodesk.AutoCAD.Geometry.Point3d Centroid(
        List<Autodesk.AutoCAD.Geometry.Point3d> pts)
    {
        double cx = 0, cy = 0, cz = 0;
        foreach (var p in pts) { cx += p.X; cy += p.Y; cz += p.Z; }
        return new Autodesk.AutoCAD.Geometry.Point3d(
            cx / pts.Count, cy / pts.Count, cz / pts.Count);
    }

    /// <summary>
    /// Pushes a point radially onto a cylinder or sphere; any other surface, or a point on the axis
    /// or at the center, comes back unchanged. For a sphere of radius 2 at the origin, (0,0,1)
    /// becomes (0,0,2).
    /// </summary>
    private static Autodesk.AutoCAD.Geometry.Point3d ProjectOnSurface(
        Autodesk.AutoCAD.Geometry.Point3d pt,
        Autodesk.AutoCAD.Geometry.Surface? surface)
    {
        try
        {
            if (surface is Autodesk.AutoCAD.Geometry.Cylinder cyl)
            {
                var axis = cyl.AxisOfSymmetry.GetNormal();
                var v = pt - cyl.Origin;
                var a = v.DotProduct(axis);
                var radial = v - a * axis;
                double rad = radial.Length;
                if (rad < 1e-10) return pt;
                return cyl.Origin + a * axis + radial * (cyl.Radius / rad);
            }
            if (surface is Autodesk.AutoCAD.Geometry.Sphere sph)
            {
                var v = pt - sph.Center;
                double l = v.Length;
                if (l < 1e-10) return pt;
                return sph.Center + v * (sph.Radius / l);
            }
        }
        catch { }
        return pt;
    }

    /// <summary>
    /// Scales a Brep point into output units. With the default UnitScale of 1000, 0.25 becomes 250.
    /// </summary>
    private static (double x, double y, double z) ToTuple(
        Autodesk.AutoCAD.Geometry.Point3d p)
    {
        double sc = UnitScale;
        return (p.X * sc, p.Y * sc, p.Z * sc);
    }

    /// <summary>
    /// Converts a whole ring with ToTuple, keeping the point order and so the winding.
    /// </summary>
    private static List<(double x, double y, double z)> ToTuples(
        List<Autodesk.AutoCAD.Geometry.Point3d> pts)
    {
        var result = new List<(double x, double y, double z)>(pts.Count);
        foreach (var p in pts) result.Add(ToTuple(p));
        return result;
    }
}
