// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A list of typed values (XData, Xrecord data, selection filters).</summary>
    public partial class ResultBuffer : Runtime.StandInCollection<TypedValue>
    {
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) : base(values) { }

        public new void Add(TypedValue value) => base.Add(value);
        public TypedValue[] AsArray() => ToArray();
        public override string ToString() => "(" + string.Join(",", Items.Select(v => v.ToString())) + ")";
    }
}
