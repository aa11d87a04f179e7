/*
 * Holds one camera's settings and the ids of two 3D polylines, and writes the camera as XML.
 * GetPointsXML emits a Camera element with the settings as attributes. It then writes a Path
 * element whose P children are the vertices of the polyline at PolyId, numbered from 1. Numbers
 * are formatted with RensavikCommon.CultureInfoEN, so the output does not follow the user's
 * locale. The lookups and DeletePolyLine each lock the document held by Program.LandDocument and
 * open their own transaction. Each of them gives up when that document has been destroyed.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Virtual
{
    public class RensavikCamera
    {
        public String Name;
        public String Description;
        public Decimal Elevation;
        public Decimal Horizontal;
        public Decimal Speed;
        /// <summary>
        /// PolyOriginId is read only by GetPolylineById, while PolyId is the path that is exported,
        /// measured and erased.
        /// </summary>
        public ObjectId PolyOriginId;
        /// <summary>
        /// ReversePath is written out as an integer attribute and is not interpreted in this class.
        /// </summary>
        public Int32 ReversePath;
        public ObjectId PolyId;


        // path
        public void GetPointsXML(ref XmlTextWriter cXmlWriter)
        {
            cXmlWriter.WriteStartElement("Camera");

            cXmlWriter.WriteAttributeString("Name", this.Name);
            cXmlWriter.WriteAttributeString("Description", this.Description);
            cXmlWriter.WriteAttributeString("EyePos", this.Elevation.ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteAttributeString("EyeHOffset", this.Horizontal.ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteAttributeString("Speed", this.Speed.ToString(RensavikCommon.CultureInfoEN));
            cXmlWriter.WriteAttributeString("ReversePath", this.ReversePath.ToString(RensavikCommon.CultureInfoEN));

            cXmlWriter.WriteStartElement("Path");

            Polyline3d cPoly = GetCameraById();

            // When the polyline is missing, both open elements are still closed, so the XML stays
            // well formed with an empty Path.
            if (cPoly == null)
            {
                cXmlWriter.WriteEndElement();
                cXmlWriter.WriteEndElement();
                return;
            }

            ArrayList arCoord;
            RensavikPromptMng.GetPointsFrom3DPolyLine(cPoly, out arCoord);

            int i = 0;
            foreach (double[] cCoord in arCoord)
            {
                i = i + 1;

                // Each coordinate array needs at least three items. For example, vertex (10.5, 2,
                // 0) is written as P with n="1" and the text "10.5 2 0".
                String strCoord = cCoord[0].ToString(RensavikCommon.CultureInfoEN) + " " + cCoord[1].ToString(RensavikCommon.CultureInfoEN) + " " + cCoord[2].ToString(RensavikCommon.CultureInfoEN);

                cXmlWriter.WriteStartElement("P");    // Path point;
                cXmlWriter.WriteAttributeString("n", i.ToString());
                cXmlWriter.WriteString(strCoord);
                cXmlWriter.WriteEndElement();
            }

            cXmlWriter.WriteEndElement();   // Path

            cXmlWriter.WriteEndElement();   // Camera
        }

        /// <summary>
        /// Returns 0 when the document is gone or no Polyline3d is found at PolyId.
        /// </summary>
        public double GetPathLenght()
        {
            Double Length = 0;
            Polyline3d cPoly = GetCameraById();

            if (cPoly == null)
            {
                return 0;
            }

            Length = cPoly.Length;

            return Length;
        }

        // search
        public Polyline3d GetCameraById()
        {
            // A destroyed document yields null, and callers treat that as a missing polyline.
            if (Program.LandDocument.DocumentDestroyed)
            {
                return null;
            }

            Document     acDoc    = Program.LandDocument.ActiveDocument;
            DocumentLock docLock  = acDoc.LockDocument();

            try
            {
                Database     acCurDb  = Program.LandDocument.ActiveDatabase;
                Transaction  acTrans  = acCurDb.TransactionManager.StartTransaction();

                try
                {

                    // The "as" cast gives null when PolyId refers to a different entity type.
                    Polyline3d acGetObj = acTrans.GetObject(this.PolyId, OpenMode.ForRead) as Polyline3d;

                    acTrans.Commit();

                    return acGetObj;

                }
                finally
                {
                    acTrans.Dispose();
                }

            }
            finally
            {
                docLock.Dispose();
            }
        }

        // search
        public Polyline3d GetPolylineById()
        {
            // Works the same way as GetCameraById but reads PolyOriginId instead of PolyId.
            if (Program.LandDocument.DocumentDestroyed)
            {
                return null;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;
            DocumentLock docLock = acDoc.LockDocument();

            try
            {
                Database acCurDb = Program.LandDocument.ActiveDatabase;
                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();

                try
                {

                    Polyline3d acGetObj = acTrans.GetObject(this.PolyOriginId, OpenMode.ForRead) as Polyline3d;

                    acTrans.Commit();

                    return acGetObj;

                }
                finally
                {
                    acTrans.Dispose();
                }

            }
            finally
            {
                docLock.Dispose();
            }
        }

        // esiste la polilinea ??
        public Boolean ContainsPolyLine(ObjectId cIdRequest)
        {
            // Only PolyId is compared, so PolyOriginId never matches.
            if (cIdRequest == this.PolyId) return true;

            return false;
        }

        // cancella la polylinea 
        public Boolean DeletePolyLine()
         {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            // A null id returns false before any lock or transaction is taken.
            if (this.PolyId == ObjectId.Null)
            {
                return false;
            }

            // Get the current document and database
            Document acDoc = Program.LandDocument.ActiveDocument;
            DocumentLock docLock = acDoc.LockDocument();

            try
            {

                // The database comes from Program.LandDocument, as in the lookups above, so it
                // matches the locked document even if another drawing is active.
                Database acCurDb = Program.LandDocument.ActiveDatabase;

                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();

                try
                {
                    // Any exception while opening, erasing or committing goes to the catch below.
                    // The transaction is then disposed without a commit, so the erase does not
                    // persist.
                    Entity acEnt = acTrans.GetObject(this.PolyId, OpenMode.ForWrite) as Entity;

                    acEnt.Erase();

                    acTrans.Commit();

                    return true;
                }
                catch (System.Exception oEx)
                {
                    // The error is shown both in a message box and on the editor's command line,
                    // and false is returned.
                    System.Windows.Forms.MessageBox.Show(oEx.ToString());
                    Editor acDocEd = Program.LandDocument.ActiveEditor;
                    acDocEd.WriteMessage(oEx.ToString());
                    return false;
                }
                finally
                {
                    acTrans.Dispose();

                }

            }
            finally
            {
                docLock.Dispose();
            }
        }
    }
}
