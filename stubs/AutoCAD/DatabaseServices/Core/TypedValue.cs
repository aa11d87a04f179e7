// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A DXF group code with its value.</summary>
    public partial struct TypedValue
    {
        public TypedValue(int typeCode) : this() { TypeCode = (short)typeCode; }
        public TypedValue(int typeCode, object value) : this() { TypeCode = (short)typeCode; Value = value; }

        public short TypeCode { get; }
        public object Value { get; }

        public override string ToString() => "(" + TypeCode + "," + Value + ")";
        public override bool Equals(object obj) => obj is TypedValue t && t.TypeCode == TypeCode && Equals(t.Value, Value);
        public override int GetHashCode() => TypeCode ^ (Value?.GetHashCode() ?? 0);
    }
}
