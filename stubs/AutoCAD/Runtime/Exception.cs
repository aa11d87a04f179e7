// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>An error raised by the host, with its ErrorStatus.</summary>
    public partial class Exception : System.Exception
    {
        public Exception() : this(ErrorStatus.NotApplicable) { }
        public Exception(ErrorStatus errorStatus) : base(errorStatus.ToString()) { ErrorStatus = errorStatus; }
        public Exception(ErrorStatus errorStatus, string message) : base(message) { ErrorStatus = errorStatus; }

        public virtual ErrorStatus ErrorStatus { get; }
    }
}
