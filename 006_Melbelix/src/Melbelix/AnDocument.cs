using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Melbelix
{
    /// <summary> 
    /// Wrapper per il documento attivo AutoCAD 
    /// </summary> 
    class AnDocument
    {
        /// <summary>
        /// Set from outside; callers check it before locking the document so that they do nothing
        /// after it is gone.
        /// </summary>
        private bool m_bDocumentDestroyed = false;

        /// <summary>
        /// Lettura del documento attivo in AutoCAD
        /// </summary>
        public Document ActiveDocument
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            }
        }
        /// <summary>
        /// Lettura dell'editor attivo in AutoCAD
        /// </summary>
        public Editor ActiveEditor
        {
            get
            {
                // Throws a null reference when no document is open, and so do the other getters
                // below.
                return ActiveDocument.Editor;
            }
        }
        /// <summary>
        /// Lettura del database attivo in AutoCAD
        /// </summary>
        public Database ActiveDatabase
        {
            get
            {
                return ActiveDocument.Database;
            }
        }

        /// <summary>
        /// Interfaccia COM di AutoCAD
        /// </summary>
        public Autodesk.AutoCAD.Interop.Common.AcadDatabase ActiveAcadDatabase
        {
            get
            {
                return (Autodesk.AutoCAD.Interop.Common.AcadDatabase)ActiveDatabase.AcadDatabase;
            }
        }

        public bool DocumentDestroyed
        {
            get { return m_bDocumentDestroyed; }
            set { m_bDocumentDestroyed = value; }
        }

        internal AnDatabase Database
        {
            get
            {
                return this.m_cDatabase;
            }
        }

        /// <summary>
        /// One shared XData helper per wrapper, created with it.
        /// </summary>
        private AnDatabase m_cDatabase = new AnDatabase();
        /// <summary> 
        /// Costruttore vuoto
        /// </summary> 
        public AnDocument()
        {
        }
    }
}
