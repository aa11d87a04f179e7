using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;

using acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace MasterMap
{
    /// <summary>
    /// Class that represents AutoCAD document
    /// </summary>
    class AnDocument
    {

            #region Public properties

            public Document ActiveDocument
            {
                get
                {
                    return acadApp.DocumentManager.MdiActiveDocument;
                }
            }

            public Editor ActiveEditor
            {
                get
                {
                    return null != ActiveDocument ? ActiveDocument.Editor : null;
                }
            }


            public Database ActiveDatabase
            {
                get
                {
                    return ActiveDocument.Database;
                }
            }

            public AcadDatabase ActiveAcadDatabase
            {
                get
                {
                    return (AcadDatabase)ActiveDatabase.AcadDatabase;
                }
            }

            public AcadDocument ActiveAcadDocument
            {
                get
                {
                    AcadDocument acadDoc = ActiveDocument.GetAcadDocument() as AcadDocument;
                    return acadDoc;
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

        #endregion

            #region Member variables

            private bool m_bDocumentDestroyed = false;
            private AnDatabase m_cDatabase = new AnDatabase();
            internal AnDatabase Database
            {
                get
                {
                    return m_cDatabase;
                }
            }


        #endregion
    }
}
