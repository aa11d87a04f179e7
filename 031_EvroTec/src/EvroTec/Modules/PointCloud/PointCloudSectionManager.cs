/*
 * Stores point-cloud section settings per layer as Xrecords in a named dictionary under the
 * drawing's named objects dictionary, and applies them to a point cloud as crop boundaries. Reads
 * go through EnsureLoaded, which caches parsed records by key and empties the cache whenever a
 * different Database instance is passed. WriteXRecord writes a record and refreshes the same
 * cache. RebuildAllCrops clears the cloud's cropping and rescans every section record, adding a
 * pair of vertical rectangular crops bounded by ZBottom and ZTop for each active one. Separately,
 * a closed 3D polyline marker is drawn at ZBottom around the drawing's XY extents and tracked by
 * its hex handle, so it can be replaced, hidden or shown.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Modules.PointCloud
{
    /// <summary>
    /// מנהל נתוני חיתוכי AutoCAD עבור חתכי ענן נקודות.
    /// קורא/כותב נתונים ב-XRecord TypedValue – ללא נגיעה ב-BimData.xml.
    /// </summary>
    internal static class PointCloudSectionManager
    {
        // ── מפתחות DB ──────────────────────────────────────────
        private const string RootDictKey   = "MelteRex_BIM_Data";
        /// <summary>
        /// Appended to the layer name to form each Xrecord key. RebuildAllCrops uses it to pick
        /// section records out of the root dictionary and ignore any other entries there.
        /// </summary>
        private const string SectionSuffix = "_PCSEC";

        // ── קבועים ────────────────────────────────────────────
        private const double CropExtentMultiplier = 3.0;      // 3× גודל ענן הנקודות
        private const double CropMinHalfWidth     = 1000.0;   // גבול מינימום סביב המרכז
        private const short  MarkerColorIndex     = 4;        // ציאן

        // ── Cache ──────────────────────────────────────────────
        private static readonly Dictionary<string, PointCloudSectionData> _cache = new();
        /// <summary>
        /// The Database the cache belongs to, compared by reference, so switching drawings empties
        /// the cache instead of returning another drawing's records.
        /// </summary>
        private static Database? _cachedDb;

        // ── API ציבורי ─────────────────────────────────────────

        private static void InvalidateIfNeeded(Database db)
        {
            // EnsureLoaded and WriteXRecord both call this first. The very first call also clears,
            // because _cachedDb starts null.
            if (!ReferenceEquals(db, _cachedDb)) { _cache.Clear(); _cachedDb = db; }
        }

        /// <summary>
        /// For example, layer "L1" gives the key "L1_PCSEC".
        /// </summary>
        private static string XRecordKey(string layerName) => layerName + SectionSuffix;

        /// <summary>
        /// מחזיר נתוני חתך עבור שכבה נתונה. null אם לא קיים XRecord.
        /// </summary>
        public static PointCloudSectionData? EnsureLoaded(Database db, string layerName)
        {
            // A cached object is returned as is, so a caller that changes it changes what later
            // calls see until the cache is cleared.
            InvalidateIfNeeded(db);

            var key = XRecordKey(layerName);

            if (_cache.TryGetValue(key, out var cached))
                return cached;

            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var nod     = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // A missing dictionary or key returns null without caching, so each later call for
                // that layer opens a new transaction and looks again.
                if (!nod.Contains(RootDictKey)) return null;

                var dataDict = (DBDictionary)tr.GetObject(nod.GetAt(RootDictKey), OpenMode.ForRead);
                if (!dataDict.Contains(key)) return null;

                var xrec = (Xrecord)tr.GetObject(dataDict.GetAt(key), OpenMode.ForRead);
                var data = ParseXRecord(xrec);
                // LayerName is not among the stored values, so it is set from the argument after
                // parsing.
                data.LayerName = layerName;
                _cache[key]    = data;
                return data;
            }
        }

        /// <summary>
        /// מחזיר את ה-ObjectId של ה-PointCloudEx הראשון בציור, או ObjectId.Null.
        /// </summary>
        public static ObjectId FindPointCloud(Database db, Transaction tr)
        {
            // Walks model space in enumeration order and returns on the first point cloud, so any
            // further clouds are never reached.
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is PointCloudEx)
                    return id;
            }
            return ObjectId.Null;
        }

        /// <summary>
        /// כותב XRecord עם ערכי הנתון, מעדכן cache.
        /// </summary>
        public static void WriteXRecord(Database db, Transaction tr,
                                        string layerName, PointCloudSectionData data)
        {
            // Needs a transaction that can open objects for write. The root dictionary and the
            // Xrecord are created on first use and reused afterwards.
            InvalidateIfNeeded(db);

            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

            // מילון הנתונים הראשי
            DBDictionary dataDict;
            if (nod.Contains(RootDictKey))
                dataDict = (DBDictionary)tr.GetObject(nod.GetAt(RootDictKey), OpenMode.ForWrite);
            else
            {
                dataDict = new DBDictionary();
                nod.SetAt(RootDictKey, dataDict);
                // The new dictionary is registered with the transaction so it is committed or
                // rolled back together with it.
                tr.AddNewlyCreatedDBObject(dataDict, true);
            }

            var key = XRecordKey(layerName);
            Xrecord xrec;
            if (dataDict.Contains(key))
                xrec = (Xrecord)tr.GetObject(dataDict.GetAt(key), OpenMode.ForWrite);
            else
            {
                xrec = new Xrecord();
                dataDict.SetAt(key, xrec);
                tr.AddNewlyCreatedDBObject(xrec, true);
            }

            // The cache is updated before the caller's transaction ends and holds the same data
            // instance that was passed in.
            xrec.Data = BuildResultBuffer(data);
            data.LayerName  = layerName;
            _cache[key]     = data;
        }

        /// <summary>
        /// מוחק את כל החיתוכים של ה-PointCloud ובונה מחדש מכל XRecord פעיל.
        /// </summary>
        public static void RebuildAllCrops(Database db, Transaction tr, ObjectId pcId)
        {
            var pc = (PointCloudEx)tr.GetObject(pcId, OpenMode.ForWrite);
            // All existing crop boundaries are cleared first, so the result reflects only the
            // active section records.
            pc.clearCropping();

            var pcExt = GetPointCloudExtents(pc);

            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (!nod.Contains(RootDictKey))
            {
                // Without the root dictionary there are no sections, so cropped display is
                // switched off and the cloud stays uncropped.
                pc.ShowCropped = false;
                return;
            }

            var dataDict = (DBDictionary)tr.GetObject(nod.GetAt(RootDictKey), OpenMode.ForRead);
            bool anyCrops = false;

            foreach (System.Collections.DictionaryEntry entry in dataDict)
            {
                var layerName = (string)entry.Key;
                // The entry key is the full Xrecord key, e.g. "L1_PCSEC". Entries without the
                // suffix are skipped.
                if (!layerName.EndsWith(SectionSuffix, StringComparison.Ordinal)) continue;

                var xrec = (Xrecord)tr.GetObject((ObjectId)entry.Value, OpenMode.ForRead);
                var data = ParseXRecord(xrec);
                // Inactive sections keep their record but add no crops.
                if (!data.IsActive) continue;

                // Each active section adds two boundaries, so three active sections give six.
                AddZSlabCrops(pc, pcExt, data.ZBottom, data.ZTop);
                anyCrops = true;
            }

            pc.CroppingInverted = false;
            // Cropped display is on only if at least one active section was applied.
            pc.ShowCropped      = anyCrops;
        }

        /// <summary>
        /// יוצר או מחליף Polyline3d סגור בגובה ZBottom.
        /// מחזיר את ה-handle כ-hex string.
        /// </summary>
        public static string CreateOrReplaceMarker(Database db, Transaction tr,
                                                    string layerName, PointCloudSectionData data)
        {
            // מוחק סמן ישן
            EraseEntityByHandle(db, tr, data.MarkerHandle);

            var drawExt = ComputeDrawingXYExtents(db, tr);
            double w    = drawExt.MaxPoint.X - drawExt.MinPoint.X;
            double h    = drawExt.MaxPoint.Y - drawExt.MinPoint.Y;
            // Padding grows with the larger side. For example, w = 10000 and h = 5000 give pad =
            // 10000 * 0.02 + 100 = 300, so the rectangle reaches 300 units past each edge.
            double pad  = Math.Max(w, h) * 0.02 + 100.0;

            double x0 = drawExt.MinPoint.X - pad, x1 = drawExt.MaxPoint.X + pad;
            double y0 = drawExt.MinPoint.Y - pad, y1 = drawExt.MaxPoint.Y + pad;
            // Only ZBottom sets the marker's elevation; ZTop is not drawn.
            double z  = data.ZBottom;

            var pts = new Point3dCollection
            {
                new Point3d(x0, y0, z),
                new Point3d(x1, y0, z),
                new Point3d(x1, y1, z),
                new Point3d(x0, y1, z)
            };

            var pl = new Polyline3d(Poly3dType.SimplePoly, pts, true)
            {
                Layer      = layerName,
                ColorIndex = MarkerColorIndex
            };

            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
            ms.AppendEntity(pl);
            tr.AddNewlyCreatedDBObject(pl, true);

            // Handle.ToString yields hexadecimal, the form that SetMarkerVisibility and
            // EraseEntityByHandle parse back with base 16.
            return pl.Handle.ToString();
        }

        /// <summary>
        /// מסתיר/מציג Polyline3d לפי handle.
        /// </summary>
        public static void SetMarkerVisibility(Database db, Transaction tr,
                                               string handleHex, bool visible)
        {
            // A null or empty handle is ignored.
            if (string.IsNullOrEmpty(handleHex)) return;
            try
            {
                // An unparsable handle or one not found in the drawing throws and is caught below,
                // so a stale handle changes nothing.
                var id = db.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(
                    Convert.ToInt64(handleHex, 16)), 0);
                if (!id.IsNull)
                    ((Entity)tr.GetObject(id, OpenMode.ForWrite)).Visible = visible;
            }
            catch (System.Exception) { /* סמן לא קיים */ }
        }

        // ── חיתוך (פנים) ───────────────────────────────────────

        private static void AddZSlabCrops(PointCloudEx pc, Extents3d pcExt,
                                          double zBottom, double zTop)
        {
            double extW    = pcExt.MaxPoint.X - pcExt.MinPoint.X;
            double extH    = pcExt.MaxPoint.Y - pcExt.MinPoint.Y;
            // halfBig is three times the larger XY side, with a floor of 1000. For example, extW =
            // 200 and extH = 100 give max(600, 1000) = 1000, while extW = 2000 gives 6000. Either
            // way the horizontal edges of each rectangle lie well beyond the cloud, and only the Z
            // values bound it.
            double halfBig = Math.Max(Math.Max(extW, extH) * CropExtentMultiplier, CropMinHalfWidth);
            double midX    = (pcExt.MinPoint.X + pcExt.MaxPoint.X) / 2.0;
            double midY    = (pcExt.MinPoint.Y + pcExt.MaxPoint.Y) / 2.0;

            // מישור XZ ‑ חותך לפי Y
            AddRectangularCrop(pc,
                new Point3d(0, midY, 0), new Vector3d(0, 1, 0),
                new Point3d(midX - halfBig, midY, zBottom),
                new Point3d(midX + halfBig, midY, zTop));

            // מישור YZ ‑ חותך לפי X
            AddRectangularCrop(pc,
                new Point3d(midX, 0, 0), new Vector3d(1, 0, 0),
                new Point3d(midX, midY - halfBig, zBottom),
                new Point3d(midX, midY + halfBig, zTop));
        }

        /// <summary>
        /// Builds one rectangular crop from two opposite corners lying in the given plane, marked
        /// Inside and not inverted, and adds it to the cloud.
        /// </summary>
        private static void AddRectangularCrop(PointCloudEx pc,
                                               Point3d planeOrigin, Vector3d planeNormal,
                                               Point3d corner1, Point3d corner2)
        {
            var crop = PointCloudCrop.Create(IntPtr.Zero);
            crop.Vertices  = new Point3dCollection { corner1, corner2 };
            crop.CropPlane = new Plane(planeOrigin, planeNormal);
            crop.CropType  = PointCloudCropType.Rectangular;
            crop.Inside    = true;
            crop.Inverted  = false;
            pc.addCroppingBoundary(crop);
        }

        // ── Extents ────────────────────────────────────────────

        private static Extents3d GetPointCloudExtents(PointCloudEx pc)
        {
            try
            {
                var ext = pc.GeomExtents;
                if (ext.MaxPoint.X - ext.MinPoint.X > 0 && ext.MaxPoint.Y - ext.MinPoint.Y > 0)
                    return ext;
            }
            catch { }

            // When the extents throw or have no width or depth, a cube of ±50000 around the origin
            // is used, so crop sizing still gets finite numbers.
            const double B = 50_000;
            return new Extents3d(new Point3d(-B, -B, -B), new Point3d(B, B, B));
        }

        private static Extents3d ComputeDrawingXYExtents(Database db, Transaction tr)
        {
            // Z is ignored and both result corners get Z = 0. Entities whose extents throw are
            // skipped.
            double minX = double.MaxValue, minY = double.MaxValue;
            double maxX = double.MinValue, maxY = double.MinValue;

            try
            {
                var ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;
                    try
                    {
                        var ext = ent.GeometricExtents;
                        if (ext.MinPoint.X < minX) minX = ext.MinPoint.X;
                        if (ext.MinPoint.Y < minY) minY = ext.MinPoint.Y;
                        if (ext.MaxPoint.X > maxX) maxX = ext.MaxPoint.X;
                        if (ext.MaxPoint.Y > maxY) maxY = ext.MaxPoint.Y;
                    }
                    catch { }
                }
            }
            catch { }

            // With no measurable entity the minima stay at double.MaxValue and fail this test, as
            // does content with zero width or height. Both cases fall back to a ±50000 square.
            if (minX >= maxX || minY >= maxY)
                return new Extents3d(new Point3d(-50_000, -50_000, 0),
                                     new Point3d(50_000, 50_000, 0));

            return new Extents3d(new Point3d(minX, minY, 0), new Point3d(maxX, maxY, 0));
        }

        // ── עזרי handle ────────────────────────────────────────

        private static void EraseEntityByHandle(Database db, Transaction tr, string handleHex)
        {
            // Uses the same hex handle lookup as SetMarkerVisibility. A missing or invalid handle
            // is ignored and nothing is erased.
            if (string.IsNullOrEmpty(handleHex)) return;
            try
            {
                var id = db.GetObjectId(false,
                    new Autodesk.AutoCAD.DatabaseServices.Handle(Convert.ToInt64(handleHex, 16)), 0);
                if (!id.IsNull) tr.GetObject(id, OpenMode.ForWrite).Erase();
            }
            catch { }
        }

        // ── Serialization ───────────────────────────────────────

        private static ResultBuffer BuildResultBuffer(PointCloudSectionData d) =>
            new(
                new TypedValue((int)DxfCode.Real, d.HeightInLevel),
                new TypedValue((int)DxfCode.Real, d.Thickness),
                new TypedValue((int)DxfCode.Real, d.ZBottom),
                new TypedValue((int)DxfCode.Real, d.ZTop),
                new TypedValue((int)DxfCode.Int16, (short)(d.IsActive ? 1 : 0)),
                new TypedValue((int)DxfCode.Text,  d.PointCloudHandle),
                new TypedValue((int)DxfCode.Text,  d.MarkerHandle));

        /// <summary>
        /// Values are read by position, so their order must match BuildResultBuffer: HeightInLevel,
        /// Thickness, ZBottom, ZTop, IsActive as an Int16 1 or 0, then the point cloud and marker
        /// handles.
        /// </summary>
        private static PointCloudSectionData ParseXRecord(Xrecord xrec)
        {
            var d    = new PointCloudSectionData();
            var vals = xrec.Data.AsArray();
            // A record with fewer than seven values yields a default data object instead of
            // throwing, and EnsureLoaded still caches it.
            if (vals.Length < 7) return d;
            d.HeightInLevel     = (double)vals[0].Value;
            d.Thickness         = (double)vals[1].Value;
            d.ZBottom           = (double)vals[2].Value;
            d.ZTop              = (double)vals[3].Value;
            // Any stored value other than 1 reads as inactive.
            d.IsActive          = (short)vals[4].Value == 1;
            d.PointCloudHandle  = (string)vals[5].Value;
            d.MarkerHandle      = (string)vals[6].Value;
            return d;
        }
    }
}
