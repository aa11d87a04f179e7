// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A B-rep face's surface as the modeler holds it; IsPlane tells whether it is flat.</summary>
    public partial class ExternalBoundedSurface : Surface
    {
        public virtual bool IsPlane { get; set; }
    }
}
