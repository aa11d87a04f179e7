using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace EvroTec.Modules.Sweep;

/// <summary>
/// AutoCAD commands for the Sweep BIM module.
///
/// Commands:
///   SWEEP_ADD   — select path + section + set name/offsetZ/IfcClass,
///                 then build and write the solid immediately
///   SWEEP_3D    — regenerate all (or one) sweep solid from NOD registry
///   SWEEP_EDIT  — edit name/offsetZ/IfcClass of a stored work item
///   SWEEP_LIST  — print work-item table to the command line
///
/// WCS-first workflow:
///   The section plane is defined by OffsetZ (elevation).
///   No UCS manipulation — entities stay in WCS throughout.
/// </summary>
public sealed class SweepCommands
{
  // ── SWEEP_ADD ─────────────────────────────────────────────────

  /// <summary>
  /// Interactive command:
  /// <c>SWEEP_ADD</c>
  /// – selects path (Polyline, Polyline2d, Arc, Circle, Spline)
  /// – selects section profile (closed Polyline)
  /// – prompts for WorkItem name, id, offsetZ and IFC class
  /// – immediately builds the Solid3d and writes it to _SWP3D_&lt;layer&gt;
  /// </summary>
  [CommandMethod("SWEEP_ADD")]
  public void SweepAdd()
  {
    var doc = Application.DocumentManager.MdiActiveDocument;
    if (doc == null) return;
    var ed = doc.Editor;
    var db = doc.Database;

    // 1 ── path ──────────────────────────────────────────────────
    var pathOpts = new PromptEntityOptions(
      "\nSelect sweep path (Polyline, Arc, Circle, Spline): ")
    { AllowNone = false };
    pathOpts.SetRejectMessage("\nSelect a curve entity.");
    pathOpts.AddAllowedClass(typeof(Polyline),   false);
    pathOpts.AddAllowedClass(typeof(Polyline2d), false);
    pathOpts.AddAllowedClass(typeof(Arc),        false);
    pathOpts.AddAllowedClass(typeof(Circle),     false);
    pathOpts.AddAllowedClass(typeof(Spline),     false);

    var pathRes = ed.GetEntity(pathOpts);
    if (pathRes.Status != PromptStatus.OK) return;
    ObjectId pathId = pathRes.ObjectId;

    using (var tr = db.TransactionManager.StartTransaction())
    {
      // The transaction is committed even on the failure branch, since it only read objects and
      // committing avoids the cost of an abort.
      if (!SweepGeomUtils.IsValidCurve(tr, pathId, false, out string err))
      { ed.WriteMessage($"\n[SWEEP_ADD] Invalid path: {err}"); tr.Commit(); return; }

      // Closed state is only reported here; the path is not rejected and the value is not passed
      // on to the build.
      bool closed = IsCurveClosed(
        (Curve)tr.GetObject(pathId, OpenMode.ForRead));
      ed.WriteMessage(closed
        ? "\n  Path is CLOSED — seam will be handled automatically."
        : "\n  Path is open.");
      tr.Commit();
    }

    // 2 ── section ───────────────────────────────────────────────
    var secOpts = new PromptEntityOptions(
      "\nSelect section profile (closed Polyline): ")
    { AllowNone = false };
    secOpts.SetRejectMessage("\nSelect a closed polyline.");
    secOpts.AddAllowedClass(typeof(Polyline),   false);
    secOpts.AddAllowedClass(typeof(Polyline2d), false);

    var secRes = ed.GetEntity(secOpts);
    if (secRes.Status != PromptStatus.OK) return;
    ObjectId sectionId = secRes.ObjectId;

    using (var tr = db.TransactionManager.StartTransaction())
    {
      if (!SweepGeomUtils.IsValidCurve(tr, sectionId, true, out string err))
      { ed.WriteMessage($"\n[SWEEP_ADD] Invalid section: {err}"); tr.Commit(); return; }
      tr.Commit();
    }

    // 3 ── auto-assign WorkItem id ───────────────────────────────
    string nextId  = SweepConstants.NextWorkItemId(db);
    // NextWorkItemId is expected to return an id that starts with "SWP_WI_"; a shorter result
    // would make Substring throw here.
    string suggestedShortId = nextId.Substring("SWP_WI_".Length);  // just the number part

    // 3a ── name ──────────────────────────────────────────────
    var pName = new PromptStringOptions($"\nWorkItem name [{suggestedShortId}]: ")
    {
      AllowSpaces     = true,
      DefaultValue    = suggestedShortId,
      UseDefaultValue = true,
    };
    var rName = ed.GetString(pName);
    if (rName.Status == PromptStatus.Cancel) return;

    // Store canonical name: just the number (e.g. "003")
    string wiName = string.IsNullOrWhiteSpace(rName.StringResult)
      ? suggestedShortId
      : rName.StringResult.Trim();

    // 3b ── id ────────────────────────────────────────────────
    var pId = new PromptStringOptions($"\nWorkItem id [{suggestedShortId}]: ")
    {
      AllowSpaces     = false,
      DefaultValue    = suggestedShortId,
      UseDefaultValue = true,
    };
    var rId = ed.GetString(pId);
    if (rId.Status == PromptStatus.Cancel) return;

    // A blank id falls back to the suggested number. A duplicate of an existing id is not rejected
    // here; what happens to it depends on SweepRegistry.Save.
    string workItemId = string.IsNullOrWhiteSpace(rId.StringResult)
      ? suggestedShortId
      : rId.StringResult.Trim();

    // Always ensure canonical prefix for registry key
    string fullWorkItemId = "SWP_WI_" + workItemId;

    // 4 ── offsetZ (elevation of the section plane) ──────────
    var oPrompt = new PromptDoubleOptions(
      "\nSection offset Z (WCS elevation of section plane) <0.00>: ")
    {
      DefaultValue    = 0.0,
      UseDefaultValue = true,
      AllowNegative   = true,
      AllowZero       = true
    };
    var oRes = ed.GetDouble(oPrompt);
    if (oRes.Status == PromptStatus.Cancel) return;
    double offsetZ = oRes.Value;

    // 5 ── IFC class ─────────────────────────────────────────
    var iOpts = new PromptStringOptions("\nIFC class [IfcBuildingElementProxy]: ")
    { AllowSpaces = false, DefaultValue = "IfcBuildingElementProxy", UseDefaultValue = true };
    var iRes = ed.GetString(iOpts);
    if (iRes.Status == PromptStatus.Cancel) return;
    string ifcClass = string.IsNullOrWhiteSpace(iRes.StringResult)
      ? "IfcBuildingElementProxy" : iRes.StringResult.Trim();

    // 6 ── source layer ──────────────────────────────────────
    string sourceLayer = ResolveCurrentLayer(db);

    var addParams = new SweepAddParams(
      pathId, sectionId,
      wiName, fullWorkItemId, offsetZ,
      ifcClass, sourceLayer);

    // 7 ── execute ───────────────────────────────────────────
    ExecuteSweepAdd(doc, addParams);
  }

  /// <summary>
  /// Executes geometry creation and registry persistence for
  /// <c>SWEEP_ADD</c> using a fully prepared parameter object.
  /// Handles validation, solid generation, registry save,
  /// and document locking.
  /// </summary>
  /// <param name="doc">Target AutoCAD document (must not be null).</param>
  /// <param name="p">Validated parameter object for this operation.</param>
  /// <exception cref="ArgumentNullException">
  /// Thrown if <paramref name="doc"/> or <paramref name="p"/> is null.
  /// </exception>
  /// <exception cref="ArgumentException">
  /// Thrown if required work-item fields fail validation.
  /// </exception>
  public static void ExecuteSweepAdd(Document doc, SweepAddParams p)
  {
    if (doc is null)
      throw new ArgumentNullException(nameof(doc));
    if (p is null)
      throw new ArgumentNullException(nameof(p));

    Editor ed = doc.Editor;
    Database db = doc.Database;

    // The path and section are stored as handle strings, not ObjectIds, because handles stay the
    // same after the drawing is saved and reopened.
    var wi = new SweepWorkItem(
      p.WorkItemId,
      p.WorkItemName,
      p.OffsetZ,
      p.PathId.Handle.ToString(),
      p.SectionId.Handle.ToString(),
      p.IfcClass);

    // Throws ArgumentException with a descriptive message when the
    // WorkItem data is invalid.
    wi.Validate();

    // The document must be locked before the transaction starts, because this method can be called
    // outside a command context, for example from a modeless UI.
    using var docLock = doc.LockDocument();
    using var tr      = db.TransactionManager.StartTransaction();

    try
    {
      string swp3dLayer = SweepGeomUtils.EnsureSwp3DLayer(
        tr, db, p.SourceLayerName);

      // The registry entry is saved before the solid is built, so when BuildSweepSolid returns a
      // null id the commit still keeps the work item and SWEEP_3D can rebuild it later.
      SweepRegistry.Save(tr, db, wi);

      var bt  = (BlockTable)tr.GetObject(
        db.BlockTableId, OpenMode.ForRead);
      var btr = (BlockTableRecord)tr.GetObject(
        bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

      ObjectId solidId = SweepGeomUtils.BuildSweepSolid(
        tr, db, wi, btr, swp3dLayer);

      // Commit runs even when solidId is null; only an exception rolls back both the registry
      // entry and the layer.
      tr.Commit();

      if (!solidId.IsNull)
        ed.WriteMessage(
          $"\n[SWEEP_ADD] '{p.WorkItemId}' ({p.WorkItemName}) created " +
          $"on layer '{swp3dLayer}'.");
      else
        ed.WriteMessage(
          "\n[SWEEP_ADD] WorkItem saved but solid generation failed. " +
          "Run SWEEP_3D to retry.");
    }
    catch (System.Exception ex)
    {
      tr.Abort();
      ed.WriteMessage($"\n[SWEEP_ADD] Error: {ex.Message}");
    }
  }

  // ── SWEEP_3D ──────────────────────────────────────────────────

  /// <summary>
  /// Interactive command: <c>SWEEP_3D</c>
  /// Loads WorkItem(s) from NOD registry and regenerates Solid3d(s)
  /// on _SWP3D_&lt;layer&gt;.
  /// </summary>
  [CommandMethod("SWEEP_3D")]
  public void Sweep3D()
  {
    var doc = Application.DocumentManager.MdiActiveDocument;
    if (doc == null) return;
    var ed = doc.Editor;

    var opts = new PromptStringOptions(
      "\nWorkItem id to regenerate (Enter = all): ")
    { AllowSpaces = false, DefaultValue = string.Empty, UseDefaultValue = true };
    var res = ed.GetString(opts);
    if (res.Status == PromptStatus.Cancel) return;
    string rawId = string.IsNullOrWhiteSpace(res.StringResult) ? null : res.StringResult.Trim();

    // Normalise: accept both "001" and "SWP_WI_001"
    string filterId = rawId == null ? null
      : rawId.StartsWith("SWP_WI_", StringComparison.OrdinalIgnoreCase)
          ? rawId : "SWP_WI_" + rawId;

    ExecuteSweep3D(doc, new Sweep3DParams(filterId));
  }

  /// <summary>
  /// Regenerates sweep solids from stored WorkItems in the NOD registry.
  /// Optionally filters execution to a single WorkItem by ID.
  /// Visual properties of previously existing solids are restored.
  /// </summary>
  public static void ExecuteSweep3D(Document doc, Sweep3DParams p)
  {
    if (doc is null)
      throw new ArgumentNullException(nameof(doc));

    Editor ed = doc.Editor;
    Database db = doc.Database;

    using var docLock = doc.LockDocument();
    using var tr = db.TransactionManager.StartTransaction();

    try
    {
      var all = SweepRegistry.LoadAll(tr, db);
      // A filter id is compared case-insensitively, so "swp_wi_001" matches a stored "SWP_WI_001";
      // with no filter the full registry list is used unchanged.
      var items = p.FilterWorkItemId is not null
        ? (IReadOnlyList<SweepWorkItem>)all.Where(wi =>
            wi.Id.Equals(p.FilterWorkItemId,
                         StringComparison.OrdinalIgnoreCase)).ToList()
        : all;

      if (items.Count == 0)
      {
        ed.WriteMessage("\n[SWEEP_3D] No WorkItems found.");
        tr.Commit();
        return;
      }

      var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
      var ms = (BlockTableRecord)tr.GetObject(
        bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

      int count = 0;
      foreach (SweepWorkItem wi in items)
      {
        // Source layer = the layer where the path polyline lives
        string sourceLayer = ResolveEntityLayer(tr, db, wi.PathHandle);
        string swp3dLayer  = SweepGeomUtils.EnsureSwp3DLayer(tr, db, sourceLayer);

        if (!SweepGeomUtils.TryResolveHandle(
              db, wi.PathHandle,    out _) ||
            !SweepGeomUtils.TryResolveHandle(
              db, wi.SectionHandle, out _))
        {
          ed.WriteMessage(
            $"\n  [{wi.Id}] Warning: path or section handle not found — skipped.");
          continue;
        }

        // Snapshot existing solids + purge
        var visualProps = SweepGeomUtils.SnapshotAndPurgeSolids(
          tr, db, swp3dLayer, wi.Id);

        ObjectId solidId = SweepGeomUtils.BuildSweepSolid(
          tr, db, wi, ms, swp3dLayer);

        if (solidId.IsNull)
        {
          ed.WriteMessage($"\n  [{wi.Id}] Solid generation failed.");
          continue;
        }

        // Restore visual properties if old solid existed
        if (visualProps.TryGetValue(wi.PathHandle, out var savedProps))
          SweepGeomUtils.ApplyVisualProps(tr, solidId, savedProps);

        ed.WriteMessage($"\n  [{wi.Id}] '{wi.Name}' regenerated.");
        count++;
      }

      // One transaction covers every item: a skipped or failed item does not stop the others, but
      // any exception aborts the whole batch, including solids already purged or built earlier in
      // the loop.
      tr.Commit();
      ed.WriteMessage($"\n[SWEEP_3D] Done. {count} solid(s) generated.");
    }
    catch (System.Exception ex)
    {
      tr.Abort();
      ed.WriteMessage($"\n[SWEEP_3D] Error: {ex.Message}");
    }
  }

  // ── SWEEP_EDIT ────────────────────────────────────────────────

  /// <summary>
  /// Interactive command:
  /// <c>SWEEP_EDIT</c>
  /// – selects a sweep solid (or accepts the Id keyword)
  /// – loads the matching WorkItem from the NOD registry
  /// – prompts for new name / offsetZ / IFC class (Enter keeps current value)
  /// – writes the updated WorkItem back to the registry
  /// – regenerates the solid when offsetZ changed
  ///
  /// Keyword <c>Id</c> lets the user type the WorkItem number directly
  /// (e.g. 001) without clicking the model.
  /// </summary>
  [CommandMethod("SWEEP_EDIT")]
  public void SweepEdit()
  {
    var doc = Application.DocumentManager.MdiActiveDocument;
    if (doc == null) return;
    var ed = doc.Editor;
    var db = doc.Database;

    SweepWorkItem wi = null;

    // ── 1. select target ─────────────────────────────────
    var selOpts = new PromptKeywordOptions(
      "\nSelect sweep solid or [Id]: ");
    selOpts.Keywords.Add("Id");
    selOpts.AllowNone = true;

    // With AllowNone, pressing Enter or giving no keyword falls through to entity picking; only
    // the "Id" keyword switches to typed input.
    var selRes = ed.GetKeywords(selOpts);
    if (selRes.Status == PromptStatus.Cancel) return;

    if (selRes.Status == PromptStatus.OK &&
        selRes.StringResult.Equals("Id", StringComparison.OrdinalIgnoreCase))
    {
      // ── 1a. type WorkItem id ──────────────────────────
      var idOpts = new PromptStringOptions(
        "\nEnter WorkItem id (e.g. 001): ")
      { AllowSpaces = false };
      var idRes = ed.GetString(idOpts);
      if (idRes.Status != PromptStatus.OK) return;

      string rawId = idRes.StringResult.Trim();
      if (!rawId.StartsWith("SWP_WI_", System.StringComparison.OrdinalIgnoreCase))
        rawId = "SWP_WI_" + rawId;

      // This read-only lookup uses its own transaction so it is closed before the prompts below;
      // ExecuteSweepEdit reloads the item under the document lock.
      using var tr0 = db.TransactionManager.StartTransaction();
      wi = SweepRegistry.LoadById(tr0, db, rawId);
      tr0.Commit();

      if (wi == null)
      {
        ed.WriteMessage($"\n[SWEEP_EDIT] WorkItem '{rawId}' not found.");
        return;
      }
    }
    else
    {
      // ── 1b. click on 3D solid ────────────────────────
      var entOpts = new PromptEntityOptions(
        "\nClick a sweep solid (Solid3d on _SWP3D layer): ")
      { AllowNone = false };
      entOpts.SetRejectMessage("\nSelect a 3D solid.");
      entOpts.AddAllowedClass(typeof(Solid3d), exactMatch: true);

      var entRes = ed.GetEntity(entOpts);
      if (entRes.Status != PromptStatus.OK) return;

      // Read WorkItem id from the solid XRecord tag
      using var tr0 = db.TransactionManager.StartTransaction();
      // A solid without a tag gives null, which covers solids on the _SWP3D layer that were not
      // made by this module.
      string workItemId = SweepSolidTag.ReadWorkItemId(tr0, entRes.ObjectId);
      tr0.Commit();

      if (workItemId == null)
      {
        ed.WriteMessage(
          "\n[SWEEP_EDIT] Selected solid has no Sweep BIM tag.");
        return;
      }

      using var tr1 = db.TransactionManager.StartTransaction();
      wi = SweepRegistry.LoadById(tr1, db, workItemId);
      tr1.Commit();

      if (wi == null)
      {
        ed.WriteMessage(
          $"\n[SWEEP_EDIT] WorkItem '{workItemId}' not found in NOD.");
        return;
      }
    }

    string sTag = ShortWorkItemId(wi.Id);
    ed.WriteMessage(
      $"\n── Editing WorkItem {sTag}: '{wi.Name}' ──" +
      $"\n   OffsetZ={wi.OffsetZ:F3}  IFC={wi.IfcClass}" +
      $"\n   Path={wi.PathHandle}  Section={wi.SectionHandle}");

    // ── 2. new name ──────────────────────────────────────
    var pName = new PromptStringOptions(
      $"\nNew name [{wi.Name}]: ")
    {
      AllowSpaces     = true,
      DefaultValue    = wi.Name,
      UseDefaultValue = true,
    };
    var rName = ed.GetString(pName);
    if (rName.Status == PromptStatus.Cancel) return;

    // Null means keep the current value: either the input was blank or it matches the stored name
    // after trimming.
    string newName = string.IsNullOrWhiteSpace(rName.StringResult)
      ? null : rName.StringResult.Trim() == wi.Name ? null : rName.StringResult.Trim();

    // ── 3. new offsetZ ───────────────────────────────────
    var pZ = new PromptDoubleOptions(
      $"\nNew offset Z [{wi.OffsetZ:F3}]: ")
    {
      DefaultValue    = wi.OffsetZ,
      UseDefaultValue = true,
      AllowNegative   = true,
      AllowZero       = true
    };
    var rZ = ed.GetDouble(pZ);
    if (rZ.Status == PromptStatus.Cancel) return;

    // Values within 1e-9 of the stored offset count as unchanged, so pressing Enter on the default
    // never triggers a rebuild even when the value does not round-trip exactly.
    double? newOffsetZ = Math.Abs(rZ.Value - wi.OffsetZ) < 1e-9
      ? (double?)null : rZ.Value;

    // ── 4. new IFC class ─────────────────────────────────
    var pIfc = new PromptStringOptions(
      $"\nNew IFC class [{wi.IfcClass}]: ")
    {
      AllowSpaces     = false,
      DefaultValue    = wi.IfcClass,
      UseDefaultValue = true,
    };
    var rIfc = ed.GetString(pIfc);
    if (rIfc.Status == PromptStatus.Cancel) return;

    // Same rule as the name: blank or unchanged input gives null, so the registry keeps the stored
    // IFC class.
    string newIfc = string.IsNullOrWhiteSpace(rIfc.StringResult)
      ? null : rIfc.StringResult.Trim() == wi.IfcClass ? null : rIfc.StringResult.Trim();

    // ── 5. check any change made ─────────────────────────
    bool anyChange = newOffsetZ.HasValue || newName != null || newIfc != null;
    if (!anyChange)
    {
      ed.WriteMessage("\n[SWEEP_EDIT] No changes made.");
      return;
    }

    // ── 6. should we regenerate the solid? ───────────────
    bool doRegen = newOffsetZ.HasValue;  // geometry changed

    var editParams = new SweepEditParams(
      wi.Id, newName, newOffsetZ, newIfc, doRegen);

    ExecuteSweepEdit(doc, editParams);
  }

  /// <summary>
  /// Executes registry update and optional solid regeneration
  /// for <c>SWEEP_EDIT</c> using a fully prepared parameter object.
  /// </summary>
  /// <param name="doc">Target AutoCAD document (must not be null).</param>
  /// <param name="p">Validated parameter object for this operation.</param>
  /// <exception cref="ArgumentNullException">
  /// Thrown if <paramref name="doc"/> or <paramref name="p"/> is null.
  /// </exception>
  public static void ExecuteSweepEdit(Document doc, SweepEditParams p)
  {
    if (doc is null)
      throw new ArgumentNullException(nameof(doc));
    if (p is null)
      throw new ArgumentNullException(nameof(p));

    Editor ed = doc.Editor;
    Database db = doc.Database;

    using var docLock = doc.LockDocument();
    using var tr      = db.TransactionManager.StartTransaction();

    try
    {
      SweepWorkItem existing = SweepRegistry.LoadById(tr, db, p.WorkItemId);
      if (existing is null)
      {
        ed.WriteMessage(
          $"\n[SWEEP_EDIT] WorkItem '{p.WorkItemId}' not found.");
        tr.Abort();
        return;
      }

      // A null field in the edit parameters keeps the stored value, so only the fields the user
      // actually changed are overwritten; Id and both handles always stay as stored.
      var updated = existing with
      {
        Name     = p.NewName     ?? existing.Name,
        OffsetZ  = p.NewOffsetZ  ?? existing.OffsetZ,
        IfcClass = p.NewIfcClass ?? existing.IfcClass,
      };

      SweepRegistry.Save(tr, db, updated);
      // The registry change is committed and this transaction is disposed only when the block
      // ends, which comes before the regeneration below opens its own lock and transaction.
      tr.Commit();

      string sId = ShortWorkItemId(updated.Id);
      ed.WriteMessage(
        $"\n[SWEEP_EDIT] WorkItem {sId} updated: " +
        $"Name='{updated.Name}'  OffsetZ={updated.OffsetZ:F3}  IFC={updated.IfcClass}");
    }
    catch (System.Exception ex)
    {
      tr.Abort();
      ed.WriteMessage($"\n[SWEEP_EDIT] Error: {ex.Message}");
      return;
    }

    // Only an offset change asks for a rebuild; a name or IFC class change updates the registry
    // and leaves the existing solid as it is.
    if (p.RegenerateAfterEdit)
    {
      ed.WriteMessage($"\n[SWEEP_EDIT] Regenerating solid for '{p.WorkItemId}'...");
      // Regeneration goes through the SWEEP_3D path with this id as the filter, so only this
      // item's solid is purged and rebuilt.
      ExecuteSweep3D(doc, new Sweep3DParams(p.WorkItemId));
    }
  }

  // ── SWEEP_LIST ────────────────────────────────────────────────

  /// <summary>
  /// Interactive command: <c>SWEEP_LIST</c>
  /// Prints a table of all WorkItems stored in the NOD registry.
  /// </summary>
  [CommandMethod("SWEEP_LIST")]
  public void SweepList()
  {
    var doc = Application.DocumentManager.MdiActiveDocument;
    if (doc == null) return;
    var ed = doc.Editor;
    var db = doc.Database;

    using var tr = db.TransactionManager.StartTransaction();
    var items = SweepRegistry.LoadAll(tr, db);
    tr.Commit();

    if (items.Count == 0)
    {
      ed.WriteMessage(
        "\n[SWEEP_LIST] No sweep work items found in this drawing.");
      return;
    }

    ed.WriteMessage("\n");
    ed.WriteMessage("\n╔══════════════════════════════════════════════════════════════════════════╗");
    ed.WriteMessage("\n║  EvroTec SWEEP – Work Item Schedule                                       ║");
    ed.WriteMessage("\n╠══════════╦══════════════════════╦═════════╦══════════════════╦══════════╣");
    ed.WriteMessage("\n║  ID      ║  Name                ║ OffsetZ ║  IFC Class       ║  Path    ║");
    ed.WriteMessage("\n╠══════════╬══════════════════════╬═════════╬══════════════════╬══════════╣");

    // Items are sorted by the full id string, so zero-padded numbers such as "002" and "010" sort
    // in numeric order.
    foreach (SweepWorkItem wi in items.OrderBy(x => x.Id))
      {
        string sId = ShortWorkItemId(wi.Id);
        ed.WriteMessage(
          $"\n║ {sId,-8} ║ {wi.Name,-20} ║ {wi.OffsetZ,7:F3} ║ {wi.IfcClass,-16} ║ {wi.PathHandle,-8} ║");
        ed.WriteMessage(
          $"\n║          ║  Section: {wi.SectionHandle,-59} ║");
      }

    ed.WriteMessage("\n╚══════════╩══════════════════════╩═════════╩══════════════════╩══════════╝");
    ed.WriteMessage($"\n  Total: {items.Count} work item(s).\n");
  }

  // ── private helpers ───────────────────────────────────────────

  // The "SWP_WI_" prefix is cut off for display; an id stored without it is shown as is.
  private static string ShortWorkItemId(string id) =>
    id.StartsWith("SWP_WI_") ? id.Substring("SWP_WI_".Length) : id;

  private static string ResolveCurrentLayer(Database db)
  {
    try
    {
      // An open-close transaction reads the current layer without depending on any outer
      // transaction.
      using var ot = db.TransactionManager.StartOpenCloseTransaction();
      var ltr = (LayerTableRecord)ot.GetObject(
        db.Clayer, OpenMode.ForRead);
      return ltr.Name;
    }
    catch { return "0"; }
  }

  private static string ResolveEntityLayer(
    Transaction tr, Database db, string handleStr)
  {
    try
    {
      // An unresolved or erased path handle gives "0", so the solid's layer is then derived from
      // layer "0".
      if (!SweepGeomUtils.TryResolveHandle(db, handleStr, out ObjectId id))
        return "0";
      return ((Entity)tr.GetObject(id, OpenMode.ForRead)).Layer;
    }
    catch { return "0"; }
  }

  /// <summary>Returns true if the curve is a closed Polyline / Polyline2d / Circle.</summary>
  private static bool IsCurveClosed(Curve curve)
  {
    if (curve is Polyline   pl  ) return pl.Closed;
    if (curve is Polyline2d pl2d) return pl2d.Closed;
    if (curve is Circle        ) return true;
    return false;
  }
}
