using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// Registro dei vani del disegno: ogni curva chiusa su un layer "_VNO" è un vano.
    /// EnsureLoaded scopre i vani dai piani; ResolveWalls aggancia i muri perimetrali
    /// (solo muri Line con MelteRex_BIM_Data, tolleranza 0.5); ResolveContainment assegna
    /// le entità al vano che le contiene. La cache vale per un solo disegno.
    /// </summary>
    public static class VanoManager
    {
        private const string VanoSuffix = "_VNO";

        /// <summary>Distanza massima tra l'asse del muro e il lato del vano.</summary>
        private const double WallTolerance = 0.5;

        private static nint _loadedDbPtr;
        private static readonly List<BimVano> _vani = new();
        private static readonly Dictionary<string, List<string>> _perimetral = new(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, VanoContainment> _containment = new(StringComparer.OrdinalIgnoreCase);
        private static readonly List<(string Handle, Point2d Start, Point2d End)> _wallEndpoints = new();

        public static void EnsureLoaded(Database db)
        {
            if (db == null) return;
            nint ptr = db.UnmanagedObject;
            if (ptr == _loadedDbPtr && ptr != IntPtr.Zero) return;
            Invalidate();
            LoadFromDwg(db);
            _loadedDbPtr = ptr;
        }

        /// <summary>Svuota le cache: il prossimo EnsureLoaded rilegge il disegno.</summary>
        public static void Invalidate()
        {
            _loadedDbPtr = IntPtr.Zero;
            _vani.Clear();
            _perimetral.Clear();
            _containment.Clear();
            _wallEndpoints.Clear();
        }

        public static IReadOnlyList<BimVano> GetAll(Database db)
        {
            EnsureLoaded(db);
            return _vani;
        }

        private static void LoadFromDwg(Database db)
        {
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is not Curve crv) continue;
                if (!crv.Layer.EndsWith(VanoSuffix, StringComparison.OrdinalIgnoreCase)) continue;
                if (!crv.Closed) continue;

                string baseLayer = crv.Layer[..^VanoSuffix.Length];
                double area = Math.Abs(ClosedCurveGeometry.GetArea(crv));
                double height = LevelManager.HasLevel(baseLayer) ? LevelManager.Get(baseLayer).LevelHeight : 0.0;
                string handle = id.Handle.ToString();
                string name = $"VANO {handle} - {baseLayer}";
                // Name and height set by VANO_EDIT.
                var edited = crv.GetXRecordData(tr, VanoCommands.VanoKey)?.AsArray();
                if (edited != null && edited.Length >= 2) { name = (string)edited[0].Value; height = (double)edited[1].Value; }
                _vani.Add(new BimVano(handle, crv.Layer, name, BimVanoType.Room,
                    area, height, area * height, baseLayer));
            }
            tr.Commit();
        }

        /// <summary>
        /// Raccoglie i muri BIM (Line con dati BIM) e, per ogni vano, quelli il cui asse corre
        /// lungo un lato del vano entro <see cref="WallTolerance"/>.
        /// </summary>
        public static void ResolveWalls(Database db)
        {
            EnsureLoaded(db);
            _wallEndpoints.Clear();
            _perimetral.Clear();

            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is not Line ln) continue;
                if (!WallRepository.HasBimData(id, tr)) continue;
                _wallEndpoints.Add((id.Handle.ToString(),
                    new Point2d(ln.StartPoint.X, ln.StartPoint.Y), new Point2d(ln.EndPoint.X, ln.EndPoint.Y)));
            }

            foreach (var vano in _vani)
            {
                if (TryGetCurve(tr, db, vano.Handle) is not Curve crv) continue;
                var pts = ClosedCurveGeometry.SampleClosedCurve(crv);
                var walls = new List<string>();
                foreach (var wall in _wallEndpoints)
                {
                    // The samples cut each side in short pieces: the wall's run along the outline is summed over them.
                    double along = 0.0;
                    for (int i = 0; i < pts.Count; i++)
                        along += RunAlong(wall.Start, wall.End, pts[i], pts[(i + 1) % pts.Count]);
                    if (along > WallTolerance) walls.Add(wall.Handle);
                }
                _perimetral[vano.Handle] = walls;
            }
            tr.Commit();
        }

        public static IReadOnlyList<string> GetPerimetralWalls(string vanoHandle)
            => vanoHandle != null && _perimetral.TryGetValue(vanoHandle, out var list) ? list : Array.Empty<string>();

        /// <summary>Muri BIM raccolti dall'ultimo ResolveWalls: handle ed estremi dell'asse.</summary>
        public static IReadOnlyList<(string Handle, Point2d Start, Point2d End)> GetAllBimWallEndpoints()
            => _wallEndpoints;

        /// <summary>Una copia della curva di ogni vano: il chiamante la rilascia.</summary>
        public static List<(BimVano Vano, Curve Curve)> BuildAllVanoCurves(Database db)
        {
            EnsureLoaded(db);
            var result = new List<(BimVano Vano, Curve Curve)>();
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            foreach (var vano in _vani)
            {
                if (TryGetCurve(tr, db, vano.Handle) is Curve crv)
                    result.Add((vano, (Curve)crv.Clone()));
            }
            tr.Commit();
            return result;
        }

        /// <summary>
        /// Assegna ogni entità al vano più piccolo che ne contiene il punto di riferimento in pianta
        /// (centro dell'estensione), sullo stesso livello.
        /// </summary>
        public static void ResolveContainment(Database db, IEnumerable<string> handles)
        {
            EnsureLoaded(db);
            _containment.Clear();
            if (_vani.Count == 0) return;

            var curves = BuildAllVanoCurves(db);
            try
            {
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                foreach (string handle in handles)
                {
                    if (TryGetObject(tr, db, handle) is not Entity ent) continue;
                    if (ent.Layer.EndsWith(VanoSuffix, StringComparison.OrdinalIgnoreCase)) continue;
                    Point2d? pt = ReferencePoint(ent);
                    if (pt == null) continue;
                    string level = Core.BIM.BimLayerUtils.GetSourceLayer(ent.Layer);

                    BimVano best = null;
                    foreach (var (vano, crv) in curves)
                    {
                        if (!string.Equals(vano.LevelId, level, StringComparison.OrdinalIgnoreCase)) continue;
                        if (best != null && vano.AreaNettaM2 >= best.AreaNettaM2) continue;
                        if (ClosedCurveGeometry.IsPointInside(crv, pt.Value)) best = vano;
                    }
                    if (best != null)
                        _containment[handle] = new VanoContainment(handle, best.Handle, best.Name);
                }
                tr.Commit();
            }
            finally
            {
                foreach (var vc in curves) vc.Curve.Dispose();
            }
        }

        public static VanoContainment GetContainment(string handle)
            => handle != null && _containment.TryGetValue(handle, out var c) ? c : null;

        private static Point2d? ReferencePoint(Entity ent)
        {
            try
            {
                if (ent is Curve c && !c.Closed)
                {
                    Point3d m = c.GetPointAtParameter((c.StartParam + c.EndParam) / 2.0);
                    return new Point2d(m.X, m.Y);
                }
                Extents3d ext = ent.GeometricExtents;
                return new Point2d((ext.MinPoint.X + ext.MaxPoint.X) / 2.0, (ext.MinPoint.Y + ext.MaxPoint.Y) / 2.0);
            }
            catch { return null; }
        }

        /// <summary>Il tratto del lato p-q che l'asse a-b ricopre, se gli è parallelo entro la tolleranza (0 altrimenti).</summary>
        private static double RunAlong(Point2d a, Point2d b, Point2d p, Point2d q)
        {
            Vector2d edge = q - p;
            double len = edge.Length;
            if (len < 1e-9 || (b - a).Length < 1e-9) return 0.0;
            Vector2d u = edge / len;
            Vector2d n = new Vector2d(-u.Y, u.X);
            if (Math.Abs((a - p).DotProduct(n)) > WallTolerance) return 0.0;
            if (Math.Abs((b - p).DotProduct(n)) > WallTolerance) return 0.0;
            double ta = (a - p).DotProduct(u), tb = (b - p).DotProduct(u);
            double lo = Math.Max(Math.Min(ta, tb), 0.0), hi = Math.Min(Math.Max(ta, tb), len);
            return Math.Max(hi - lo, 0.0);
        }

        private static DBObject TryGetObject(Transaction tr, Database db, string handle)
        {
            try
            {
                if (!db.TryGetObjectId(new Handle(Convert.ToInt64(handle, 16)), out ObjectId id) || id.IsErased) return null;
                return tr.GetObject(id, OpenMode.ForRead);
            }
            catch { return null; }
        }

        private static Curve TryGetCurve(Transaction tr, Database db, string handle) => TryGetObject(tr, db, handle) as Curve;
    }
}
