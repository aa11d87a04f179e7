/*
 * Turns 3D faces from an AutoCAD drawing into a TIN surface and writes it as a "Surface" XML
 * element. GetXML resolves each id in FacesObjectId to a 3D face and reads its first three
 * corners. It appends them to the shared points list and records a triangle string of their
 * 1-based indices, then hands off to GetCorridorSurfaceXML. That method writes definition
 * attributes and any texture images saved into the temp images folder, then the Pnts and Faces
 * lists. FacesObjectId must be set before GetXML runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace Virtual
{
    public class RensavikCorridorSurface
    {
        #region VARIABLES
        public ObjectId LayerId;
        public string LayerName;
        
        private string m_csName;
        public string Name  //Name of the surface
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        private string m_cColor;
        public string Color
        {
            get { return m_cColor; }
            set { m_cColor = value; }
        }
        /// <summary>
        /// Each entry is a string of three space-separated 1-based point ids that refer to the id
        /// attributes written under Pnts.
        /// </summary>
        private ArrayList m_cTrianglesSurface = new ArrayList();
        public ArrayList TrianglesSurface
        {
            get { return m_cTrianglesSurface; }
            set { m_cTrianglesSurface = value; }
        }
        /// <summary>
        /// The writer's foreach casts each entry to double[] and writes every component of it.
        /// </summary>
        private ArrayList m_cPointsSurface = new ArrayList();
        public ArrayList PointsSurface
        {
            get { return m_cPointsSurface; }
            set { m_cPointsSurface = value; }
        }
        
        public string Image;
        public string Detail;

        /// <summary>
        /// Write-only; GetXML iterates it, so it has to be assigned before that call.
        /// </summary>
        private ObjectId[] m_CorridorFacesId;
        public ObjectId[] FacesObjectId
        {
            set { m_CorridorFacesId = value; }
        }
        #endregion



        #region METODOS
        public void GetCorridorSurfaceXML(ref XmlTextWriter cXmlWriter)
        {
            double nPCoord;

            // ArrayList is a reference type, so these locals point at the same lists as the
            // fields, not copies.
            ArrayList cPointsSurface2 = m_cPointsSurface;
            ArrayList cTrianglesSurface2 = m_cTrianglesSurface;


            
            cXmlWriter.WriteStartElement("Surface");
            cXmlWriter.WriteAttributeString("name", Name);
            cXmlWriter.WriteAttributeString("Type", "CorridorSurface");

            //Definición
            cXmlWriter.WriteStartElement("Definition");


            // All attributes of Definition must be written here, before the Pnts child starts,
            // because an XmlWriter accepts attributes only before element content.
            cXmlWriter.WriteAttributeString("surfType", "TIN");


            if (Color != null)
            {
                cXmlWriter.WriteAttributeString("Color", Color);
            }


            // The detail texture is saved only when no file of that name is already in the images
            // folder, and the attribute holds a path relative to the temp folder.
            if (!string.IsNullOrEmpty(Detail) && System.IO.File.Exists(Detail))
            {
                string csName_Texture = System.IO.Path.GetFileName(Detail);
                string csName_ImageOut = RensavikCommon.TempFolderPath + @"\" + RensavikCommon.ImagesFolderName + @"\" + csName_Texture;
                if (!(System.IO.File.Exists(csName_ImageOut)))
                {
                    RensavikCommon.SaveImageBitmap(Detail, csName_ImageOut);
                }
                
                cXmlWriter.WriteAttributeString("TextDetail", RensavikCommon.ImagesFolderName + @"\" + csName_Texture);
                
            }



            // Unlike Detail, the image is saved without checking for an existing output file, and
            // its offset, angle and scale attributes are fixed values.
            if (!string.IsNullOrEmpty(Image) && System.IO.File.Exists(Image))
            {
                string csName_Texture = System.IO.Path.GetFileName(Image);
                string csName_ImageOut = RensavikCommon.TempFolderPath + @"\" + RensavikCommon.ImagesFolderName + @"\" + csName_Texture;
                RensavikCommon.SaveImageBitmap(Image, csName_ImageOut);

                cXmlWriter.WriteAttributeString("TextPath", RensavikCommon.ImagesFolderName + @"\" + csName_Texture);
                cXmlWriter.WriteAttributeString("TextOX", "1");
                cXmlWriter.WriteAttributeString("TextOY", "1");
                cXmlWriter.WriteAttributeString("TextAng", "0");
                cXmlWriter.WriteAttributeString("TextSX", "1");

                cXmlWriter.WriteAttributeString("TextSY", "1");
            }
            
            
            cXmlWriter.WriteStartElement("Pnts");
            
            // Ids start at 1 and follow list order, which is what lets the triangle strings under
            // Faces refer to points by position.
            int i = 1;
            foreach (double[] nCoord in cPointsSurface2)
            {
                // For a point {10.5, 2, 3} this loop builds "10.5 2 3 ".
                string cCoord = "";
                foreach (double nPoint in nCoord)
                {
                    nPCoord = (double)nPoint;
                    // ToString uses the invariant culture, so coordinates are written with a
                    // period decimal separator, and a trailing space follows the last value.
                    cCoord = cCoord + nPCoord.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";
                }
                cXmlWriter.WriteStartElement("P");
                cXmlWriter.WriteAttributeString("id", i.ToString());
                cXmlWriter.WriteString(cCoord);
                cXmlWriter.WriteEndElement();
                i++;
            }
            cXmlWriter.WriteEndElement();
            cXmlWriter.WriteStartElement("Faces");
            // The foreach casts each entry to string.
            foreach (string nTriangle in cTrianglesSurface2)
            {
                cXmlWriter.WriteStartElement("F");
                cXmlWriter.WriteString(nTriangle.ToString());
                cXmlWriter.WriteEndElement();
            }
            cXmlWriter.WriteEndElement();
            // Closes Definition; the last WriteEndElement below closes Surface.
            cXmlWriter.WriteEndElement();


            cXmlWriter.WriteEndElement();
        }



        ///<summary>
        ///<para>Returns the trianges set and the points that form each triangle (P1 P2 P3)</para>
        ///</summary>
        public void GetXML(ref XmlTextWriter cXmlWriter)
        {
            int i = 1;
            string cP1 = "";
            string cP2 = "";
            string cP3 = "";


            // Each face adds three new points, so vertices are not shared: two faces give points 1
            // to 6 and triangles "1 2 3" and "4 5 6". A fourth corner of a face is not read.
            foreach (ObjectId nCorridorFaceId in m_CorridorFacesId)
            {
                Acad3DFace o_Face3D = RensavikPromptMng.Get3DFaceById(nCorridorFaceId);
                // Ids that do not resolve to a face are skipped without advancing i, so point
                // numbering stays contiguous.
                if (!(o_Face3D == null))
                {
                    object nP1 = o_Face3D.get_Coordinate(0);
                    m_cPointsSurface.Add(nP1);
                    cP1 = i.ToString();
                    i++;

                    object nP2 = o_Face3D.get_Coordinate(1);
                    m_cPointsSurface.Add(nP2);
                    cP2 = i.ToString();
                    i++;

                    object nP3 = o_Face3D.get_Coordinate(2);
                    m_cPointsSurface.Add(nP3);
                    cP3 = i.ToString();
                    i++;
                    string nTriangle = cP1 + " " + cP2 + " " + cP3;
                    m_cTrianglesSurface.Add(nTriangle);
                }
            }

            // Writing happens only after every face has been collected, so the Pnts and Faces
            // lists are complete.
            GetCorridorSurfaceXML(ref cXmlWriter);
        }
        #endregion
    }
}
