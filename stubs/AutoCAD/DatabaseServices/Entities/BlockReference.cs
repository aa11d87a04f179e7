// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>An insertion of a block: position, rotation about the normal and scale factors.</summary>
    public partial class BlockReference : Entity
    {
        public BlockReference() { }
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }

        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public UnitsValue BlockUnit { get; set; }
        public double UnitFactor => 1;
        public AttributeCollection AttributeCollection { get; } = new AttributeCollection();
        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection { get; } = new DynamicBlockReferencePropertyCollection();
        public bool IsDynamicBlock => false;
        public ObjectId DynamicBlockTableRecord => BlockTableRecord;
        public ObjectId AnonymousBlockTableRecord => ObjectId.Null;
        public string Name => (BlockTableRecord.Database?.Lookup(BlockTableRecord) as BlockTableRecord)?.Name ?? "";
        public void ResetBlock() { }

        /// <summary>Block coordinates to world: scale, rotate about the normal, move to the position.</summary>
        public Matrix3d BlockTransform
        {
            get
            {
                var scale = new Matrix3d(new double[] { ScaleFactors.X, 0, 0, 0, 0, ScaleFactors.Y, 0, 0, 0, 0, ScaleFactors.Z, 0, 0, 0, 0, 1 });
                return Matrix3d.Displacement(Position.GetAsVector()) * Matrix3d.PlaneToWorld(Normal) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin) * scale;
            }
        }

        private IEnumerable<Entity> BlockEntities =>
            BlockTableRecord.Database?.Lookup(BlockTableRecord) is BlockTableRecord btr
                ? btr.EntityIds.Select(id => btr.Database.Lookup(id)).OfType<Entity>().Where(e => !e.IsErased && !(e is AttributeDefinition))
                : Enumerable.Empty<Entity>();

        internal override IEnumerable<Point3d> ExtentsPoints()
        {
            Matrix3d m = BlockTransform;
            foreach (Entity e in BlockEntities)
            {
                Extents3d x;
                try { x = e.GeometricExtents; } catch (Runtime.Exception) { continue; }
                x.TransformBy(m);
                yield return x.MinPoint; yield return x.MaxPoint;
            }
        }

        /// <summary>Copies of the block's entities, placed as this reference places them.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            Matrix3d m = BlockTransform;
            foreach (Entity e in BlockEntities) entitySet.Add(e.GetTransformedCopy(m));
        }

        public ObjectIdCollection ExplodeToOwnerSpace()
        {
            var set = new DBObjectCollection();
            Explode(set);
            var owner = (BlockTableRecord)Database.Lookup(OwnerId);
            var ids = new ObjectIdCollection();
            foreach (Entity e in set) ids.Add(owner.AppendEntity(e));
            return ids;
        }

        public override void TransformBy(Matrix3d m)
        {
            Vector3d x = new Vector3d(System.Math.Cos(Rotation), System.Math.Sin(Rotation), 0).TransformBy(Matrix3d.PlaneToWorld(Normal)).TransformBy(m);
            double s = x.Length;
            Position = Position.TransformBy(m);
            Normal = Normal.TransformBy(m).GetNormal();
            Vector3d local = x.TransformBy(Matrix3d.WorldToPlane(Normal));
            Rotation = System.Math.Atan2(local.Y, local.X);
            ScaleFactors = ScaleFactors * s;
            NotifyModified();
        }
    }
}
