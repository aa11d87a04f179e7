using System;


using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

// ---------------------------------------------------------------------------------------------------
// ---------------------------------------------------------------------------------------------------
// Contains all information about the current Active Document in the Autocad environment
// ---------------------------------------------------------------------------------------------------
// ---------------------------------------------------------------------------------------------------

namespace InterTAF
{
    internal class ItfDocument
    {
        // Return the Current Active Document

        public Document ActiveDocument
        {
            get
            {
                // Not cached: every call returns whichever drawing is active now, so two reads can
                // give different documents if the user switches windows. It can be null when no
                // drawing is open.
                return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            }
        }

        // Return the current Editor used

        public Editor ActiveEditor
        {
            get
            {
                // Goes through ActiveDocument, so it fails when no drawing is open.
                return ActiveDocument.Editor;
            }
        }

        //Return the current active Database

        public Database ActiveDatabase
        {
            get
            {
                return ActiveDocument.Database;
            }
        }

        // We can set the activedocument as destroyed
        bool m_bDocumentDestroyed = false;

        /// <summary>
        /// Only a flag: setting it neither closes the drawing nor clears the object store.
        /// </summary>
        public bool DocumentDestroyed
        {
            get
            {
                return (m_bDocumentDestroyed);
            }

            set
            {
                m_bDocumentDestroyed = value;
            }
        }

        // Document database used to keep all InterTAF Objects by Document

        private GcDatabase m_cDatabase = new GcDatabase();
        /// <summary>
        /// One store per instance, created with it and never replaced.
        /// </summary>
        internal GcDatabase Database
        {
            get
            {
                return m_cDatabase;
            }
        }

        // Get active Autocad application name
        public string AcadApplicationName
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Text;
            }
        }

        // Is active autocad an OEM autocad ?
        public bool IsAutocadOEMApplication
        {
            get
            {
                try
                {
                    // The title is read from the main window on each call, so the result follows
                    // the live host. Any exception, such as a missing window or an unset OEM name,
                    // makes this report false rather than fail the caller.
                    if (AcadApplicationName.StartsWith(ItfCommon.AutocadOEMName))
                        return (true);
                    else
                        return (false);
                }
                catch
                {
                    return (false);
                }
            }
        }
    }
}
