/*
 * Holds the AutoCAD application object, the active document and that document's database. Each is
 * read from the application once, when an instance is constructed. Program keeps one shared
 * instance for its XData lookups.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace ReMap
{
    class AnDocument
    {
        #region field
        public object acApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
        public Autodesk.AutoCAD.ApplicationServices.Document ActiveDocument = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        public Database Database = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
        #endregion

        #region constructor
        public AnDocument()
        {
        }
        #endregion
    }
}
