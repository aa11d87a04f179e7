// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A parameter of a dynamic block. On a definition (BlockTableRecord.DynamicParameters) it holds the
    /// parameter's name, default value and allowed values; each reference of the block gets its own copy.
    /// Setting the value of a reference's property keeps the value's type, refuses a read-only property
    /// and a value outside the allowed ones, and makes the reference an anonymous representation of the block.
    /// </summary>
    public partial class DynamicBlockReferenceProperty
    {
        private object value;
        private readonly List<object> allowedValues = new List<object>();
        private BlockReference owner;

        public DynamicBlockReferenceProperty() { }

        /// <summary>A parameter of a dynamic block definition: name, default value and (optional) allowed values.</summary>
        public DynamicBlockReferenceProperty(string propertyName, object defaultValue, params object[] allowedValues)
        {
            PropertyName = propertyName;
            value = defaultValue;
            this.allowedValues.AddRange(allowedValues ?? new object[0]);
            PropertyTypeCode = TypeCodeOf(defaultValue);
        }

        /// <summary>DXF-like code of the value's type: 1 real, 2 32-bit integer, 3 16-bit integer, 4 text.</summary>
        private static short TypeCodeOf(object v) =>
            v is double || v is float ? (short)1 : v is int ? (short)2 : v is short ? (short)3 : v is string ? (short)4 : (short)0;

        /// <summary>The copy a reference of the block holds, starting at the definition's value.</summary>
        internal DynamicBlockReferenceProperty CopyFor(BlockReference reference)
        {
            var copy = (DynamicBlockReferenceProperty)MemberwiseClone();
            copy.owner = reference;
            return copy;
        }

        public virtual string Description { get; set; }
        /// <summary>The values the property may take; none when any value of its type is allowed.</summary>
        public virtual object[] GetAllowedValues() { return allowedValues.ToArray(); }
        public virtual string PropertyName { get; set; }
        public virtual short PropertyTypeCode { get; set; }
        public virtual bool ReadOnly { get; set; }
        public virtual int UnitsType { get; set; }

        public virtual object Value
        {
            get => value;
            set
            {
                if (owner == null) { this.value = value; return; }
                if (ReadOnly) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "The property " + PropertyName + " is read-only.");
                object v = value;
                if (this.value != null && v != null && v.GetType() != this.value.GetType())
                {
                    try { v = Convert.ChangeType(v, this.value.GetType(), CultureInfo.InvariantCulture); }
                    catch (Exception) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Wrong value type for " + PropertyName + "."); }
                }
                if (allowedValues.Count > 0 && !allowedValues.Any(a => SameValue(a, v)))
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Value not allowed for " + PropertyName + ".");
                if (SameValue(this.value, v)) return;
                this.value = v;
                owner.OnDynamicPropertyChanged();
            }
        }

        private static bool SameValue(object a, object b)
        {
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
            {
                try { return Math.Abs(Convert.ToDouble(a, CultureInfo.InvariantCulture) - Convert.ToDouble(b, CultureInfo.InvariantCulture)) < 1e-9; }
                catch (Exception) { }
            }
            return Equals(a, b);
        }
    }
}
