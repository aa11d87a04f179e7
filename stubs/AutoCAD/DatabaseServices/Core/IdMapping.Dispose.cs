// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The mapping holds no unmanaged memory here; Dispose lets callers keep it in a using.</summary>
    public partial class IdMapping : System.IDisposable
    {
        public void Dispose() { }
    }
}
