// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
// The COM view of a drawing's database as 017 (through 014's block manager) uses it: the block collection, listed
// by name and ObjectID, a block added by name at a base point, and a block found again from its ObjectID. The
// blocks are the drawing's own block table records; the entity-adding members of a COM block are not kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Interop.Common
{
    public class AcadComDatabase : AcadDatabase
    {
        private readonly Database m_db;

        public AcadComDatabase(Database db)
        {
            m_db = db;
            Blocks = new AcadComBlocks(db);
        }

        public AcadBlocks Blocks { get; set; }
        public AcadGroups Groups { get; set; }
        public AcadObject HandleToObject { get; set; }
        public AcadLayers Layers { get; set; }
        public AcadModelSpace ModelSpace { get; set; }
        public AcadPaperSpace PaperSpace { get; set; }
        public string Handle { get; set; }
        public long ObjectID { get; set; }

        /// <summary>The block whose ObjectID is arg (null for any other object).</summary>
        public AcadObject ObjectIdToObject(long arg) =>
            new ObjectId(new IntPtr(arg)).Target is BlockTableRecord cRecord ? new AcadComBlock(cRecord) : null;
    }

    public class AcadComBlocks : AcadBlocks
    {
        private readonly Database m_db;

        public AcadComBlocks(Database db) { m_db = db; }

        public AcadBlock Item { get; set; }

        private BlockTable Table => (BlockTable)m_db.BlockTableId.Target;

        /// <summary>The block of that name (the existing one when the name is taken), based at the point.</summary>
        public AcadBlock Add(double[] doubles, string name)
        {
            BlockTable cTable = Table;
            if (cTable.Has(name)) return new AcadComBlock((BlockTableRecord)cTable[name].Target);
            var cRecord = new BlockTableRecord { Name = name, Origin = new Point3d(doubles[0], doubles[1], doubles[2]) };
            cTable.Add(cRecord);
            return new AcadComBlock(cRecord);
        }

        public IEnumerator<AcadBlock> GetEnumerator() =>
            Table.Cast<ObjectId>().Select(id => id.Target).OfType<BlockTableRecord>().Where(r => !r.IsErased)
                 .Select(r => (AcadBlock)new AcadComBlock(r)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AcadComBlock : AcadBlock
    {
        private readonly BlockTableRecord m_cRecord;

        public AcadComBlock(BlockTableRecord cRecord) { m_cRecord = cRecord; }

        public string Name { get => m_cRecord.Name; set => m_cRecord.Name = value; }
        public bool Explodable { get => m_cRecord.Explodable; set => m_cRecord.Explodable = value; }
        public long ObjectID { get => m_cRecord.UnmanagedObject.ToInt64(); set { } }
        public string Handle { get => m_cRecord.Handle.ToString(); set { } }
        public int Count { get => m_cRecord.Cast<ObjectId>().Count(); set { } }

        private static NotSupportedException NotKept() => new NotSupportedException("COM entities are not kept in the AutoCAD stand-in.");
        public Acad3DFace Add3DFace(double[] doubles, double[] doubles1, double[] doubles2, double[] doubles3) => throw NotKept();
        public Acad3DPolyline Add3DPoly(double[] doubles) => throw NotKept();
        public AcadArc AddArc(double[] doubles, double value, double value2, double value3) => throw NotKept();
        public Acad3DSolid AddBox() => throw NotKept();
        public AcadCircle AddCircle(double[] doubles, double value) => throw NotKept();
        public AcadEllipse AddEllipse() => throw NotKept();
        public Acad3DSolid AddExtrudedSolid(AcadRegion acadRegion, double value, double value2) => throw NotKept();
        public AcadHatch AddHatch() => throw NotKept();
        public AcadLWPolyline AddLightWeightPolyline() => throw NotKept();
        public AcadLine AddLine(double[] doubles, double[] doubles1) => throw NotKept();
        public AcadMText AddMText() => throw NotKept();
        public AcadPoint AddPoint(double[] doubles) => throw NotKept();
        public AcadPolyfaceMesh AddPolyfaceMesh() => throw NotKept();
        public AcadPolyline AddPolyline(double[] doubles) => throw NotKept();
        public AcadRasterImage AddRaster(string name, double[] doubles, double value, double value3) => throw NotKept();
        public AcadSolid AddSolid() => throw NotKept();
        public AcadSpline AddSpline() => throw NotKept();
        public AcadText AddText(string name, double[] doubles, double value) => throw NotKept();
        public AcadBlockReference InsertBlock() => throw NotKept();
        public AcadEntity Item(int index) => throw NotKept();
        public IEnumerator<AcadEntity> GetEnumerator() => Enumerable.Empty<AcadEntity>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
