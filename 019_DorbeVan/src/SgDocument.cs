/*
 * Gives access to the active AutoCAD document and its editor, database and COM database.
 * MdiActiveDocument is read again on every call, so each getter follows whichever document is
 * active at that moment. It also keeps a destroyed flag and one SgDatabase created together with
 * the instance.
 */
#region Namespaces

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.EditorInput;

#endregion

namespace DorbeVan
{
    class SgDocument
    {
        /// <summary>
        /// When no document is active, MdiActiveDocument is null, and the getters that chain from
        /// it throw.
        /// </summary>
        public Document ActiveDocument
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument; }
        }

        public Editor ActiveEditor
        {
            get { return this.ActiveDocument.Editor; }
        }

        public Database ActiveDatabase
        {
            get { return this.ActiveDocument.Database; }
        }

        public AcadDatabase ActiveAcadDatabase
        {
            get { return (AcadDatabase)this.ActiveDatabase.AcadDatabase; }
        }

        private bool m_bDocumentDestroyed = false;
        public bool DocumentDestroyed
        {
            get { return m_bDocumentDestroyed; }
            set { m_bDocumentDestroyed = value; }
        }
        SgDatabase m_cDatabase = new SgDatabase();
        internal SgDatabase Database
        {
            get { return m_cDatabase; }
        }
    }
}
