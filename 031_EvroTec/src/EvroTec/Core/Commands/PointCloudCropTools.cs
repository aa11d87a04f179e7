using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using EvroTec.Modules.PointCloud;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.Commands;

/// <summary>
/// "Clear crops" of the road-maker panel: removes the plan crop of every layer (record and marker, as
/// PCLOUDCROP_CLEAR does for the current layer) and clears the cropping of every point cloud in model space.
/// </summary>
public static class PointCloudCropTools
{
    private const string RootDictKey = "MelteRex_BIM_Data";
    private const string BoxSuffix = "_PCSBOX";

    public static int ClearAllCropsCommand()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return 0;
        var db = doc.Database;
        int layers = 0, clouds = 0;

        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (nod.Contains(RootDictKey))
            {
                var root = (DBDictionary)tr.GetObject(nod.GetAt(RootDictKey), OpenMode.ForRead);
                var cropLayers = new List<string>();
                foreach (DBDictionaryEntry e in root)
                    if (e.Key.EndsWith(BoxSuffix, StringComparison.Ordinal))
                        cropLayers.Add(e.Key.Substring(0, e.Key.Length - BoxSuffix.Length));
                foreach (string layer in cropLayers)
                {
                    var data = PointCloudPlanCropManager.EnsureLoaded(db, layer);
                    PointCloudPlanCropManager.RemoveXRecord(db, tr, layer, data?.MarkerHandle ?? "");
                    layers++;
                }
            }

            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is not PointCloudEx) continue;
                PointCloudPlanCropManager.ClearCrops((PointCloudEx)tr.GetObject(id, OpenMode.ForWrite));
                clouds++;
            }
            tr.Commit();
        }
        doc.Editor.WriteMessage($"\n[EvroTec] Crop rimossi: {layers} layer, {clouds} nuvole.");
        return layers;
    }
}
