// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public partial class Drawable : Autodesk.AutoCAD.Runtime.RXObject
    {
        public Drawable() { }
    }

    public partial class DrawableOverrule : Autodesk.AutoCAD.Runtime.Overrule
    {
        public DrawableOverrule() { }
        public virtual int SetAttributes(Autodesk.AutoCAD.GraphicsInterface.Drawable drawable, Autodesk.AutoCAD.GraphicsInterface.DrawableTraits drawableTraits) { return default; }
        public virtual void ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.Drawable drawable, Autodesk.AutoCAD.GraphicsInterface.ViewportDraw viewportDraw) { }
        public virtual bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.Drawable drawable, Autodesk.AutoCAD.GraphicsInterface.WorldDraw worldDraw) { return default; }
    }

    /// <summary>The traits (colour) the following geometry of a draw is drawn with.</summary>
    public partial class SubEntityTraits
    {
        public SubEntityTraits() { }
        /// <summary>Colour index (256 = ByLayer).</summary>
        public virtual short Color { get; set; } = 256;
    }

    /// <summary>The traits an overrule's SetAttributes sets for the whole drawable.</summary>
    public partial class DrawableTraits : Autodesk.AutoCAD.GraphicsInterface.SubEntityTraits
    {
        public DrawableTraits() { }
    }

    public partial class TextStyle
    {
        public TextStyle() { }
        public virtual object Font { get; set; }
        public virtual int TextSize { get; set; }
    }

    /// <summary>
    /// Keeps the drawables shown over the drawing, each with its mode and sub-drawing mode, until they are erased
    /// (nothing is drawn). CurrentTransientManager is one manager for the session.
    /// </summary>
    public partial class TransientManager
    {
        private readonly System.Collections.Generic.List<(Autodesk.AutoCAD.GraphicsInterface.Drawable Drawable, Autodesk.AutoCAD.GraphicsInterface.TransientDrawingMode Mode, int SubMode)> transients =
            new System.Collections.Generic.List<(Autodesk.AutoCAD.GraphicsInterface.Drawable, Autodesk.AutoCAD.GraphicsInterface.TransientDrawingMode, int)>();

        public TransientManager() { }
        public static Autodesk.AutoCAD.GraphicsInterface.TransientManager CurrentTransientManager { get; set; } = new Autodesk.AutoCAD.GraphicsInterface.TransientManager();

        /// <summary>Keeps the drawable; false when there is none.</summary>
        public virtual bool AddTransient(Autodesk.AutoCAD.GraphicsInterface.Drawable drawable, Autodesk.AutoCAD.GraphicsInterface.TransientDrawingMode mode, int subDrawingMode, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers)
        {
            if (drawable == null) return false;
            transients.Add((drawable, mode, subDrawingMode));
            return true;
        }

        /// <summary>Drops every drawable shown with the mode and sub-drawing mode; false when there was none.</summary>
        public virtual bool EraseTransients(Autodesk.AutoCAD.GraphicsInterface.TransientDrawingMode mode, int subDrawingMode, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers)
        {
            return transients.RemoveAll(t => t.Mode == mode && t.SubMode == subDrawingMode) > 0;
        }

        /// <summary>Drops the drawable; false when it was not shown.</summary>
        public virtual bool EraseTransient(Autodesk.AutoCAD.GraphicsInterface.Drawable drawable, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers)
        {
            int i = transients.FindIndex(t => Equals(t.Drawable, drawable));
            if (i < 0) return false;
            transients.RemoveAt(i);
            return true;
        }

        /// <summary>The drawable is kept as it is now (nothing is drawn again).</summary>
        public virtual void UpdateTransient(Autodesk.AutoCAD.GraphicsInterface.Drawable drawable, Autodesk.AutoCAD.Geometry.IntegerCollection viewportNumbers) { }
    }

    public partial class ViewportDraw
    {
        public ViewportDraw() { }
        public virtual Autodesk.AutoCAD.GraphicsInterface.WorldGeometry Geometry { get; set; }
        public virtual Autodesk.AutoCAD.GraphicsInterface.SubEntityTraits SubEntityTraits { get; set; } = new Autodesk.AutoCAD.GraphicsInterface.SubEntityTraits();
    }

    public partial class VisualStyle
    {
        public VisualStyle() { }
        public VisualStyle(Autodesk.AutoCAD.GraphicsInterface.VisualStyleType visualStyleType) { }
    }

    public partial class WorldDraw
    {
        public WorldDraw() { }
        public virtual Autodesk.AutoCAD.GraphicsInterface.WorldGeometry Geometry { get; set; } = new Autodesk.AutoCAD.GraphicsInterface.WorldGeometry();
        public virtual Autodesk.AutoCAD.GraphicsInterface.SubEntityTraits SubEntityTraits { get; set; } = new Autodesk.AutoCAD.GraphicsInterface.SubEntityTraits();
    }

    public partial class WorldGeometry
    {
        public WorldGeometry() { }
        public virtual void Draw(Autodesk.AutoCAD.DatabaseServices.Entity entity) { }
        public virtual void Polyline(Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection, Autodesk.AutoCAD.Geometry.Vector3d vector3d, System.IntPtr intPtr) { }
        public virtual void PopModelTransform() { }
        public virtual void PushModelTransform(Autodesk.AutoCAD.Geometry.Matrix3d matrix3d) { }
        public virtual void Text(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Vector3d vector3d, Autodesk.AutoCAD.Geometry.Vector3d vector3d2, double value, double value4, double value5, string name) { }
        public virtual void Text(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Vector3d vector3d, Autodesk.AutoCAD.Geometry.Vector3d vector3d2, string name, bool flag, Autodesk.AutoCAD.GraphicsInterface.TextStyle textStyle) { }
        public virtual void WorldLine(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Point3d point3d1) { }
    }
}
