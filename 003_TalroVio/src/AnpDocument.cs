/*
 * Gives one place to reach the drawing AutoCAD currently has in front: its managed Document,
 * Editor and Database, their COM counterparts, the application object and the main window title.
 * Most properties re-read DocumentManager.MdiActiveDocument on every access, so they follow
 * whichever drawing is active at call time rather than holding one. Only Database and
 * DocumentDestroyed return stored fields. It also relays progress-bar notifications through an
 * event.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;


namespace TalroVio
{
    public class AnpDocument
    {
        // Current Document
        // AutoCAD Document Inforamtion
        private AnpDatabase m_cDatabase;
        private bool m_bDocumentDestroyed;

        public Document ActiveDocument
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            }
        }


        /// <summary>
        /// Needs an active document, since only ActiveAcadDocument checks ActiveDocument for null.
        /// </summary>
        public Editor ActiveEditor
        {
            get
            {
                return this.ActiveDocument.Editor;
            }
        }

        public AnpDatabase Database
        {
            get
            {
                return m_cDatabase;
            }
        }

        public Database ActiveDatabase
        {
            get
            {
                return this.ActiveDocument.Database;
            }
        }

        public AcadDatabase ActiveAcadDatabase
        {
            get
            {
                // Database.AcadDatabase is typed as object, so the cast is what exposes the
                // interop AcadDatabase interface.
                return (AcadDatabase)this.ActiveDatabase.AcadDatabase;
            }
        }

        public AcadDocument ActiveAcadDocument
        {
            get
            {
                if (this.ActiveDocument == null)
                {
                    return null;
                }
                return (AcadDocument)this.ActiveDocument.GetAcadDocument();
            }
        }

        public AcadApplication AcadApplication
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as AcadApplication;
            }
        }

        public bool DocumentDestroyed
        {
            get
            {
                return m_bDocumentDestroyed;
            }
            set
            {
                m_bDocumentDestroyed = value;
            }
        }

        #region evento di refresh
        public event progressBarChangedEventHandler ProgressBarChanged;

        /// <summary>
        /// Raises ProgressBarChanged only when a handler is attached, because invoking a null
        /// delegate would throw; source, message, step flag and value pass through unchanged.
        /// </summary>
        public void ProgressBarChangedExec(object source, string csMessage, bool bStepStart, int nValue)
        {
            if (this.ProgressBarChanged != null)
            {
                ProgressBarChanged(source, csMessage, bStepStart, nValue);
            }
        }
        #endregion

        public string AcadApplicationName
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Text;
            }
        }

        /// <summary>
        /// True when the main window title starts with AnpCommon.AutocadOEMName; StartsWith(string)
        /// compares using the current culture, which InitializeLanguage sets.
        /// </summary>
        public bool IsAutocadOEMApplication
        {
            get
            {
                if (this.AcadApplicationName.StartsWith(AnpCommon.AutocadOEMName))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
