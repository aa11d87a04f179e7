// Stand-in for the AutoCAD API: members that part 003 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        /// <summary>The preview image saved with the drawing (none for a drawing made in memory).</summary>
        public System.Drawing.Bitmap ThumbnailBitmap { get; set; }
    }
}
