using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// The data of a placed BIM_PLOT block, kept in the block reference's extension dictionary under
/// "BIM_PLOT_DATA"; BIM_PLOT_UPDATE reads it to rebuild the block in place.
/// </summary>
public static class PlotBlockRepository
{
    private const string KEY = "BIM_PLOT_DATA";

    public sealed class PlotData
    {
        public string SourceLayer { get; set; } = "";
        public int ScaleDenominator { get; set; }
        public Point3d InsertionPoint { get; set; }
        public string BlockDefName { get; set; } = "";
        public string ProfileName { get; set; } = "";
    }

    public static void Write(Transaction tr, ObjectId blockRefId, PlotData data)
    {
        var ent = (Entity)tr.GetObject(blockRefId, OpenMode.ForWrite);
        ent.CreateExtensionDictionary();
        var xd = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
        var rb = new ResultBuffer(
            new TypedValue((int)DxfCode.Text, data.SourceLayer),
            new TypedValue((int)DxfCode.Int32, data.ScaleDenominator),
            new TypedValue((int)DxfCode.XCoordinate, data.InsertionPoint),
            new TypedValue((int)DxfCode.Text, data.BlockDefName),
            new TypedValue((int)DxfCode.Text, data.ProfileName));
        if (xd.Contains(KEY))
        {
            var xr = (Xrecord)tr.GetObject(xd.GetAt(KEY), OpenMode.ForWrite);
            xr.Data = rb;
        }
        else
        {
            var xr = new Xrecord { Data = rb };
            xd.SetAt(KEY, xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }
    }

    public static bool HasPlotData(Transaction tr, ObjectId blockRefId)
    {
        var ent = tr.GetObject(blockRefId, OpenMode.ForRead) as Entity;
        if (ent == null || ent.ExtensionDictionary.IsNull) return false;
        var xd = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
        return xd.Contains(KEY);
    }

    /// <summary>The stored data, or null when the block has none or it is unreadable.</summary>
    public static PlotData? Read(Transaction tr, ObjectId blockRefId)
    {
        if (!HasPlotData(tr, blockRefId)) return null;
        var ent = (Entity)tr.GetObject(blockRefId, OpenMode.ForRead);
        var xd = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
        var v = ((Xrecord)tr.GetObject(xd.GetAt(KEY), OpenMode.ForRead)).Data?.AsArray();
        if (v == null || v.Length < 5) return null;
        return new PlotData
        {
            SourceLayer = v[0].Value as string ?? "",
            ScaleDenominator = Convert.ToInt32(v[1].Value),
            InsertionPoint = v[2].Value is Point3d p ? p : Point3d.Origin,
            BlockDefName = v[3].Value as string ?? "",
            ProfileName = v[4].Value as string ?? "",
        };
    }
}
