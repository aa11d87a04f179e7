// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Single-line text; its extents assume characters 0.8 x height wide.</summary>
    public partial class DBText : Entity
    {
        public DBText() { }

        public string TextString { get; set; } = "";
        public Point3d Position { get; set; }
        public Point3d AlignmentPoint { get; set; }
        public double Height { get; set; } = 2.5;
        public double Rotation { get; set; }
        public double WidthFactor { get; set; } = 1;
        public double Oblique { get; set; }
        public double Thickness { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        public AttachmentPoint Justify { get; set; } = AttachmentPoint.BottomLeft;
        public bool IsMirroredInX { get; set; }
        public ObjectId TextStyleId { get; set; }
        public string TextStyleName => (TextStyleId.Database?.Lookup(TextStyleId) as SymbolTableRecord)?.Name ?? "Standard";
        public override bool IsPlanar => true;

        /// <summary>For aligned text the position follows the alignment point (left-aligned text keeps its position).</summary>
        public void AdjustAlignment(Database db)
        {
            if (HorizontalMode == TextHorizontalMode.TextLeft && VerticalMode == TextVerticalMode.TextBase) return;
            double w = (TextString ?? "").Length * Height * 0.8 * WidthFactor;
            double dx = HorizontalMode == TextHorizontalMode.TextCenter || HorizontalMode == TextHorizontalMode.TextMid ? -w / 2 : HorizontalMode == TextHorizontalMode.TextRight ? -w : 0;
            double dy = VerticalMode == TextVerticalMode.TextVerticalMid ? -Height / 2 : VerticalMode == TextVerticalMode.TextTop ? -Height : 0;
            Position = AlignmentPoint + new Vector3d(dx * Math.Cos(Rotation) - dy * Math.Sin(Rotation), dx * Math.Sin(Rotation) + dy * Math.Cos(Rotation), 0);
        }

        internal override IEnumerable<Point3d> ExtentsPoints()
        {
            double w = (TextString ?? "").Length * Height * 0.8 * WidthFactor;
            var u = new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);
            var v = new Vector3d(-Math.Sin(Rotation), Math.Cos(Rotation), 0);
            yield return Position; yield return Position + u * w; yield return Position + v * Height; yield return Position + u * w + v * Height;
        }

        public override void TransformBy(Matrix3d m)
        {
            Vector3d dir = new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0).TransformBy(m);
            Height *= new Vector3d(0, 1, 0).TransformBy(m).Length;
            Position = Position.TransformBy(m);
            AlignmentPoint = AlignmentPoint.TransformBy(m);
            Rotation = Math.Atan2(dir.Y, dir.X);
            Normal = Normal.TransformBy(m).GetNormal();
            NotifyModified();
        }
    }

    /// <summary>Multi-line text; Text is the contents without formatting codes.</summary>
    public partial class MText : Entity
    {
        public MText() { }

        public string Contents { get; set; } = "";
        public string ContentsRTF => Contents;
        /// <summary>The contents without formatting codes (\P becomes a line break).</summary>
        public string Text => Regex.Replace(Regex.Replace(Contents ?? "", @"\\P", "\n"), @"\\[A-Za-z][^;]*;|[{}]", "");
        public Point3d Location { get; set; }
        public double TextHeight { get; set; } = 2.5;
        public double Height { get; set; }
        public double Width { get; set; }
        public double Rotation { get; set; }
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        public double LineSpaceDistance { get; set; }
        public double LineSpacingFactor { get; set; } = 1;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public Vector3d Direction => new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);
        public ObjectId TextStyleId { get; set; }
        public string TextStyleName => (TextStyleId.Database?.Lookup(TextStyleId) as SymbolTableRecord)?.Name ?? "Standard";
        public bool BackgroundFill { get; set; }
        public double BackgroundScaleFactor { get; set; } = 1.5;
        public bool UseBackgroundColor { get; set; }
        public double ActualWidth { get { double w = 0; foreach (string l in Text.Split('\n')) w = Math.Max(w, l.Length * TextHeight * 0.8); return w; } }
        public double ActualHeight => Text.Split('\n').Length * TextHeight * 1.666;
        public void ExplodeFragments(object callback) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "ExplodeFragments is not available in the AutoCAD stand-in.");

        internal override IEnumerable<Point3d> ExtentsPoints()
        {
            var u = Direction; var v = Normal.CrossProduct(u);
            yield return Location; yield return Location + u * ActualWidth; yield return Location - v * ActualHeight; yield return Location + u * ActualWidth - v * ActualHeight;
        }

        public override void TransformBy(Matrix3d m)
        {
            Vector3d dir = Direction.TransformBy(m);
            TextHeight *= new Vector3d(0, 1, 0).TransformBy(m).Length;
            Location = Location.TransformBy(m);
            Rotation = Math.Atan2(dir.Y, dir.X);
            NotifyModified();
        }
    }
}
