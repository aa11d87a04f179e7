// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Internal
{
    public static partial class Utils
    {
        public static void AddCommand() { }
        public static void CancelAndRunCmds() { }
        public static System.Drawing.Color ConvertCMToWindowsColor() { return default; }
        public static void DisableUndoRecording() { }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId EntFirst() { return default; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId EntLast() { return default; }
        public static void FlushGraphics() { }
        public static string GetCommandAtLevelForDocument() { return default; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetCurrentViewport() { return default; }
        public static System.Collections.Generic.List<string> GetLastCommandLines() { return default; }
        public static string GetUCSName() { return default; }
        public static bool IsCommandActive { get; set; }
        public static bool IsFlagOn(uint arg, bool flag) { return default; }
        public static bool IsInPaperSpace { get; set; }
        public static void PostCommandPrompt() { }
        public static void RemoveCommand() { }
        public static void SetFocusToDwgView() { }
        public static void SetUndoMark() { }
        public static void ZoomObjects() { }
    }
}
