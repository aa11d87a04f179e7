// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class GripOverrule
    {
        /// <summary>Default grips: the host adds none of its own here; an overrule adds its grips to the collection.</summary>
        public virtual void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize,
            Autodesk.AutoCAD.Geometry.Vector3d curViewDir, GetGripPointsFlags bitFlags) { }

        /// <summary>Default drag of grips: every grip point follows the offset.</summary>
        public virtual void MoveGripPointsAt(Entity entity, GripDataCollection grips, Autodesk.AutoCAD.Geometry.Vector3d offset,
            MoveGripPointsFlags bitFlags)
        {
            foreach (var g in grips) g.GripPoint = g.GripPoint + offset;
        }
    }
}
