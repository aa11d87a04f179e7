/*
 * Implements the AutoCAD command WALL_FROM_CURVE, which turns a picked line, arc, spline or
 * lightweight polyline into BIM walls. PromptForParams asks for the curve and the justification
 * side and fills the other values from the session's current wall style. ExecuteWallFromCurve then
 * checks the style and the source, reads the layer, the length and the closed flag in a read-only
 * transaction, and refuses curves that already carry wall data. It resolves height and base from
 * the level tied to the current layer. It explodes the source into pieces, flattens each piece to
 * Z=0 and builds one wall per piece in a single transaction. After commit it runs the topology
 * pass, resets overrule state in every case, and prints a summary.
 */
using Exception = System.Exception;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Factory;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using EvroTec.Properties;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace EvroTec.Core.Commands;

/// <summary>
/// Parametri raccolti dal command line per la creazione di una parete da curva.
/// </summary>
public sealed record WallFromCurveParams
{
    /// <summary>Oggetto sorgente selezionato (PLINE / LINE / ARC / SPLINE).</summary>
    public ObjectId SourceCurveId { get; init; } = ObjectId.Null;

    /// <summary>Nome dello stile parete da applicare. Default: stile corrente in sessione.</summary>
    public string StyleName { get; init; } = WallCurrentStyle.StyleName;

    /// <summary>Altezza parete. Default: stile corrente in sessione.</summary>
    public double WallHeight { get; init; } = WallCurrentStyle.WallHeight;

    /// <summary>Quota di base della parete (0 = quota del livello corrente).</summary>
    public double BaseHeight { get; init; } = 0.0;

    /// <summary>
    /// Justification della base curve lungo la sezione: 0.0 = RIGHT,
    /// 0.5 = CENTER (default), 1.0 = LEFT.
    /// </summary>
    public double JustificationOffset { get; init; } = WallCurrentStyle.JustificationOffset;

    /// <summary>Inverte il lato di generazione della parete (specchia la direzione della normale).</summary>
    public bool FlipNormal { get; init; } = false;

    /// <summary>
    /// ExecuteWallFromCurve compares against this exact literal to decide whether the per-wall
    /// fixup pass runs, so changing this default without changing that check makes the fixup run
    /// for every default-built set of params.
    /// </summary>
    public string LevelName { get; init; } = "Livello 0";
}

/// <summary>
/// WALL_FROM_CURVE - Crea una o più pareti da una curva selezionata in pianta.
///
/// - LINE singola → 1 parete.
/// - Polilinea composta esplodibile → 1 parete per segmento + TopologyOrchestrator.
///   </summary>
public class WallFromCurveCommand
{
    /// <summary>
    /// Prefix for the error messages written to the command line.
    /// </summary>
    private const string LOG_TAG = "[WALL_FROM_CURVE]";

    /// <summary>
    /// Returns silently when there is no active document or the prompt is cancelled; all real work
    /// is in ExecuteWallFromCurve, which can also be called directly with prebuilt params.
    /// </summary>
    [CommandMethod("WALL_FROM_CURVE")]
    public void WallFromCurve()
    {
        Document? doc = AcApp.DocumentManager.MdiActiveDocument;
        if (doc == null) return;

        WallFromCurveParams? params_ = PromptForParams(doc);
        if (params_ == null) return;

        ExecuteWallFromCurve(doc, params_);
    }

    /// <summary>
    /// Esegue la conversione con i parametri forniti, senza prompt.
    /// </summary>
    public static void ExecuteWallFromCurve(Document doc, WallFromCurveParams p)
    {
        // Only null arguments throw; every other invalid input (unknown style, null or erased id,
        // non-curve, existing wall) prints a message and returns with nothing created.
        if (doc == null) throw new ArgumentNullException(nameof(doc));
        if (p == null) throw new ArgumentNullException(nameof(p));

        Database db = doc.Database;
        Editor   ed = doc.Editor;

        // 1. Stile valido
        var style = StyleManager.Get(p.StyleName);
        if (style == null)
        {
            ed.WriteMessage($"\n{LOG_TAG} {Resource.wallFromCurveTagError} {string.Format(Resource.wallFromCurveErrStyleNotFound, p.StyleName)}");
            return;
        }

        if (p.SourceCurveId.IsNull || p.SourceCurveId.IsErased)
        {
            ed.WriteMessage($"\n{LOG_TAG} {Resource.wallFromCurveTagError} {Resource.wallFromCurveErrInvalidSourceId}");
            return;
        }

        // 2. Risolvi layer e guard
        string  currentLayer;
        string  originalLayer;
        bool    alreadyWall;
        bool    isClosed;
        double  totalLength;

        // An open-close transaction used only to read; the values are copied into locals so the
        // write transaction and the summary never need this one.
        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            var ltr   = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
            currentLayer = ltr.Name;

            // The transaction is committed before returning; nothing was modified, so this just
            // ends it normally.
            if (tr.GetObject(p.SourceCurveId, OpenMode.ForRead) is not Curve srcChk)
            {
                ed.WriteMessage($"\n{LOG_TAG} {Resource.wallFromCurveTagError} {Resource.wallFromCurveErrNotCurve}");
                tr.Commit();
                return;
            }

            originalLayer = srcChk.Layer;
            alreadyWall   = WallRepository.HasBimData(p.SourceCurveId, tr);
            isClosed      = srcChk.Closed;
            try
            {
                // Length is the distance at the end parameter; if that call throws, 0 is used,
                // which affects only the summary text.
                totalLength = srcChk.GetDistanceAtParameter(srcChk.EndParam);
            }
            catch
            {
                totalLength = 0.0;
            }
            tr.Commit();
        }

        // Repeats the guard in PromptForParams because callers can reach this method without that
        // prompt.
        if (alreadyWall)
        {
            ed.WriteMessage($"\n{LOG_TAG} {Resource.wallFromCurveMsgAlreadyWall}\n  {Resource.wallFromCurveHintUseWallEdit}");
            return;
        }

        LevelManager.EnsureLoaded(db);

        // Levels are looked up by the current layer's name.
        LevelData runningLevelData = LevelManager.Get(currentLayer);

        // A positive WallHeight always wins (the equality branch yields the same number); zero or
        // negative falls back to the level height, e.g. WallHeight 0 with level height 2800 gives
        // 2800.
        double effectiveHeight = p.WallHeight > 0.0 && (!LevelManager.HasLevel(currentLayer) || 
            p.WallHeight != runningLevelData.LevelHeight) ? p.WallHeight : runningLevelData.LevelHeight;

        // Only a strictly positive BaseHeight overrides; 0 or negative uses the level's base
        // elevation, e.g. 0 with base 3000 gives 3000.
        double effectiveBase = p.BaseHeight > 0.0 ? p.BaseHeight : runningLevelData.BaseElevation;

        // Overrule state is reset before creation and again in finally, so it ends idle whether
        // creation succeeds or fails.
        BimOverruleContext.EnterIdle();
        BimOverrule.ClearCache();

        var newWallIds = new List<ObjectId>();
        bool ok = false;

        // 3. Creazione dei muri dai segmenti della curva
        try
        {
            using (doc.LockDocument())
            {
                StyleManager.EnsureLoadedAndSave(db);

                // One transaction for all pieces: an exception before Commit disposes it
                // uncommitted, so no wall from this run persists.
                using var tr = db.TransactionManager.StartTransaction();
                var src = (Curve)tr.GetObject(p.SourceCurveId, OpenMode.ForRead);

                var pieces = new DBObjectCollection();
                try
                {
                    // Curves that cannot be exploded throw; the collection is emptied so the
                    // single-piece fallback below takes over.
                    src.Explode(pieces);
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    pieces.Clear();
                }

                if (pieces.Count == 0)
                {
                    // Fallback: a clone of the whole curve becomes one wall, and a warning is
                    // printed.
                    pieces.Add((DBObject)src.Clone());
                    ed.WriteMessage($"[WALL_FROM_CURVE] {Resource.wallFromCurveWarnExplodeZero}");
                }

                // PromptForParams sets LevelName to the current layer name, so the fixup runs
                // unless that layer is literally the default name, or flip or a non-zero base
                // requires it.
                bool needsPropFixup = p.FlipNormal
                    || Math.Abs(effectiveBase) > 1e-9
                    || p.LevelName != "Livello 0";

                foreach (DBObject raw in pieces)
                {
                    // Exploded objects that are not curves are disposed and never become walls.
                    if (raw is not Curve pieceCurve)
                    {
                        raw.Dispose();
                        continue;
                    }

                    // Walls go on the current layer, not the source's; originalLayer is only
                    // reported in the summary.
                    pieceCurve.Layer = currentLayer;
                    // Geometry is moved to Z=0 before the wall is built; elevation is carried by
                    // BaseHeight in the fixup instead.
                    FlattenToXY(pieceCurve);

                    // The base is not passed here; effectiveBase reaches the wall only through the
                    // fixup below.
                    new WallFactory(db)
                        .WithStyle(p.StyleName)
                        .WithHeight(effectiveHeight, 0.0)
                        .WithJustification(p.JustificationOffset)
                        .Create(pieceCurve, tr);

                    // The piece's own ObjectId is taken as the wall id; if it is still null, the
                    // piece never entered the database, so it is disposed, skipped and not
                    // counted.
                    var newId = pieceCurve.ObjectId;
                    if (newId.IsNull)
                    {
                        pieceCurve.Dispose();
                        continue;
                    }

                    if (needsPropFixup)
                    {
                        // Load, overwrite and Save keep the other stored params and replace only
                        // flip, base and level.
                        var wall = WallRepository.Load(tr, newId);
                        if (wall != null)
                        {
                            wall.Params.FlipNormal      = p.FlipNormal;
                            wall.Params.BaseHeight      = effectiveBase;
                            wall.Params.LevelName       = p.LevelName;
                            WallRepository.Save(tr, newId, wall);
                        }
                    }

                    newWallIds.Add(newId);
                    pieceCurve.Dispose();
                }

                tr.Commit();
            }

            // Passata orchestratore
            TopologyOrchestrator.Run(db);
            // Set only after commit and topology pass both succeed; it gates the regen and the
            // summary.
            ok = true;
        }
        catch (Exception ex)
        {
            // The exception is reported, not rethrown, and no summary follows.
            ed.WriteMessage($"[WALL_FROM_CURVE] {string.Format(Resource.wallFromCurveErrConversionFailed, ex.Message)}");
        }
        finally
        {
            BimOverruleContext.EnterIdle();
            BimOverrule.ClearCache();
        }

        if (!ok) return;

        ed.Regen();

        // Label thresholds: below 0.25 is right, above 0.75 is left, anything else (e.g. 0.3) is
        // center.
        string justStr = p.JustificationOffset < 0.25 ? Resource.wallKwJustRight
            : p.JustificationOffset > 0.75 ? Resource.wallKwJustLeft
            : Resource.strJustificationCenter;
        string flipStr = p.FlipNormal ? Resource.msgYes : Resource.msgNo;
        string kindStr = isClosed ? $" {Resource.wallFromCurveTxtClosedTag}" : "";
        // More than four walls show only the first and last handles joined by an ellipsis; four or
        // fewer are listed comma-separated.
        string idsStr  = newWallIds.Count > 4
            ? $"{newWallIds[0].Handle}…{newWallIds[^1].Handle}"
            : string.Join(", ", newWallIds.ConvertAll(id => id.Handle.ToString()));

        // Argument order must match the placeholders in the resource string, from 0 to 12.
        ed.WriteMessage($"  ✓ WALL_FROM_CURVE: " +
            string.Format(
                Resource.wallFromCurveMsgCreated,
                newWallIds.Count, idsStr, p.StyleName, style.Thickness, effectiveHeight, effectiveBase, justStr, p.JustificationOffset, flipStr,
                totalLength, kindStr, currentLayer, originalLayer));
    }

    // ── Prompt interattivo ────────────────────────────────────────────────────

    private static WallFromCurveParams? PromptForParams(Document doc)
    {
        // Returns null on any cancel or on an existing wall; only curve and justification are
        // asked, everything else comes from the session.
        Editor   ed = doc.Editor;
        Database db = doc.Database;

        // Seleziona la curva
        var entOpts = new PromptEntityOptions(
            "\n" + Resource.wallFromCurvePrmSelectCurve);
        entOpts.SetRejectMessage(
            "\n  " + Resource.wallFromCurveErrSelectReject);
        // The true flag means exact type match, so subclasses of these types are rejected.
        entOpts.AddAllowedClass(typeof(Line),     true);
        entOpts.AddAllowedClass(typeof(Arc),      true);
        entOpts.AddAllowedClass(typeof(Spline),   true);
        entOpts.AddAllowedClass(typeof(Polyline), true);
        entOpts.AllowNone = false;

        PromptEntityResult entRes = ed.GetEntity(entOpts);
        if (entRes.Status != PromptStatus.OK) return null;

        // Guard idempotenza: il muro esiste già
        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            // Checked right after the pick so the user is not asked for a side on a curve that is
            // already a wall.
            if (WallRepository.HasBimData(entRes.ObjectId, tr))
            {
                ed.WriteMessage($"\n  {Resource.wallFromCurveMsgAlreadyWallEdit}");
                tr.Commit();
                return null;
            }
            tr.Commit();
        }

        // Side (Justification) — keyword prompt
        double currJust = WallCurrentStyle.JustificationOffset;
        // Same thresholds as the summary label, so the offered default matches the session value.
        string defJust = currJust < 0.25 ? Resource.wallKwJustRight
            : currJust > 0.75 ? Resource.wallKwJustLeft
            : Resource.strJustificationCenter;

        var justOpts = new PromptKeywordOptions(
            "\n" + string.Format(Resource.wallFromCurvePrmSide, defJust))
        {
            AllowNone = true
        };
        justOpts.AppendKeywordsToMessage = true;
        justOpts.Keywords.Add(Resource.wallKwJustRight);
        justOpts.Keywords.Add(Resource.strJustificationCenter);
        justOpts.Keywords.Add(Resource.wallKwJustLeft);
        justOpts.Keywords.Default = defJust;

        PromptResult justRes = ed.GetKeywords(justOpts);
        // Enter (None) accepts the default; any other non-OK status cancels the command.
        if (justRes.Status != PromptStatus.OK && justRes.Status != PromptStatus.None)
            return null;

        // On Enter the exact session value is kept, not snapped: a session value of 0.3 stays 0.3
        // although the prompt shows center.
        double justResult = currJust;
        if (justRes.Status == PromptStatus.OK)
        {
            if      (justRes.StringResult == Resource.wallKwJustRight) justResult = 0.0;
            else if (justRes.StringResult == Resource.strJustificationCenter) justResult = 0.5;
            else if (justRes.StringResult == Resource.wallKwJustLeft) justResult = 1.0;
        }

        string layerName;
        // The level name is the current layer name, the same layer ExecuteWallFromCurve reads for
        // level data.
        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            var ltr = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
            layerName = ltr.Name;
            tr.Commit();
        }

        // Gli altri valori vengono dalla sessione -> niente prompt aggiuntivi
        return new WallFromCurveParams
        {
            SourceCurveId     = entRes.ObjectId,
            StyleName         = WallCurrentStyle.StyleName,
            WallHeight        = WallCurrentStyle.WallHeight,
            BaseHeight        = 0.0,
            JustificationOffset = justResult,
            FlipNormal        = false,
            LevelName         = layerName
        };
    }

    /// <summary>
    /// Flattens in place by type: line endpoints get Z=0, arcs and splines are shifted down by
    /// their center or mid-extent Z, and polylines get elevation 0. A non-planar spline is only
    /// shifted, not flattened, and other curve types are left unchanged.
    /// </summary>
    private static void FlattenToXY(Curve curve)
    {
        switch (curve)
        {
            case Line ln:
                ln.StartPoint = new Point3d(ln.StartPoint.X, ln.StartPoint.Y, 0.0);
                ln.EndPoint   = new Point3d(ln.EndPoint.X,  ln.EndPoint.Y,  0.0);
                break;

            case Arc arc:
                if (Math.Abs(arc.Center.Z) > 1e-9)
                    arc.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, -arc.Center.Z)));
                break;

            case Spline sp:
                var exts = sp.GeometricExtents;
                double avgZ = (exts.MinPoint.Z + exts.MaxPoint.Z) * 0.5;
                if (Math.Abs(avgZ) > 1e-9)
                    sp.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, -avgZ)));
                break;

            case Polyline pl:
                pl.Elevation = 0.0;
                // A closed polyline is opened and the start point is appended as an explicit last
                // vertex; the old last vertex keeps its bulge, so the closing segment keeps its
                // shape.
                if (pl.Closed)
                {
                    double lastBulge = pl.GetBulgeAt(pl.NumberOfVertices - 1);
                    Point2d lastPt = pl.GetPoint2dAt(0);

                    pl.Closed = false;
                    pl.AddVertexAt(pl.NumberOfVertices, lastPt, 0.0, 0.0, 0.0);
                }
                else if (pl.NumberOfVertices > 0)
                {
                    // On an open polyline the last vertex starts no segment, so clearing its bulge
                    // does not change the geometry.
                    pl.SetBulgeAt(pl.NumberOfVertices - 1, 0.0);
                }
                break;
        }
    }
}
