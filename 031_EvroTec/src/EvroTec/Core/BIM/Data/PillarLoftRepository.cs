using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Persistence of the loft pillar/roof groups (PILLAR_LOFT): one Xrecord per group in the named objects
    /// dictionary "EVROTEC_PILLAR_LOFT" (group id, type, source layer, shell, then handle/offset/order per
    /// section); the generated solids carry their group id in the extension dictionary ("PILLAR_LOFT_GROUP").
    /// </summary>
    public static class PillarLoftRepository
    {
        private const string DICT = "EVROTEC_PILLAR_LOFT";
        private const string SOLID_KEY = "PILLAR_LOFT_GROUP";

        /// <summary>A new group id for the layer: "PL_&lt;layer&gt;_&lt;n&gt;", n one above the highest in use.</summary>
        public static string GenerateGroupId(Database db, Transaction tr, string layer)
        {
            string prefix = "PL_" + layer + "_";
            int max = 0;
            var dict = GetDict(db, tr, false);
            if (dict != null)
                foreach (DBDictionaryEntry e in dict)
                    if (e.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                        && int.TryParse(e.Key.Substring(prefix.Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
                        max = Math.Max(max, n);
            return prefix + (max + 1).ToString(CultureInfo.InvariantCulture);
        }

        public static void Save(Transaction tr, Database db, PillarLoftModel model)
        {
            var dict = GetDict(db, tr, true)!;
            var rb = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, model.GroupId),
                new TypedValue((int)DxfCode.Int16, (short)model.Type),
                new TypedValue((int)DxfCode.Text, model.SourceLayer ?? ""),
                new TypedValue((int)DxfCode.Int16, (short)(model.ShellEnabled ? 1 : 0)),
                new TypedValue((int)DxfCode.Real, model.ShellThickness));
            foreach (var s in model.Sections)
            {
                rb.Add(new TypedValue((int)DxfCode.Text, s.CurveHandle.ToString("X", CultureInfo.InvariantCulture)));
                rb.Add(new TypedValue((int)DxfCode.Real, s.OffsetZ));
                rb.Add(new TypedValue((int)DxfCode.Int32, s.Order));
            }
            if (dict.Contains(model.GroupId))
                ((Xrecord)tr.GetObject(dict.GetAt(model.GroupId), OpenMode.ForWrite)).Data = rb;
            else
            {
                var xr = new Xrecord { Data = rb };
                dict.SetAt(model.GroupId, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
        }

        /// <summary>The groups whose source layer is <paramref name="layer"/>, in id order.</summary>
        public static List<PillarLoftModel> GetGroupsOnLayer(Database db, Transaction tr, string layer)
        {
            var list = new List<PillarLoftModel>();
            var dict = GetDict(db, tr, false);
            if (dict == null) return list;
            foreach (DBDictionaryEntry e in dict)
            {
                var m = Parse(((Xrecord)tr.GetObject(e.Value, OpenMode.ForRead)).Data);
                if (m != null && string.Equals(m.SourceLayer, layer, StringComparison.OrdinalIgnoreCase)) list.Add(m);
            }
            list.Sort((a, b) => string.CompareOrdinal(a.GroupId, b.GroupId));
            return list;
        }

        /// <summary>The group one of whose sections is the curve; null when it belongs to none.</summary>
        public static (string gid, PillarLoftModel model)? LoadFromCurve(Transaction tr, ObjectId curveId)
        {
            if (curveId.IsNull) return null;
            Database db = curveId.Database;
            long handle = curveId.Handle.Value;
            var dict = GetDict(db, tr, false);
            if (dict == null) return null;
            foreach (DBDictionaryEntry e in dict)
            {
                var m = Parse(((Xrecord)tr.GetObject(e.Value, OpenMode.ForRead)).Data);
                if (m != null && m.Sections.Exists(s => s.CurveHandle == handle)) return (m.GroupId, m);
            }
            return null;
        }

        /// <summary>Removes the group's record (the solids and shell entry are removed by the caller).</summary>
        public static void PurgeGroup(Transaction tr, Database db, string layer, string groupId)
        {
            var dict = GetDict(db, tr, false);
            if (dict == null || !dict.Contains(groupId)) return;
            var xr = (Xrecord)tr.GetObject(dict.GetAt(groupId), OpenMode.ForWrite);
            var m = Parse(xr.Data);
            if (m != null && !string.Equals(m.SourceLayer, layer, StringComparison.OrdinalIgnoreCase)) return;
            dict.UpgradeOpen();
            dict.Remove(groupId);
            xr.Erase();
        }

        /// <summary>The object of the handle in the drawing; ObjectId.Null when absent or erased.</summary>
        public static ObjectId HandleToObjectId(Database db, long handle)
        {
            try
            {
                return db.TryGetObjectId(new Handle(handle), out ObjectId id) && !id.IsErased ? id : ObjectId.Null;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception) { return ObjectId.Null; }
        }

        public static void TagSolid(Transaction tr, ObjectId solidId, string groupId)
        {
            var ent = (Entity)tr.GetObject(solidId, OpenMode.ForWrite);
            ent.CreateExtensionDictionary();
            var xd = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            var rb = new ResultBuffer(new TypedValue((int)DxfCode.Text, groupId));
            if (xd.Contains(SOLID_KEY)) ((Xrecord)tr.GetObject(xd.GetAt(SOLID_KEY), OpenMode.ForWrite)).Data = rb;
            else { var xr = new Xrecord { Data = rb }; xd.SetAt(SOLID_KEY, xr); tr.AddNewlyCreatedDBObject(xr, true); }
        }

        /// <summary>The group id a solid was tagged with; null when untagged.</summary>
        public static string? ReadSolidGroupId(Transaction tr, ObjectId solidId)
        {
            var ent = tr.GetObject(solidId, OpenMode.ForRead) as Entity;
            if (ent == null || ent.ExtensionDictionary.IsNull) return null;
            var xd = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
            if (!xd.Contains(SOLID_KEY)) return null;
            var v = ((Xrecord)tr.GetObject(xd.GetAt(SOLID_KEY), OpenMode.ForRead)).Data?.AsArray();
            return v != null && v.Length > 0 ? v[0].Value as string : null;
        }

        private static PillarLoftModel? Parse(ResultBuffer? data)
        {
            var v = data?.AsArray();
            if (v == null || v.Length < 5) return null;
            var m = new PillarLoftModel
            {
                GroupId = v[0].Value as string ?? "",
                Type = (LoftType)Convert.ToInt32(v[1].Value, CultureInfo.InvariantCulture),
                SourceLayer = v[2].Value as string ?? "",
                ShellEnabled = Convert.ToInt32(v[3].Value, CultureInfo.InvariantCulture) != 0,
                ShellThickness = Convert.ToDouble(v[4].Value, CultureInfo.InvariantCulture),
            };
            for (int i = 5; i + 2 < v.Length; i += 3)
                m.Sections.Add(new LoftSectionRef
                {
                    CurveHandle = long.Parse((string)v[i].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture),
                    OffsetZ = Convert.ToDouble(v[i + 1].Value, CultureInfo.InvariantCulture),
                    Order = Convert.ToInt32(v[i + 2].Value, CultureInfo.InvariantCulture),
                });
            return m;
        }

        private static DBDictionary? GetDict(Database db, Transaction tr, bool create)
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (nod.Contains(DICT)) return (DBDictionary)tr.GetObject(nod.GetAt(DICT), create ? OpenMode.ForWrite : OpenMode.ForRead);
            if (!create) return null;
            nod.UpgradeOpen();
            var d = new DBDictionary();
            nod.SetAt(DICT, d);
            tr.AddNewlyCreatedDBObject(d, true);
            return d;
        }
    }
}
