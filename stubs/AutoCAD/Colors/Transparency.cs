// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Colors
{
    /// <summary>Transparency by layer (the default value), by block or by alpha (0 clear .. 255 solid).</summary>
    public partial struct Transparency
    {
        private readonly byte kind;   // 0 by layer, 1 by block, 2 by alpha

        public Transparency(byte alpha) : this() { Alpha = alpha; kind = 2; }
        public Transparency(TransparencyMethod method) : this() { kind = method == TransparencyMethod.ByBlock ? (byte)1 : method == TransparencyMethod.ByAlpha ? (byte)2 : (byte)0; Alpha = 255; }

        public byte Alpha { get; }
        public bool IsByAlpha => kind == 2;
        public bool IsByBlock => kind == 1;
        public bool IsByLayer => kind == 0;
        public bool IsClear => IsByAlpha && Alpha == 0;
        public bool IsSolid => IsByAlpha && Alpha == 255;
        public bool IsInvalid => false;

        public override bool Equals(object obj) => obj is Transparency t && t == this;
        public override int GetHashCode() => kind * 256 + Alpha;
        public static bool operator ==(Transparency a, Transparency b) => a.kind == b.kind && a.Alpha == b.Alpha;
        public static bool operator !=(Transparency a, Transparency b) => !(a == b);
    }

    public enum TransparencyMethod
    {
        ByLayer = 0,
        ByBlock = 1,
        ByAlpha = 2,
    }
}
