// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The persistent identifier of an object in its drawing, shown in hexadecimal.</summary>
    public partial struct Handle
    {
        public Handle(long value) : this() { Value = value; }

        public long Value { get; }

        public override string ToString() => Value.ToString("X");
        public override bool Equals(object obj) => obj is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
    }
}
