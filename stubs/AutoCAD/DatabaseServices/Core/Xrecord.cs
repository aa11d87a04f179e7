// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A dictionary entry that stores a list of typed values.</summary>
    public partial class Xrecord : DBObject
    {
        private ResultBuffer data;

        public Xrecord() { }

        /// <summary>A copy of the stored values (null when none).</summary>
        public ResultBuffer Data
        {
            get => data == null ? null : new ResultBuffer(data.AsArray());
            set { data = value == null ? null : new ResultBuffer(value.AsArray()); NotifyModified(); }
        }

        public bool XlateReferences { get; set; }
    }
}
