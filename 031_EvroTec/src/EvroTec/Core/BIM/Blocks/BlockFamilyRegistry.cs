using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Blocks
{
    /// <summary>
    /// The block families of a drawing: named block definitions (not layouts, anonymous blocks or xrefs) usable
    /// as window/door families, with the dynamic parameters they expose.
    /// </summary>
    public static class BlockFamilyRegistry
    {
        private static readonly string[] WidthNames  = { "Width", "Larghezza", "W", "L" };
        private static readonly string[] HeightNames = { "Height", "Altezza", "H" };
        private static readonly string[] DepthNames  = { "Depth", "Profondita", "Profondità", "Spessore", "D", "P" };

        public static List<FamilyInfo> ScanFamilies(Database db)
        {
            var result = new List<FamilyInfo>();
            using var tr = db.TransactionManager.StartTransaction();
            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            foreach (ObjectId id in bt)
            {
                var btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
                if (!IsFamilyRecord(btr)) continue;

                int count = 0; bool has3D = false;
                foreach (ObjectId eid in btr)
                {
                    count++;
                    if (tr.GetObject(eid, OpenMode.ForRead) is Solid3d or SubDMesh or PolyFaceMesh) has3D = true;
                }
                bool hasW = false, hasH = false, hasD = false, hasFlip = false;
                if (btr.IsDynamicBlock)
                {
                    // The parameters a reference of the family would expose.
                    using var probe = new BlockReference(Point3d.Origin, id);
                    foreach (DynamicBlockReferenceProperty p in probe.DynamicBlockReferencePropertyCollection)
                    {
                        hasW |= Matches(p.PropertyName, WidthNames);
                        hasH |= Matches(p.PropertyName, HeightNames);
                        hasD |= Matches(p.PropertyName, DepthNames);
                        hasFlip |= DynamicBlockInserter.IsFlipProperty(p);
                    }
                }
                result.Add(new FamilyInfo { BlockName = btr.Name, HasWidth = hasW, HasHeight = hasH, HasDepth = hasD, HasFlip = hasFlip, EntityCount = count, Has3D = has3D });
            }
            tr.Commit();
            return result;
        }

        /// <summary>True when the drawing holds a usable definition of the block.</summary>
        public static bool IsAvailable(Database db, Transaction tr, string blockName)
        {
            if (string.IsNullOrEmpty(blockName)) return false;
            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            if (!bt.Has(blockName)) return false;
            var btr = (BlockTableRecord)tr.GetObject(bt[blockName], OpenMode.ForRead);
            return !btr.IsErased && IsFamilyRecord(btr);
        }

        private static bool IsFamilyRecord(BlockTableRecord btr) =>
            !btr.IsLayout && !btr.IsAnonymous && !btr.IsFromExternalReference && !btr.IsErased;

        private static bool Matches(string name, string[] names)
        {
            foreach (var n in names) if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
    }
}
