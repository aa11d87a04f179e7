// Stand-in for the AutoCAD API: members that part 053 calls, written from its callers.

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class EntityJig
    {
        /// <summary>The jig that drags the given entity.</summary>
        protected EntityJig(Autodesk.AutoCAD.DatabaseServices.Entity entity)
        {
            JiggedEntity = entity;
        }

        /// <summary>The entity given to the constructor.</summary>
        internal Autodesk.AutoCAD.DatabaseServices.Entity JiggedEntity { get; }
    }
}
