using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Fixture;

/// <summary>
/// Marker on a generated prism, stored in its extension dictionary.
/// Format: <c>BIM_TAG</c> = <c>"Fixture"</c>, <c>IFC_CLASS</c>, <c>BASE_ELEVATION</c>,
/// <c>WI_ID</c> (work item id), <c>SRC_HANDLE</c> (source polyline).
/// </summary>
public static class FixtureSolidTag
{
    /// <summary>Writes the tag on the created Solid3d.</summary>
    public static void Write(
        Transaction tr,
        ObjectId solidId,
        string ifcClass,
        double baseElevation,
        string workItemId,
        string sourceHandle)
    {
        // The other arguments are written as given; none is validated.
        if (tr is null) throw new ArgumentNullException(nameof(tr));

        var solid = (Solid3d)tr.GetObject(solidId, OpenMode.ForWrite);
        // Ensures the dictionary exists before opening it, as FixtureEntityLink.Write does.
        solid.CreateExtensionDictionary();
        var extDict = (DBDictionary)tr.GetObject(solid.ExtensionDictionary, OpenMode.ForWrite);
        // Positional layout: tag, IFC class, base elevation, work item id, source handle; readers
        // must use this order.
        var rb = new ResultBuffer(
            new TypedValue(1, "Fixture"),                        // BIM_TAG
            new TypedValue(1, ifcClass),
            new TypedValue(40, baseElevation),
            new TypedValue(1, workItemId),
            new TypedValue(1, sourceHandle));
        // Rewriting an existing tag replaces all five values at once, so re-tagging a solid never
        // leaves stale fields.
        if (extDict.Contains(FixtureConstants.BimTagKey))
        {
            var existing = (Xrecord)tr.GetObject(extDict.GetAt(FixtureConstants.BimTagKey), OpenMode.ForWrite);
            existing.Data = rb;
        }
        else
        {
            var xrec = new Xrecord { Data = rb };
            extDict.SetAt(FixtureConstants.BimTagKey, xrec);
            tr.AddNewlyCreatedDBObject(xrec, true);
        }
    }
}
