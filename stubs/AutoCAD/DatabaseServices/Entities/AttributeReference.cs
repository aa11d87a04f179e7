// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class AttributeReference : Autodesk.AutoCAD.DatabaseServices.DBText
    {
        public AttributeReference() { }
        public virtual bool Invisible { get; set; }
        public virtual bool IsConstant { get; set; }
        public virtual bool IsMTextAttribute { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.MText MTextAttribute { get; set; }
        /// <summary>Takes tag, text, height, style, justification and visibility from the definition, placed by the block transform.</summary>
        public virtual void SetAttributeFromBlock(Autodesk.AutoCAD.DatabaseServices.AttributeDefinition attributeDefinition, Autodesk.AutoCAD.Geometry.Matrix3d matrix3d)
        {
            Tag = attributeDefinition.Tag;
            TextString = attributeDefinition.TextString;
            Height = attributeDefinition.Height;
            Rotation = attributeDefinition.Rotation;
            WidthFactor = attributeDefinition.WidthFactor;
            TextStyleId = attributeDefinition.TextStyleId;
            HorizontalMode = attributeDefinition.HorizontalMode;
            VerticalMode = attributeDefinition.VerticalMode;
            Justify = attributeDefinition.Justify;
            Invisible = attributeDefinition.Invisible;
            IsConstant = attributeDefinition.Constant;
            Position = attributeDefinition.Position;
            AlignmentPoint = attributeDefinition.AlignmentPoint;
            TransformBy(matrix3d);
        }
        public virtual string Tag { get; set; }
        public virtual void UpdateMTextAttribute() { }
    }
}
