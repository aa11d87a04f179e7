// Stand-in for the AutoCAD API: members that part 003 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A named variable of the associative network (dimensional constraints are such variables).</summary>
    public partial class AssocVariable : AssocAction
    {
        public string Name { get; set; }
        public string Expression { get; set; }
    }
}
