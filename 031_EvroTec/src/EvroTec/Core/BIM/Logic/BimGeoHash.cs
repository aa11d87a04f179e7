using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Logic;

namespace EvroTec.Core.BIM.Logic
{
    /// <summary>
    /// Computes a geometry+BIM-params fingerprint for a wall path curve (or for an Analyst
    /// line segment) and persists it on the 3D SOLID's extension dictionary (XRecord
    /// "BIM_GEOHASH"). When a saved hash still matches the current one, the 3D rebuild
    /// can be skipped.
    /// </summary>
    public static class BimGeoHash
    {
        /// <summary>XRecord key used to store the hash under the SOLID's extension dictionary.</summary>
        public const string XREC_KEY = "BIM_GEOHASH";

        /// <summary>Samples on the curve for a Line/Arc.</summary>
        private const int SAMPLES_SIMPLE = 8;

        /// <summary>Samples on the curve for any other curve type, whose shape isn't
        /// defined by its endpoints alone — a dense sample catches the rest.</summary>
        private const int SAMPLES_COMPLEX = 32;

        /// <summary>4 decimal places; absorbs floating-point noise between equivalent
        /// loads of the same drawing, while a real edit still produces a different hash.</summary>
        private const int ROUND_DIGITS = 4;

        /// <summary>Only the first 16 hex chars of the digest are kept.</summary>
        private const int HASH_PREFIX_LEN = 16;

        /// <summary>
        /// Compute a geometry-sampled + BIM-params hash for a wall path without touching
        /// the database.
        /// </summary>
        public static string Compute(Curve curve, WallModel model)
        {
            if (curve == null) throw new ArgumentNullException(nameof(curve));
            if (model == null) throw new ArgumentNullException(nameof(model));

            StringBuilder sb = new StringBuilder(256);
            // The curve type name leads the payload, so a Line and a Polyline with identical
            // sample points still hash differently.
            sb.Append(curve.GetType().Name).Append('|');

            // Geometry — sampled, so a MOVE/ROTATE of the whole curve produces a
            // different hash even though it's the same shape at a new place.
            AppendCurvePoints(sb, curve);

            // BIM params that drive the 3D solid's extrusion — a wall height/
            // baseheight/justification edit must rebuild even if the path is unchanged.
            sb.Append('|');
            sb.Append(Round(model.Params.WallHeight)).Append('|');
            sb.Append(Round(model.Params.BaseHeight)).Append('|');
            sb.Append(Round(model.Params.JustificationOffset)).Append('|');
            sb.Append(model.Params.FlipNormal ? '1' : '0').Append('|');
            // A null style name is written as empty, so null and "" hash the same.
            sb.Append(model.Style.StyleName ?? string.Empty);

            // Topology: end-slice positions/directions can change while the path curve
            // itself stays untouched, so they are part of the hash too.
            AppendTopologySignature(sb, model.Topology);

            return HashString(sb.ToString());
        }

        /// <summary>
        /// Compute a geometry+offsets hash for an <b>Analyst line</b>. Unlike
        /// <see cref="Compute(Curve,WallModel)"/> there is no <see cref="WallModel"/>
        /// here — the upper/lower justification offsets are passed in directly.
        /// </summary>
        public static string Compute(Curve curve, double upperOffset, double lowerOffset)
        {
            if (curve == null) throw new ArgumentNullException(nameof(curve));

            StringBuilder sb = new StringBuilder(256);
            sb.Append(curve.GetType().Name).Append('|');
            AppendCurvePoints(sb, curve);
            sb.Append('|');
            sb.Append(Round(upperOffset)).Append('|');
            sb.Append(Round(lowerOffset));
            return HashString(sb.ToString());
        }

        /// <summary>
        /// Compute a geometry hash combined with an already-built params signature
        /// string, without needing a <see cref="WallModel"/>.
        /// </summary>
        public static string Compute(Curve curve, string bimParamsSignature)
        {
            if (curve == null) throw new ArgumentNullException(nameof(curve));

            StringBuilder sb = new StringBuilder(256);
            sb.Append(curve.GetType().Name).Append('|');
            AppendCurvePoints(sb, curve);
            sb.Append('|');
            // A null signature hashes the same as an empty one.
            sb.Append(bimParamsSignature ?? string.Empty);
            return HashString(sb.ToString());
        }

        /// <summary>
        /// Serialize the topology-affecting parts of a <see cref="WallTopology"/>: per
        /// layer, each end's slice pivot + direction, followed by the start/end fill polygons.
        /// </summary>
        private static void AppendTopologySignature(StringBuilder sb, WallTopology topo)
        {
            if (topo == null) return;
            if (topo.Layers == null || topo.Layers.Count == 0) return;

            // Sorted keys — Layers.Keys order is not guaranteed equal across two builds
            // of the same logical topology, and the hash must be stable.
            global::System.Collections.Generic.List<int> keys = new global::System.Collections.Generic.List<int>(topo.Layers.Keys);
            keys.Sort();

            StringBuilder layerSb = new StringBuilder();
            foreach (int layerId in keys)
            {
                WallLayerTopology lt;
                // Sorted ids come from the same dictionary, so the lookup normally succeeds. A
                // missing or null entry is skipped rather than failing the hash.
                if (!topo.Layers.TryGetValue(layerId, out lt) || lt == null) continue;

                AppendSlice(layerSb, layerId, 'S', lt.StartSlicePivot, lt.StartSliceDir);
                AppendSlice(layerSb, layerId, 'E', lt.EndSlicePivot, lt.EndSliceDir);
            }

            // Fill polygons — only emitted when present.
            AppendFillPoly(layerSb, 'S', topo.StartFillPoly);
            AppendFillPoly(layerSb, 'E', topo.EndFillPoly);

            // When no layer or fill polygon produced output, nothing is appended, not even the
            // "|T" marker. This keeps the hash identical to a wall with no topology at all.
            if (layerSb.Length == 0) return;
            sb.Append("|T").Append(layerSb);
        }

        /// <summary>Serialize one end's fill polygon points (rounded) under the S/E channel.</summary>
        private static void AppendFillPoly(StringBuilder sb, char end,
            global::System.Collections.Generic.List<Point3d> poly)
        {
            if (poly == null || poly.Count == 0) return;
            sb.Append(';').Append(end).Append('F').Append(':');
            for (int i = 0; i < poly.Count; i++)
            {
                if (i > 0) sb.Append('|');
                // Fill polygon points also drop Z, the same way curve points do.
                sb.Append(Round(poly[i].X)).Append(',').Append(Round(poly[i].Y));
            }
        }

        private static void AppendSlice(StringBuilder sb, int layer, char end,
            Point3d? pivot, Vector3d? dir)
        {
            // A slice end with no pivot or no direction writes nothing, so it hashes the same as a
            // layer that has no slice at that end.
            if (!pivot.HasValue || !dir.HasValue) return;

            // Normalize direction to one sign, so a direction flip with no pivot
            // change produces the exact same hash.
            double dx = dir.Value.X, dy = dir.Value.Y;
            // The 1e-9 tolerance treats a near-zero X as zero, so a direction along the Y axis is
            // made to point toward +Y. For example, (0, -1) becomes (0, 1), and (-0.6, 0.8)
            // becomes (0.6, -0.8).
            if (dx < -1e-9 || (Math.Abs(dx) <= 1e-9 && dy < 0))
            {
                dx = -dx;
                dy = -dy;
            }

            sb.Append(';').Append(layer).Append(end).Append(':')
              .Append(Round(pivot.Value.X)).Append(',')
              .Append(Round(pivot.Value.Y)).Append(',')
              .Append(Round(dx)).Append(',')
              .Append(Round(dy));
        }

        /// <summary>
        /// Append the curve's start point, evenly spaced interior samples and end point.
        /// A degenerate (zero-length parameter range) curve contributes its start point only.
        /// </summary>
        private static void AppendCurvePoints(StringBuilder sb, Curve curve)
        {
            int samples = (curve is Line || curve is Arc) ? SAMPLES_SIMPLE : SAMPLES_COMPLEX;
            double startParam = curve.StartParam;
            double span = curve.EndParam - startParam;

            AppendPoint(sb, curve.StartPoint);
            // A zero-length parameter range returns before any sampling, so the payload holds the
            // start point alone and the end point is not appended.
            if (Math.Abs(span) < 1e-12) return;

            // Worked example: a Line uses 8 samples, so step = span / 7 and i runs 1..6, giving
            // six interior points between start and end (8 points in all); a Polyline uses 32
            // samples, giving 30 interior points.
            if (samples > 2)
            {
                double step = span / (samples - 1);
                for (int i = 1; i < samples - 1; i++)
                {
                    Point3d pt;
                    // A parameter that throws is skipped rather than failing the whole hash. The
                    // payload then has one fewer point, so the result differs from a run where
                    // every sample succeeds.
                    try { pt = curve.GetPointAtParameter(startParam + i * step); }
                    catch { continue; }
                    sb.Append(';');
                    AppendPoint(sb, pt);
                }
            }

            sb.Append(';');
            AppendPoint(sb, curve.EndPoint);
        }

        private static void AppendPoint(StringBuilder sb, Point3d pt)
        {
            // Only X and Y are written, so a change confined to Z (for example, an elevation
            // change of the whole path) does not change the hash.
            sb.Append(Round(pt.X)).Append(',').Append(Round(pt.Y));
        }

        /// <summary>SHA-256 of the UTF-8 payload, truncated to <see cref="HASH_PREFIX_LEN"/> lowercase hex chars.</summary>
        private static string HashString(string payload)
        {
            // The digest depends on the exact payload text, so any change to the order or
            // separators of fields invalidates every hash already stored in drawings and forces a
            // rebuild.
            byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(payload));
            StringBuilder hex = new StringBuilder(HASH_PREFIX_LEN);
            // Each byte becomes two hex chars, so 8 bytes give the 16-char prefix.
            for (int i = 0; i < HASH_PREFIX_LEN / 2; i++)
            {
                hex.Append(digest[i].ToString("x2"));
            }
            return hex.ToString();
        }

        /// <summary>
        /// Read the hash previously persisted on the 3D SOLID, or <c>null</c> if none
        /// was saved (first-ever rebuild for this wall, or the XRecord was never written).
        /// </summary>
        public static string ReadSavedHash(Transaction tr, ObjectId solidId)
        {
            // An erased or null id yields null, which callers treat as needing a rebuild.
            if (solidId.IsNull || solidId.IsErased) return null;
            try
            {
                DBObject obj = tr.GetObject(solidId, OpenMode.ForRead);
                if (obj.ExtensionDictionary.IsNull) return null;
                DBDictionary extDict = (DBDictionary)tr.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
                if (!extDict.Contains(XREC_KEY)) return null;
                Xrecord recOut = (Xrecord)tr.GetObject(extDict.GetAt(XREC_KEY), OpenMode.ForRead);
                if (recOut.Data == null) return null;
                TypedValue[] vals = recOut.Data.AsArray();
                if (vals.Length == 0) return null;
                // Only the first TypedValue is read, and only when it is a string; any other type
                // yields null, which IsGeometryChanged treats as "rebuild".
                return vals[0].Value as string;
            }
            catch
            {
                // Any failure while reading is reported as "no saved hash", so the caller rebuilds
                // instead of throwing.
                return null;
            }
        }

        /// <summary>
        /// Persist <paramref name="hash"/> on the 3D SOLID under its extension dictionary
        /// (creating the dictionary + Xrecord if needed), so it is saved with the drawing.
        /// </summary>
        public static void WriteSavedHash(Transaction tr, ObjectId solidId, string hash)
        {
            if (solidId.IsNull || solidId.IsErased) return;
            // A null or empty hash is never written, so an existing saved hash is left unchanged.
            if (string.IsNullOrEmpty(hash)) return;

            DBObject obj = tr.GetObject(solidId, OpenMode.ForRead);
            if (obj.ExtensionDictionary.IsNull)
            {
                // The object is upgraded only long enough to create the dictionary. It is
                // downgraded afterwards, so the caller's read-open state is restored.
                obj.UpgradeOpen();
                obj.CreateExtensionDictionary();
                obj.DowngradeOpen();
            }
            // The dictionary is opened for write because either SetAt or an existing Xrecord
            // update follows.
            DBDictionary extDict = (DBDictionary)tr.GetObject(obj.ExtensionDictionary, OpenMode.ForWrite);

            // DXF group code 1 stores a string; ReadSavedHash reads back the first value as a
            // string.
            using (ResultBuffer rb = new ResultBuffer(new TypedValue(1, hash)))
            {
                if (extDict.Contains(XREC_KEY))
                {
                    Xrecord recEx = (Xrecord)tr.GetObject(extDict.GetAt(XREC_KEY), OpenMode.ForWrite);
                    recEx.Data = rb;
                }
                else
                {
                    Xrecord recNew = new Xrecord();
                    recNew.Data = rb;
                    extDict.SetAt(XREC_KEY, recNew);
                    // The new Xrecord must be registered with the transaction after SetAt adds it
                    // to the dictionary, or it is not committed with the drawing.
                    tr.AddNewlyCreatedDBObject(recNew, true);
                }
            }
        }

        /// <summary>
        /// Find an existing 3D SOLID on <paramref name="layer3d"/> whose XRecord
        /// <paramref name="srcXrecKey"/> matches <paramref name="srcHandle"/>, and read
        /// its own BIM_GEOHASH. Scans the given block directly.
        /// </summary>
        public static string ReadSavedHashBySrcHandle(BlockTableRecord btr, Transaction tr,
            string layer3d, string srcXrecKey, string srcHandle)
        {
            if (string.IsNullOrEmpty(srcHandle)) return null;

            Autodesk.AutoCAD.Runtime.RXClass solidClass = Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Solid3d));
            foreach (ObjectId id in btr)
            {
                // Checking ObjectClass first avoids opening non-solid entities at all.
                if (id.IsErased || !id.ObjectClass.IsDerivedFrom(solidClass)) continue;

                Entity ent;
                try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null) continue;
                // The layer match and the handle match both ignore case.
                if (!ent.Layer.Equals(layer3d, StringComparison.OrdinalIgnoreCase)) continue;
                if (!string.Equals(ReadRootXRecordString(tr, id, srcXrecKey), srcHandle, StringComparison.OrdinalIgnoreCase)) continue;

                // The first matching solid wins. Later solids with the same source handle are not
                // examined.
                return ReadSavedHash(tr, id);
            }
            return null;
        }

        /// <summary>
        /// Decide whether a wall/line's 3D representation is stale.
        /// No saved hash (<paramref name="savedHash"/> null) → always rebuild.
        /// Hash differs → rebuild. Otherwise the existing SOLID can be kept.
        /// </summary>
        public static bool IsGeometryChanged(string currentHash, string savedHash)
        {
            // A missing saved hash always forces a rebuild. A null current hash against a non-null
            // saved one also counts as changed.
            if (savedHash == null) return true;
            return !string.Equals(currentHash, savedHash, StringComparison.Ordinal);
        }

        /// <summary>
        /// Round to <see cref="ROUND_DIGITS"/> and format with the invariant culture's
        /// decimal separator, so the result doesn't depend on the OS culture.
        /// </summary>
        public static string RoundParam(double v) => Round(v);

        private static string Round(double v)
        {
            // Worked example: 1.23456 becomes "1.2346", and 2 becomes "2.0000". The fixed "F4"
            // width means equal rounded values always produce identical text.
            double r = Math.Round(v, ROUND_DIGITS);
            return r.ToString("F" + ROUND_DIGITS, CultureInfo.InvariantCulture);
        }

        private static string ReadRootXRecordString(Transaction tr, ObjectId entId, string xrecKey)
        {
            try
            {
                DBObject obj = tr.GetObject(entId, OpenMode.ForRead);
                if (obj.ExtensionDictionary.IsNull) return null;
                DBDictionary extDict = (DBDictionary)tr.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
                if (!extDict.Contains(xrecKey)) return null;
                Xrecord recOut = (Xrecord)tr.GetObject(extDict.GetAt(xrecKey), OpenMode.ForRead);
                // Unlike ReadSavedHash, this tolerates a null Xrecord from the cast and an empty
                // value array without throwing.
                if (recOut?.Data == null) return null;
                TypedValue[] vals = recOut.Data.AsArray();
                return vals.Length > 0 ? vals[0].Value as string : null;
            }
            catch { return null; }
        }
    }
}
