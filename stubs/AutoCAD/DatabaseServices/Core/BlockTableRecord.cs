// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A block: model space, paper space or a named block holding entities.</summary>
    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>, IObjectContainer
    {
        private readonly List<ObjectId> entities = new List<ObjectId>();
        private bool includingErased;

        public BlockTableRecord() { }

        public static string ModelSpace => "*Model_Space";
        public static string PaperSpace => "*Paper_Space";

        internal IReadOnlyList<ObjectId> EntityIds => entities;

        /// <summary>Adds the entity to the block and to the drawing; returns its new id.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (Database == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId, "The block is not in a drawing.");
            if (!entity.ObjectId.IsNull) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The entity is already in a drawing.");
            ObjectId id = Database.AddObject(entity, ObjectId, entities.Add);
            entity.OnAppended();
            return id;
        }

        void IObjectContainer.RemoveMember(ObjectId id) => entities.Remove(id);

        public BlockTableRecord IncludingErased
        {
            get { var b = (BlockTableRecord)MemberwiseClone(); b.includingErased = true; return b; }
        }

        public IEnumerator<ObjectId> GetEnumerator() =>
            entities.Where(id => includingErased || !id.IsErased).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public bool IsLayout => Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);
        public bool IsAnonymous => Name.StartsWith("*") && !IsLayout;
        public bool IsFromExternalReference => !string.IsNullOrEmpty(PathName);
        public bool IsFromOverlayReference => false;
        /// <summary>A block is dynamic when its definition carries dynamic parameters.</summary>
        public bool IsDynamicBlock => DynamicParameters.Count > 0;

        /// <summary>
        /// The parameters of a dynamic block (name, default value, allowed values), as the drawing keeps them with
        /// the definition; the references of the block get copies (BlockReference.DynamicBlockReferencePropertyCollection).
        /// </summary>
        public List<DynamicBlockReferenceProperty> DynamicParameters { get; } = new List<DynamicBlockReferenceProperty>();

        /// <summary>For an anonymous representation of a dynamic block: the dynamic block it shows.</summary>
        internal ObjectId DynamicBlockId { get; set; }
        public bool IsUnloaded => false;
        public bool HasAttributeDefinitions => entities.Any(id => Database?.Lookup(id) is AttributeDefinition);
        public XrefStatus XrefStatus => default;

        /// <summary>Ids of the block references that insert this block.</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity) =>
            new ObjectIdCollection(Database.AllObjects.OfType<BlockReference>().Where(r => !r.IsErased && r.BlockTableRecord == ObjectId).Select(r => r.ObjectId).ToArray());

        /// <summary>The anonymous representations of this dynamic block.</summary>
        public ObjectIdCollection GetAnonymousBlockIds() =>
            new ObjectIdCollection(Database.AllObjects.OfType<BlockTableRecord>().Where(b => !b.IsErased && b.DynamicBlockId == ObjectId).Select(b => b.ObjectId).ToArray());
        public void UpdateAnonymousBlocks() { }

        public AnnotativeStates Annotative { get; set; }
        public int BlockScaling { get; set; }
        public string Comments { get; set; } = "";
        /// <summary>The block's draw order table, made on first use: it reorders the block's own entity list.</summary>
        public ObjectId DrawOrderTableId
        {
            get
            {
                if (drawOrderTableId.IsNull && Database != null) drawOrderTableId = Database.AddObject(new DrawOrderTable(this), ObjectId);
                return drawOrderTableId;
            }
        }
        private ObjectId drawOrderTableId;

        /// <summary>Puts the entities first (drawn below the others) or last (drawn above), keeping their order.</summary>
        internal void MoveInDrawOrder(IEnumerable<ObjectId> ids, bool toTop)
        {
            var moved = entities.Where(ids.Contains).ToList();
            entities.RemoveAll(moved.Contains);
            entities.InsertRange(toTop ? entities.Count : 0, moved);
            NotifyModified();
        }
        public bool Explodable { get; set; } = true;
        public ObjectId LayoutId { get; set; }
        public Point3d Origin { get; set; }
        public string PathName { get; set; } = "";
        public System.Drawing.Bitmap PreviewIcon { get; set; }
        public UnitsValue Units { get; set; }
        public void AssumeOwnershipOf(ObjectIdCollection ids) { foreach (ObjectId id in ids) if (!entities.Contains(id)) entities.Add(id); }
    }
}
