using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Sweep
{
    /// <summary>
    /// Shared constants for the Sweep module.
    /// </summary>
    public static class SweepConstants
    {
        /// <summary>Appended to the source layer name to create an isolated 3D solid layer.</summary>
        public const string LayerSuffix3D = "_SWP3D";

        /// <summary>Prefix for SWP work-item keys in NOD.</summary>
        public const string NodWorkItemPrefix = "SWP_WI_";

        /// <summary>Key used by SweepSolidTag inside the Solid3d extension dictionary.</summary>
        public const string BimTagKey = "BIM_TAG";

        /// <summary>BimElementType value stored in BIM_TAG for sweep solids.</summary>
        public const string BimElementType = "Sweep";

        /// <summary>Default IFC class for the Phase-2 deferred solid.</summary>
        public const string DefaultIfcClass = "IfcBuildingElementProxy";

        /// <summary>XData registered appname for sweep source-entity metadata.</summary>
        public const string XDataAppName = "EVROTEC_SWP";

        /// <summary>
        /// The next id is one more than the highest numeric suffix among the NOD keys with the
        /// prefix. For example, keys "SWP_WI_007" and "SWP_WI_012" give "SWP_WI_013".
        /// </summary>
        public static string NextWorkItemId(Database db)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));

            int maxSeq = 0;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)tr.GetObject(
                    db.NamedObjectsDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry e in nod)
                {
                    if (!e.Key.StartsWith(NodWorkItemPrefix,
                            StringComparison.OrdinalIgnoreCase)) continue;
                    // Keys with non-numeric suffixes are ignored. An empty dictionary yields
                    // "SWP_WI_001".
                    if (int.TryParse(e.Key[NodWorkItemPrefix.Length..], out int seq)
                        && seq > maxSeq) maxSeq = seq;
                }
                // Committing a read-only transaction avoids the abort cost. Nothing is written.
                tr.Commit();
            }
            // D3 pads to at least three digits. From 1000 on the ids grow wider and still parse.
            return $"{NodWorkItemPrefix}{maxSeq + 1:D3}";
        }
    }
}
