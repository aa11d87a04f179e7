/*
 * Adds three AutoCAD commands that store, toggle and remove a rectangular plan crop of the point
 * cloud, with one crop per current layer. PCLOUDCROP takes the XY bounding box of a picked closed
 * polyline, draws a closed 3D polyline marker, saves the bounds and the marker and cloud handles
 * in an Xrecord under a named-object dictionary, and then applies the crop.
 * PointCloudPlanCropManager caches loaded records per layer and empties that cache whenever a
 * different Database is passed in. ApplyCrop tries a native helper found by reflection and
 * otherwise queues the POINTCLOUDCROP command through SendStringToExecute. Toggle flips the active
 * flag, shows or hides the marker and clears cropping when switching off, while clear erases the
 * marker and the record.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Globalization;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Modules.PointCloud;

public static class PointCloudPlanCropCommands
{
    [CommandMethod("PCLOUDCROP")]
    public static void PCloudCrop()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        // Loads the native helper first, because ApplyCrop later checks
        // PointCloudNativeLoader.IsLoaded to choose between the native path and the SendString
        // path.
        PointCloudNativeLoader.EnsureLoaded();
        ExecuteCrop(doc);
    }

    /// <summary>
    /// Gathers every user input before locking the document, writes the marker and the record in
    /// one committed transaction, and only then applies the crop to the cloud.
    /// </summary>
    internal static void ExecuteCrop(Document doc)
    {
        var db     = doc.Database;
        var editor = doc.Editor;

        // The current layer name is the storage key, so each layer keeps at most one plan crop and
        // a new crop replaces the old one.
        string layer  = ResolveCurrentLayerName(db);
        var    pcId   = FindPointCloud(db);

        if (pcId.IsNull)
        {
            editor.WriteMessage("\n[EvroTec] ERRORE: nessuna nuvola di punti nel modello.");
            return;
        }

        editor.WriteMessage("\n[EvroTec] Seleziona rettangolo o polilinea chiusa:");

        var peo = new PromptEntityOptions("\nSeleziona entità: ") { AllowNone = false };
        peo.SetRejectMessage("\nSolo Polyline chiusa o Rectangle.");
        // Passing false for exact match also accepts subclasses of Polyline and Polyline3d.
        peo.AddAllowedClass(typeof(Polyline),   false);
        peo.AddAllowedClass(typeof(Polyline3d), false);

        var per = editor.GetEntity(peo);
        if (per.Status != PromptStatus.OK) return;

        Extents2d? bbox;
        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            bbox = ExtractBbox(tr.GetObject(per.ObjectId, OpenMode.ForRead) as Entity, editor);
        if (bbox == null) return;

        var pko = new PromptKeywordOptions("\nEntità originale [Mantieni/Cancella] <Mantieni>: ")
        { AllowNone = true };
        pko.Keywords.Add("Mantieni");
        pko.Keywords.Add("Cancella");
        pko.Keywords.Default = "Mantieni";
        // Any result other than the Cancella keyword, including Enter or a cancelled prompt, keeps
        // the original entity.
        bool eraseOrig = editor.GetKeywords(pko).StringResult == "Cancella";

        var data = new PointCloudPlanCropData
        {
            XMin      = bbox.Value.MinPoint.X,
            XMax      = bbox.Value.MaxPoint.X,
            YMin      = bbox.Value.MinPoint.Y,
            YMax      = bbox.Value.MaxPoint.Y,
            IsActive  = true,
            LayerName = layer,
            MarkerHandle = PointCloudPlanCropManager.EnsureLoaded(db, layer)?.MarkerHandle ?? string.Empty,
        };

        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            if (eraseOrig)
                ((Entity)tr.GetObject(per.ObjectId, OpenMode.ForWrite)).Erase();

            // The cloud handle is stored as a hex string, which ApplyViaNative later parses back
            // into a number.
            data.PCHandleHex  = ((PointCloudEx)tr.GetObject(pcId, OpenMode.ForRead)).Handle.ToString();
            // The marker is created before WriteXRecord so that the saved record holds the new
            // marker's handle.
            data.MarkerHandle = PointCloudPlanCropManager.CreateOrReplaceMarker(db, tr, layer, data);
            PointCloudPlanCropManager.WriteXRecord(db, tr, layer, data);
            tr.Commit();
        }

        // True only when the native helper reported success; false means the crop command was
        // queued and runs after this command ends.
        bool native = PointCloudPlanCropManager.ApplyCrop(doc, data);

        editor.WriteMessage(
            $"\n[EvroTec] Crop piano [{layer}] " +
            $"X[{data.XMin:F2},{data.XMax:F2}] Y[{data.YMin:F2},{data.YMax:F2}] " +
            (native ? "ATTIVO (native)" : "ATTIVO (SendString — async)"));
    }

    [CommandMethod("PCLOUDCROP_TOGGLE")]
    public static void PCloudCropToggle()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        PointCloudNativeLoader.EnsureLoaded();
        ExecuteToggle(doc);
    }

    internal static void ExecuteToggle(Document doc)
    {
        var db     = doc.Database;
        var editor = doc.Editor;

        string layer = ResolveCurrentLayerName(db);
        var    data  = PointCloudPlanCropManager.EnsureLoaded(db, layer);

        if (data == null)
        {
            editor.WriteMessage("\n[EvroTec] Nessun crop piano configurato. Eseguire PCLOUDCROP.");
            return;
        }

        // data is the instance held in the manager's cache, so flipping it here also changes the
        // cached state before WriteXRecord stores it.
        data.IsActive = !data.IsActive;

        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            PointCloudPlanCropManager.SetMarkerVisibility(db, tr, data.MarkerHandle, data.IsActive);
            PointCloudPlanCropManager.WriteXRecord(db, tr, layer, data);

            // Switching off removes all cropping from the cloud. The stored bounds stay, so
            // switching on again reapplies them.
            if (!data.IsActive)
            {
                var pcId = PointCloudSectionManager.FindPointCloud(db, tr);
                if (!pcId.IsNull)
                    PointCloudPlanCropManager.ClearCrops(
                        (PointCloudEx)tr.GetObject(pcId, OpenMode.ForWrite));
            }

            tr.Commit();
        }

        if (data.IsActive)
            PointCloudPlanCropManager.ApplyCrop(doc, data);

        editor.WriteMessage($"\n[EvroTec] Crop piano [{layer}] {(data.IsActive ? "ATTIVO" : "DISATTIVATO")}");
    }

    [CommandMethod("PCLOUDCROP_CLEAR")]
    public static void PCloudCropClear()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        // No native loading is needed here, because clearing only touches the record, the marker
        // and the PointCloudEx cropping.
        ExecuteClear(doc);
    }

    internal static void ExecuteClear(Document doc)
    {
        var db     = doc.Database;
        var editor = doc.Editor;

        string layer = ResolveCurrentLayerName(db);
        var    data  = PointCloudPlanCropManager.EnsureLoaded(db, layer);

        if (data == null)
        {
            editor.WriteMessage("\n[EvroTec] Nessun crop piano da rimuovere.");
            return;
        }

        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // Drops the cache entry, erases the marker, and deletes this layer's Xrecord from the
            // root dictionary.
            PointCloudPlanCropManager.RemoveXRecord(db, tr, layer, data.MarkerHandle);
            var pcId = PointCloudSectionManager.FindPointCloud(db, tr);
            if (!pcId.IsNull)
                PointCloudPlanCropManager.ClearCrops(
                    (PointCloudEx)tr.GetObject(pcId, OpenMode.ForWrite));
            tr.Commit();
        }

        editor.WriteMessage($"\n[EvroTec] Crop piano [{layer}] rimosso.");
    }

    /// <summary>
    /// Returns the XY bounding box of the vertices and ignores Z. For example, vertices (0,0),
    /// (10,0), (10,5) and (0,5) give min (0,0) and max (10,5). Open or unsupported entities and
    /// degenerate boxes print an error and give null.
    /// </summary>
    private static Extents2d? ExtractBbox(Entity? ent, Editor ed)
    {
        if (ent == null) { ed.WriteMessage("\n[EvroTec] ERRORE: entità non valida."); return null; }

        // Each sentinel is replaced by the first vertex; if there are no vertices they stay
        // inverted, and the degenerate check below rejects them.
        double xMin = double.MaxValue, yMin = double.MaxValue;
        double xMax = double.MinValue, yMax = double.MinValue;

        void expand(double x, double y)
        {
            if (x < xMin) xMin = x;
            if (x > xMax) xMax = x;
            if (y < yMin) yMin = y;
            if (y > yMax) yMax = y;
        }

        if (ent is Polyline pl)
        {
            if (!pl.Closed) { ed.WriteMessage("\n[EvroTec] ERRORE: polilinea non chiusa."); return null; }
            for (int i = 0; i < pl.NumberOfVertices; i++)
            {
                var p = pl.GetPoint2dAt(i);
                expand(p.X, p.Y);
            }
        }
        else if (ent is Polyline3d pl3)
        {
            if (!pl3.Closed) { ed.WriteMessage("\n[EvroTec] ERRORE: polilinea 3D non chiusa."); return null; }
            // Each vertex is opened in its own short open-close transaction, because the polyline
            // only lists vertex ObjectIds.
            foreach (ObjectId vid in pl3)
            {
                using var tr = pl3.Database.TransactionManager.StartOpenCloseTransaction();
                var v = (PolylineVertex3d)tr.GetObject(vid, OpenMode.ForRead);
                // Spline control vertices are skipped, so only the other vertices define the box.
                if (v.VertexType != Vertex3dType.ControlVertex) expand(v.Position.X, v.Position.Y);
            }
        }
        else
        {
            ed.WriteMessage("\n[EvroTec] ERRORE: usare Polyline chiusa o Rectangle.");
            return null;
        }

        // Rejects boxes with zero width or height, for example when all vertices lie on one
        // horizontal line.
        if (xMin >= xMax || yMin >= yMax)
        {
            ed.WriteMessage("\n[EvroTec] ERRORE: bbox degenere.");
            return null;
        }

        return new Extents2d(new Point2d(xMin, yMin), new Point2d(xMax, yMax));
    }

    private static ObjectId FindPointCloud(Database db)
    {
        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        return PointCloudSectionManager.FindPointCloud(db, tr);
    }

    private static string ResolveCurrentLayerName(Database db)
    {
        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        return ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
    }
}

// ---------------------------------------------------------------------------
// Data model
// ---------------------------------------------------------------------------

public sealed class PointCloudPlanCropData
{
    public double XMin { get; set; }
    public double XMax { get; set; }
    public double YMin { get; set; }
    public double YMax { get; set; }
    public double HeightInLevel { get; set; }
    public double Thickness     { get; set; }
    public double ZBottom       { get; set; }
    public double ZTop          { get; set; }
    public bool   IsActive      { get; set; }
    public string MarkerHandle  { get; set; } = string.Empty;
    public string PCHandleHex   { get; set; } = string.Empty;
    public string LayerName     { get; set; } = string.Empty;
}

// ---------------------------------------------------------------------------
// Crop manager — salva il crop per layer in un Xrecord e lo applica
// tramite PointCloudNative o, in alternativa, con il comando POINTCLOUDCROP
// ---------------------------------------------------------------------------

internal static class PointCloudPlanCropManager
{
    private const string RootDictKey = "MelteRex_BIM_Data";
    private const string BoxSuffix   = "_PCSBOX";
    private const short  MarkerColor = 6;

    /// <summary>
    /// Holds crops keyed by Key(layer). The entries are valid only for _cachedDb.
    /// </summary>
    private static readonly Dictionary<string, PointCloudPlanCropData> _cache = new();
    private static Database? _cachedDb;

    /// <summary>
    /// Databases are compared by reference. A different Database, such as another open drawing,
    /// empties the cache before any lookup.
    /// </summary>
    private static void Invalidate(Database db)
    {
        if (!ReferenceEquals(db, _cachedDb)) { _cache.Clear(); _cachedDb = db; }
    }

    /// <summary>
    /// For example, layer "A" gives the key "A_PCSBOX" in both the cache and the root dictionary.
    /// </summary>
    private static string Key(string layer) => layer + BoxSuffix;

    /// <summary>
    /// Returns the cached instance itself, so callers that change it also change the cache. Null
    /// results are not cached, so a missing record is read again on every call.
    /// </summary>
    public static PointCloudPlanCropData? EnsureLoaded(Database db, string layer)
    {
        Invalidate(db);
        string key = Key(layer);
        if (_cache.TryGetValue(key, out var cached)) return cached;

        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(RootDictKey)) return null;

        var root = (DBDictionary)tr.GetObject(nod.GetAt(RootDictKey), OpenMode.ForRead);
        if (!root.Contains(key)) return null;

        var xrec = (Xrecord)tr.GetObject(root.GetAt(key), OpenMode.ForRead);
        var d    = Parse(xrec);
        d.LayerName  = layer;
        _cache[key]  = d;
        return d;
    }

    /// <summary>
    /// Creates the root dictionary and the Xrecord when missing, and needs tr to be a committing
    /// transaction. Caches d itself in place of any earlier instance.
    /// </summary>
    public static void WriteXRecord(Database db, Transaction tr, string layer,
        PointCloudPlanCropData d)
    {
        Invalidate(db);
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
        DBDictionary root;
        if (nod.Contains(RootDictKey))
            root = (DBDictionary)tr.GetObject(nod.GetAt(RootDictKey), OpenMode.ForWrite);
        else { root = new DBDictionary(); nod.SetAt(RootDictKey, root); tr.AddNewlyCreatedDBObject(root, true); }

        string key = Key(layer);
        Xrecord xrec;
        if (root.Contains(key))
            xrec = (Xrecord)tr.GetObject(root.GetAt(key), OpenMode.ForWrite);
        else { xrec = new Xrecord(); root.SetAt(key, xrec); tr.AddNewlyCreatedDBObject(xrec, true); }

        xrec.Data = Serialize(d);
        d.LayerName  = layer;
        _cache[key]  = d;
    }

    public static void RemoveXRecord(Database db, Transaction tr, string layer, string markerHandle)
    {
        Invalidate(db);
        string key = Key(layer);
        _cache.Remove(key);
        EraseByHandle(db, tr, markerHandle);

        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(RootDictKey)) return;
        var root = (DBDictionary)tr.GetObject(nod.GetAt(RootDictKey), OpenMode.ForWrite);
        if (!root.Contains(key)) return;
        tr.GetObject(root.GetAt(key), OpenMode.ForWrite).Erase();
        // The root dictionary is left in place even when it becomes empty.
        root.Remove(key);
    }

    public static bool ApplyCrop(Document doc, PointCloudPlanCropData d)
    {
        if (PointCloudNativeLoader.IsLoaded) return ApplyViaNative(doc.Database, d);
        ApplyViaSendString(doc, d);
        return false;
    }

    /// <summary>
    /// Removes every crop boundary on the cloud and resets inversion and display of cropped points.
    /// </summary>
    public static void ClearCrops(PointCloudEx pc)
    {
        pc.clearCropping();
        pc.CroppingInverted = false;
        pc.ShowCropped      = false;
    }

    /// <summary>
    /// Erases the previous marker, draws the box corners at Z = 0 as a closed simple 3D polyline on
    /// the given layer, and returns the new handle as a hex string.
    /// </summary>
    public static string CreateOrReplaceMarker(Database db, Transaction tr,
        string layer, PointCloudPlanCropData d)
    {
        EraseByHandle(db, tr, d.MarkerHandle);
        var pts = new Point3dCollection();
        pts.Add(new Point3d(d.XMin, d.YMin, 0));
        pts.Add(new Point3d(d.XMax, d.YMin, 0));
        pts.Add(new Point3d(d.XMax, d.YMax, 0));
        pts.Add(new Point3d(d.XMin, d.YMax, 0));

        var poly = new Polyline3d(Poly3dType.SimplePoly, pts, true)
        { Layer = layer, ColorIndex = MarkerColor };

        var ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        ms.AppendEntity(poly);
        tr.AddNewlyCreatedDBObject(poly, true);
        return poly.Handle.ToString();
    }

    /// <summary>
    /// A hex string that fails to parse or a handle that fails to resolve is swallowed, so toggling
    /// still writes the record.
    /// </summary>
    public static void SetMarkerVisibility(Database db, Transaction tr, string hex, bool visible)
    {
        if (string.IsNullOrEmpty(hex)) return;
        try
        {
            long  lv = Convert.ToInt64(hex, 16);
            var   id = db.GetObjectId(false, new Handle(lv), 0);
            if (!id.IsNull)
                ((Entity)tr.GetObject(id, OpenMode.ForWrite)).Visible = visible;
        }
        catch (System.Exception) { }
    }

    // -------------------------------------------------------------------------
    // Helpers privati
    // -------------------------------------------------------------------------

    private static bool ApplyViaNative(Database db, PointCloudPlanCropData d)
    {
        try
        {
            // A handle string that fails to parse throws here and lands in the catch, which
            // returns false.
            ulong lv = (ulong)Convert.ToInt64(d.PCHandleHex, 16);

            // The type is looked up by assembly-qualified name at run time, so this code runs even
            // when PointCloudNative is absent.
            var nativeType = Type.GetType(
                "EvroTec.Native.PointCloudCropHelper, PointCloudNative", throwOnError: false);

            if (nativeType is null)
            {
                Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                    "\n[EvroTec] PointCloudNative type not found — using SendString fallback.");
                return false;
            }

            var m = nativeType.GetMethod("ApplyRectangularCrop",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            if (m is null) return false;

            // Arguments are the database pointer as Int64, the cloud handle, then XMin, XMax, YMin
            // and YMax. A mismatch with the method's parameters throws into the catch.
            var result = m.Invoke(null, new object[] { db.UnmanagedObject.ToInt64(), lv, d.XMin, d.XMax, d.YMin, d.YMax });
            // Only a positive int counts as success. A zero, a negative value or a non-int result
            // falls back.
            if (result is int r && r > 0) return true;

            Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                "\n[EvroTec] Native crop returned 0 — using SendString fallback.");
            return false;
        }
        catch (System.Exception ex)
        {
            Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                $"\n[EvroTec] Native crop exception: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Invariant culture keeps the decimal point a dot, so it cannot clash with the commas between
    /// coordinates. For example, XMin 1.5 and YMin 2 give "1.500000,2.000000,0".
    /// </summary>
    private static void ApplyViaSendString(Document doc, PointCloudPlanCropData d)
    {
        var ci   = CultureInfo.InvariantCulture;
        string c1 = d.XMin.ToString("F6", ci) + "," + d.YMin.ToString("F6", ci) + ",0";
        string c2 = d.XMax.ToString("F6", ci) + "," + d.YMax.ToString("F6", ci) + ",0";
        // The "_." prefix asks for the built-in English command name, and each "\n" acts as Enter.
        string cmd = $"_.POINTCLOUDCROP \n{c1} {c2} \n";
        // The string is queued and runs only after the current command returns, so the crop
        // happens asynchronously.
        doc.SendStringToExecute(cmd, false, false, false);
    }

    private static void EraseByHandle(Database db, Transaction tr, string? hex)
    {
        if (string.IsNullOrEmpty(hex)) return;
        try
        {
            long  lv = Convert.ToInt64(hex, 16);
            var   id = db.GetObjectId(false, new Handle(lv), 0);
            if (!id.IsNull) tr.GetObject(id, OpenMode.ForWrite).Erase();
        }
        catch { }
    }

    /// <summary>
    /// Values are stored by position: bounds at 0–3, marker handle at 4, cloud handle at 5, active
    /// flag as a short at 6, and Z limits at 7–8. Parse relies on this order.
    /// </summary>
    private static ResultBuffer Serialize(PointCloudPlanCropData d) =>
        new(new TypedValue(40, d.XMin),
            new TypedValue(40, d.XMax),
            new TypedValue(40, d.YMin),
            new TypedValue(40, d.YMax),
            new TypedValue(1,  d.MarkerHandle),
            new TypedValue(1,  d.PCHandleHex),
            new TypedValue(70, d.IsActive ? (short)1 : (short)0),
            new TypedValue(40, d.ZBottom),
            new TypedValue(40, d.ZTop));

    private static PointCloudPlanCropData Parse(Xrecord xrec)
    {
        var d = new PointCloudPlanCropData();
        var v = xrec.Data.AsArray();
        // A record with fewer than seven values yields an inactive crop with zero bounds and empty
        // handles. Records with seven or eight values keep Z limits at zero.
        if (v.Length < 7) return d;
        d.XMin         = (double)v[0].Value;
        d.XMax         = (double)v[1].Value;
        d.YMin         = (double)v[2].Value;
        d.YMax         = (double)v[3].Value;
        d.MarkerHandle = (string)v[4].Value;
        d.PCHandleHex  = (string)v[5].Value;
        d.IsActive     = (short)v[6].Value == 1;
        if (v.Length >= 9) { d.ZBottom = (double)v[7].Value; d.ZTop = (double)v[8].Value; }
        return d;
    }
}
