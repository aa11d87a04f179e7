// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Colors
{
    /// <summary>The compact colour value of an entity.</summary>
    public partial struct EntityColor
    {
        public EntityColor(byte red, byte green, byte blue) : this()
        {
            ColorMethod = ColorMethod.ByColor; Red = red; Green = green; Blue = blue;
            ColorIndex = AciTable.Nearest(red, green, blue);
        }

        public EntityColor(ColorMethod method, short index) : this()
        {
            ColorMethod = method; ColorIndex = index;
            int rgb = AciTable.ToRgb(index);
            Red = (byte)(rgb >> 16); Green = (byte)(rgb >> 8); Blue = (byte)rgb;
        }

        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public int TrueColor => (Red << 16) | (Green << 8) | Blue;

        public static short LookUpAci(byte red, byte green, byte blue) => AciTable.Nearest(red, green, blue);
        public static int LookUpRgb(byte colorIndex) => AciTable.ToRgb(colorIndex);

        public override bool Equals(object obj) => obj is EntityColor e && e == this;
        public override int GetHashCode() => TrueColor ^ ColorIndex;
        public static bool operator ==(EntityColor a, EntityColor b) => a.ColorMethod == b.ColorMethod && a.ColorIndex == b.ColorIndex && a.TrueColor == b.TrueColor;
        public static bool operator !=(EntityColor a, EntityColor b) => !(a == b);
    }
}
