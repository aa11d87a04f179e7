/*
 * Wraps AutoCAD drawing entities and turns each one into a KML fragment. The SgCadObject
 * constructor opens the entity by ObjectId and records its layer and DXF class name. When the
 * entity's XData carries a category, the constructor also loads attribute values, a tipology and
 * column labels from the database. GetSubEntity picks a subclass by DXF name, and that subclass
 * re-reads the same ObjectId to take its geometry and color. Each GetKmlEquivString override
 * converts local coordinates through Program.GetTrasformer.Loc2Wgs and formats Placemark or
 * GroundOverlay text. Attributed objects also write their images into a per-object folder under
 * SgCommon.TempPath, and their HTML descriptions point to that folder.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;


using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

/**
 * Generali utilizzate per le classi che astraggono tutti gli oggetti dei disegno
 * */

namespace DorbeVan
{
    /// <summary>
    /// classe generica per ogni entita cad
    /// </summary>
    public class SgCadObject : IKMLEntEquiv
    {

        /// <summary>
        /// Attribute values read for this entity's handle from the table named by its category.
        /// This stays null unless the category XData is present and the handle lookup succeeds.
        /// </summary>
        public List<SgFieldValue> CListValues
        {
            get { return m_cListValues; }
        }
        /// <summary>
        /// Column labels built by ElaboraLabels. GetKmlEquivString reads label i together with
        /// value i, so both lists must follow the same column order.
        /// </summary>
        public List<SgField> CListField
        {
            get { return m_cListField; }
        }
        /// <summary>
        /// True only after the attribute values load without error; every attribute-based KML
        /// branch depends on it.
        /// </summary>
        public bool BHasField
        {
            get { return m_bHasField; }
        }
        /// <summary>
        /// The category string read from XData, which also serves as the database table name.
        /// </summary>
        public string CsCategory
        {
            get { return m_csCategory; }
        }
        public SgTipology CTipology
        {
            get { return m_cTipology; }
        }

        public string CsEntityType
        {
            get { return m_csEntityType; }
        }

        public string CsLayerName
        {
            get { return m_csLayerName; }
        }

        #region Campi
        private List<SgFieldValue> m_cListValues;
        private List<SgField> m_cListField;
        /// <summary>
        /// Set only inside the constructor's successful load path; it stays false for entities
        /// without category XData.
        /// </summary>
        private bool m_bHasField;
        private String m_csCategory;
        private SgTipology m_cTipology;
        #endregion

    
        #region Metodi di astrazione

        /// <summary>
        /// Crea una lista di SgField dalla lista dei campi dell'entità selezionata
        /// </summary>
        /// <param name="csTable"></param>
        /// <param name="cFieldsLst"></param>
        /// <returns></returns>
        protected bool ElaboraLabels(string csTable, out List<SgField> cFieldsLst)
        {
            // The list is created before the lookup, so the out parameter is never null even when
            // false is returned. If a column fails to parse partway through, the columns already
            // processed remain in the list.
            cFieldsLst = new List<SgField>();
            List<DataColumn> cListColumns;

            // Only column metadata is read here, not rows: the result is one SgField per column,
            // in the order the table returns them.
            if (!Program.GetDBLayer.GetColumnsFromTable(csTable, out cListColumns))
                return false;

            SgField cTempField;
            foreach (DataColumn cDataColumn in cListColumns)
            {
                cTempField = new SgField();
                if (!cTempField.ParseToField(cDataColumn)) 
                    return false;
                cFieldsLst.Add(cTempField);
            }

            return true;
        }

        /// <summary>
        /// Subclasses call this when an entity's color index is 256, AutoCAD's ByLayer value. It
        /// looks up the layer stored in CsLayerName through SgLayerMng and returns that layer's
        /// color index instead.
        /// </summary>
        protected int GetColorFromLayer()
        {
            SgLayerMng cLayMng = new SgLayerMng();
            SgLayer cLayer;
            cLayMng.GetLayerByName(CsLayerName, out cLayer);

            return cLayer.ColorIndex;
        }
        #endregion

        #region Metodi di cast

        /// <summary>
        /// Metodo di per casting dell'oggetto corrente verso SgLine
        /// </summary>
        /// <returns></returns>
        private SgLine GetAsSgLine()
        {
            // A new wrapper is constructed from the same ObjectId, so the base constructor runs
            // again. It reopens the entity and reloads XData and database values rather than
            // copying them from this instance.
            return new SgLine(m_cObjectId);
        }

        public bool IsLine
        {
            get 
            {
                // Compares against the DXF class name captured in the constructor.
                if (m_csEntityType == SgCommon.DXF_LINE)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Metodo di per casting dell'oggetto corrente verso SgPolyLine
        /// </summary>
        /// <returns></returns>
        private SgPolyLine GetAsSgPolyLine()
        {
            return new SgPolyLine(m_cObjectId);
        }

        public bool IsPolyLine
        {
            get 
            {
                // Both lightweight and heavy polylines map to SgPolyLine, which reads its vertices
                // through SgPolylineMng.
                if (m_csEntityType == SgCommon.DXF_LWPOLYLINE ||
                    m_csEntityType == SgCommon.DXF_POLYLINE)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Metodo per casting dellì'oggetto corrente verso SgText
        /// </summary>
        /// <returns></returns>
        private SgText GetAsSgText()
        {
            return new SgText(m_cObjectId);
        }

        public bool IsText
        {
            get 
            {
                // Multiline and single-line text both map to SgText, which tries the MText cast
                // first and falls back to DBText.
                if (m_csEntityType == SgCommon.DXF_MTEXT ||
                    m_csEntityType == SgCommon.DXF_TEXT)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Metodo per casting dellì'oggetto corrente verso SgImage
        /// </summary>
        /// <returns></returns>
        private SgImage GetAsSgImage()
        {
            return new SgImage(m_cObjectId);
        }

        public bool IsImage
        {
            get 
            {
                if (m_csEntityType == SgCommon.DXF_IMAGE)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Metodo per casting dellì'oggetto corrente verso SgCircle
        /// </summary>
        /// <returns></returns>
        private SgCircle GetAsSgCircle()
        {
            return new SgCircle(m_cObjectId);
        }

        public bool IsCircle
        {
            get
            {
                if (m_csEntityType == SgCommon.DXF_CIRCLE)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Metodo che fornisce la versione tipizzata dell'entità corrente
        /// </summary>
        /// <returns></returns>
        public IKMLEntEquiv GetSubEntity()
        {
            Object cRetVal = null; //SgCadObject, SgLine, SgPolyLine, SgText, SgImage, 

            // Each test checks a different DXF name, so at most one branch matches. Any other
            // entity type returns this instance, and its KML then comes from the base
            // GetKmlEquivString.
            if (IsLine)
                cRetVal = GetAsSgLine();
            else if (IsPolyLine)
                cRetVal = GetAsSgPolyLine();
            else if (IsText)
                cRetVal = GetAsSgText();
            else if (IsImage)
                cRetVal = GetAsSgImage();
            else if (IsCircle)
                cRetVal = GetAsSgCircle(); 
            else
                cRetVal = this;


            // The cast holds because SgCadObject implements IKMLEntEquiv and every typed wrapper
            // derives from it.
            return (IKMLEntEquiv)cRetVal;
        }
        #endregion

        #region Private Objects
        private String m_csEntityType;
        private String m_csLayerName;

        protected Autodesk.AutoCAD.DatabaseServices.ObjectId m_cObjectId;
        protected Autodesk.AutoCAD.DatabaseServices.DBObject m_cDBObject;
        #endregion

        /// <summary>
        /// Costruttore che a partire da un ObjectId setta il campo tipo
        /// </summary>
        /// <param name="cObjId"></param>
        public SgCadObject(ObjectId cObjId)
        {
            // Construction stops here if the entity cannot be opened, because every later step
            // reads m_cDBObject.
            if (!SgPromptMng.GetEntityById(cObjId, out m_cDBObject))
                throw (new Exception("m_cDBObject is null"));

            m_cObjectId = cObjId;
            SgLayerMng cLayerMng = new SgLayerMng();

            Autodesk.AutoCAD.DatabaseServices.Entity cTempEnt = m_cDBObject as Autodesk.AutoCAD.DatabaseServices.Entity;
            // The layer name is kept so GetColorFromLayer can resolve ByLayer colors later.
            this.m_csLayerName = cTempEnt.Layer;

            // This DXF class name is what the Is* properties compare against.
            this.m_csEntityType = cObjId.ObjectClass.DxfName;

            String csFieldName;
            // Attributes are loaded only when the application's XData holds a non-empty category.
            // Otherwise the object keeps a null value list and BHasField stays false.
            if (Program.Document.Database.GetXData(cObjId, SgCommon.AppXDataName, SgCommon.SgCategoryStr, out csFieldName))
                if(!string.IsNullOrEmpty(csFieldName))
                {
                    this.m_csCategory = csFieldName;
                    Int64 iHandle;
                    // The database record is keyed by the entity handle. If the handle cannot be
                    // resolved, construction finishes quietly with no fields.
                    if (SgPromptMng.GetHandleByObjectId(cObjId.OldIdPtr.ToInt64(), out iHandle))
                    {
                        m_cListValues = new List<SgFieldValue>();
                        // A categorized entity whose record cannot be read makes the constructor
                        // throw with SgSQLSupport's error text. That throw also propagates out of
                        // GetSubEntity.
                        if(SgSQLSupport.GetFieldLstFromHandle(csFieldName, iHandle, out m_cListValues))
                        {
                            m_bHasField = true;
                            // The value at index 1 is converted to the integer tipology id.
                            // Convert.ToInt32 throws if that text is not numeric.
                            SgSQLSupport.GetTipologyById(Convert.ToInt32(m_cListValues[1].CsValue), out m_cTipology);
                            
                            // Only the labels are built here, from the same category table; the
                            // values were already loaded above.
                            ElaboraLabels(csFieldName, out m_cListField);//solo le labels
                        }
                        else
                        {
                            throw (new Exception(SgSQLSupport.CsErrorStatus));
                        }
                    }
                }
        }

        /// <summary>
        /// Without fields or a category the result is just a line break, so a plain generic entity
        /// adds nothing visible to the KML. In every other case m_cDBObject must be a
        /// BlockReference, or a Cast Error is thrown.
        /// </summary>
        public virtual String GetKmlEquivString()
        {
            if (!m_bHasField)
                return SgCommon.vbCrLf;

            if (string.IsNullOrEmpty(m_csCategory))
                return SgCommon.vbCrLf;

            BlockReference cTemp = m_cDBObject as BlockReference;
            if (cTemp == null) throw (new Exception("Cast Error"));

            //Coordinate di inserimento
            Point3d cInsertion = cTemp.Position;

            //Conversione delle coordinate
            double dLon = 0.0;
            double dLat = 0.0;
            double dAlt = 0.0; //Per adesso non mi interessa , sarà sul terreno
            // Only longitude and latitude are used afterwards; the Placemark always writes 0 as
            // altitude.
            Program.GetTrasformer.Loc2Wgs(cInsertion.X, cInsertion.Y, cInsertion.Z, ref dLon, ref dLat, ref dAlt);

            String csDescription = "<html><body><font face='Lucida Sans Unicode'><p aling='left'><table border='0' cellspacing='2' cellpadding='3' width='500' style='text-align: left; font-size: 11px; color: #05005A;'>" + SgCommon.vbCrLf;

            String csDescriptionEnd = "</table></p><br></font></body></html>" + SgCommon.vbCrLf;

            String csClearDescription = "";

            //Genera il vettore dei tips direttamente nella tabella
            String csObjDir = "obj_" + m_cObjectId.OldIdPtr.ToString();
            // Images go into a folder named obj_ plus the entity's old id pointer, under TempPath.
            // The HTML refers to them by the relative obj_ path, so the links resolve relative to
            // TempPath.
            String csDir = SgCommon.TempPath + SgCommon.csBackSlash + csObjDir;
            if (!Directory.Exists(csDir))
                Directory.CreateDirectory(csDir);


            int nCount = m_cListValues.Count;

            // The first table row shows the tipology image beside the tipology name and
            // description. {3} is the line break.
            csClearDescription = String.Format("<tr valign='top' align='left'><td><img src='{0}\\tipology.jpg' />{3}</td><td><h2>{1}</h2><br><b>{2}</b></td></tr>{3}{3}",
                    csObjDir, m_cTipology.Name, m_cTipology.m_csDescr, SgCommon.vbCrLf);
            


            #region Aggiornamento Tabelle Vettori Colonne
            // Iteration starts at index 5, so the first five values never appear as rows. For
            // example, with 8 values, rows are produced for indices 5, 6 and 7. Binary values are
            // written to img_<i>.jpg and shown as 64 by 64 thumbnails; all other values are
            // written as text.
            for (int i = 5; i < nCount; ++i)
            {
                if (m_cListValues[i].IsBinary)
                {
                    SgUtil.SaveDataTo(m_cListValues[i].CBlob, csDir + "\\img_" + i.ToString() + ".jpg", true);

                    csClearDescription += "<tr valign='top' align='left'><td><b>" + SgUtil.LabelFormat(m_cListField[i].CsLabel) +
                          "</b></td><td><img src='" + csObjDir + "\\img_" + i.ToString() +
                          ".jpg' width='64' height='64' style='cursor: pointer;' /></td></tr>" + SgCommon.vbCrLf;
                }
                else
                {
                    csClearDescription += "<tr valign='top' align='left'><td><b>" + SgUtil.LabelFormat(m_cListField[i].CsLabel) +
                          "</b></td><td>" + m_cListValues[i].CsValue + "</td></tr>" + SgCommon.vbCrLf;
                }
            }
            //Terminata
            #endregion

            SgUtil.SaveDataTo(m_cTipology.ImageData, csDir + "\\tipology.jpg", true);
            // The same tipology.jpg written just above is passed into the inline style, so the
            // icon and the description share one file.
            String csInlineStyle = SgKMLHelper.CreateInLineStyle(null,
                null,
                csObjDir + "\\tipology.jpg",
                0.7);

            // The invariant culture keeps '.' as the decimal separator. The coordinates are
            // written in KML's longitude, latitude order.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "<Placemark>{5}<name>{0}</name>{5}{1}{5}<description>{5}<![CDATA[{2}]]>{5}</description>{5}<Point>{5}<coordinates>{3}, {4}, 0</coordinates>{5}</Point>{5}</Placemark>{5}{5}",
                m_cTipology.Name, csInlineStyle, csDescription + csClearDescription + csDescriptionEnd, dLon, dLat, SgCommon.vbCrLf);
        }
    }

    /// <summary>
    /// Questa classe deve servire per raccogliere le informazione generiche da ogni oggetto 
    /// lineare.
    /// </summary>
    public class SgLine : SgCadObject
    {
        /// <summary>
        /// The endpoints are copied at construction, so later edits to the drawing are not
        /// reflected in this object.
        /// </summary>
        private SgPoint3d m_cStart;
        private SgPoint3d m_cEnd;
        private int m_nColorIndex;

        /// <summary>
        /// The base constructor runs first, so a categorized line also loads its attributes, but
        /// the line's KML output does not use them.
        /// </summary>
        public SgLine(ObjectId cObjId)
            : base(cObjId)
        {
            Autodesk.AutoCAD.DatabaseServices.Line cTemp = m_cDBObject as Autodesk.AutoCAD.DatabaseServices.Line;
            // A Cast Error is thrown if the DXF name matched but the object is not a Line.
            if (cTemp == null) throw new Exception("Cast Error");
            m_cStart = new SgPoint3d(cTemp.StartPoint.X, cTemp.StartPoint.Y, cTemp.StartPoint.Z);
            m_cEnd = new SgPoint3d(cTemp.EndPoint.X, cTemp.EndPoint.Y, cTemp.EndPoint.Z);
            m_nColorIndex = cTemp.ColorIndex;

            // 256 is the ByLayer index, which is resolved to the layer's real color here.
            if (m_nColorIndex == 256) //Recupero il colore dal lavyer
                m_nColorIndex = GetColorFromLayer();
        }

        public override String GetKmlEquivString()
        {
            double dStartLon = 0.0;
            double dEndLon = 0.0;

            double dStartLat = 0.0;
            double dEndLat = 0.0;

            double AltEnd = 0.0;
            // Both calls share AltEnd, because altitude is discarded and the coordinates are
            // written with 0.
            Program.GetTrasformer.Loc2Wgs(m_cStart.X, m_cStart.Y, m_cStart.Z, ref dStartLon, ref dStartLat, ref AltEnd);
            Program.GetTrasformer.Loc2Wgs(m_cEnd.X, m_cEnd.Y, m_cEnd.Z, ref dEndLon, ref dEndLat, ref AltEnd);

            String csInlineStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex);

            // The name is line_ plus the old id pointer, and the two converted endpoints form a
            // ground-clamped LineString.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "<Placemark>{6}<name>line_{0}</name>{6}{1}{6}<LineString>{6}" +
                "<tessellate>1</tessellate>{6}<altitudeMode>clampToGround</altitudeMode>{6}" +
                "<coordinates>{6}{2},{3},0 {4},{5},0{6}</coordinates>{6}</LineString>{6}</Placemark>{6}{6}",
                m_cObjectId.OldIdPtr, csInlineStyle, dStartLon, dStartLat, dEndLon, dEndLat, SgCommon.vbCrLf);
        }
    }

    /// <summary>
    /// Oggetto che astrae le polilinee chiuse e aperte di autocad
    /// </summary>
    public class SgPolyLine : SgCadObject
    {
        /// <summary>
        /// Vertices in local drawing coordinates. For a closed polyline the first vertex is
        /// repeated at the end.
        /// </summary>
        private List<Point3d> m_cPoints;
        private bool m_bIsClosed;
        private int m_nColorIndex;

        /// <summary>
        /// Costruttore di base prende i punti dalla polilinea e setta il campo m_bIsClosed
        /// </summary>
        /// <param name="cObjId"></param>
        public SgPolyLine(ObjectId cObjId)
            : base(cObjId)
        {
            m_cPoints = SgPolylineMng.GetPoints3DFromPolyline(cObjId, out m_bIsClosed);
            // The ring is closed explicitly: a closed polyline with 4 vertices yields 5 points,
            // the last equal to the first. An empty vertex list is left unchanged.
            if (m_bIsClosed && m_cPoints.Count > 0) //Controllo chiusura della polilinea
                m_cPoints.Add(m_cPoints[0]);
            // The color is read through SgPolylineMng. A value of 256 falls back to the layer
            // color.
            m_nColorIndex = SgPolylineMng.GetColorIndexFromPolyline(cObjId);

            if (m_nColorIndex == 256) //Recupero il colore dal lavyer
                m_nColorIndex = GetColorFromLayer();
        }

        public override String GetKmlEquivString()
        {
            //Trasformazione punti nel formato longitudine,latitudine
            double dLon = 0.0;
            double dLat = 0.0;
            double dAlt = 0.0;

            String csDescription = string.Empty;
            // This default name is kept unless the polyline has attributes and a category.
            String csCategoryLabel = "polyline_" + m_cObjectId.OldIdPtr.ToString();

            // Both conditions must hold before the HTML description and images are produced,
            // matching the base class rules.
            if (BHasField)
            if(!string.IsNullOrEmpty(CsCategory))
            {
                String csDescriptionStart = "<html><body><font face='Lucida Sans Unicode'><p aling='left'><table border='0' cellspacing='2' cellpadding='3' width='500' style='text-align: left; font-size: 11px; color: #05005A;'>" + SgCommon.vbCrLf;
                String csDescriptionEnd = "</table></p><br></font></body></html>"+SgCommon.vbCrLf;
                String csClearDescription = "";

                //Genera il vettore dei tips direttamente nella tabella
                String csObjDir = "obj_" + m_cObjectId.OldIdPtr.ToString();
                String csDir = SgCommon.TempPath + SgCommon.csBackSlash + csObjDir;
                if (!Directory.Exists(csDir))
                    Directory.CreateDirectory(csDir);

                // The rows are built as in the base class: values from index 5 onward, with labels
                // at the same index.
                int nCount = CListValues.Count;

                csClearDescription = String.Format("<tr valign='top' align='left'><td><img src='{0}\\tipology.jpg' />{3}</td><td><h2>{1}</h2><br><b>{2}</b></td></tr>{3}{3}",
                        csObjDir, CTipology.Name, CTipology.m_csDescr, SgCommon.vbCrLf);

                #region Aggiornamento Tabelle Vettori Colonne
                for (int i = 5; i < nCount; ++i )
                {
                    if (CListValues[i].IsBinary)
                    {
                        SgUtil.SaveDataTo(CListValues[i].CBlob, csDir + 
                                                                    "\\img_" + i.ToString() + ".jpg", true);

                        csClearDescription += "<tr valign='top' align='left'><td><b>" + SgUtil.LabelFormat(CListField[i].CsLabel) +
                            "</b></td><td><img src='" + csObjDir + "\\img_" + i.ToString() +
                            ".jpg' width='64' height='64' style='cursor: pointer;' /></td></tr>" + SgCommon.vbCrLf;
                    }
                    else
                    {
                        csClearDescription += "<tr valign='top' align='left'><td><b>" + SgUtil.LabelFormat(CListField[i].CsLabel) +
                            "</b></td><td>" + CListValues[i].CsValue + "</td></tr>" + SgCommon.vbCrLf;
                    }
                }
                //Terminata
                #endregion

                SgUtil.SaveDataTo(CTipology.ImageData, csDir + "\\tipology.jpg", true);

                // The CDATA block lets the HTML go into the description without XML escaping.
                csDescription = String.Format("<description>{1}<![CDATA[{0}]]>{1}</description>{1}", csDescriptionStart + csClearDescription + csDescriptionEnd, SgCommon.vbCrLf);

                // An attributed polyline is named AREA(<tipology name>) in both the folder and the
                // placemark.
                csCategoryLabel = String.Format("AREA({0})", CTipology.Name);
            }

            //Adesso sono presenti la descrizione della polilinea e il csCategoryLabel

            dLon = 0.0;
            dLat = 0.0;
            dAlt = 0.0;
            String csCoordinates = "";
            // Each vertex becomes a "lon,lat,0" entry followed by a line break, in invariant
            // culture. The same coordinate text feeds both the polygon and the line template.
            foreach (Point3d cPoint in m_cPoints)
            {
                Program.GetTrasformer.Loc2Wgs(cPoint.X, cPoint.Y, cPoint.Z, ref dLon, ref dLat, ref dAlt);
                csCoordinates += dLon.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + dLat.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0 " + SgCommon.vbCrLf;
            }

            // One style string is shared by the polygon and line variants.
            String csInlineStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex, 2.5);
            // The polygon variant wraps the Placemark in a collapsed Folder; {2} holds the
            // description and {1} the style.
            String csStyleGoo = "<Folder>{4}<name>{0}</name>{4}<open>0</open>{4}<Placemark>{4}<name>{0}</name>{4}{1}{4}{2}{4}<Polygon>{4}<tessellate>1</tessellate>{4}<outerBoundaryIs>{4}<LinearRing>{4}<coordinates>{4}{3}{4}</coordinates>{4}</LinearRing>{4}</outerBoundaryIs>{4}</Polygon>{4}</Placemark>{4}</Folder>{4}{4}";

            String csFormattedGoo = String.Format(csStyleGoo, csCategoryLabel, csDescription, csInlineStyle, csCoordinates, SgCommon.vbCrLf);

            String csStyle = "<Placemark>{4}<name>{0}</name>{4}{1}{4}<LineString>{4}<tessellate>1</tessellate>{4}<altitudeMode>clampToGround</altitudeMode>{4}<coordinates>{4}{2}{4}</coordinates>{4}</LineString>{4}</Placemark>{4}{4}";

            // Both variants are formatted every time; the branch below chooses which one to
            // return.
            String csFormattedLine = String.Format(csStyle, csCategoryLabel, csInlineStyle, csCoordinates, string.Empty, SgCommon.vbCrLf);

            String csRetStr = string.Empty;

            // An attributed polyline is always emitted as a polygon, even when it is open. An
            // unattributed one is emitted as a polygon only when it is closed and the fill setting
            // is on; otherwise it is emitted as a line.
            if (!BHasField)
            {
                if (m_bIsClosed && DorbeVan.Properties.Settings1.Default.m_bFillPolyClosedInGoogle)
                {
                    csRetStr = csFormattedGoo;
                }
                else
                {
                    csRetStr = csFormattedLine;
                }
            }
            else
            {
                csRetStr = csFormattedGoo;
            }
            

            return csRetStr;
        }
    }


    /// <summary>
    /// Oggetto che astrae i testi di autocad
    /// </summary>
    public class SgText : SgCadObject
    {
        /// <summary>
        /// The raw text string; it is escaped only at output time.
        /// </summary>
        private String csValue = string.Empty;
        private Point3d m_cPoint;
        private int m_nColorIndex;
        public SgText(ObjectId cObjId)
            : base(cObjId)
        {
            // MText is tried first. A DBText cast is the fallback, and a Cast Error is thrown if
            // neither applies.
            Autodesk.AutoCAD.DatabaseServices.MText cMtext = m_cDBObject as Autodesk.AutoCAD.DatabaseServices.MText;
            if (cMtext == null)
            {
                Autodesk.AutoCAD.DatabaseServices.DBText cTemp = m_cDBObject as Autodesk.AutoCAD.DatabaseServices.DBText;
                if (cTemp == null) throw new Exception("Cast Error");

                m_cPoint = cTemp.Position;
                this.csValue = cTemp.TextString;
                m_nColorIndex = cTemp.ColorIndex;

                // ByLayer is resolved only in this DBText branch; the MText branch keeps the index
                // the entity reports.
                if (m_nColorIndex == 256) //Recupero il colore dal lavyer
                    m_nColorIndex = GetColorFromLayer();
            }
            else
            {
                // For MText the anchor point is Location, and for DBText it is Position.
                m_cPoint = cMtext.Location;
                this.csValue = cMtext.Text;
                m_nColorIndex = cMtext.ColorIndex;
            }
        }

        public override String GetKmlEquivString()
        {
            double dLon = 0.0;
            double dLat = 0.0;
            double dAlt = 0.0;
            Program.GetTrasformer.Loc2Wgs(m_cPoint.X, m_cPoint.Y, m_cPoint.Z, ref dLon, ref dLat, ref dAlt);

            String csInlineStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex);

            // SecurityElement.Escape turns XML special characters such as < and & into entities.
            // The escaped text is used for both the name and the description.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "<Placemark>{4}<name>{0}</name>{4}{1}{4}<description>{0}</description>{4}<Point>{4}" +
                "<coordinates>{4}{2}, {3}, 0</coordinates>{4}</Point>{4}</Placemark>{4}{4}", System.Security.SecurityElement.Escape(csValue), csInlineStyle, dLon, dLat, SgCommon.vbCrLf);
        }
    }


    public class SgImage : SgCadObject
    {
        private String m_csPath = string.Empty;
        /// <summary>
        /// Corner points copied from the first four stretch points of the raster image.
        /// </summary>
        private Point3d cP1, cP2, cP3, cP4;
        private Point3dCollection m_cPointCollection;

        public SgImage(ObjectId cObjId)
            : base(cObjId)
        {
            RasterImage cTemp = m_cDBObject as RasterImage;
            if (cTemp == null) throw new Exception("Cast Error");

            m_cPointCollection = new Point3dCollection();
            // GetStretchPoints fills the collection, and indexes 0 to 3 are then read directly. An
            // image that reports fewer than four points throws here.
            cTemp.GetStretchPoints(m_cPointCollection);

            cP1 = m_cPointCollection[0];
            cP2 = m_cPointCollection[1];
            cP3 = m_cPointCollection[2];
            cP4 = m_cPointCollection[3];

            // The source image file path, which is copied at export time.
            m_csPath = cTemp.Path;
        }

        public override String GetKmlEquivString()
        {
            double dLon = 0.0;
            double dLat = 0.0;
            double dAlt = 0.0;

            //Copio l'immagine nel percorso dei tips
            String csImgName = "raster_" + m_cObjectId.OldIdPtr.ToString() + ".jpg";

            // File.Copy is called without the overwrite flag, so it throws if raster_<id>.jpg
            // already exists in TempPath, for example on a second export into the same folder.
            File.Copy(m_csPath, SgCommon.TempPath + SgCommon.csBackSlash + csImgName);

            //Ho bisogno di rimappare i quattro punti

            List<string> cListPoints = new List<string>();
            // Every stretch point is converted, but only the first four entries of cListPoints
            // appear in the output.
            foreach (Point3d cPoint in m_cPointCollection)
            {
                Program.GetTrasformer.Loc2Wgs(cPoint.X, cPoint.Y, cPoint.Z, ref dLon, ref dLat, ref dAlt);
                cListPoints.Add(String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},0 {2}", dLon, dLat, SgCommon.vbCrLf));
            }




            // The points are written in the order 0, 3, 2, 1. This keeps the first corner and
            // reverses the winding of the other three. Each entry already carries its own line
            // break.
            return String.Format("<GroundOverlay>" + SgCommon.vbCrLf +
                                    "<name>raster_{0}</name>" + SgCommon.vbCrLf +
                                    "<Icon><href>{1}</href></Icon>" + SgCommon.vbCrLf +
                                    "<gx:LatLonQuad>" + SgCommon.vbCrLf + 
                                    "<coordinates>" + SgCommon.vbCrLf +
                                      "{2} {3} {4} {5}" +
                                     "</coordinates>" + SgCommon.vbCrLf +
                                    "</gx:LatLonQuad>" + SgCommon.vbCrLf +
                                  "</GroundOverlay>" + SgCommon.vbCrLf + SgCommon.vbCrLf,
                                  m_cObjectId.OldIdPtr, csImgName, cListPoints[0], cListPoints[3], cListPoints[2], cListPoints[1]);
        }
    }

    public class SgCircle : SgCadObject
    {

        /// <summary>
        /// Radius and center are kept in local drawing units and converted only when the KML is
        /// written.
        /// </summary>
        double dRadius;
        Point3d cCenter;
        private int m_nColorIndex;

        public SgCircle(ObjectId cObjId)
            : base(cObjId)
        {
            Autodesk.AutoCAD.DatabaseServices.Circle cTemp = m_cDBObject as Autodesk.AutoCAD.DatabaseServices.Circle;
            if (cTemp == null) throw new Exception("Cast Error");
            m_nColorIndex = cTemp.ColorIndex;

            // 256 is the ByLayer index, which is resolved to the layer's real color here.
            if (m_nColorIndex == 256) //Recupero il colore dal lavyer
                m_nColorIndex = GetColorFromLayer();

            dRadius = cTemp.Radius;
            cCenter = cTemp.Center;
        }

        public override String GetKmlEquivString()
        {
            // The circle is approximated by points from SgUtil.GetCirclePoints. Each point is then
            // converted to longitude and latitude like polyline vertices.
            List<Point3d> cPoints = SgUtil.GetCirclePoints(51, cCenter, dRadius, 1);
           

            double Lon = 0.0;
            double Lat = 0.0;
            double Alt = 0.0;

            String csCoord = "";
            foreach (Point3d p in cPoints)
            {
                Program.GetTrasformer.Loc2Wgs(p.X, p.Y, p.Z, ref Lon, ref Lat, ref Alt);
                csCoord += Lon.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Lat.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0 " + SgCommon.vbCrLf;
            }
            
            

            String csInlineStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex, 2.5);

            // The circle is output as a single outline LineString inside MultiGeometry, so it is
            // drawn as a ring with no fill. The name is circle_ plus the old id pointer.
            return String.Format("<Placemark>" + SgCommon.vbCrLf +
                                 "<name>circle_{0}</name>" + SgCommon.vbCrLf +
                                 "{1}" + SgCommon.vbCrLf +
                                 "<MultiGeometry>" +
                                 "<LineString>" + SgCommon.vbCrLf +
                                 "<tessellate>1</tessellate>"+ SgCommon.vbCrLf +
                                 "<altitudeMode>clampToGround</altitudeMode>" + SgCommon.vbCrLf +
                                 "<coordinates>" + SgCommon.vbCrLf +
                                 "{2}" + SgCommon.vbCrLf +
                                 "</coordinates>" + SgCommon.vbCrLf +
                                 "</LineString>" + SgCommon.vbCrLf +
                                 "</MultiGeometry>" + SgCommon.vbCrLf +
                                 "</Placemark>" + SgCommon.vbCrLf + SgCommon.vbCrLf,
                                 m_cObjectId.OldIdPtr, csInlineStyle, csCoord);
        }
    }
}
