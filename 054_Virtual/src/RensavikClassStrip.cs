/*
 * Models road-marking strips in two forms: linear strips made from polylines tagged with extended
 * data, and surface strips made from triangulated 3D faces that are written out as XML.
 * RensavikStrip holds the settings both forms share. For linear strips it builds a lazily filled
 * list of polyline ids; for surfaces it keeps point and face lists. For surfaces, FacesObjectId
 * must be set before GetXML runs. GetXML reads each face's three corners into the point list,
 * records a face of their 1-based indices, and then hands off to GetSurfaceXML, which writes the
 * Surface element.
 */
using System;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Microsoft.DirectX;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AECC.Interop.UiRoadway;

namespace Virtual
{
    /// <summary>
    /// A triangle named by three vertex labels, whose three edges are built as label pairs when it
    /// is constructed.
    /// </summary>
    internal class RensavikTriangle
    {
        private int m_dIndex;
        private string csVertice1;
        private string csVertice2;
        private string csVertice3;
        private string csLato1;
        private string csLato2;
        private string csLato3;

        #region GET SET
        public int Index
        {
            get { return m_dIndex; }
            set { m_dIndex = value; }
        }
        public string Vertice1
        {
            get { return csVertice1; }
            set { csVertice1 = value; }
        }
        public string Vertice2
        {
            get { return csVertice2; }
            set { csVertice2 = value; }
        }
        public string Vertice3
        {
            get { return csVertice3; }
            set { csVertice3 = value; }
        }
        public string Lato1
        {
            get { return csLato1; }
            set { csLato1 = value; }
        }
        public string Lato2
        {
            get { return csLato2; }
            set { csLato2 = value; }
        }
        public string Lato3
        {
            get { return csLato3; }
            set { csLato3 = value; }
        }
        #endregion
        /// <summary>
        /// Costruttore
        /// </summary>
        public RensavikTriangle(int dIndex, string csV1, string csV2, string csV3)
        {
            m_dIndex = dIndex;
            csVertice1 = csV1;
            csVertice2 = csV2;
            csVertice3 = csV3;

            // Edges are computed only here, so changing Vertice1 to Vertice3 later through the
            // properties leaves Lato1 to Lato3 unchanged.
            SetLatiValues();
        }
        /// <summary>
        /// Setta i 3 lati
        /// </summary>
        private void SetLatiValues()
        {
            // For vertices "1", "2", "3" this gives edges "1 2", "2 3" and "3 1"; the last edge
            // closes back to the first vertex.
            csLato1 = csVertice1 + " " + csVertice2;
            csLato2 = csVertice2 + " " + csVertice3;
            csLato3 = csVertice3 + " " + csVertice1;
        }
        /// <summary>
        /// Override del metodo to string
        /// </summary>
        public override string ToString()
        {
            // Gives for example "1 2 3", the same form as the face strings that GetXML stores in
            // TrianglesSurface.
            return csVertice1 + " " + csVertice2 + " " + csVertice3;
        }
    }
    public class RensavikStrip
    {
        //---------------------------------------------- VARIABILI COMUNI ALLE 2 TIPOLOGIE ---------------------------------------
        public string Name;
        public string ObjectName;
        public string Image;
        public int Type;
        public string LayerName;
        /// <summary>
        /// A space-separated RGB triple, written unchanged as the Color attribute of the surface
        /// definition.
        /// </summary>
        public string Color = "255 255 255";
        public ObjectId LayerId;
        public int CreateStripes3D;
        public decimal Width = 0.12m;
        public decimal Heigth;
        //---------------------------------------------SOLO IN CASO DI STRISCIATE LINEARI---------------------------------------
        public decimal Lenght = 0.5m;
        public decimal LenghtDash = 3.0m;
        public ArrayList StripesNames = new ArrayList();                                        // Lista per le striciature lineari
        //---------------------------------------------SOLO IN CASO DI SUPERFICIE---------------------------------------
        private ArrayList m_cTrianglesSurface = new ArrayList();
        public ArrayList TrianglesSurface
        {
            get { return m_cTrianglesSurface; }
            set { m_cTrianglesSurface = value; }
        }
        private ArrayList m_cPointsSurface = new ArrayList();
        public ArrayList PointsSurface
        {
            get { return m_cPointsSurface; }
            set { m_cPointsSurface = value; }
        }
        /// <summary>
        /// Write-only; GetXML reads it and writes nothing while it is null.
        /// </summary>
        private ObjectId[] m_cFacesId;
        public ObjectId[] FacesObjectId
        {
            set { m_cFacesId = value; }
        }
        /// <summary>
        /// Cache of matching polyline ids, filled by GetPolylinesId and extended by AddObjectId.
        /// </summary>
        private ArrayList m_cPolylinesId = new ArrayList();

        #region FUNZIONE PER LE STRISCIATE CREATE CON LE LINEE
        public ArrayList GetPolylinesId(string csType)
        {
            // Once the cache holds an id the drawing is not scanned again; an empty cache causes a
            // new scan on every call.
            if (m_cPolylinesId != null && m_cPolylinesId.Count > 0)
                return m_cPolylinesId;
            m_cPolylinesId = new ArrayList();
            ObjectId[] cIds;
            bool br = RensavikPromptMng.GetEntitiesIdByType("POLYLINE, LWPOLYLINE", out cIds);
            if (!br)
                return m_cPolylinesId;
            string csXData;
            foreach (ObjectId k in cIds)
            {
                // A polyline belongs to this strip when its VIRTUAL extended-data value under the
                // key csType equals LayerName.
                Program.LandDocument.Database.GetXData(k, "VIRTUAL", csType, out csXData);
                if (csXData == this.LayerName)
                    this.m_cPolylinesId.Add(k);
            }
            return m_cPolylinesId;
        }
        public void AddObjectId(ObjectId cNewId, string csType)
        {
            // Loads the cache first, so the duplicate check runs against the ids already in the
            // drawing; adding to an empty cache also stops later rescans.
            ArrayList cTIds = this.GetPolylinesId(csType);
            foreach (ObjectId cTId in cTIds)
            {
                // Compared by ObjectId equality, so an id already in the list is ignored.
                if (cTId == cNewId)
                    return;
            }
            m_cPolylinesId.Add(cNewId);
        }
        #endregion
        /// <summary>
        /// Funzione che scrive l'XML della superficie della classe
        /// </summary>
        public void GetSurfaceXML(ref System.Xml.XmlTextWriter cXmlWriter)
        {
            ArrayList cP = m_cPointsSurface;
            ArrayList cT = m_cTrianglesSurface;
            cXmlWriter.WriteStartElement("Surface");
            cXmlWriter.WriteAttributeString("name", this.Name);		//in teoria non dovrebbe contare
            cXmlWriter.WriteAttributeString("Type", "StripSurface");

            cXmlWriter.WriteStartElement("Definition");
            cXmlWriter.WriteAttributeString("surfType", "TIN");
            if (this.Color != null)
                cXmlWriter.WriteAttributeString("Color", this.Color);
            // A texture is referenced only when the image file exists. The file is saved into the
            // images folder under the temp path, and the attribute uses a path relative to the
            // temp folder.
            if (this.Image != null && !string.IsNullOrEmpty(this.Image) && System.IO.File.Exists(this.Image))
            {
                string csFileImageName = System.IO.Path.GetFileName(this.Image);
                string csFileCompleteName = RensavikCommon.TempFolderPath + "\\" + RensavikCommon.ImagesFolderName + "\\" + csFileImageName;
                RensavikCommon.SaveImageBitmap(this.Image, csFileCompleteName);
                cXmlWriter.WriteAttributeString("TextPath", RensavikCommon.ImagesFolderName + "\\" + csFileImageName);
                cXmlWriter.WriteAttributeString("TextOX", "1");
                cXmlWriter.WriteAttributeString("TextOY", "1");
                cXmlWriter.WriteAttributeString("TextAng", "0");
                cXmlWriter.WriteAttributeString("TextSX", "1");
                cXmlWriter.WriteAttributeString("TextSY", "1");
            }
            cXmlWriter.WriteStartElement("Pnts");
            // Point ids start at 1 to match the indices GetXML puts into face strings; this holds
            // only if PointsSurface was empty before GetXML filled it.
            int dIndex = 1;
            // Each entry is cast to double[]. For {1.5, 2, 0} the text is "1.5 2 0 " with a
            // trailing space; number formatting follows the current culture.
            foreach (double[] cPoint in cP)
            {
                string csPoint = "";
                foreach (double value in cPoint)
                {
                    double dValue = (double)value;
                    csPoint = csPoint + dValue.ToString() + " ";
                }
                cXmlWriter.WriteStartElement("P");
                cXmlWriter.WriteAttributeString("id", dIndex.ToString());
                cXmlWriter.WriteString(csPoint);
                cXmlWriter.WriteEndElement();
                dIndex += 1;
            }
            cXmlWriter.WriteEndElement();
            cXmlWriter.WriteStartElement("Faces");
            // Each face is written as text, for example "4 5 6", pointing at the P ids above.
            foreach (string csFace in cT)
            {
                cXmlWriter.WriteStartElement("F");
                cXmlWriter.WriteString(csFace.ToString());
                cXmlWriter.WriteEndElement();
            }
            cXmlWriter.WriteEndElement();

            // Closes Definition and then Surface, matching the two elements opened at the start.
            cXmlWriter.WriteEndElement();
            cXmlWriter.WriteEndElement();
        }
        //******************************************
        //GESTIONE DEL METODO PER IL TRASFERIMENTO
        //******************************************
        public void GetXML(ref System.Xml.XmlTextWriter cXmlWriter)
        {
            if (m_cFacesId == null)
                return;
            int dIndex = 1;
            string csV1 = "";
            string csV2 = "";
            string csV3 = "";
            // Corners are not shared between faces: face k (counting from 0) adds three new points
            // and refers to ids 3k+1 to 3k+3. For example, two faces give six points and the faces
            // "1 2 3" and "4 5 6".
            foreach (ObjectId cId in this.m_cFacesId)
            {
                Acad3DFace cFace = RensavikPromptMng.Get3DFaceById(cId);
                // The coordinate comes back as an object, stored unchanged; GetSurfaceXML later
                // casts it to double[].
                object v = cFace.get_Coordinate(0);
                this.m_cPointsSurface.Add(v);
                csV1 = dIndex.ToString();
                dIndex = dIndex + 1;
                v = cFace.get_Coordinate(1);
                this.m_cPointsSurface.Add(v);
                csV2 = dIndex.ToString();
                dIndex = dIndex + 1;
                v = cFace.get_Coordinate(2);
                this.m_cPointsSurface.Add(v);
                csV3 = dIndex.ToString();
                dIndex = dIndex + 1;
                string csFace = csV1 + " " + csV2 + " " + csV3;
                this.m_cTrianglesSurface.Add(csFace);
            }
            // Written only after every face has been added, so the XML lists all points before the
            // faces that refer to them.
            this.GetSurfaceXML(ref cXmlWriter);
        }
    }
}
