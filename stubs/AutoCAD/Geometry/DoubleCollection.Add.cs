// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class DoubleCollection
    {
        /// <summary>
        /// Adds a value (StairLGenerator's split parameters). Declared here so that a double goes to the
        /// collection itself: without it, Add(double) binds to Add(object), which calls itself.
        /// </summary>
        public new int Add(double value) => base.Add(value);
    }
}
