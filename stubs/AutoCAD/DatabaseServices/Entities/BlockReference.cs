// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>An insertion of a block: position, rotation about the normal and scale factors.</summary>
    public partial class BlockReference : Entity, IObjectContainer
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
        public AttributeCollection AttributeCollection => attributes ?? (attributes = new AttributeCollection(this));
        private AttributeCollection attributes;
        void IObjectContainer.RemoveMember(ObjectId id) => AttributeCollection.Remove(id);

        /// <summary>The reference's copies of its dynamic block's parameters (none for a plain block).</summary>
        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection =>
            dynamicProperties ?? (IsDynamicBlock ? dynamicProperties = new DynamicBlockReferencePropertyCollection(this, Definition(DynamicBlockTableRecord).DynamicParameters) : new DynamicBlockReferencePropertyCollection());
        private DynamicBlockReferencePropertyCollection dynamicProperties;
        public bool IsDynamicBlock => Definition(DynamicBlockTableRecord)?.IsDynamicBlock == true;
        /// <summary>The dynamic block this reference shows: the source of its anonymous representation, else its own block.</summary>
        public ObjectId DynamicBlockTableRecord => Definition(BlockTableRecord) is BlockTableRecord btr && !btr.DynamicBlockId.IsNull ? btr.DynamicBlockId : BlockTableRecord;
        public ObjectId AnonymousBlockTableRecord => Definition(BlockTableRecord) is BlockTableRecord btr && !btr.DynamicBlockId.IsNull ? BlockTableRecord : ObjectId.Null;
        public string Name => Definition(BlockTableRecord)?.Name ?? "";

        /// <summary>Back to the dynamic block's default values and its own definition.</summary>
        public void ResetBlock()
        {
            if (!IsDynamicBlock) return;
            BlockTableRecord = DynamicBlockTableRecord;
            dynamicProperties = null;
            NotifyModified();
        }

        private static BlockTableRecord Definition(ObjectId id) => id.Database?.Lookup(id) as BlockTableRecord;

        /// <summary>
        /// A dynamic property took a new value: a reference still showing the dynamic block itself gets its own
        /// anonymous representation ("*U" block holding copies of the block's entities), as the drawing keeps it.
        /// </summary>
        internal void OnDynamicPropertyChanged()
        {
            if (Database != null && AnonymousBlockTableRecord.IsNull && Definition(BlockTableRecord) is BlockTableRecord dyn)
            {
                var blocks = (BlockTable)Database.Lookup(Database.BlockTableId);
                int n = 1;
                while (blocks.Has("*U" + n)) n++;
                var anonymous = new BlockTableRecord { Name = "*U" + n, Origin = dyn.Origin, Units = dyn.Units, DynamicBlockId = dyn.ObjectId };
                blocks.Add(anonymous);
                foreach (ObjectId id in dyn)
                    if (Database.Lookup(id) is Entity e) anonymous.AppendEntity((Entity)e.Clone());
                BlockTableRecord = anonymous.ObjectId;
            }
            NotifyModified();
        }

        protected override void CloneMembers(DBObject source)
        {
            base.CloneMembers(source);
            attributes = null;
            if (dynamicProperties != null) dynamicProperties = new DynamicBlockReferencePropertyCollection(this, dynamicProperties);
        }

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
