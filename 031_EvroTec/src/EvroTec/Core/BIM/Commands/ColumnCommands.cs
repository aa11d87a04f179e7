/*
 * Registers AutoCAD commands that turn closed curves on the current layer into BIM columns and
 * then into 3D solids. COLUMN_ADD draws parametric profiles from a ColumnStyle and COLUMN_TAG tags
 * existing closed curves; both store a ColumnModel through ColumnRepository, which COLUMN_LIST,
 * COLUMN_3D and COLUMN_EXTEND_ROOF read back. Absolute heights are not stored: they are recomputed
 * from LevelManager's base and top elevations for a layer plus the stored offsets. Both
 * solid-generating commands erase every Solid3d on "<layer>_COL3D" before extruding, so a rerun
 * replaces the previous output. COLUMN_EXTEND_ROOF raises columns to the roof underside and trims
 * them with cutters built either from loft-roof data or from a straight skeleton, then clips them
 * to the roof perimeter prism.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;

using App  = Autodesk.AutoCAD.ApplicationServices.Application;
using Rtm  = Autodesk.AutoCAD.Runtime.CommandMethodAttribute;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// The commands share only two static fields, the last used style name and AutoRoofId; every other
/// value lives in locals of a single command call.
/// </summary>
public class ColumnCommands
{
    /// <summary>
    /// Minimum column height: shorter extrusions are skipped. It is also the threshold below which
    /// a Z shift of a cloned curve is not applied.
    /// </summary>
    private const double TOLL = 0.001;
    /// <summary>
    /// Appended to the level layer name to get the solid layer, e.g. "P1" gives "P1_COL3D".
    /// PurgeSolidsOnLayer erases every Solid3d on that layer, so solids placed there by hand are
    /// removed on the next run.
    /// </summary>
    private const string SUFFIX_3D = "_COL3D";

    // ═══ Segmenti per il cerchio ═══
    private const int CIRCLE_SEGMENTS = 24;
    /// <summary>
    /// Number of parameter samples taken by SampleCurve. The end parameter is excluded, so a closed
    /// curve does not repeat its start point.
    /// </summary>
    private const int SAMPLE_COUNT = 64;

    /// <summary>
    /// Stile corrente per COLUMN_ADD. Persiste durante la sessione.
    /// </summary>
    private static string _currentStyleName = "PIL_30x30";

    /// <summary>
    /// Quando impostato prima di chiamare execute dal timeline replay,
    /// salta getEntity e usa direttamente questo ObjectId come tetto.
    /// Viene resettato a Null dopo ogni esecuzione.
    /// </summary>
    internal static ObjectId AutoRoofId { get; set; } = ObjectId.Null;

    // ═════════════════════════════════════════════════════════════════
    // COLUMN_ADD
    // ═════════════════════════════════════════════════════════════════

    [Rtm("COLUMN_ADD")]
    public void ColumnAdd()
    {
        var doc = App.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        // The current layer decides both the level used for heights and the layer the new profiles
        // are placed on.
        string layerName;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            layerName = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
            tr.Commit();
        }

        // LevelManager.Get maps the layer name to base and top elevations. The offsets prompted
        // below are relative to these two values.
        var levelData = LevelManager.Get(layerName);
        ed.WriteMessage($"\n  Layer: \"{layerName}\"  Livello: {levelData.BaseElevation:F2}→{levelData.TopElevation:F2}m");

        // Each style name becomes a keyword the user can type at the style prompt.
        var styleNames = ColumnStyleManager.StyleNames.ToList();
        string styleKeywords = string.Join(" ", styleNames);

        var pkrStyle = new PromptKeywordOptions(
            "\nStile pilastro [" + _currentStyleName + "]: ", styleKeywords);
        // With AllowNone, pressing Enter returns PromptStatus.None, which is mapped below to the
        // style used last in this session.
        pkrStyle.AllowNone = true;
        pkrStyle.Keywords.Default = _currentStyleName;

        var catStyleRes = ed.GetKeywords(pkrStyle);
        // Cancel or any other status ends the command; None is accepted as "keep the default".
        if (catStyleRes.Status != PromptStatus.OK &&
            catStyleRes.Status != PromptStatus.None) return;

        string selectedStyleName = catStyleRes.Status == PromptStatus.None
            ? _currentStyleName
            : catStyleRes.StringResult;

        var style = ColumnStyleManager.Get(selectedStyleName);
        if (style == null)
        {
            ed.WriteMessage("\n  Stile non trovato.");
            return;
        }

        // The static default is only updated after the style lookup succeeded, so an unknown name
        // never becomes the next default.
        _currentStyleName = selectedStyleName;

        // Style sizes are shown in centimetres by multiplying by 100; a rectangular style with
        // Width 0.3 and Depth 0.5 prints "30×50cm", a circular one with Width 0.3 prints "Ø30cm".
        string sectionDesc = style.Shape == ColumnShape.Circular
            ? $"Ø{style.Width * 100:F0}cm"
            : $"{style.Width * 100:F0}×{style.Depth * 100:F0}cm";
        ed.WriteMessage($"\n  Stile: {selectedStyleName} ({sectionDesc})");

        // Offset base
        var pdoBase = new PromptDoubleOptions("\nOffset base dal livello [0.00]");
        pdoBase.AllowNegative = true;
        pdoBase.AllowZero = true;
        pdoBase.AllowNone = true;
        pdoBase.DefaultValue = 0.0;
        pdoBase.UseDefaultValue = true;
        // With UseDefaultValue set, Enter returns status None and Value holds the default 0.0, so
        // both OK and None yield a usable offset.
        var baseRes = ed.GetDouble(pdoBase);
        if (baseRes.Status != PromptStatus.OK &&
            baseRes.Status != PromptStatus.None) return;
        double baseOffset = baseRes.Value;

        // Offset top
        var pdoTop = new PromptDoubleOptions("\nOffset top dal livello superiore [0.00]");
        pdoTop.AllowNegative = true;
        pdoTop.AllowZero = true;
        pdoTop.AllowNone = true;
        pdoTop.DefaultValue = 0.0;
        pdoTop.UseDefaultValue = true;
        var topRes = ed.GetDouble(pdoTop);
        if (topRes.Status != PromptStatus.OK &&
            topRes.Status != PromptStatus.None) return;
        double topOffset = topRes.Value;

        // Rotazione (solo per rettangolari)
        double rotation = 0.0;
        // Rotation is only asked for rectangular sections, since the circular profile is built
        // symmetric about its centre.
        if (style.Shape == ColumnShape.Rectangular)
        {
            var pdoRot = new PromptDoubleOptions("\nRotazione in pianta [0°]");
            pdoRot.AllowNegative = true;
            pdoRot.AllowZero = true;
            pdoRot.AllowNone = true;
            pdoRot.DefaultValue = 0.0;
            pdoRot.UseDefaultValue = true;
            // Unlike the offset prompts, a cancel here does not end the command; rotation simply
            // stays 0.
            var rotRes = ed.GetDouble(pdoRot);
            if (rotRes.Status == PromptStatus.OK)
                rotation = rotRes.Value;
        }

        // Only for the message: level 0.00→3.00 with base offset 0.10 and top offset -0.30 gives
        // 0.10→2.70 and height 2.60. The ColumnModel stores the offsets, not these absolute
        // values.
        double baseZ = levelData.BaseElevation + baseOffset;
        double topZ  = levelData.TopElevation  + topOffset;
        ed.WriteMessage($"\n  Altezza: {baseZ:F2}m → {topZ:F2}m ({topZ - baseZ:F2}m)");

        // Loop piazzamento
        int count = 0;
        // Runs until the point prompt returns anything but OK (Esc or Enter). Each point gets its
        // own lock and transaction, so every placed column is committed on its own.
        while (true)
        {
            var ppr = ed.GetPoint("\nPunto inserzione pilastro (ESC per terminare): ");
            if (ppr.Status != PromptStatus.OK) break;

            var pos = ppr.Value;

            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                // The profile is built at elevation 0 from 2D vertices; the picked point's Z is
                // not used, because heights come from level data at extrusion time.
                var profilePoly = CreateProfilePolyline(style, pos, rotation);
                // Leaving the using block without Commit discards the transaction for this point;
                // the loop then asks for the next point.
                if (profilePoly == null) continue;

                profilePoly.Layer = layerName;
                btr.AppendEntity(profilePoly);
                tr.AddNewlyCreatedDBObject(profilePoly, true);

                // Only style name, offsets and rotation are saved; level elevations are looked up
                // again from the curve's layer by every later command.
                var col = new ColumnModel
                {
                    StyleName = selectedStyleName,
                    BaseOffset = baseOffset,
                    TopOffset = topOffset,
                    Rotation = rotation
                };
                // Saved after AppendEntity and AddNewlyCreatedDBObject, so the polyline already
                // has a database ObjectId to attach the data to.
                ColumnRepository.Save(tr, profilePoly.ObjectId, col);

                count++;
                tr.Commit();
            }
        }

        ed.WriteMessage($"\n  ✓ {count} pilastri {selectedStyleName} inseriti.\n");
        // Regen is skipped when nothing was placed.
        if (count > 0) ed.Regen();
    }

    // ═════════════════════════════════════════════════════════════════
    // COLUMN_TAG
    // ═════════════════════════════════════════════════════════════════

    [Rtm("COLUMN_TAG")]
    public void ColumnTag()
    {
        var doc = App.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        string layerName;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            layerName = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
            tr.Commit();
        }

        // Same level lookup as COLUMN_ADD; here it is used only to report the resulting absolute
        // heights.
        var levelData = LevelManager.Get(layerName);
        ed.WriteMessage($"\n  Livello: {levelData.BaseElevation:F2}→{levelData.TopElevation:F2}m");

        // Offset base e top
        var pdoBase = new PromptDoubleOptions("\nOffset base dal livello [0.00]");
        pdoBase.AllowNegative = true; pdoBase.AllowZero = true;
        pdoBase.AllowNone = true; pdoBase.DefaultValue = 0.0; pdoBase.UseDefaultValue = true;
        var baseRes = ed.GetDouble(pdoBase);
        if (baseRes.Status != PromptStatus.OK && baseRes.Status != PromptStatus.None) return;
        double baseOffset = baseRes.Value;

        var pdoTop = new PromptDoubleOptions("\nOffset top dal livello superiore [0.00]");
        pdoTop.AllowNegative = true; pdoTop.AllowZero = true;
        pdoTop.AllowNone = true; pdoTop.DefaultValue = 0.0; pdoTop.UseDefaultValue = true;
        var topRes = ed.GetDouble(pdoTop);
        if (topRes.Status != PromptStatus.OK && topRes.Status != PromptStatus.None) return;
        double topOffset = topRes.Value;

        // Selezionare curve chiuse (polyline o circle)
        var filter = new SelectionFilter(new TypedValue[]
        {
            new TypedValue((int)DxfCode.Operator, "<OR"),
            new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
            new TypedValue((int)DxfCode.Start, "CIRCLE"),
            new TypedValue((int)DxfCode.Start, "SPLINE"),
            new TypedValue((int)DxfCode.Operator, "OR>"),
            new TypedValue((int)DxfCode.LayerName, layerName)
        });

        // The filter built above accepts LWPOLYLINE, CIRCLE or SPLINE entities (the OR group) that
        // are also on the current layer. Closedness cannot be expressed in the filter, so it is
        // checked per entity below.
        ed.WriteMessage($"\n  Seleziona curve chiuse sul layer \"{layerName}\": ");
        var selRes = ed.GetSelection(filter);
        if (selRes.Status != PromptStatus.OK) return;

        int count = 0;
        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // All tags are written in one transaction and committed together after the loop.
            foreach (var id in selRes.Value.GetObjectIds())
            {
                var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                bool isClosed = false;
                if (ent is Polyline pl && pl.Closed) isClosed = true;
                else if (ent is Circle) isClosed = true;
                else if (ent is Spline sp && sp.Closed) isClosed = true;

                // Open polylines and open splines are skipped silently and not counted.
                if (!isClosed) continue;

                // An empty StyleName is how a free-profile column is stored; COLUMN_LIST chooses
                // its label from IsParametric. Rotation 0 because the curve's own shape already
                // defines orientation.
                var col = new ColumnModel
                {
                    StyleName = "",
                    BaseOffset = baseOffset,
                    TopOffset = topOffset,
                    Rotation = 0.0
                };
                ColumnRepository.Save(tr, id, col);
                count++;
            }
            tr.Commit();
        }

        // Computed only for the summary message, with the same base+offset and top+offset rule
        // used by COLUMN_3D.
        double absBase2 = levelData.BaseElevation + baseOffset;
        double absTop2  = levelData.TopElevation  + topOffset;
        ed.WriteMessage($"\n  ✓ {count} pilastri a profilo libero taggati.");
        ed.WriteMessage($"\n    Z: {absBase2:F2}m → {absTop2:F2}m ({absTop2 - absBase2:F2}m)\n");
    }

    // ═════════════════════════════════════════════════════════════════
    // COLUMN_LIST
    // ═════════════════════════════════════════════════════════════════

    [Rtm("COLUMN_LIST")]
    public void ColumnList()
    {
        var doc = App.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        ed.WriteMessage("\n═══════════════════════════════════════════");
        ed.WriteMessage("\n  COLUMN_LIST — Pilastri BIM");
        ed.WriteMessage("\n═══════════════════════════════════════════");

        using (var tr = db.TransactionManager.StartTransaction())
        {
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            int count = 0;
            // Scans all of model space, not just the current layer, so columns from every level
            // are listed.
            foreach (ObjectId objId in btr)
            {
                // Checks the class from the ObjectId before opening anything, so non-curve
                // entities are never opened.
                if (!objId.ObjectClass.IsDerivedFrom(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Curve))))
                    continue;

                // Load returns null for curves without column data; those are not listed.
                var col = ColumnRepository.Load(tr, objId);
                if (col == null) continue;

                var crv = (Curve)tr.GetObject(objId, OpenMode.ForRead);
                // Each column uses the level of its own layer, so listed heights can differ per
                // row.
                var lvl = LevelManager.Get(crv.Layer);
                double absB = lvl.BaseElevation + col.BaseOffset;
                double absT = lvl.TopElevation  + col.TopOffset;

                string name = col.IsParametric ? col.StyleName : "Profilo libero";
                ed.WriteMessage($"\n  [{objId.Handle}] {crv.Layer,-16} {name,-14} " +
                    $"Base={absB:F2}m  Top={absT:F2}m  H={absT - absB:F2}m");

                // Rotation is printed only when non-zero; tagged free profiles always have 0.
                if (col.Rotation != 0)
                    ed.WriteMessage($"  Rot={col.Rotation:F1}°");

                count++;
            }

            if (count == 0)
                ed.WriteMessage("\n  Nessun pilastro trovato.");
            else
                ed.WriteMessage($"\n\n  Totale: {count} pilastri");

            ed.WriteMessage("\n═══════════════════════════════════════════\n");
            // The transaction only read data, so it is aborted instead of committed.
            tr.Abort();
        }
    }

    // ═════════════════════════════════════════════════════════════════
    // COLUMN_3D — Genera solidi 3D dai pilastri taggati
    // ═════════════════════════════════════════════════════════════════

    [Rtm("COLUMN_3D")]
    public void Column3D()
    {
        var doc = App.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        int count = 0;
        string levelLayer;
        string col3DLayer;

        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var curLayerRec = (LayerTableRecord)tr.GetObject(
                db.Clayer, OpenMode.ForRead);
            levelLayer = curLayerRec.Name;
            col3DLayer = levelLayer + SUFFIX_3D;

            // The solid layer is created with the current layer's colour if it does not exist yet;
            // an existing layer keeps its colour.
            EnsureLayer(db, tr, col3DLayer, curLayerRec.Color);

            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

            // Old solids are erased before new ones are added, so running the command twice leaves
            // one solid per column.
            PurgeSolidsOnLayer(btr, tr, col3DLayer);

            var levelData = LevelManager.Get(levelLayer);

            // Only columns on the current level layer are extruded.
            var columns = ColumnRepository.GetColumnsOnLayer(db, tr, levelLayer);
            foreach (var (objId, col) in columns)
            {
                var crvEnt = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                Curve? crv = null;

                // A circle is accepted as is; polylines and splines must be closed, otherwise the
                // column is skipped.
                if (crvEnt is Polyline pl && pl.Closed) crv = pl;
                else if (crvEnt is Circle ci) crv = ci;
                else if (crvEnt is Spline sp && sp.Closed) crv = sp;

                if (crv == null) continue;

                double baseZ = levelData.BaseElevation + col.BaseOffset;
                double topZ  = levelData.TopElevation   + col.TopOffset;
                double height = topZ - baseZ;

                // Skips columns whose top falls at or below the base, e.g. level 0→3 with top
                // offset -3.2 gives height -0.2.
                if (height < TOLL) continue;

                // ExtrudeCurve works on a clone lifted to baseZ, so the tagged profile stays where
                // it is.
                var solid = ExtrudeCurve(crv, height, baseZ);
                if (solid == null) continue;

                solid.Layer = col3DLayer;
                btr.AppendEntity(solid);
                tr.AddNewlyCreatedDBObject(solid, true);
                count++;
            }

            tr.Commit();
        }

        ed.WriteMessage($"\n  COLUMN_3D: {count} solidi pilastro su layer {col3DLayer}");
        if (count > 0)
        {
            ed.Regen();
            // The timeline step carries no parameters; it records only that COLUMN_3D ran for this
            // layer.
            var step = new TimelineStep { Command = "COLUMN_3D" };
            TimelineManager.RecordStep(db, levelLayer, step);
        }
    }

    // ═════════════════════════════════════════════════════════════════
    // PROFILE GENERATION
    // ═════════════════════════════════════════════════════════════════

    private Polyline? CreateProfilePolyline(ColumnStyle style, Point3d center, double rotationDeg)
    {
        // Circular styles use Width as the diameter, so the radius is Width/2 and Depth is not
        // used.
        if (style.Shape == ColumnShape.Rectangular)
            return CreateRectProfile(center, style.Width, style.Depth, rotationDeg);
        else
            return CreateCircProfile(center, style.Width / 2.0);
    }

    private Polyline CreateRectProfile(Point3d center, double w, double d, double rotDeg)
    {
        // Half sizes give corner offsets from the centre; the rotation is converted from degrees
        // to radians for Math.Cos and Math.Sin.
        double hW = w / 2.0, hD = d / 2.0;
        double rad = rotDeg * Math.PI / 180.0;
        double cos = Math.Cos(rad), sin = Math.Sin(rad);

        // Each corner is a local offset (±hW, ±hD) rotated by x' = x·cos − y·sin, y' = x·sin +
        // y·cos and moved to the centre. With w=0.3, d=0.5, centre (0,0) and 90°, the first corner
        // (−0.15,−0.25) becomes (0.25,−0.15).
        var corners = new Point2d[]
        {
            new(center.X + (-hW * cos - (-hD) * sin), center.Y + (-hW * sin + (-hD) * cos)),
            new(center.X + ( hW * cos - (-hD) * sin), center.Y + ( hW * sin + (-hD) * cos)),
            new(center.X + ( hW * cos - ( hD) * sin), center.Y + ( hW * sin + ( hD) * cos)),
            new(center.X + (-hW * cos - ( hD) * sin), center.Y + (-hW * sin + ( hD) * cos)),
        };

        // Four straight segments (bulge 0); Closed adds the edge from the fourth corner back to
        // the first.
        var poly = new Polyline(4);
        for (int i = 0; i < 4; i++)
            poly.AddVertexAt(i, corners[i], 0, 0, 0);
        poly.Closed = true;
        return poly;
    }

    private Polyline CreateCircProfile(Point3d center, double radius)
    {
        // The circle is approximated by a closed 24-sided polygon whose vertices lie on the
        // radius, one every 15°.
        var poly = new Polyline(CIRCLE_SEGMENTS);
        for (int i = 0; i < CIRCLE_SEGMENTS; i++)
        {
            // For i=6 the angle is 2π·6/24 = π/2, so the vertex sits at (center.X, center.Y +
            // radius).
            double angle = 2.0 * Math.PI * i / CIRCLE_SEGMENTS;
            double x = center.X + radius * Math.Cos(angle);
            double y = center.Y + radius * Math.Sin(angle);
            poly.AddVertexAt(i, new Point2d(x, y), 0, 0, 0);
        }
        poly.Closed = true;
        return poly;
    }

    // ═════════════════════════════════════════════════════════════════
    //  COLUMN_EXTEND_ROOF
    //
    //  Estende verticalmente i pilastri del layer corrente fino
    //  all'intradosso del tetto. Ogni pilastro viene tagliato dal
    //  cutter continuo loft (tetti V2) o dai cutter per-faccia dello
    //  skeleton, poi intersecato con il prisma del perimetro del tetto.
    //  Il tetto si seleziona a mano oppure arriva preselezionato dal
    //  replay di timeline (AutoRoofId).
    // ═════════════════════════════════════════════════════════════════

    [Rtm("COLUMN_EXTEND_ROOF")]
    public void ColumnExtendRoof()
    {
        var doc = App.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        // ── 1. Layer corrente ──
        string levelLayerName;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var curLayerRec = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
            levelLayerName = curLayerRec.Name;
            tr.Commit();
        }

        // Extended solids go to the same "_COL3D" layer used by COLUMN_3D and replace anything
        // there.
        string col3dLayerName = levelLayerName + SUFFIX_3D;
        // This level gives the column base; the roof heights use the roof layer's level, read
        // later.
        var levelColumn = LevelManager.Get(levelLayerName);

        ed.WriteMessage($"\n  COLUMN_EXTEND_ROOF — Layer colonne: \"{levelLayerName}\"");

        // ── 2. Selezione tetto ──
        ObjectId roofEntityId;

        // A non-null AutoRoofId means a timeline replay is running, so the interactive selection
        // is skipped.
        if (AutoRoofId != ObjectId.Null)
        {
            roofEntityId = AutoRoofId;
            ed.WriteMessage("\n  (modalità automatica — tetto preselezionato)");
        }
        else
        {
            // The prompt accepts curves without checking closedness; that check happens after the
            // entity is opened.
            var peo = new PromptEntityOptions("\n  Seleziona perimetro tetto o solido 3D tetto: ");
            peo.SetRejectMessage("\n  Deve essere una curva chiusa o un Solid3d.");
            peo.AddAllowedClass(typeof(Polyline),    false);
            peo.AddAllowedClass(typeof(Circle),      false);
            peo.AddAllowedClass(typeof(Spline),      false);
            peo.AddAllowedClass(typeof(Solid3d),     false);
            var per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;
            roofEntityId = per.ObjectId;
        }

        // ── 3 Legge XRecord tetto + curva ──
        RoofXData? xData = null;
        // isVRoof selects the loft-roof path; lowerOFF, slopeType and edgeOut are only filled on
        // that path, while xData is only filled on the skeleton path.
        bool isVRoof = false;
        double lowerOFF = 0;
        string slopeType = "", edgeOut = "";
        Curve? roofCurve = null;
        string roofLayerName;

        using (var tr = db.TransactionManager.StartTransaction())
        {
            var ent = tr.GetObject(roofEntityId, OpenMode.ForRead) as Entity;
            // A non-entity or missing object ends the command with nothing written.
            if (ent == null) { tr.Abort(); return; }

            // When a solid is picked, the solid itself is not used; its layer name is only the
            // route to the tagged roof curve on the base layer.
            if (ent is Solid3d)
            {
                string solidLayerRcp = ent.Layer;
                // Layer del solido: base + "_VR3D" (tetto V2) oppure base + "_R3D".
                // _VR3D e' testato prima perche' termina anche con _R3D.
                string baseLayer = solidLayerRcp;
                if (solidLayerRcp.EndsWith("_VR3D", StringComparison.OrdinalIgnoreCase))
                {
                    baseLayer = solidLayerRcp.Substring(0,
                        solidLayerRcp.Length - "_VR3D".Length);
                    isVRoof = true;
                }
                else if (solidLayerRcp.EndsWith("_R3D", StringComparison.OrdinalIgnoreCase))
                {
                    baseLayer = solidLayerRcp.Substring(0,
                        solidLayerRcp.Length - "_R3D".Length);
                }
                // roofLayerName is set on both branches and later picks the roof level and is
                // recorded in the timeline step.
                roofLayerName = baseLayer;
                ed.WriteMessage($"\n  Solid3d su \"{solidLayerRcp}\"" +
                    $" → cerco tetti su \"{baseLayer}\"...");

                // V2 ROOF: cerca VROOF
                if (isVRoof)
                {
                    // Only the first VROOF found on the base layer is used. The tuple supplies the
                    // curve (Item2), lower offset (Item3), slope type (Item4) and edge setting
                    // (Item5).
                    var vroofs = LoftRoofCommands.FindTaggedVRoofsOnLayer(db, tr, baseLayer);
                    if (vroofs.Count == 0)
                    {
                        ed.WriteMessage($"\n  Errore: nessun VROOF su \"{baseLayer}\".");
                        tr.Abort(); return;
                    }
                    // Prende il primo VROOF trovato
                    var vr = vroofs[0];
                    lowerOFF = vr.Item3;
                    slopeType = vr.Item4;
                    edgeOut  = vr.Item5;
                    // The curve is cloned so it outlives this transaction; the clone is disposed
                    // on every later exit path of the method.
                    roofCurve = (Curve)vr.Item2.Clone();
                }
                else
                {
                    // Cerca tetti V1
                    var allRoofs = FindTaggedRoofsOnLayer(db, tr, baseLayer);
                    if (allRoofs.Count == 0)
                    {
                        ed.WriteMessage($"\n  Errore: nessun tetto su \"{baseLayer}\".");
                        tr.Abort(); return;
                    }
                    // With several tagged roofs the one with the largest area wins, e.g. areas 80
                    // and 120 pick the second. maxArea starts at 0, so if every area is 0 the
                    // first roof stays chosen.
                    var best = allRoofs[0];
                    if (allRoofs.Count > 1)
                    {
                        double maxArea = 0;
                        foreach (var r in allRoofs)
                        {
                            double a = GetCurveArea(r.Crv);
                            if (a > maxArea) { maxArea = a; best = r; }
                        }
                    }
                    xData = best.Data;
                    // Crv is opened by this transaction, so it is cloned before the transaction
                    // ends.
                    roofCurve = (Curve)best.Crv.Clone();
                }
            }
            else
            {
                // Tetto selezionato come curva diretta
                var crv = ent as Curve;
                bool isClosed = false;
                if (ent is Polyline pl && pl.Closed) isClosed = true;
                else if (ent is Circle) isClosed = true;
                else if (ent is Spline sp && sp.Closed) isClosed = true;

                if (!isClosed || crv == null) { ed.WriteMessage("\n  Errore: curva non chiusa."); tr.Abort(); return; }

                // Prova a leggere come VR XRecord
                var vrData = LoftRoofCommands.LoadVRoofXRecord(tr, roofEntityId);
                if (vrData != null)
                {
                    isVRoof = true;
                    lowerOFF = vrData.Value.Item1;
                    slopeType = vrData.Value.Item2;
                    edgeOut = vrData.Value.Item3;
                }
                else
                {
                    xData = LoadRoofXRecord(tr, roofEntityId);
                    if (xData == null) { ed.WriteMessage("\n  Errore: nessun tag tetto. Usa ROOF_TAG o VROOF_TAG."); tr.Abort(); return; }
                }
                // For a picked curve, its own layer is the roof layer.
                roofLayerName = ent.Layer;
                roofCurve = (Curve)crv.Clone();
            }
            tr.Commit();
        }

        // ── Calcolo geometria cutters ──
        var cutterFaces = new List<List<Point3d>>();

        // Roof heights come from the level of the roof layer, which may differ from the column
        // level.
        var levelRoofLayer = LevelManager.Get(roofLayerName);

        // V2: usa cutter LOFT
        // V1: usa cutter per-faccia dallo skeleton
        LoftRoofCommands.VRoofCutterData? vroofCutter = null;
        double thickness, zIntradossoTetto;

        // Both branches must assign thickness and zIntradossoTetto and fill cutterFaces, because
        // the creation step below uses them whatever the roof type.
        if (isVRoof)
        {
            // V2 ROOF: cutter LOFT dalla curva base
            using (var tr = db.TransactionManager.StartTransaction())
            {
                vroofCutter = LoftRoofCommands.ComputeVRoofCutters(
                    db, tr, roofCurve!, lowerOFF, slopeType,
                    edgeOut, levelRoofLayer.BaseElevation);
                tr.Commit();
            }

            // A null result ends the command after disposing the cloned roof curve; nothing has
            // been written yet.
            if (vroofCutter == null)
            {
                ed.WriteMessage("\n  Errore: impossibile calcolare geometria VROOF.");
                roofCurve!.Dispose(); return;
            }

            cutterFaces = vroofCutter.CutterFaces;
            thickness = vroofCutter.Thickness;
            zIntradossoTetto = vroofCutter.PeakIntradosZ;

            ed.WriteMessage($"\n  VROOF: zIntradossoPicco={zIntradossoTetto:F2}m" +
                $"  Sp={thickness:F2}m  {cutterFaces.Count} strip cutter");
        }
        else
        {
            // V1 ROOF: skeleton diretto → cutter per-faccia
            var pts = ExtractPolygon(roofCurve!);
            if (pts == null || pts.Count < 3)
            {
                ed.WriteMessage("\n  Errore: impossibile estrarre poligono.");
                roofCurve!.Dispose(); return;
            }

            // Eaves height is the roof level base plus the roof's lower offset, e.g. 6.00 + 0.20 =
            // 6.20.
            double gronda     = levelRoofLayer.BaseElevation + xData!.LowerOff;
            thickness         = xData.Thickness;

            // Skeleton face vertices carry Z heights relative to the eaves, driven by the stored
            // slope.
            var skel = StraightSkeleton.Compute(pts, xData.Slope);

            if (skel.Faces.Count == 0)
            {
                ed.WriteMessage("\n  Errore: skeleton senza facce.");
                roofCurve!.Dispose(); return;
            }

            // Trova Z massimo (colmo) dallo skeleton
            double maxSkelZ = 0;
            foreach (var face in skel.Faces)
                foreach (var v in face.Vertices)
                    if (v.Z > maxSkelZ) maxSkelZ = v.Z;

            // Underside of the ridge: with eaves 6.20, ridge height 1.50 and thickness 0.25 this
            // gives 7.45. Columns are extruded up to this Z and then cut back under the sloped
            // faces.
            zIntradossoTetto = gronda + maxSkelZ - thickness;

            // Ogni faccia diventa un cutter (Z shifted nel mondo)
            foreach (var face in skel.Faces)
            {
                // Faces with fewer than 3 vertices cannot form a plane and are skipped.
                if (face.Vertices.Count < 3) continue;

                var facePts = new List<Point3d>();
                foreach (var v in face.Vertices)
                    facePts.Add(new Point3d(v.X, v.Y, gronda + v.Z - thickness));

                cutterFaces.Add(facePts);
            }

            ed.WriteMessage($"\n  Tetto: zGronda={gronda:F2}m" +
                $" zIntradosso={zIntradossoTetto:F2}m" +
                $"  {skel.Faces.Count} facce");
        }

        // ── 5. Crea solidi ──
        int count = 0;
        // All columns are built, trimmed and added in one locked transaction committed at the end.
        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

            var lrc2 = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
            // The solid layer is created with the current layer's colour if missing; then its old
            // solids are erased.
            EnsureLayer(db, tr, col3dLayerName, lrc2.Color);
            PurgeSolidsOnLayer(btr, tr, col3dLayerName);

            // Pre-costruisci cutter continuo con loft (per V2 ROOF)
            Solid3d? loftCutter = null;
            // The continuous cutter is built once from the loft data, with 200 passed as its
            // height, and reused for every column.
            if (isVRoof && vroofCutter != null)
            {
                loftCutter = LoftRoofCommands.CreateContinuousCutter(
                    vroofCutter, 200, btr, tr);
                if (loftCutter != null)
                    ed.WriteMessage("\n  → Cutter continuo loft OK");
                else
                    ed.WriteMessage("\n  → Cutter continuo fallito, uso strip discrete");
            }

            var columns = ColumnRepository.GetColumnsOnLayer(db, tr, levelLayerName);
            foreach (var (objId, col) in columns)
            {
                var crvEnt = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                Curve? crv = null;

                if (crvEnt is Polyline pl && pl.Closed) crv = pl;
                else if (crvEnt is Circle ci) crv = ci;
                else if (crvEnt is Spline sp && sp.Closed) crv = sp;

                if (crv == null) continue;

                // Only the base offset is used; the column top is the roof underside, and the
                // stored top offset plays no part here.
                double baseZ   = levelColumn.BaseElevation + col.BaseOffset;
                double height  = zIntradossoTetto - baseZ;
                // Skips columns whose base is at or above the roof underside.
                if (height < TOLL) continue;

                var colSolid = ExtrudeCurve(crv, height, baseZ);
                if (colSolid == null) continue;

                bool done = false;

                // Prima prova: taglia cutter continuo unico (solo per V2 ROOF)
                // Un unico solido di taglio + boolean singolo
                if (loftCutter != null)
                {
                    try
                    {
                        var clonedCutter = (Solid3d)loftCutter.Clone();
                        btr.AppendEntity(clonedCutter);
                        tr.AddNewlyCreatedDBObject(clonedCutter, true);
                        try
                        {
                            colSolid.BooleanOperation(BooleanOperationType.BoolSubtract, clonedCutter);
                            done = true;
                        }
                        finally
                        {
                            clonedCutter.Erase();
                        }
                    }
                    catch { }
                }

                // Fallback: taglia strip discrete una per volta
                if (!done)
                {
                    foreach (var facePts in cutterFaces)
                    {
                        var fc = CreateFaceCutter(facePts, 200.0);
                        if (fc == null) continue;
                        try { colSolid.BooleanOperation(BooleanOperationType.BoolSubtract, fc); }
                        catch { fc.Dispose(); }
                    }
                }

                // Clip sul perimetro del tetto: intersezione con il prisma
                // verticale della curva del tetto, così il pilastro non
                // sporge oltre il perimetro.
                var clipCap = CreatePerimeterPrism(roofCurve!, baseZ, height + 10.0);
                if (clipCap != null)
                {
                    // If the intersection throws, the column is kept unclipped; if no prism could
                    // be built, no clipping is tried.
                    try { colSolid.BooleanOperation(BooleanOperationType.BoolIntersect, clipCap); }
                    catch { clipCap.Dispose(); }
                }

                // The solid is added whatever the outcome of the cuts, so a column whose cuts all
                // failed stays at full height up to the ridge underside.
                colSolid.Layer = col3dLayerName;
                btr.AppendEntity(colSolid);
                tr.AddNewlyCreatedDBObject(colSolid, true);
                count++;
            }

            // Elimina il cutter continuo temporaneo
            if (loftCutter != null && !loftCutter.IsDisposed && !loftCutter.IsErased)
            {
                try { loftCutter.Erase(); } catch { }
            }

            tr.Commit();
        }

        // Disposes the roof curve clone made while reading the roof.
        roofCurve!.Dispose();
        ed.WriteMessage($"\n\n  ✓ COLUMN_EXTEND_ROOF: {count} colonne estese," +
            $" layer \"{col3dLayerName}\"\n");

        if (count > 0)
        {
            ed.Regen();
            // The step stores the roof layer name, not the roof ObjectId, under the key
            // "RoofLayer".
            var step = new TimelineStep
            {
                Command = "COLUMN_EXTEND_ROOF",
                Params = new Dictionary<string, string>
                {
                    ["RoofLayer"] = roofLayerName
                }
            };
            TimelineManager.RecordStep(db, levelLayerName, step);
            ed.WriteMessage($"  (registrato in timeline \"{levelLayerName}\")");
        }
    }

    /// <summary>
    /// ENTRY POINT AUTOMATICO per il replay da timeline.
    /// Imposta AutoRoofId prima di chiamare ColumnExtendRoof,
    /// così salta la selezione interattiva e usa il tetto preselezionato.
    /// </summary>
    internal static void ExecuteColumnExtendRoofAuto(Database db, Editor ed, ObjectId roofEntityId)
    {
        // Sets the static field so ColumnExtendRoof skips the prompt, then clears it after the
        // call returns.
        AutoRoofId = roofEntityId;
        new ColumnCommands().ColumnExtendRoof();
        AutoRoofId = ObjectId.Null; // reset
    }

    // ══════════════════════════════════════════════════════════════════
    //  Cutter per-faccia: Solid3d di taglio dalle facce dello skeleton.
    // ══════════════════════════════════════════════════════════════════

    /// <summary>
    /// Crea un solido di taglio da un gruppo di vertici di una faccia dello skeleton.
    /// I punti possono essere arbitrari nello spazio 3D: l'algoritmo calcola
    /// la normale, proietta a 2D complanare, estrude e trasforma nello spazio mondo.
    /// </summary>
    private static Solid3d? CreateFaceCutter(List<Point3d> facePts, double cutterHeight)
    {
        // Returns null for fewer than 3 points, a zero-length first edge, a region failure or any
        // exception; the caller then skips this face.
        if (facePts.Count < 3) return null;

        // Normale della faccia (dai primi punti non collineari)
        var faceNormal = Vector3d.ZAxis;
        // Uses the cross product of the first consecutive triple that is not collinear; if every
        // triple is collinear the normal stays +Z.
        for (int i = 0; i < facePts.Count - 2; i++)
        {
            var v1 = facePts[i + 1] - facePts[i];
            var v2 = facePts[i + 2] - facePts[i];
            var c = v1.CrossProduct(v2);
            if (c.Length > 1e-8) { faceNormal = c.GetNormal(); break; }
        }
        // The normal is flipped to point upward, so the local frame's Z is the side the cutter
        // extrudes toward.
        if (faceNormal.Z < 0) faceNormal = faceNormal.Negate();

        var origin = facePts[0];

        // Sistema di riferimento locale complanare (X, Y nel piano della faccia)
        var vX = facePts[1] - facePts[0];
        if (vX.Length < 1e-8 && facePts.Count > 2)
            vX = facePts[2] - facePts[0];
        if (vX.Length < 1e-8) return null;
        var uX = vX.GetNormal();
        // Y = normal × X gives a right-handed frame lying in the face plane.
        var vecY = faceNormal.CrossProduct(uX);
        var uY = vecY.GetNormal();

        // Maps the face frame onto world XY, so face points get local Z close to 0; toWorld undoes
        // it.
        var toLocal = Matrix3d.AlignCoordinateSystem(
            origin, uX, uY, faceNormal,
            Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
        var toWorld = toLocal.Inverse();

        Polyline? localPoly = null;
        Region? region = null;
        Solid3d? cutter = null;

        try
        {
            // Proietta vertici nello spazio locale
            localPoly = new Polyline();
            // Only local X and Y are kept; a face that is not exactly planar is flattened onto the
            // plane of the first non-collinear triple.
            for (int i = 0; i < facePts.Count; i++)
            {
                var p = facePts[i];
                var local = p.TransformBy(toLocal);
                localPoly.AddVertexAt(i, new Point2d(local.X, local.Y), 0, 0, 0);
            }
            localPoly.Closed = true;

            // Regione planare
            var plCol = new DBObjectCollection();
            plCol.Add(localPoly);
            var regions = Region.CreateFromCurves(plCol);
            if (regions == null || regions.Count == 0) return null;
            region = (Region)regions[0];
            // Only the first region is used; any extra regions are disposed.
            for (int i = 1; i < regions.Count; i++)
                ((Region)regions[i]).Dispose();

            // Trasforma nel mondo
            region.TransformBy(toWorld);

            // Estrude verso l'alto di cutterHeight
            cutter = new Solid3d();
            // The extrusion runs straight up along world Z, not along the face normal, so the
            // cutter covers everything above the face within its plan outline.
            cutter.CreateExtrudedSolid(region,
                new Vector3d(0, 0, cutterHeight),
                new SweepOptions());

            // The caller owns the returned solid; finally still disposes the temporary polyline
            // and region.
            return cutter;
        }
        catch
        {
            cutter?.Dispose();
            return null;
        }
        finally
        {
            region?.Dispose();
            localPoly?.Dispose();
        }
    }

    /// <summary>
    /// Prisma verticale ottenuto estrudendo la curva perimetrale del tetto
    /// (clonata e traslata a zBase) verso l'alto di `height`.
    /// Intersecato col pilastro, ne rimuove la parte fuori dal perimetro.
    /// </summary>
    private static Solid3d? CreatePerimeterPrism(Curve roofCurve, double zBase, double height)
    {
        try
        {
            // Works on a clone lifted to zBase so the roof curve itself is not changed; any
            // exception returns null.
            var clone = (Curve)roofCurve.Clone();
            if (Math.Abs(zBase) > TOLL)
                clone.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, zBase)));

            var col2 = new DBObjectCollection();
            col2.Add(clone);
            var regions = Region.CreateFromCurves(col2);
            if (regions == null || regions.Count == 0) { clone.Dispose(); return null; }

            var region = (Region)regions[0];
            for (int i = 1; i < regions.Count; i++)
                ((Region)regions[i]).Dispose();

            var prism = new Solid3d();
            // Extruded with taper 0 into a straight vertical prism of the roof outline.
            prism.Extrude(region, height, 0);
            region.Dispose();
            clone.Dispose();
            return prism;
        }
        catch { return null; }
    }

    // ══════════════════════════════════════════════════════════════════
    //  Legge XRecord tetto
    // ══════════════════════════════════════════════════════════════════

    private class RoofXData
    {
        /// <summary>
        /// Filled positionally from the BIM_TETTO Xrecord. LowerOff sets the eaves above the roof
        /// level base, Thickness lowers cutters to the underside, Slope drives StraightSkeleton.
        /// </summary>
        public double LowerOff;
        public double UpperOff;
        public double Thickness;
        public double Slope;
    }

    /// <summary>
    /// Crv is the entity opened by the caller's transaction, which is why it is cloned before that
    /// transaction ends.
    /// </summary>
    private class TaggedRoof
    {
        public ObjectId Id;
        public Curve    Crv;
        public RoofXData Data;
    }

    /// <summary>Trova TUTTI i tetti su un layer. Restituisce lista vuota se nessuno.</summary>
    private static List<TaggedRoof> FindTaggedRoofsOnLayer(
        Database db, Transaction tr, string layerName)
    {
        // Opens every model space entity and keeps closed curves on the layer (case-insensitive)
        // that carry a readable roof record.
        var results = new List<TaggedRoof>();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var btr = (BlockTableRecord)tr.GetObject(
            bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

        foreach (ObjectId objId in btr)
        {
            var ent = tr.GetObject(objId, OpenMode.ForRead) as Entity;
            if (ent == null) continue;

            bool match = ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase);
            if (!match) continue;

            bool isClosed = false;
            Curve? crv = null;

            if (ent is Polyline pl && pl.Closed) { isClosed = true; crv = pl; }
            else if (ent is Circle ci) { isClosed = true; crv = ci; }
            else if (ent is Spline sp && sp.Closed) { isClosed = true; crv = sp; }

            if (!isClosed || crv == null) continue;

            var xd = LoadRoofXRecord(tr, objId);
            if (xd != null)
            {
                results.Add(new TaggedRoof { Id = objId, Crv = crv, Data = xd });
            }
        }

        return results;
    }

    private static RoofXData? LoadRoofXRecord(Transaction tr, ObjectId entId)
    {
        // Reads the BIM_TETTO Xrecord that ROOF_TAG writes (RoofRepository) in the entity's
        // MelteRex_BIM_Data dictionary. Returns null if the dictionary or record is missing, if
        // the record has no data, or if it has fewer than 4 values. Values are read by position:
        // lower offset, upper offset, thickness, slope.
        var data = BimLayerUtils.ReadXRecord(tr, entId, "BIM_TETTO");
        if (data == null) return null;

        var vals = data.AsArray();
        // Only the first four values are read; any extra ones are ignored.
        if (vals.Length < 4) return null;

        return new RoofXData
        {
            LowerOff  = Convert.ToDouble(vals[0].Value),
            UpperOff  = Convert.ToDouble(vals[1].Value),
            Thickness = Convert.ToDouble(vals[2].Value),
            Slope     = Convert.ToDouble(vals[3].Value)
        };
    }

    // ══════════════════════════════════════════════════════════════════
    //  Campiona curva a poligono 2D per StraightSkeleton
    // ══════════════════════════════════════════════════════════════════

    private static List<Point2d> SampleCurve(Curve crv)
    {
        try
        {
            // Samples are evenly spaced in parameter, not in arc length. On a circle from 0 to 2π
            // the 64 points fall every 5.625°; on a polyline each vertex segment spans one
            // parameter unit, so samples are spread per segment.
            double startParam = crv.StartParam;
            double range      = crv.EndParam - startParam;
            // A curve with a near-zero parameter range yields null, which callers treat as "no
            // polygon".
            if (range < 1e-10) return null;

            var pts = new List<Point2d>();
            for (int i = 0; i < SAMPLE_COUNT; i++)
            {
                double t = startParam + range * i / SAMPLE_COUNT;
                var p = crv.GetPointAtParameter(t);
                // Z is dropped; only the plan outline is kept.
                pts.Add(new Point2d(p.X, p.Y));
            }
            return pts;
        }
        catch { return null; }
    }

    /// <summary>
    /// Estrae coordinate planari dal Curve roof.
    /// Per polyline con bulge ≠ 0, campiona via GetPointAtParameter (più accurato).
    /// Per polyline lineari, usa direttamente i vertici.
    /// </summary>
    private static List<(double x, double y)> ExtractPolygon(Curve crv)
    {
        if (crv is Polyline pl)
        {
            int n = pl.NumberOfVertices;
            // Fewer than 3 vertices cannot form a roof polygon.
            if (n < 3) return null;

            // Controlla se ha bulge ≠ 0 su qualche vertice
            bool hasBulge = false;
            // A single bulged segment is enough to switch the whole polyline to sampling.
            for (int i = 0; i < n; i++)
            {
                if (Math.Abs(pl.GetBulgeAt(i)) > 1e-6) { hasBulge = true; break; }
            }

            if (!hasBulge)
            {
                // For straight polylines the vertices are used directly; the closing edge is
                // implied by the list order.
                var pts = new List<(double x, double y)>();
                for (int i = 0; i < n; i++)
                {
                    var v = pl.GetPoint2dAt(i);
                    pts.Add((v.X, v.Y));
                }
                return pts;
            }
            else
            {
                var sampled = SampleCurve(pl);
                if (sampled == null || sampled.Count < 3) return null;
                return sampled.Select(p => (p.X, p.Y)).ToList();
            }
        }

        // Circles, splines and other curves always go through parameter sampling.
        var pts2 = SampleCurve(crv);
        if (pts2 == null || pts2.Count < 3) return null;
        return pts2.Select(p => (p.X, p.Y)).ToList();
    }

    private static double GetCurveArea(Curve crv)
    {
        // Circles get the exact area; other curves use the sampled polygon.
        if (crv is Circle c) return Math.PI * c.Radius * c.Radius;

        var pts = SampleCurve(crv);
        if (pts == null || pts.Count < 3) return 0;

        // Shoelace formula: for the square (0,0),(1,0),(1,1),(0,1) the terms are 0+1+1+0 = 2,
        // giving area 1. Abs makes the result independent of winding direction.
        double area = 0;
        for (int i = 0; i < pts.Count; i++)
        {
            var p1 = pts[i];
            var p2 = pts[(i + 1) % pts.Count];
            area += p1.X * p2.Y - p2.X * p1.Y;
        }
        return Math.Abs(area / 2.0);
    }

    // ╔═══════════════════════════════════════════════════════════════╗
    // ║                    UTILITY                                    ║
    // ╚═══════════════════════════════════════════════════════════════╝

    private Solid3d? ExtrudeCurve(Curve crv, double height, double baseZ)
    {
        Solid3d? solid = null;
        Curve? clone = null;

        try
        {
            // Works on a clone so the tagged profile is never moved; finally disposes the clone on
            // every path.
            clone = (Curve)crv.Clone();

            // Lifts the clone to baseZ so the solid starts at the column base; shifts below TOLL
            // are skipped.
            if (Math.Abs(baseZ) > TOLL)
            {
                clone.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, baseZ)));
            }

            var curveCol = new DBObjectCollection();
            curveCol.Add(clone);
            var regions = Region.CreateFromCurves(curveCol);
            // No region means the curve could not be turned into a face; null is returned and the
            // column is skipped.
            if (regions == null || regions.Count == 0)
                return null;

            var region = (Region)regions[0];
            for (int i = 1; i < regions.Count; i++)
                ((Region)regions[i]).Dispose();

            solid = new Solid3d();
            // Extruded with taper 0, so the solid is a straight prism of the profile.
            solid.Extrude(region, height, 0);
            region.Dispose();
        }
        catch
        {
            // Any exception disposes a partly built solid and returns null.
            solid?.Dispose();
            solid = null;
        }
        finally
        {
            clone?.Dispose();
        }

        return solid;
    }

    private static void PurgeSolidsOnLayer(BlockTableRecord btr, Transaction tr, string layerName)
    {
        // IDs are collected first and erased in a second pass, so model space is not changed while
        // it is being enumerated.
        var toErase = new List<ObjectId>();
        foreach (ObjectId objId in btr)
        {
            // Only Solid3d objects are considered; other entities on the layer are left alone.
            if (!objId.ObjectClass.IsDerivedFrom(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Solid3d))))
                continue;
            var ent = tr.GetObject(objId, OpenMode.ForRead) as Entity;
            if (ent == null) continue;
            if (ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                toErase.Add(objId);
        }
        foreach (var id in toErase)
        {
            var o = (Entity)tr.GetObject(id, OpenMode.ForWrite);
            o.Erase();
        }
    }

    private static void EnsureLayer(Database db, Transaction tr,
        string layerName, Autodesk.AutoCAD.Colors.Color color)
    {
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        // An existing layer is left as is, including its colour.
        if (lt.Has(layerName)) return;
        // The table is upgraded for write only when a new layer must actually be added.
        lt.UpgradeOpen();
        var newLayer = new LayerTableRecord { Name = layerName, Color = color };
        lt.Add(newLayer);
        tr.AddNewlyCreatedDBObject(newLayer, true);
    }
}
