// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A DXF group code with its value.</summary>
    public partial struct TypedValue
    {
        public TypedValue(int typeCode) : this() { TypeCode = (short)typeCode; }
        public TypedValue(int typeCode, object value) : this() { TypeCode = (short)typeCode; Value = AsGroupCodeType(typeCode, value); }

        /// <summary>A number is kept in the type its group code stores (as a drawing gives it back): 16-bit for
        /// 60-79, 170-179, 270-289, 370-389, 400-409, 1060-1070; 32-bit for 90-99, 420-429, 440-459, 1071; 64-bit for
        /// 160-169; double for 40-59, 140-149, 1040-1042.</summary>
        private static object AsGroupCodeType(int c, object value)
        {
            if (!(value is System.IConvertible) || value is string || value is bool) return value;
            System.Type t = (c >= 60 && c <= 79) || (c >= 170 && c <= 179) || (c >= 270 && c <= 289) || (c >= 370 && c <= 389) || (c >= 400 && c <= 409) || (c >= 1060 && c <= 1070) ? typeof(short)
                : (c >= 90 && c <= 99) || (c >= 420 && c <= 429) || (c >= 440 && c <= 459) || c == 1071 ? typeof(int)
                : (c >= 160 && c <= 169) ? typeof(long)
                : (c >= 40 && c <= 59) || (c >= 140 && c <= 149) || (c >= 1040 && c <= 1042) ? typeof(double) : null;
            if (t == null || value.GetType() == t) return value;
            try { return System.Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture); }
            catch (System.OverflowException) { return value; }
        }

        public short TypeCode { get; }
        public object Value { get; }

        public override string ToString() => "(" + TypeCode + "," + Value + ")";
        public override bool Equals(object obj) => obj is TypedValue t && t.TypeCode == TypeCode && Equals(t.Value, Value);
        public override int GetHashCode() => TypeCode ^ (Value?.GetHashCode() ?? 0);
    }
}
