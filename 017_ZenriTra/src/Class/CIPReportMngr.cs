/*
 * Reads hotspot values stored as INFRAPRO extended data on drawing entities and gathers them into
 * AnpHotspot records for a reflectance report. IrReflectanceReportGetDatasource asks AnpPromptMng
 * for circle entities, keeps those that carry a REFLECTANCE_HOTSPOT value, and fills one record
 * per circle through GetHotSpotByObjectId. Other helpers read an external DWG, pick its
 * model-space lines, MText or polylines by layer, and load spot and area marks from an image's
 * companion _classify.dat file. Failures come back as return values, with LastError set by the
 * hotspot methods, or as a message box from the DWG helpers.
 */
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using System.Globalization;
using ZenriTra.Class.InfraPro;
using System.IO;
using System.Xml;
using Program = ZenriTra.Program;

namespace ZenriTra.Class
{
    /// <summary>
    /// Classe per la gestione del Report delle anomalie termiche comando ig_ANALSYS
    /// </summary>
    public static partial class CIPReportMngr
    {
        #region Private  Members

        /// <summary>
        /// Image paths kept as static state, shared across all calls.
        /// </summary>
        private static List<string> m_csImages = new List<string>();
        /// <summary>
        /// Message of the latest failure. Later failures overwrite it, and successful calls leave
        /// it unchanged.
        /// </summary>
        public static string LastError;
        #endregion
        #region Static public  member function
        public static List<string> Images
        {
            get { return m_csImages; }
            set { m_csImages = value; }
        }
        /// <summary>
        /// Converts a decimal handle string into an ObjectId and reads its hotspot data. Text that
        /// is not a number throws from Convert.ToInt64, since this method has no catch.
        /// </summary>
        public static AnpCommon.Status GetHotSpotByObjectIdAsString(string csId, out AnpHotspot cAnpHotspot)
        {
            cAnpHotspot = null;
            if (string.IsNullOrEmpty(csId))
                return AnpCommon.Status.InvalidInput;

            AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(csId), out ObjectId cId);
            return GetHotSpotByObjectId(cId, out cAnpHotspot);
        }

        /// <summary>
        /// The record passed back is never null, even on error; fields are filled up to the step
        /// that failed.
        /// </summary>
        public static AnpCommon.Status GetHotSpotByObjectId(ObjectId cId, out AnpHotspot cAnpHotspot)
        {
            cAnpHotspot = new AnpHotspot();
            try
            {
                string cHndAsText;
                // The entity's handle text becomes the record's Oid. Without a handle, nothing
                // else is read.
                if (!AnpPromptMng.GetHandleByObjectId(cId, out cHndAsText)) {
                    return AnpCommon.Status.Error;
                }
                cAnpHotspot.Oid = cHndAsText;
                // Each value is read under its own key of the INFRAPRO application data. Text
                // fields take GetXData's output as it is, without checking the call's result.
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_PLANTCODE", out cHndAsText);
                cAnpHotspot.ImplantCode = cHndAsText;
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_ZONE", out cHndAsText);
                cAnpHotspot.Zone = cHndAsText;
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_ROW", out cHndAsText);
                cAnpHotspot.Row = cHndAsText;
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_COL", out cHndAsText);
                cAnpHotspot.Column = cHndAsText;
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_POS", out cHndAsText);
                cAnpHotspot.Position = cHndAsText;
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_HOTSPOT", out cHndAsText);
                if (!string.IsNullOrEmpty(cHndAsText) )
                {
                    // Numbers are parsed with the current culture, so the stored text must use
                    // this machine's decimal separator. An empty value leaves the field at its
                    // default.
                    double dbHotSpot = double.Parse(cHndAsText, CultureInfo.CurrentCulture);
                    cAnpHotspot.HotSpot = dbHotSpot;
                }
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_AVG", out cHndAsText);
                if (!string.IsNullOrEmpty(cHndAsText))
                {
                    double dbAvg = double.Parse(cHndAsText, CultureInfo.CurrentCulture);
                    cAnpHotspot.Average = dbAvg;
                }
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_DELTA", out cHndAsText);
                if (!string.IsNullOrEmpty(cHndAsText))
                {
                    double dbDeltaT = double.Parse(cHndAsText, CultureInfo.CurrentCulture);
                    cAnpHotspot.Delta = dbDeltaT;
                }
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_LEVEL", out cHndAsText);
                cAnpHotspot.AnomalyLevel = cHndAsText;
                // The flight date is stored as an OLE Automation date number; for example, 45000.5
                // means 45000 days after the OLE base date plus half a day, which is noon. This is
                // the only field that checks GetXData's result.
                if (Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_FLIGHTDATA", out cHndAsText))
                {
                    DateTime cDateTime = DateTime.FromOADate(Convert.ToDouble(cHndAsText));
                    cAnpHotspot.Date = cDateTime;
                }
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_FLIGHTCODE", out cHndAsText);
                cAnpHotspot.FlightCode = cHndAsText;
                Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_NOTE", out cHndAsText);
                cAnpHotspot.Note = cHndAsText;
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception e)
            {
                LastError = e.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Builds the report list from circle entities, walking the ID array in reverse order.
        /// </summary>
        public static AnpCommon.Status IrReflectanceReportGetDatasource(out List<AnpHotspot> cHotspotList)
        {
            cHotspotList = new List<AnpHotspot>();
            try
            {
                // Get the circle in the database and get the Xdata from it 
                AnpPromptMng.GetEntitiesIdByType("CIRCLE",out ObjectId[] cEntityIdZoneArray);
                // A drawing with no circles is not an error; it returns Ok with an empty list.
                if (cEntityIdZoneArray == null || cEntityIdZoneArray.Length == 0)
                    return AnpCommon.Status.Ok;

                foreach (ObjectId cId in cEntityIdZoneArray.Reverse())
                {
                    string cHndAsText;
                    // Circles without a hotspot value are skipped, so other circles in the drawing
                    // stay out of the report.
                    Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "REFLECTANCE_HOTSPOT", out cHndAsText);
                    if (!string.IsNullOrEmpty(cHndAsText) )
                    {
                        // The record is added whatever status GetHotSpotByObjectId returns, so it
                        // may be only partly filled.
                        GetHotSpotByObjectId(cId, out AnpHotspot cAnpHotspot);
                        cHotspotList.Add(cAnpHotspot);
                    }
                }
            }
            catch (System.Exception)
            {
                LastError = "Error on get Hotspot datasource";
                return AnpCommon.Status.Error;
            }
           
            return AnpCommon.Status.Ok;
        }

        public static AnpCommon.Status IrReflectanceReportCreate()
        {
            return AnpCommon.Status.Ok;
        }
        /// <summary>
        /// Reads csFile into a new side database that is not opened as a document, and hands it
        /// back through cCadDb. Errors are shown in a message box and give false.
        /// </summary>
        public static bool OpenDwgReport(string csFile, ref Database cCadDb)
        {
            try
            {
                // Passing false creates an empty database without default objects, which
                // ReadDwgFile then fills. The file is opened for read with sharing allowed.
                cCadDb = new Database(false, true);
                cCadDb.ReadDwgFile(csFile, FileOpenMode.OpenForReadAndAllShare, false, null);
                return true;
            }
            catch (System.Exception b)
            {
                MessageBox.Show(b.ToString());
                return false;
            }


        }

        /// <summary>
        /// Collects model-space entities of one kind on csLayer, or on any layer when csLayer is
        /// null or empty. The kind is LINE, MTEXT or POLYLINE, matched with case. Both the kind and
        /// the layer name are compared case-sensitively, and any other csEntType gives true with an
        /// empty list.
        /// </summary>
        public static bool GetEntIdArrayFromLayer(Database cDb, string csLayer, string csEntType, out List<DBObject> objIdArray)
        {
            objIdArray = new List<DBObject>();
            try
            {
                // The object ID array we'll return 
                // This will get the Ids of the objects within the layer supplied

                Database db = cDb;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // Get the current document and database, and start a transaction
                    // Open the Block table record Model space for read
                    BlockTable acBlkTbl;
                    acBlkTbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord acBlkTblRec =
                                (BlockTableRecord)trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    foreach (ObjectId acObjId in acBlkTblRec)
                    {

                        // Copies of the matching objects are returned after the transaction has
                        // ended, so callers should only read properties from them.
                        DBObject ent = trans.GetObject(acObjId, OpenMode.ForRead);
                        if (ent is Line && csEntType == "LINE")
                        {
                            Line cCadLine = ent as Line;
                            if (string.IsNullOrEmpty(csLayer))
                                objIdArray.Add(ent);
                            else
                            {
                                if (csLayer.Equals(cCadLine.Layer))
                                    objIdArray.Add(ent);
                            }
                        }
                        if (ent is MText && csEntType == "MTEXT")
                        {
                            MText cCadLine = ent as MText;
                            if (string.IsNullOrEmpty(csLayer))
                                objIdArray.Add(ent);
                            else
                            {
                                if (csLayer.Equals(cCadLine.Layer))
                                    objIdArray.Add(ent);
                            }

                        }
                        if (ent is Polyline && csEntType == "POLYLINE")
                        {
                            Polyline cCadLine = ent as Polyline;
                            if (string.IsNullOrEmpty(csLayer))
                                objIdArray.Add(ent);
                            else
                            {
                                if (csLayer.Equals(cCadLine.Layer))
                                    objIdArray.Add(ent);
                            }
                        }
                    }
                    // Clone is called while the transaction is still open, because the objects it
                    // opened can no longer be read once it ends.
                    objIdArray = objIdArray.Select(o => (DBObject)o.Clone()).ToList();
                    // Commit your transaction
                    trans.Commit();
                }
                return true;
            }
            catch (System.Exception e)
            {
                MessageBox.Show(string.Format("\nException {0}.", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Reads spot points and area rectangles for an image from a file in the same folder named
        /// after the image plus _classify.dat; for example, a.jpg pairs with a_classify.dat. Both
        /// lists are reset first, and false is returned only when that file is missing.
        /// </summary>
        public static bool LoadMeasure(string csCurImage, ref List<System.Drawing.Point> cSpotList, ref List<System.Drawing.Rectangle> cAreaList)
        {
            cSpotList = new List<System.Drawing.Point>();
            cAreaList = new List<System.Drawing.Rectangle>();
            string csCurImageFile = Path.GetFileName(csCurImage);
            string csNiHotSpotFile = Path.GetFileNameWithoutExtension(csCurImage);
            string csNIFile = Path.Combine(Path.GetDirectoryName(csCurImage), csNiHotSpotFile + "_classify.dat");
            if (!File.Exists(csNIFile))
                return false;
            FileStream objFileStream = new FileStream(csNIFile, FileMode.Open);
            XmlTextReader objXmlReader = new XmlTextReader(objFileStream);
            objXmlReader.XmlResolver = null;
            while (objXmlReader.Read())
            {
                if (objXmlReader.NodeType == XmlNodeType.Element)
                {
                    // Element names are compared without regard to case, but the attribute names
                    // X, Y, WIDTH and HEIGHT must match exactly.
                    if (objXmlReader.Name.ToLower().Equals("spot"))
                    {
                        int nX = 0;
                        int nY = 0;
                        string dbX = objXmlReader.GetAttribute("X");
                        string dbY = objXmlReader.GetAttribute("Y");
                        //Convert from text to int
                        nX = Convert.ToInt32(dbX);
                        nY = Convert.ToInt32(dbY);
                        System.Drawing.Point cPoint = new System.Drawing.Point(nX, nY);
                        cSpotList.Add(cPoint);
                    }
                    if (objXmlReader.Name.ToLower().Equals("area"))
                    {
                        int nX = 0;
                        int nY = 0;
                        int nHeight = 0;
                        int nWidth = 0;
                        string dbX = objXmlReader.GetAttribute("X");
                        string dbY = objXmlReader.GetAttribute("Y");
                        string dbW = objXmlReader.GetAttribute("WIDTH");
                        string dbH = objXmlReader.GetAttribute("HEIGHT");

                        //Convert from text to int
                        nX = Convert.ToInt32(dbX);
                        nY = Convert.ToInt32(dbY);
                        nHeight = Convert.ToInt32(dbH);
                        nWidth = Convert.ToInt32(dbW);
                        System.Drawing.Point cPoint = new System.Drawing.Point(nX, nY);
                        System.Drawing.Size cSize = new System.Drawing.Size(nWidth, nHeight);

                        // The rectangle's location is (X, Y); for example, X=10, Y=20, WIDTH=5,
                        // HEIGHT=8 spans x 10 to 15 and y 20 to 28.
                        System.Drawing.Rectangle cRect = new System.Drawing.Rectangle(cPoint, cSize);
                        cAreaList.Add(cRect);
                    }
                }
            }
            // The stream is closed only after the whole file has been read.
            objFileStream.Close();
            return true;
        }
        #endregion
    }
}
