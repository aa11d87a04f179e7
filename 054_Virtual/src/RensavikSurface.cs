/*
 * Wraps one surface (a Civil 3D TIN, faces on a drawing layer, or a mass element) and turns it
 * into XML, elevation queries or a new Civil 3D TIN. SurfaceType picks the source: CVL3D_SURFACE
 * reads the Aecc surface found by object id, while ACAD_SURFACE and AEC_MASS_ELEM both go through
 * helpers that yield AutoCAD Face objects. Both XML writers emit a Surface element with a
 * Definition child that holds attributes, a Pnts list of numbered vertices and a Faces list of
 * vertex-id triples. They share the texture export into the temp images folder. CreateAeccSurface
 * reuses the face path: it gathers face vertices through GetPoints, writes them to a point file
 * and attaches that file to a newly added TIN.
 */
namespace Virtual
{
    using System;
    using Autodesk.AECC.Interop.Land;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;
    using System.IO;
    using System.Globalization;

    /// <summary>
    /// Holds the surface's identity (name, layer, object id, type) plus export settings; the object
    /// id and SurfaceType together decide which source every query reads from.
    /// </summary>
    public class RensavikSurface
    {
        private string m_csName = "";
        private string m_cColor = "";
        /// <summary>
        /// Starts from the shared detail image path; the XML writers copy it only when the file
        /// exists, so a missing default file just drops the TextDetail attribute.
        /// </summary>
        private string m_csDetail = RensavikCommon.DetailPathName;
        private string m_csType = "";
        private string m_csLayerName = "";
        /// <summary>
        /// Used as the Aecc surface id for CVL3D_SURFACE and passed as the mass element id for
        /// AEC_MASS_ELEM; for ACAD_SURFACE it only carries the XData marker set by ExistTriangles.
        /// </summary>
        private ObjectId m_cSurfaceId;
        private RensavikSurfaceType m_cSurfaceType;
        private string m_csNameRef;
        private Hashtable m_cHTTrianglesSurfaces;
        private Hashtable m_cHTPointsSurfaces;
        /// <summary>
        /// Filled by GetSurfaceXML from the TIN as flat arrays: each run of three doubles is one x
        /// y z vertex, and in the output triangles every three vertices form one triangle.
        /// </summary>
        private double[] m_cOutputTrianglesTIN;
        private double[] m_cPointsTIN;
        /// <summary>
        /// Optional texture; when set, both XML writers copy its file and write its insertion
        /// point, angle and size.
        /// </summary>
        public RensavikRasterImage Image;
        public int PasteSurfaces = 1;
        public int ExtractPolylines = 1;
        public int Navigate3D = 0;

        public RensavikSurface(string csName, string csLayerName, ObjectId cObjectId, RensavikSurfaceType cSurfaceType)
        {
            m_csName = csName;
            m_csLayerName = csLayerName;
            m_cSurfaceId = cObjectId;
            m_cSurfaceType = cSurfaceType;
        }

        public RensavikSurface(string csName, string csLayerName, int cObjectId, RensavikSurfaceType cSurfaceType)
        {
            m_csName = csName;
            m_csLayerName = csLayerName;
            // The integer becomes the ObjectId's native pointer value without any lookup or
            // validation here.
            m_cSurfaceId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(cObjectId));
            m_cSurfaceType = cSurfaceType;
        }

        public RensavikSurface()
        {
        }

        public ObjectId GetObjectId()
        {
            return m_cSurfaceId;
        }

        public void SetObjectId(ObjectId cId)
        {
            m_cSurfaceId = cId;
        }

        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }

        public RensavikSurfaceType SurfaceType
        {
            get
            {
                return m_cSurfaceType;
            }
            set
            {
                m_cSurfaceType = value;
            }
        }

        public string NameRef
        {
            get
            {
                return m_csNameRef;
            }
            set
            {
                m_csNameRef = value;
            }
        }

        public string Color
        {
            get
            {
                return m_cColor;
            }
            set
            {
                m_cColor = value;
            }
        }

        public string Detail
        {
            get
            {
                return m_csDetail;
            }
            set
            {
                m_csDetail = value;
            }
        }

        public string Type
        {
            get
            {
                return m_csType;
            }
            set
            {
                m_csType = value;
            }
        }

        public Hashtable TrianglesSurfaces
        {
            get
            {
                return m_cHTTrianglesSurfaces;
            }
            set
            {
                m_cHTTrianglesSurfaces = value;
            }
        }

        public Hashtable PointsSurfaces
        {
            get
            {
                return m_cHTPointsSurfaces;
            }
            set
            {
                m_cHTPointsSurfaces = value;
            }
        }

        public double[] OutputTrianglesTIN
        {
            get
            {
                return m_cOutputTrianglesTIN;
            }
            set
            {
                m_cOutputTrianglesTIN = value;
            }
        }

        public double[] PointsTIN
        {
            get
            {
                return m_cPointsTIN;
            }
            set
            {
                m_cPointsTIN = value;
            }
        }

        public string LayerName
        {
            get
            {
                return m_csLayerName;
            }
            set
            {
                m_csLayerName = value;
            }
        }

        public bool HasImage()
        {
            if (Image == null)
                return false;

            return true;
        }

        /// <summary>
        /// Maps the type to a localized label; any other enum value yields an empty string.
        /// </summary>
        public string GetDescription()
        {
            switch (m_cSurfaceType)
            {
                case RensavikSurfaceType.ACAD_SURFACE:
                    return RensavikCustomResource.lblSurfaceAcad;

                case RensavikSurfaceType.CVL3D_SURFACE:
                    return RensavikCustomResource.lblSurfaceCivil;

                case RensavikSurfaceType.AEC_MASS_ELEM:
                    return RensavikCustomResource.lblSurfaceMass;

                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Matches the enum member name exactly and case-sensitively; an unrecognised string leaves
        /// the current SurfaceType unchanged.
        /// </summary>
        internal void SetSurfaceType(string csType)
        {
            if (csType == RensavikSurfaceType.ACAD_SURFACE.ToString())
                SurfaceType = RensavikSurfaceType.ACAD_SURFACE;
            else if (csType == RensavikSurfaceType.CVL3D_SURFACE.ToString())
                SurfaceType = RensavikSurfaceType.CVL3D_SURFACE;
            else if (csType == RensavikSurfaceType.AEC_MASS_ELEM.ToString())
                SurfaceType = RensavikSurfaceType.AEC_MASS_ELEM;
        }


        /// <summary>
        /// Exports a Civil 3D TIN as XML. Returns false without writing anything when the id does
        /// not resolve to an AeccTinSurface. Otherwise it opens Surface and Definition, and the
        /// finally block closes both, so the writer stays balanced even when the point or face
        /// loops throw.
        /// </summary>
        public bool GetSurfaceXML(ref XmlTextWriter cXmlWriter)
        {
            AeccSurface cAccSurf;
            RensavikPromptMng.GetAeccSurfaceById(m_cSurfaceId, out cAccSurf);
            if (cAccSurf == null) return false;

            if (!(cAccSurf is AeccTinSurface)) return false;
            AeccTinSurface cTinSurface = (AeccTinSurface)cAccSurf;
            // Stores both raw arrays on the instance, so they stay available after the call
            // whatever its outcome.
            m_cOutputTrianglesTIN = (double[])cTinSurface.OutputTriangles;
            m_cPointsTIN = (double[])cTinSurface.Points;

            Hashtable cTrianglesHT = new Hashtable();
            Hashtable cPointsHT = new Hashtable();
            Hashtable cPointsIndexHT = new Hashtable();
            cXmlWriter.WriteStartElement("Surface");
            cXmlWriter.WriteAttributeString("name", Name);
            cXmlWriter.WriteAttributeString("Type", m_csType);
            cXmlWriter.WriteStartElement("Definition");
            cXmlWriter.WriteAttributeString("surfType", "TIN");
            // Only null skips the attribute; the default empty Color still writes an empty Color
            // attribute.
            if (Color != null)
                cXmlWriter.WriteAttributeString("Color", m_cColor);

            // The detail image is copied once into the temp images folder and reused on later
            // exports. The XML gets the path relative to the temp folder, ImagesFolderName
            // followed by the file name.
            if (!String.IsNullOrEmpty(Detail) && File.Exists(Detail))
            {
                string csNameImage = Path.GetFileName(Detail);
                string csNewPath = RensavikCommon.TempFolderPath + "\\" + RensavikCommon.ImagesFolderName + "\\" + csNameImage;
                if (!File.Exists(csNewPath))
                    RensavikCommon.SaveImageBitmap(Detail, csNewPath);

                cXmlWriter.WriteAttributeString("TextDetail", RensavikCommon.ImagesFolderName + "\\" + csNameImage);
            }

            // Unlike the detail image, the texture is saved again on every export. Its placement
            // values are written with the fixed CultureInfoEN culture rather than the machine's
            // current one.
            if (HasImage())
            {
                string csNameImage = Path.GetFileName(Image.Path);
                string csNewPath = RensavikCommon.TempFolderPath + "\\" + RensavikCommon.ImagesFolderName + "\\" + csNameImage;
                RensavikCommon.SaveImageBitmap(Image.Path, csNewPath);

                cXmlWriter.WriteAttributeString("TextPath", RensavikCommon.ImagesFolderName + "\\" + csNameImage);
                cXmlWriter.WriteAttributeString("TextOX", Image.InsX.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextOY", Image.InsY.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextAng", Image.Angle.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextSX", Image.Width.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextSY", Image.Height.ToString(RensavikCommon.CultureInfoEN));
            }

            try
            {
                // Turns each vertex of the output triangles into an "x y z" string. These strings
                // are later matched by exact text against the point list, which works only because
                // both sides use the same culture formatting.
                ArrayList cPoints = new ArrayList();
                string csPoint;
                for (int i = 0; i < m_cOutputTrianglesTIN.Length; i = i + 3)
                {
                    csPoint = m_cOutputTrianglesTIN[i].ToString(RensavikCommon.CultureInfoEN) + " " + 
                              m_cOutputTrianglesTIN[i+1].ToString(RensavikCommon.CultureInfoEN) + " " +
                              m_cOutputTrianglesTIN[i+2].ToString(RensavikCommon.CultureInfoEN);
                    cPoints.Add(csPoint);
                }


                cXmlWriter.WriteStartElement("Pnts");
                // Point ids start at 1 and follow the order of PointsTIN; cPointsHT maps text to
                // id and cPointsIndexHT maps id back to text.
                long nCount = 1;
                for (int i = 0; i < m_cPointsTIN.Length; i++){
                    csPoint = m_cPointsTIN[i].ToString(RensavikCommon.CultureInfoEN) + " " +
                              m_cPointsTIN[i + 1].ToString(RensavikCommon.CultureInfoEN) + " " +
                              m_cPointsTIN[i + 2].ToString(RensavikCommon.CultureInfoEN);

                    // Hashtable.Add throws on a repeated key, so two points with identical
                    // formatted coordinates end the export in the catch block with a message box
                    // and false.
                    cPointsHT.Add(csPoint, nCount);
                    cPointsIndexHT.Add(nCount, csPoint);

                    cXmlWriter.WriteStartElement("P");
                    cXmlWriter.WriteAttributeString("id", nCount.ToString());
                    cXmlWriter.WriteString(csPoint);
                    cXmlWriter.WriteEndElement();

                    // Together with the loop's i++ this advances three doubles per point. A length
                    // not divisible by three makes i + 1 or i + 2 run past the end and throw.
                    i = i + 2;

                    nCount = nCount + 1;
                }
                cXmlWriter.WriteEndElement();


                // Builds one triangle per three consecutive vertex strings, numbered from 1; a
                // vertex whose text is not in the point list gets an empty id.
                int nTriangleCount = 1;
                ArrayList cTriangles = new ArrayList();
                // Three lookups keyed by each triangle's Lato1, Lato2 and Lato3 values; when
                // several triangles share a key, only the first one is kept.
                Hashtable cTriangleVertices = new Hashtable();
                Hashtable cTriangleVerticesRev = new Hashtable();
                Hashtable cTriangleVerticesRevRev = new Hashtable();
                for (int i = 0; i < cPoints.Count; i++)
                {
                    string cPointOne   = "";
                    string cPointTwo   = "";
                    string cPointThree = "";

                    if (cPointsHT.ContainsKey(cPoints[i]))
                        cPointOne = cPointsHT[cPoints[i]].ToString();

                    if (cPointsHT.ContainsKey(cPoints[i+1]))
                        cPointTwo = cPointsHT[cPoints[i+1]].ToString();

                    if (cPointsHT.ContainsKey(cPoints[i + 2]))
                        cPointThree = cPointsHT[cPoints[i + 2]].ToString();

                    RensavikTriangle cTheir = new RensavikTriangle(nTriangleCount, cPointOne, cPointTwo, cPointThree);
                    cTriangles.Add(cTheir);

                    if (!cTriangleVertices.ContainsKey(cTheir.Lato1))
                        cTriangleVertices.Add(cTheir.Lato1, cTheir);

                    if (!cTriangleVerticesRev.ContainsKey(cTheir.Lato2))
                        cTriangleVerticesRev.Add(cTheir.Lato2, cTheir);

                    if (!cTriangleVerticesRevRev.ContainsKey(cTheir.Lato3))
                        cTriangleVerticesRevRev.Add(cTheir.Lato3, cTheir);

                    // Steps i by three in total, one triangle per iteration; cPoints.Count must be
                    // a multiple of three or i + 1 / i + 2 throws.
                    i = i + 2;
                    nTriangleCount = nTriangleCount + 1;
                }

                cXmlWriter.WriteStartElement("Faces");
                // For each triangle, forms its vertex pairs in reverse order (V2 V1, V3 V2, V1 V3)
                // and looks each pair up in all three tables. The Index of a matching triangle
                // becomes that pair's face number; a later table overrides an earlier match, and 0
                // means no match. For example, triangle 1 with vertices 1 2 3 and a triangle 2
                // whose Lato value is "2 1" gives nFace1 = 2.
                for (int i = 0; i < cTriangles.Count; i++){
                    RensavikTriangle cCurrent = (RensavikTriangle)cTriangles[i];

                    string csCurrentTriangLine1 = "";
                    string csCurrentTriangLine2 = "";
                    string csCurrentTriangLine3 = "";

                    csCurrentTriangLine1 = cCurrent.Vertice2 + " " + cCurrent.Vertice1;
                    csCurrentTriangLine2 = cCurrent.Vertice3 + " " + cCurrent.Vertice2;
                    csCurrentTriangLine3 = cCurrent.Vertice1 + " " + cCurrent.Vertice3;

                    int nFace1 = 0;
                    int nFace2 = 0;
                    int nFace3 = 0;

                    RensavikTriangle cTempTriang;

                    if (cTriangleVertices.Contains(csCurrentTriangLine1))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVertices[csCurrentTriangLine1];
                        nFace1 = cTempTriang.Index;
                    }
                    if (cTriangleVerticesRev.Contains(csCurrentTriangLine1))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVerticesRev[csCurrentTriangLine1];
                        nFace1 = cTempTriang.Index;
                    }
                    if (cTriangleVerticesRevRev.Contains(csCurrentTriangLine1))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVerticesRevRev[csCurrentTriangLine1];
                        nFace1 = cTempTriang.Index;
                    }



                    if (cTriangleVertices.Contains(csCurrentTriangLine2))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVertices[csCurrentTriangLine2];
                        nFace2 = cTempTriang.Index;
                    }
                    if (cTriangleVerticesRev.Contains(csCurrentTriangLine2))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVerticesRev[csCurrentTriangLine2];
                        nFace2 = cTempTriang.Index;
                    }
                    if (cTriangleVerticesRevRev.Contains(csCurrentTriangLine2))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVerticesRevRev[csCurrentTriangLine2];
                        nFace2 = cTempTriang.Index;
                    }


                    if (cTriangleVertices.Contains(csCurrentTriangLine3))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVertices[csCurrentTriangLine3];
                        nFace3 = cTempTriang.Index;
                    }
                    if (cTriangleVerticesRev.Contains(csCurrentTriangLine3))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVerticesRev[csCurrentTriangLine3];
                        nFace3 = cTempTriang.Index;
                    }
                    if (cTriangleVerticesRevRev.Contains(csCurrentTriangLine3))
                    {
                        cTempTriang = (RensavikTriangle)cTriangleVerticesRevRev[csCurrentTriangLine3];
                        nFace3 = cTempTriang.Index;
                    }


                    // The triple of face numbers is the dedupe key. A triangle whose triple was
                    // already written is skipped, so two triangles with the same numbers, such as
                    // two with no matches at all ("0 0 0"), produce only the first F element.
                    string csCurrIndex = nFace1.ToString() + " " + nFace2.ToString() + " " + nFace3.ToString();

                    if (!cTrianglesHT.Contains(csCurrIndex))
                    {
                        cTrianglesHT.Add(csCurrIndex, cCurrent);

                        cXmlWriter.WriteStartElement("F");
                        cXmlWriter.WriteAttributeString("n", csCurrIndex);
                        // Attribute n carries the face-number triple, while the element text comes
                        // from RensavikTriangle.ToString.
                        cXmlWriter.WriteString(cCurrent.ToString());
                        cXmlWriter.WriteEndElement();
                    }
                }
                cXmlWriter.WriteEndElement();

                return true;
            }
            catch (Exception e)
            {
                // Any failure in the loops is shown to the user and reported as false; elements
                // already written stay in the output.
                MessageBox.Show(e.Message);
                return false;
            }
            finally
            {
                // Closes Definition and then Surface on every path that reached the try, including
                // the success return.
                cXmlWriter.WriteEndElement();
                cXmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the same Surface/Definition/Pnts/Faces layout as GetSurfaceXML, but from AutoCAD
        /// Face objects, numbering vertices itself. Face text is a triple of point ids and no n
        /// attribute is written. For CVL3D_SURFACE or any other type no faces are loaded, so it
        /// writes empty Pnts and Faces and still returns true.
        /// </summary>
        public bool GetSurfaceXMLForAcad(ref XmlTextWriter cXmlWriter)
        {
            Hashtable cPointsHT = new Hashtable();
            ArrayList cTriangles = new ArrayList();

            List<Autodesk.AutoCAD.DatabaseServices.Face> cTrianglesList = new List<Autodesk.AutoCAD.DatabaseServices.Face>();
            if (SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
            {
                bool bRes1 = GetTrianglesFromLayer(out cTrianglesList);
                if (!bRes1) return false;
            }
            else if (SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
            {
                bool bRes2 = GetTrianglesFromMassElement(out cTrianglesList);
                if (!bRes2) return false;
            }


            // Vertices are deduplicated by exact formatted text: a new string gets id Count + 1
            // and a known one reuses its id. For example, faces (A,B,C) and (B,C,D) give A=1, B=2,
            // C=3, D=4 and faces "1 2 3" and "2 3 4". Faces whose points cannot be read are
            // skipped, and only the first three points of each face are used.
            foreach (Autodesk.AutoCAD.DatabaseServices.Face cFace in cTrianglesList)
            {
                List<Autodesk.AutoCAD.Geometry.Point3d> cPointsList;
                bool bRes = RensavikPromptMng.GetPointsFromFace(cFace, out cPointsList);

                if (bRes)
                {
                    string cPointOne = "";
                    string csPointOne = cPointsList[0].X.ToString(RensavikCommon.CultureInfoEN) + " " + cPointsList[0].Y.ToString(RensavikCommon.CultureInfoEN) + " " + cPointsList[0].Z.ToString(RensavikCommon.CultureInfoEN);
                    if (!cPointsHT.Contains(csPointOne))
                    {
                        int nCurrPoint = cPointsHT.Count + 1;
                        cPointsHT.Add(csPointOne, nCurrPoint.ToString());
                    }
                    cPointOne = (string)cPointsHT[csPointOne];


                    string cPointTwo = "";
                    string csPointTwo = cPointsList[1].X.ToString(RensavikCommon.CultureInfoEN) + " " + cPointsList[1].Y.ToString(RensavikCommon.CultureInfoEN) + " " + cPointsList[1].Z.ToString(RensavikCommon.CultureInfoEN);
                    if (!cPointsHT.Contains(csPointTwo))
                    {
                        int nCurrPoint = cPointsHT.Count + 1;
                        cPointsHT.Add(csPointTwo, nCurrPoint.ToString());
                    }
                    cPointTwo = (string)cPointsHT[csPointTwo];


                    string cPointThree = "";
                    string csPointThree = cPointsList[2].X.ToString(RensavikCommon.CultureInfoEN) + " " + cPointsList[2].Y.ToString(RensavikCommon.CultureInfoEN) + " " + cPointsList[2].Z.ToString(RensavikCommon.CultureInfoEN);
                    if (!cPointsHT.Contains(csPointThree))
                    {
                        int nCurrPoint = cPointsHT.Count + 1;
                        cPointsHT.Add(csPointThree, nCurrPoint.ToString());
                    }
                    cPointThree = (string)cPointsHT[csPointThree];


                    string cCurrArrow = cPointOne + " " + cPointTwo + " " + cPointThree;
                    cTriangles.Add(cCurrArrow);
                }
            }


            cXmlWriter.WriteStartElement("Surface");
            cXmlWriter.WriteAttributeString("name", Name);
            cXmlWriter.WriteAttributeString("Type", m_csType);
            cXmlWriter.WriteStartElement("Definition");
            cXmlWriter.WriteAttributeString("surfType", "TIN");
            if (Color != null)
                cXmlWriter.WriteAttributeString("Color", m_cColor);

            if (!String.IsNullOrEmpty(Detail) && File.Exists(Detail))
            {
                string csNameImage = Path.GetFileName(Detail);
                string csNewPath = RensavikCommon.TempFolderPath + "\\" + RensavikCommon.ImagesFolderName + "\\" + csNameImage;
                if (!File.Exists(csNewPath))
                    RensavikCommon.SaveImageBitmap(Detail, csNewPath);

                cXmlWriter.WriteAttributeString("TextDetail", RensavikCommon.ImagesFolderName + "\\" + csNameImage);
            }

            if (HasImage())
            {
                string csNameImage = Path.GetFileName(Image.Path);
                string csNewPath = RensavikCommon.TempFolderPath + "\\" + RensavikCommon.ImagesFolderName + "\\" + csNameImage;
                RensavikCommon.SaveImageBitmap(Image.Path, csNewPath);

                cXmlWriter.WriteAttributeString("TextPath", RensavikCommon.ImagesFolderName + "\\" + csNameImage);
                cXmlWriter.WriteAttributeString("TextOX", Image.InsX.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextOY", Image.InsY.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextAng", Image.Angle.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextSX", Image.Width.ToString(RensavikCommon.CultureInfoEN));
                cXmlWriter.WriteAttributeString("TextSY", Image.Height.ToString(RensavikCommon.CultureInfoEN));
            }

            cXmlWriter.WriteStartElement("Pnts");

            // Hashtable enumeration does not follow insertion order, so P elements may come out
            // unsorted; each still carries its own id, which is what the faces refer to.
            foreach(string csPoint in cPointsHT.Keys)
            {
                string csIndex = (string)cPointsHT[csPoint];
                cXmlWriter.WriteStartElement("P");
                cXmlWriter.WriteAttributeString("id", csIndex);
                cXmlWriter.WriteString(csPoint);
                cXmlWriter.WriteEndElement();
            }
            cXmlWriter.WriteEndElement();


            cXmlWriter.WriteStartElement("Faces");
            foreach (string csFace in cTriangles)
            {
                cXmlWriter.WriteStartElement("F");
                cXmlWriter.WriteString(csFace);
                cXmlWriter.WriteEndElement();
            }
            cXmlWriter.WriteEndElement();

            // Closes Definition and then Surface; unlike GetSurfaceXML there is no try here, so an
            // exception above leaves both open.
            cXmlWriter.WriteEndElement();
            cXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// A Civil 3D surface counts as correct when its id is valid and not erased; layer and mass
        /// element surfaces need at least one readable face. Any other type falls through with an
        /// empty list and returns false.
        /// </summary>
        public bool IsCorrect()
        {
            if (SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
            {
                if (m_cSurfaceId.IsErased || !m_cSurfaceId.IsValid)
                    return false;
                else
                    return true;
            }

            List<Autodesk.AutoCAD.DatabaseServices.Face> cTrianglesList = new List<Autodesk.AutoCAD.DatabaseServices.Face>();
            if (SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
            {
                bool bRes1 = GetTrianglesFromLayer(out cTrianglesList);
                if (!bRes1) return false;
            }
            else if (SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
            {
                bool bRes2 = GetTrianglesFromMassElement(out cTrianglesList);
                if (!bRes2) return false;
            }

            if (cTrianglesList.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// Returns RensavikCommon.MinElevation when the id is erased, invalid or does not resolve
        /// to an Aecc surface; otherwise defers to the surface's own FindElevationAtXY.
        /// </summary>
        internal double FindElevetionFromAeccSurface(double nX, double nY)
        {
            if (m_cSurfaceId.IsErased || !m_cSurfaceId.IsValid)
                return RensavikCommon.MinElevation;

            AeccSurface cAeccSurface;
            RensavikPromptMng.GetAeccSurfaceById(m_cSurfaceId, out cAeccSurface);
            if (cAeccSurface == null) return RensavikCommon.MinElevation;

            double nElevation = cAeccSurface.FindElevationAtXY(nX, nY);

            return nElevation;
        }

        /// <summary>
        /// Finds the highest point where a vertical line through (nX, nY) meets any face of a layer
        /// or mass element surface. It starts from MinElevation, so with no hit that value is
        /// returned. Other surface types return MinElevation at once, and the faces are reloaded on
        /// every call.
        /// </summary>
        internal double FindElevationFromAcadSurface(double nX, double nY)
        {
            double nElevation = RensavikCommon.MinElevation;

            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            List<Autodesk.AutoCAD.DatabaseServices.Face> cTrianglesList;

            if (SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
            {
                if (!GetTrianglesFromLayer(out cTrianglesList))
                    return nElevation;
            }
            else if (SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
            {
                if (!GetTrianglesFromMassElement(out cTrianglesList))
                    return nElevation;
            }
            else
                return nElevation;

            // Line3d is unbounded, so the two z values only fix a vertical direction through the
            // query point.
            Line3d cLine = new Line3d(new Point3d(nX, nY, -5000), new Point3d(nX, nY, 5000));

            foreach (Autodesk.AutoCAD.DatabaseServices.Face cFace in cTrianglesList)
            {
                List<Point3d> cPointsList;
                bool bRes = RensavikPromptMng.GetPointsFromFace(cFace, out cPointsList);

                if (bRes)
                {
                    // Each face's first three points define the plane. Every hit is rechecked with
                    // PointInTriangle, and only a positive result higher than the current value is
                    // taken.
                    BoundedPlane Plane = new BoundedPlane(cPointsList[0], cPointsList[1], cPointsList[2]);
                    Point3d[] IntersectionPoints = Plane.IntersectWith(cLine);

                    if (IntersectionPoints != null && IntersectionPoints.Length != 0)
                    {
                        for (int i = 0; i < IntersectionPoints.Length; i++)
                        {
                            int nRes = RensavikUtil.PointInTriangle(cPointsList[0], cPointsList[1], cPointsList[2], IntersectionPoints[i]);

                            if (nRes > 0 && IntersectionPoints[i].Z > nElevation)
                            {
                                nElevation = IntersectionPoints[0].Z;
                            }
                        }
                    }
                }
            }

            return nElevation;
        }

        /// <summary>
        /// Dispatches by type: Civil 3D surfaces ask the Aecc object, and all other types intersect
        /// their faces.
        /// </summary>
        internal double FindElevationAtXY(double nX, double nY)
        {
            double nElevation;

            if (m_cSurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
            {
                nElevation = FindElevetionFromAeccSurface(nX, nY);
            }
            else
            {
                nElevation = FindElevationFromAcadSurface(nX, nY);
            }

            return nElevation;
        }

        public void Dispose()
        {
            // Take this object off the finalization(Finalize() method) queue 
            // to prevent finalization code for this object from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Concatenates the vertices of every readable face, so a vertex shared by several faces
        /// appears once per face. Returns false only when GetTriangles fails; faces whose points
        /// cannot be read are skipped silently.
        /// </summary>
        public bool GetPoints(out List<Autodesk.AutoCAD.Geometry.Point3d> cPointsList)
        {
            cPointsList = new List<Point3d>();

            List<Autodesk.AutoCAD.DatabaseServices.Face> cTrianglesList;
            bool bRes = GetTriangles(out cTrianglesList);
            if (!bRes)
                return false;

            foreach (Autodesk.AutoCAD.DatabaseServices.Face cFace in cTrianglesList)
            {
                List<Autodesk.AutoCAD.Geometry.Point3d> cCurrPoints;
                bRes = RensavikPromptMng.GetPointsFromFace(cFace, out cCurrPoints);

                if (bRes)
                {
                    foreach(Point3d cPoint in cCurrPoints)
                    {
                        cPointsList.Add(cPoint);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false with an empty list for CVL3D_SURFACE and for any type other than
        /// ACAD_SURFACE and AEC_MASS_ELEM.
        /// </summary>
        public bool GetTriangles(out List<Autodesk.AutoCAD.DatabaseServices.Face> cTriangles)
        {
            bool bRes = false;
            cTriangles = new List<Autodesk.AutoCAD.DatabaseServices.Face>();

            if (SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
            {
                bRes = GetTrianglesFromLayer(out cTriangles);
            }
            else if (SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
            {
                bRes = GetTrianglesFromMassElement(out cTriangles);
            }

            return bRes;
        }

        /// <summary>
        /// Uses Name, not LayerName, as the layer to search. Ids from the two filtered queries are
        /// appended in order, and the result is false only when both are empty.
        /// </summary>
        public bool GetTrianglesFromLayer(out List<ObjectId> cTriangles)
        {
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();

            cTriangles = new List<ObjectId>();
            ObjectId[] cLines;
            cLayerMngr.GetEntIdArrayFromLayer(Name, "POLYLINE, 3DFACE", out cLines);

            ObjectId[] cEntIdFaces;
            cLayerMngr.GetEntIdArrayFromLayer(Name, "3DFACE", out cEntIdFaces);

            if (cLines.Length > 0)
                cTriangles.AddRange(cLines);

            if (cEntIdFaces.Length > 0)
                cTriangles.AddRange(cEntIdFaces);

            if (cTriangles.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Caches a positive answer as XData on the surface object: once the LAYERTRIANGLES entry
        /// exists, true is returned without looking at the layer again. A failed check writes
        /// nothing, so it is retried on the next call.
        /// </summary>
        public bool ExistTriangles()
        {
            string csRes;
            if (Program.LandDocument.Database.GetXData(m_cSurfaceId, "VIRTUAL", "LAYERTRIANGLES", out csRes))
            {
                return true;
            }
            else
            {
                List<ObjectId> cTriangles;
                bool bRes = GetTrianglesFromLayer(out cTriangles);
                if (!bRes)
                    return false;

                Program.LandDocument.Database.SetXData(m_cSurfaceId, "VIRTUAL", "LAYERTRIANGLES", "OK");
                return true;
            }
        }

        /// <summary>
        /// Resolves each id to its entity: a PolyFaceMesh is expanded into its triangle faces, a
        /// Face is taken as is, and any other entity adds nothing. Returns false when no faces
        /// result, even if ids were found.
        /// </summary>
        public bool GetTrianglesFromLayer(out List<Autodesk.AutoCAD.DatabaseServices.Face> cTriangles)
        {
            cTriangles = new List<Autodesk.AutoCAD.DatabaseServices.Face>();

            List<ObjectId> cTrianglesIds;
            bool bRes = GetTrianglesFromLayer(out cTrianglesIds);
            if (!bRes)
                return false;

            foreach (ObjectId cId in cTrianglesIds)
            {
                DBObject cDBObj;
                RensavikPromptMng.GetEntityById(cId, out cDBObj);

                PolyFaceMesh cPolyFaceMesh = cDBObj as PolyFaceMesh;
                if (cPolyFaceMesh != null)
                {
                    List<Autodesk.AutoCAD.DatabaseServices.Face> cTempFaces;
                    RensavikPromptMng.GetTrianglesFromPolyFaceMesh(cPolyFaceMesh, out cTempFaces);
                    cTriangles.AddRange(cTempFaces);
                }
                else
                {
                    Autodesk.AutoCAD.DatabaseServices.Face cFace = cDBObj as Autodesk.AutoCAD.DatabaseServices.Face;
                    if (cFace != null)
                        cTriangles.Add(cFace);
                }
            }

            if (cTriangles.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Delegates to the mass element manager with this surface's object id; the list and result
        /// come straight from it.
        /// </summary>
        public bool GetTrianglesFromMassElement(out List<Autodesk.AutoCAD.DatabaseServices.Face> cTriangles)
        {
            RensavikMassElementMng cMng = new RensavikMassElementMng();
            bool bRes = cMng.GetTrianglesFromMassElement(GetObjectId(), out cTriangles);

            return bRes;
        }

        /// <summary>
        /// Builds a Civil 3D TIN named after this surface with the suffix " - (C3D)". It deletes
        /// the first existing TIN of that name, makes sure the surfaces layer exists, adds an empty
        /// TIN, and then feeds it the face vertices through a point file. Errors are written to the
        /// editor and return false.
        /// </summary>
        public bool CreateAeccSurface(out AeccTinSurface cTinSurface)
        {
            cTinSurface = null;
            string csSurfaceName = Name + " - (C3D)";

            ObjectId[] cAeccSurfaces;
            bool bRes = RensavikPromptMng.GetTINSurfaces(out cAeccSurfaces);
            if (bRes)
            {
                // Stops after the first name match, so only one earlier copy is deleted per call.
                foreach (ObjectId cSurfaceId in cAeccSurfaces)
                {
                    AeccSurface cSurface;
                    RensavikPromptMng.GetAeccSurfaceById(cSurfaceId, out cSurface);
                    if (cSurface.Name == csSurfaceName)
                    {
                        cSurface.Delete();
                        break;
                    }
                }
            }

            ObjectId cSurfaceLayerId;
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            // If the layer manager cannot create the surfaces layer (colour RGB 0,128,0), the
            // method stops before any TIN is added.
            if (!cLayerMngr.Create(RensavikCommon.SurfacesLayerName, true, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 128, 0), false, out cSurfaceLayerId))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + RensavikCommon.SurfacesLayerName);
                return false;
            }

            AeccTinCreationData cTinData = new AeccTinCreationDataClass();
            try
            {

                cTinData.BaseLayer = "0";
                cTinData.Layer = RensavikCommon.SurfacesLayerName;
                cTinData.Description = "Aecc Surface";
                cTinData.Style = "Standard";
                cTinData.Name = csSurfaceName;
                RensavikCorridorMng cCorridorMng = new RensavikCorridorMng();
                // The TIN is added through a corridor manager's Aecc document. The name is set
                // again after creation, and UseAddPoint is switched on before any points are
                // attached.
                cTinSurface = cCorridorMng.AeccDocument.Surfaces.AddTinSurface(cTinData);

                cTinSurface.Name = cTinData.Name;
                cTinSurface.DefinitionProperties.UseAddPoint = true;
            }
            catch (Exception e)
            {
                Editor cEdit = Program.LandDocument.ActiveEditor;
                cEdit.WriteMessage("Unexpected Error: " + e.ToString());
                return (false);
            }

            try
            {
                // The return value of GetPoints is ignored: on failure the list is empty and an
                // empty point file is still attached.
                List<Point3d> cGettedPoints;
                GetPoints(out cGettedPoints);

                // Each run overwrites Temp1.txt in the assembly folder. Lines read "id x y z "
                // with ids from 1 and en-GB number formatting, for example "1 10.5 20 3.25 ";
                // shared vertices are written once per face.
                StreamWriter sw = new StreamWriter(RensavikCommon.ExecutingAssemblyFolderPath + "Temp1.txt");
                int nPoints = 1;
                foreach (Point3d cPoint in cGettedPoints)
                {
                    sw.WriteLine(nPoints.ToString() + " " +
                                 cPoint.X.ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " " +
                                 cPoint.Y.ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " " +
                                 cPoint.Z.ToString(CultureInfo.CreateSpecificCulture("en-GB")) + " ");
                    nPoints = nPoints + 1;
                }
                sw.Close();

                string csFileFormat = RensavikCommon.SurfaceFileFormat;
                // The file is read with the format named by SurfaceFileFormat. If this step
                // throws, cTinSurface still refers to the TIN already added, even though false is
                // returned.
                cTinSurface.PointFiles.Add(RensavikCommon.ExecutingAssemblyFolderPath + "Temp1.txt", csFileFormat, false, false, false);
            }
            catch (Exception e)
            {
                Editor cEdit = Program.LandDocument.ActiveEditor;
                cEdit.WriteMessage("Unexpected Error: " + e.ToString());
                return (false);
            }

            return true;
        }
    }
}
