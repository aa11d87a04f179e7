// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
// The COM document (AcadDocument) of a drawing as 017's jobs use it: they bracket their work in undo marks
// (StartUndoMark/EndUndoMark); the marks are counted, nothing else of the COM model is kept.
namespace Autodesk.AutoCAD.Interop
{
    public class AcadUndoDocument : AcadDocument
    {
        /// <summary>Undo marks opened and not yet closed.</summary>
        public int OpenUndoMarks { get; private set; }
        /// <summary>Undo groups closed so far.</summary>
        public int UndoGroups { get; private set; }

        public void StartUndoMark() => OpenUndoMarks++;
        public void EndUndoMark()
        {
            if (OpenUndoMarks == 0) return;
            OpenUndoMarks--;
            UndoGroups++;
        }

        public Common.AcadLayer ActiveLayer { get; set; }
        public Common.AcadLayout ActiveLayout { get; set; }
        public Common.AcadBlocks Blocks { get; set; }
        public Common.AcadDatabase Database { get; set; }
        public Common.AcadDictionaries Dictionaries { get; set; }
        public Common.AcadGroups Groups { get; set; }
        public Common.AcadObject HandleToObject { get; set; }
        public Common.AcadLayers Layers { get; set; }
        public Common.AcadLayouts Layouts { get; set; }
        public Common.AcadModelSpace ModelSpace { get; set; }
        public Common.AcadObject ObjectIdToObject { get; set; }
        public Common.AcadPaperSpace PaperSpace { get; set; }
        public Common.AcadUtility Utility { get; set; }
        public string Handle { get; set; }
        public long ObjectID { get; set; }
        public void Activate() { }
        public void Close(bool flag, object value) { }
        public void New(string name) { }
        public void Open(string name, object value) { }
        public void PostCommand(string name) { }
        public void SendCommand(string name) { }
        public Common.AcadSelectionSets SelectionSets() => null;
        Common.AcadObject Common.AcadDatabase.ObjectIdToObject(long arg) => null;
    }
}
