// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Base of the drawable objects: layer, colour, linetype, visibility, extents and transformation.</summary>
    public partial class Entity : DBObject
    {
        private string layer;
        private Colors.Color color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByLayer, 256);

        public Entity() { }

        /// <summary>The layer name; a layer that the drawing lacks is refused (KeyNotFound).</summary>
        public string Layer
        {
            get => layer ?? "0";
            set
            {
                Database db = Database ?? HostApplicationServices.WorkingDatabase;
                if (db != null && !((SymbolTable)db.Lookup(db.LayerTableId)).Has(value))
                    throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "Layer \"" + value + "\" does not exist.");
                layer = value;
                NotifyModified();
            }
        }

        public ObjectId LayerId
        {
            get
            {
                Database db = Database ?? HostApplicationServices.WorkingDatabase;
                var table = db == null ? null : (SymbolTable)db.Lookup(db.LayerTableId);
                return table != null && table.Has(Layer) ? table[Layer] : ObjectId.Null;
            }
            set => SetLayerId(value, true);
        }

        public void SetLayerId(ObjectId layerId, bool doSubents)
        {
            if (!(layerId.Database?.Lookup(layerId) is LayerTableRecord rec)) throw new Runtime.Exception(Runtime.ErrorStatus.WrongObjectType, "Not a layer.");
            layer = rec.Name;
            NotifyModified();
        }

        internal bool IsOnLockedLayer() => LayerId.Database?.Lookup(LayerId) is LayerTableRecord l && l.IsLocked;

        /// <summary>When appended: an entity whose layer was never set takes the drawing's current layer.</summary>
        internal virtual void OnAppended()
        {
            if (layer == null && Database.Lookup(Database.Clayer) is LayerTableRecord cl) layer = cl.Name;
        }

        public void SetDatabaseDefaults() => SetDatabaseDefaults(HostApplicationServices.WorkingDatabase);

        public void SetDatabaseDefaults(Database db)
        {
            if (db == null) return;
            if (db.Lookup(db.Clayer) is LayerTableRecord cl) layer = cl.Name;
            color = db.Cecolor;
            Linetype = "ByLayer";
            LineWeight = LineWeight.ByLayer;
            LinetypeScale = 1;
        }

        public void SetPropertiesFrom(Entity other)
        {
            layer = other.layer; color = other.color; Linetype = other.Linetype; LineWeight = other.LineWeight;
            LinetypeScale = other.LinetypeScale; Visible = other.Visible; Transparency = other.Transparency;
        }

        public Colors.Color Color
        {
            get => color;
            set { color = value ?? Colors.Color.FromColorIndex(Colors.ColorMethod.ByLayer, 256); NotifyModified(); }
        }

        /// <summary>The AutoCAD colour index: 0 by block, 256 by layer, 1..255 a colour.</summary>
        public int ColorIndex
        {
            get => color.ColorIndex;
            set => Color = Colors.Color.FromColorIndex(value == 256 ? Colors.ColorMethod.ByLayer : value == 0 ? Colors.ColorMethod.ByBlock : Colors.ColorMethod.ByAci, (short)value);
        }

        public Colors.EntityColor EntityColor() => color.EntityColor();

        public string Linetype { get; set; } = "ByLayer";
        public ObjectId LinetypeId
        {
            get
            {
                Database db = Database ?? HostApplicationServices.WorkingDatabase;
                var table = db == null ? null : (SymbolTable)db.Lookup(db.LinetypeTableId);
                return table != null && table.Has(Linetype) ? table[Linetype] : ObjectId.Null;
            }
            set { if (value.Database?.Lookup(value) is SymbolTableRecord r) Linetype = r.Name; }
        }
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        public double LinetypeScale { get; set; } = 1;
        public bool Visible { get; set; } = true;
        public Colors.Transparency Transparency { get; set; }
        public string Material { get; set; } = "ByLayer";
        public ObjectId MaterialId { get; set; }
        public string PlotStyleName { get; set; } = "ByLayer";
        public bool CastShadows { get; set; }
        public bool ReceiveShadows { get; set; }
        public bool CloneMeForDragging { get; set; } = true;
        public Matrix3d CompoundObjectTransform => Matrix3d.Identity;
        public virtual Matrix3d Ecs => Matrix3d.Identity;
        public virtual bool IsPlanar => false;

        public ObjectId BlockId => OwnerId;
        public string BlockName => (OwnerId.Database?.Lookup(OwnerId) as BlockTableRecord)?.Name ?? "";

        /// <summary>Points whose box is the entity's extents; entities without geometry return none.</summary>
        internal virtual IEnumerable<Point3d> ExtentsPoints() => Enumerable.Empty<Point3d>();

        /// <summary>The box of the entity; InvalidExtents (NotApplicable) for an entity without geometry.</summary>
        public virtual Extents3d GeometricExtents
        {
            get
            {
                var e = new Extents3d();
                foreach (Point3d p in ExtentsPoints()) e.AddPoint(p);
                if (!e.IsValidExtents) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "The " + GetType().Name + " has no extents.");
                return e;
            }
        }

        public Extents3d? Bounds
        {
            get { try { return GeometricExtents; } catch (Runtime.Exception) { return null; } }
        }

        /// <summary>Moves, rotates, scales or mirrors the entity.</summary>
        public virtual void TransformBy(Matrix3d transform) => ApplyTransform(transform);

        internal virtual void ApplyTransform(Matrix3d transform) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "TransformBy is not available for " + GetType().Name + " in the AutoCAD stand-in.");

        public virtual Entity GetTransformedCopy(Matrix3d transform)
        {
            var copy = (Entity)Clone();
            copy.TransformBy(transform);
            return copy;
        }

        /// <summary>Adds the simpler entities that make up this one to the collection.</summary>
        public virtual void Explode(DBObjectCollection entitySet) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "A " + GetType().Name + " cannot be exploded in the AutoCAD stand-in.");

        /// <summary>Intersection points of two curves (polyline approximation for arcs); Intersect.Extend* treats lines as unbounded.</summary>
        public void IntersectWith(Entity other, Intersect mode, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            if (!(this is Curve a) || !(other is Curve b))
                throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "IntersectWith is available for curves only in the AutoCAD stand-in.");
            bool extA = mode == Intersect.ExtendThis || mode == Intersect.ExtendBoth;
            bool extB = mode == Intersect.ExtendArgument || mode == Intersect.ExtendBoth;
            foreach (Point3d p in Curve.Intersections(a, b, extA, extB))
                if (!points.Cast<Point3d>().Any(q => q.IsEqualTo(p, new Tolerance(1e-9, 1e-7)))) points.Add(p);
        }

        public void IntersectWith(Entity other, Intersect mode, Plane projectionPlane, Point3dCollection points, IntPtr thisMarker, IntPtr otherMarker) =>
            IntersectWith(other, mode, points, thisMarker, otherMarker);

        public virtual Plane GetPlane() => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "The " + GetType().Name + " is not planar.");
        public virtual void GetStretchPoints(Point3dCollection points) { foreach (Point3d p in ExtentsPoints()) points.Add(p); }
        public virtual void GetGripPoints(Point3dCollection points, IntegerCollection snapModes, IntegerCollection geometryIds) => GetStretchPoints(points);
        public virtual Entity GetSubentity(FullSubentityPath path) => null;
        public virtual void JoinEntity(Entity other) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "JoinEntity is not available in the AutoCAD stand-in.");
        public virtual void JoinEntities(Entity[] others) { foreach (Entity e in others) JoinEntity(e); }

        // The stand-in has no display: drawing requests have no effect.
        public void Draw() { }
        public void Highlight() { }
        public void Unhighlight() { }
        public void RecordGraphicsModified(bool setModified) { if (setModified) NotifyModified(); }
    }
}
