// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Surface
    {
        /// <summary>
        /// Makes a LoftedSurface ruled through the cross sections (guides and path are not followed) and, when addToDb,
        /// appends it to the model space of the working database (in its own transaction) and returns its id; otherwise
        /// ObjectId.Null.
        /// </summary>
        public static ObjectId CreateLoftedSurface(LoftProfile[] crossSections, LoftProfile[] guideCurves, LoftProfile pathCurve, LoftOptions options, bool addToDb)
        {
            if (crossSections == null) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Loft: no cross sections.");
            var surface = new LoftedSurface();
            surface.SetSections(crossSections);
            if (!addToDb) return ObjectId.Null;
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ObjectId id = ms.AppendEntity(surface);
                tr.AddNewlyCreatedDBObject(surface, true);
                tr.Commit();
                return id;
            }
        }

        /// <summary>Joins other into this surface (the stand-in keeps the surfaces' data as they are).</summary>
        public virtual void BooleanUnion(Surface other)
        {
            if (other == null) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "BooleanUnion: no surface.");
            NotifyModified();
        }
    }
}
