// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Colors
{
    /// <summary>An entity or layer colour: by layer, by block, an index (ACI) or a true colour.</summary>
    public partial class Color
    {
        private Color(ColorMethod method, short index, byte r, byte g, byte b)
        {
            ColorMethod = method; ColorIndex = index; Red = r; Green = g; Blue = b;
        }

        public Color() : this(ColorMethod.ByLayer, 256, 255, 255, 255) { }

        public static Color FromColorIndex(ColorMethod method, int index)
        {
            if (method == ColorMethod.ByLayer) index = 256;
            else if (method == ColorMethod.ByBlock) index = 0;
            int rgb = AciTable.ToRgb(index);
            return new Color(method, (short)index, (byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);
        }

        public static Color FromRgb(int red, int green, int blue) =>
            new Color(ColorMethod.ByColor, AciTable.Nearest(red, green, blue), (byte)red, (byte)green, (byte)blue);

        public static Color FromColor(System.Drawing.Color color) => FromRgb(color.R, color.G, color.B);
        public static Color FromEntityColor(EntityColor color) =>
            color.ColorMethod == ColorMethod.ByColor ? FromRgb(color.Red, color.Green, color.Blue) : FromColorIndex(color.ColorMethod, color.ColorIndex);
        public static Color FromNames(string colorName, string bookName) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "Colour books are not available in the AutoCAD stand-in.");
        public static Color FromDictionaryName(string name) => FromNames(name, null);

        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public System.Drawing.Color ColorValue => System.Drawing.Color.FromArgb(Red, Green, Blue);
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;
        public bool IsByAci => ColorMethod == ColorMethod.ByAci;
        public bool IsByColor => ColorMethod == ColorMethod.ByColor;
        public bool IsByPen => ColorMethod == ColorMethod.ByPen;
        public bool IsForeground => ColorMethod == ColorMethod.Foreground;
        public bool IsNone => ColorMethod == ColorMethod.None;
        public short PenIndex => ColorIndex;
        public string BookName => "";
        public string ColorName => "";
        public bool HasBookName => false;
        public bool HasColorName => false;
        public string Description => "";
        public string Explanation => ColorNameForDisplay;

        public string ColorNameForDisplay =>
            IsByLayer ? "BYLAYER" : IsByBlock ? "BYBLOCK" : IsByColor ? Red + "," + Green + "," + Blue : ColorIndex.ToString();

        public EntityColor EntityColor() =>
            IsByColor ? new EntityColor(Red, Green, Blue) : new EntityColor(ColorMethod, ColorIndex);

        public override string ToString() => ColorNameForDisplay;
        public override bool Equals(object obj) => obj is Color c && c.ColorMethod == ColorMethod && c.ColorIndex == ColorIndex && c.Red == Red && c.Green == Green && c.Blue == Blue;
        public override int GetHashCode() => ((int)ColorMethod << 24) ^ (Red << 16) ^ (Green << 8) ^ Blue ^ ColorIndex;
    }
}
