// Stand-in for the AutoCAD API: members that part 003 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>An action of the associative framework.</summary>
    public partial class AssocAction : DBObject
    {
    }
}
