// Stand-ins for netDxf.Entities.EntityObject, Point and Text: the entities the callers add.
using System.Globalization;
using System.IO;
using netDxf.Tables;

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        public Layer Layer { get; set; } = Layer.Default;
        public AciColor Color { get; set; } = AciColor.ByLayer;

        internal abstract void Write(TextWriter w);

        protected void WriteCommon(TextWriter w, string csType)
        {
            DxfWriter.Pair(w, 0, csType);
            DxfWriter.Pair(w, 8, Layer.Name);
            DxfWriter.Pair(w, 62, Color.Index.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class Point : EntityObject
    {
        public Vector3f Location { get; set; }

        public Point(Vector3f location)
        {
            Location = location;
        }

        internal override void Write(TextWriter w)
        {
            WriteCommon(w, "POINT");
            DxfWriter.Vector(w, 10, Location);
        }
    }

    public class Text : EntityObject
    {
        public string Value { get; set; }
        public Vector3f BasePoint { get; set; }
        public float Height { get; set; }

        public Text(string text, Vector3f position, float height)
        {
            Value = text;
            BasePoint = position;
            Height = height;
        }

        internal override void Write(TextWriter w)
        {
            WriteCommon(w, "TEXT");
            DxfWriter.Vector(w, 10, BasePoint);
            DxfWriter.Pair(w, 40, DxfWriter.Number(Height));
            DxfWriter.Pair(w, 1, Value ?? string.Empty);
        }
    }
}
