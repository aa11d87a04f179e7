// Stand-in for the AutoCAD API: members that part 004 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The layouts of the working drawing: model space while TILEMODE is on, else the paper layout.</summary>
    public sealed partial class LayoutManager
    {
        public const string ModelLayoutName = "Model";
        public const string DefaultPaperLayoutName = "Layout1";

        public static LayoutManager Current { get; } = new LayoutManager();

        public string CurrentLayout
            => HostApplicationServices.WorkingDatabase is { TileMode: false } ? DefaultPaperLayoutName : ModelLayoutName;
    }
}
