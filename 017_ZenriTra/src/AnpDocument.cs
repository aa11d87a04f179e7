using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;

namespace ZenriTra
{
    // Documento corrente di AutoCAD: database, editor e oggetti COM del disegno attivo
    // (ogni Active* rilegge MdiActiveDocument, quindi segue il disegno attivo in quel momento)
    public class AnpDocument
    {
        private AnpDatabase m_cDatabase;
        private bool m_bDocumentDestroyed;

        public AnpDocument()
        {
            m_cDatabase = new AnpDatabase();
        }

        public Document ActiveDocument
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument; }
        }

        public Editor ActiveEditor
        {
            get { return this.ActiveDocument.Editor; }
        }

        public AnpDatabase Database
        {
            get { return m_cDatabase; }
        }

        public Database ActiveDatabase
        {
            get { return this.ActiveDocument.Database; }
        }

        public AcadDatabase ActiveAcadDatabase
        {
            get { return (AcadDatabase)this.ActiveDatabase.AcadDatabase; }
        }

        public AcadDocument ActiveAcadDocument
        {
            get
            {
                if (this.ActiveDocument == null)
                    return null;
                return (AcadDocument)this.ActiveDocument.GetAcadDocument();
            }
        }

        public AcadApplication AcadApplication
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as AcadApplication; }
        }

        public bool DocumentDestroyed
        {
            get { return m_bDocumentDestroyed; }
            set { m_bDocumentDestroyed = value; }
        }

        #region evento di refresh
        public event progressBarChangedEventHandler ProgressBarChanged;

        public void ProgressBarChangedExec(object source, string csMessage, bool bStepStart, int nValue)
        {
            if (this.ProgressBarChanged != null)
                ProgressBarChanged(source, csMessage, bStepStart, nValue);
        }
        #endregion

        public string AcadApplicationName
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Text; }
        }

        public bool IsAutocadOEMApplication
        {
            get { return this.AcadApplicationName.StartsWith(AnpCommon.AutocadOEMName); }
        }
    }
}
