// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class DoubleCollection : Runtime.StandInCollection<double>
    {
        public DoubleCollection() { }
        public DoubleCollection(double[] values) : base(values) { }
        public int Add(object value) => Add(System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
    }
}
