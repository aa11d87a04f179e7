/*
 * Turns single drawing objects into KML fragment strings. Each class gets an ObjectId through the
 * SgCadObject base and reads its geometry once in the constructor. GetKmlEquivString later
 * converts local coordinates with Program.GetTrasformer.Loc2Wgs and fills a KML template, and
 * SgFileKML collects the results through AddEntity. Color index 256, the by-layer value, is
 * replaced with the layer's color through GetColorFromLayer. The altitude mode stays clampToGround
 * unless Z is nonzero, and then the g_nAltitudeIndex setting picks relativeToGround (1) or
 * absolute (2). The raster and PDF classes also write an image into TempPath when asked for their
 * KML.
 */
using System;
using System.Collections.Generic;


using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


namespace ReMap
{
    public class SgLine : SgCadObject
    {        
        int m_nColorIndex;
        SgPoint3d m_cStart = null;
        SgPoint3d m_cEnd = null;
        
        // ctor(s)
        public SgLine(ObjectId cObjId) : base(cObjId)
        {
            // The constructor accepts only Line objects and throws on any other type.
            Line oLine = DBObject as Line;
            if (oLine == null) throw new System.Exception("Cast Error");
            
            m_cStart = new SgPoint3d(oLine.StartPoint.X, oLine.StartPoint.Y, oLine.StartPoint.Z);
            m_cEnd = new SgPoint3d(oLine.EndPoint.X,     oLine.EndPoint.Y,    oLine.EndPoint.Z);
            m_nColorIndex = oLine.ColorIndex;
            // 256 is the by-layer color index, so the actual color comes from the entity's layer.
            if (m_nColorIndex == 256) m_nColorIndex = GetColorFromLayer();
        }

        public override string GetKmlEquivString()
        {
            double dLatS = 0;
            double dLatE = 0;
            double dLongS = 0;
            double dLongE = 0;
            double dZ = 0;

            // dZ is shared by both calls and ignored afterwards. The output heights are the local
            // start and end Z values.
            Program.GetTrasformer.Loc2Wgs(m_cStart.X, m_cStart.Y, m_cStart.Z, ref dLatS, ref dLongS, ref dZ);
            Program.GetTrasformer.Loc2Wgs(m_cEnd.X, m_cEnd.Y, m_cEnd.Z, ref dLatE, ref dLongE, ref dZ);

            decimal nWidth = Properties.Settings.Default.g_widthLine;
            string csStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex, nWidth);
            string csAlt = "clampToGround";
            // Both endpoints need a nonzero Z. A line from Z 0 to Z 5 stays clampToGround, while Z
            // 2 to Z 5 with setting 2 becomes absolute. Any other setting value keeps
            // clampToGround.
            if (m_cStart.Z != 0 && m_cEnd.Z != 0){
                switch (Properties.Settings.Default.g_nAltitudeIndex) {
                    case 1:
                        csAlt = "relativeToGround";
                        break;
                    case 2:
                        csAlt = "absolute";
                        break;
                }
            }
            // The placemark name comes from the raw ObjectId pointer, so it is unique only within
            // the current session.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
            @"<Placemark>
<name>line_{0}</name>
{1}
<LineString>
<tessellate>1</tessellate>
<altitudeMode>"+csAlt+@"</altitudeMode>
<coordinates>
{2},{3},{4} {5},{6},{7}
</coordinates>
</LineString>
</Placemark>" + "\n\n"
                , this.ObjectId.OldIdPtr
                , csStyle
                , dLongS, dLatS, m_cStart.Z
                , dLongE, dLatE, m_cEnd.Z
                );
        }
    }
    public class SgPolyLine : SgCadObject
    {        
        int m_nColorIndex;        
        List<Point3d> m_cPoints = null;
        bool m_bIsClosed = false;
                
        // ctor(s)
        public SgPolyLine(ObjectId cObjId) : base(cObjId)
        {
            // The helper reports whether the polyline is closed. For a closed one the first vertex
            // is appended again, so the ring ends where it starts, as a KML LinearRing requires.
            m_cPoints = SgPolylineMng.GetPoints3DFromPolyline(cObjId, out m_bIsClosed);      
            if (m_bIsClosed && m_cPoints.Count > 0) m_cPoints.Add(m_cPoints[0]);
            // A polyline whose first and last vertices match in plan is also treated as closed, so
            // an open outline drawn back to its start is exported as a polygon.
            if (SgUtil.PuntiUgualiSuAsse2D(m_cPoints[0], m_cPoints[m_cPoints.Count-1])) m_bIsClosed = true;
            // With the g_bDrawPolyCLose setting off, every polyline is exported as a LineString,
            // closed or not.
            if (!Properties.Settings.Default.g_bDrawPolyCLose) m_bIsClosed = false;
            m_nColorIndex = SgPolylineMng.GetColorIndexFromPolyline(cObjId);
            // Besides 256, index 0 (by block) is also resolved through the layer here.
            if (m_nColorIndex == 256 || m_nColorIndex == 0) m_nColorIndex = GetColorFromLayer();
        }

        public override string GetKmlEquivString()
        {
            string cComment = string.Empty;
            string cNameId = "polyline_" + this.ObjectId.OldIdPtr.ToString();
            double dLat, dLong, dZ;
            string cCoord;
            bool bAllPointsAreAtGround;

            // With fewer than two vertices nothing is emitted, and the empty string adds nothing
            // to the file.
            if (m_cPoints.Count < 2) return "";
            dLat = dLong = dZ = 0;
            cCoord = "";
            bAllPointsAreAtGround = true;
            foreach (Point3d pt in m_cPoints)
            {
                Program.GetTrasformer.Loc2Wgs(pt.X, pt.Y, pt.Z, ref dLat, ref dLong, ref dZ);
                // Each vertex goes on its own line as "long,lat,Z", where Z is the local
                // elevation. The numbers are formatted with the invariant culture.
                cCoord += dLong.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + dLat.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + pt.Z.ToString(System.Globalization.CultureInfo.InvariantCulture) + " \n";
                // A single vertex off Z 0 is enough to take the whole polyline off clampToGround.
                if (pt.Z != 0) bAllPointsAreAtGround = false;
            }

            decimal nWidth = Properties.Settings.Default.g_widthLine;
            string csStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex, nWidth); 
            string csAlt = "clampToGround";
            if (!bAllPointsAreAtGround) {
                switch (Properties.Settings.Default.g_nAltitudeIndex) {
                    case 1:
                        csAlt = "relativeToGround";
                        break;
                    case 2:
                        csAlt = "absolute";
                        break;
                }
            }
            // Extrusion is added only when the geometry is not clamped and the g_bExtrudePolylines
            // setting is on, because a clamped shape has nothing to extrude down from.
            string cExtrude = "";
            if (csAlt != "clampToGround")
                if (Properties.Settings.Default.g_bExtrudePolylines)
                    cExtrude = "<extrude>1</extrude>\n";
            // The closed form is a Polygon in its own collapsed Folder. cComment is empty, so {1}
            // only leaves a blank line. The arguments are already formatted strings, so the
            // current culture cannot change the numbers.
            string cContentLine3 = string.Format(@"<Folder>
<name>{0}</name>
<open>0</open>
<Placemark>
<name>{0}</name>
{1}
{2}
<Polygon>
<tessellate>1</tessellate>
"+cExtrude+@"<altitudeMode>"+csAlt+@"</altitudeMode>
<outerBoundaryIs>
<LinearRing>
<coordinates>
{3}
</coordinates>
</LinearRing>
</outerBoundaryIs>
</Polygon>
</Placemark>
</Folder>" + "\n\n"
            , cNameId
            , cComment
            , csStyle
            , cCoord
            );

            string cContentLine = string.Format(@"<Placemark>
<name>{0}</name>
{1}
<LineString>
<tessellate>1</tessellate>
" + cExtrude + @"<altitudeMode>"+csAlt+@"</altitudeMode>
<coordinates>
{2}
</coordinates>
</LineString>
</Placemark>" + "\n\n"
            , cNameId
            , csStyle
            , cCoord
            );

            string cContentLine2 = string.Empty;
            // Only one of the two templates is returned, picked by the final closed flag.
            if (m_bIsClosed) cContentLine2 = cContentLine3;
            else cContentLine2 = cContentLine;
            return cContentLine2;
        }
    }
    public class SgText : SgCadObject
    {
        Point3d m_cPoint;
        int m_nColorIndex;
        string csValue = string.Empty;

        // ctor(s)
        public SgText(ObjectId cObjId) : base(cObjId)
        {
            // MText is tried first, then DBText, and any other type throws. For MText the plain
            // text content and the Location point are used.
            MText oMText = DBObject as MText;
            if (oMText == null) 
            {
                DBText oDBText = DBObject as DBText;
                if (oDBText == null) throw new System.Exception("Cast Error");
                m_cPoint = oDBText.Position;
                csValue = oDBText.TextString;
                m_nColorIndex = oDBText.ColorIndex;
                if (m_nColorIndex == 256) m_nColorIndex = GetColorFromLayer();
            }
            else
            {
                m_cPoint = oMText.Location;
                csValue = oMText.Text;
                m_nColorIndex = oMText.ColorIndex;
            }
        }

        public override string GetKmlEquivString()
        {
            double dLat = 0;
            double dLong = 0;
            double dhhh = 0;
            Program.GetTrasformer.Loc2Wgs(m_cPoint.X, m_cPoint.Y, m_cPoint.Z, ref dLat, ref dLong, ref dhhh);

            // This overload takes no width, unlike the line and polyline styles.
            string csStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex);
            // The ampersand is removed from the text, and the rest is escaped when written into
            // the XML. This also changes csValue for any later call.
            csValue = csValue.Replace("&", "");
            string csAlt = "clampToGround";
            // A single point decides the mode: a nonzero Z with setting 1 gives relativeToGround.
            if (m_cPoint.Z != 0)
            {
                switch (Properties.Settings.Default.g_nAltitudeIndex)
                {
                    case 1:
                        csAlt = "relativeToGround";
                        break;
                    case 2:
                        csAlt = "absolute";
                        break;
                }
            }

            return String.Format(System.Globalization.CultureInfo.InvariantCulture, @"<Placemark>
<name>{0}</name>
{1}
<description>{0}</description>
<Point>
<altitudeMode>" + csAlt+@"</altitudeMode>
<coordinates>
{2}, {3}, {4}</coordinates>
</Point>
</Placemark>" + "\n\n"
            , System.Security.SecurityElement.Escape(csValue)
            , csStyle
            , dLong
            , dLat, m_cPoint.Z
            );
        }
        /// <summary>
        /// This overload takes coordinates that are already converted, and dZ sets both the
        /// altitude mode and the output height. csValue loses its ampersands only if the
        /// parameterless overload ran on this object first; otherwise it is only escaped.
        /// </summary>
        public string GetKmlEquivString(double dLat, double dLong, double dZ)
        {
            string csAlt = "clampToGround";
            if (dZ != 0)
            {
                switch (Properties.Settings.Default.g_nAltitudeIndex)
                {
                    case 1:
                        csAlt = "relativeToGround";
                        break;
                    case 2:
                        csAlt = "absolute";
                        break;
                }
            }
            string csStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex);
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, @"<Placemark>
<name>{0}</name>
{1}
<description>{0}</description>
<Point>
<altitudeMode>" + csAlt + @"</altitudeMode>
<coordinates>
{2}, {3}, {4}</coordinates>
</Point>
</Placemark>" + "\n\n"
            , System.Security.SecurityElement.Escape(csValue)
            , csStyle
            , dLong
            , dLat, dZ
            );
        }
    }
    public class SgImage : SgCadObject
    {
        Point3d cP1;
        Point3d cP2;
        Point3d cP3;
        Point3d cP4;
        Point3dCollection m_cPointCollection;
        string m_csPath = string.Empty;

        // ctor(s)
        public SgImage(ObjectId cObjId) : base(cObjId)
        {
            RasterImage oImg = DBObject as RasterImage;
            if (oImg == null) throw new System.Exception("Cast Error");
            m_cPointCollection = new Point3dCollection();
            // The first four stretch points are taken as the image corners. If the image reports
            // fewer than four, the indexing throws.
            oImg.GetStretchPoints(m_cPointCollection);
            cP1 = m_cPointCollection[0];
            cP2 = m_cPointCollection[1];
            cP3 = m_cPointCollection[2];
            cP4 = m_cPointCollection[3];
            m_csPath = oImg.Path;
        }

        public override string GetKmlEquivString()
        {
            double dLat = 0;
            double dLong = 0;
            double dZ = 0;
            string cImgName = "raster_"+this.ObjectId.OldIdPtr.ToString() + ".jpg";
            // The source image is copied to TempPath with overwrite, and the read-only flag is
            // cleared on the copy. The href is the bare file name, so it resolves next to the KML
            // only if the KML is in TempPath.
            System.IO.File.Copy(m_csPath, SgCommon.TempPath + @"\" + cImgName, true); 
            System.IO.FileInfo oFileInfo = new System.IO.FileInfo(SgCommon.TempPath + @"\" + cImgName);
            oFileInfo.IsReadOnly = false;
            List<string> cRows = new List<string>();
            foreach (Point3d p in m_cPointCollection)
            {
                Program.GetTrasformer.Loc2Wgs(p.X, p.Y, p.Z, ref dLat, ref dLong, ref dZ);
                cRows.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2} \n", dLong, dLat, p.Z));
            }

            // The corners are emitted in the order 0, 3, 2, 1. gx:LatLonQuad reads its four
            // corners counter-clockwise starting at the lower left, so this order decides how the
            // image is laid onto the ground.
            return string.Format(
                @"<GroundOverlay>
<name>raster_{0}</name>
<Icon><href>{1}</href></Icon>
<gx:LatLonQuad>
<coordinates>
{2} {3} {4} {5}</coordinates>
</gx:LatLonQuad>
</GroundOverlay>

"
                , this.ObjectId.OldIdPtr
                , cImgName
                , cRows[0]
                , cRows[3]
                , cRows[2]
                , cRows[1]
                );
        }
    }
    public class SgPdf : SgCadObject
    {
        Point3d cP1;
        Point3d cP2;
        Point3d cP3;
        Point3d cP4;
        Point3dCollection m_cPointCollection;
        string m_csPath = string.Empty;

        // ctor(s)
        public SgPdf(ObjectId cObjId) : base(cObjId)
        {
            PdfReference  oPdf = DBObject as PdfReference;
            if (oPdf == null) throw new System.Exception("Cast Error");
            Point3dCollection oPointCollection = new Point3dCollection();
            oPdf.GetStretchPoints(oPointCollection);
            // Only the first stretch point is used. The other three corners are built from Width
            // and Height as an axis-aligned rectangle at Z 0. For example, a first point at
            // (10,20) with width 5 and height 3 gives (15,20), (15,23) and (10,23).
            cP1 = oPointCollection[0];
            cP2 = new Point3d(cP1.X + oPdf.Width, cP1.Y, 0);
            cP3 = new Point3d(cP1.X + oPdf.Width, cP1.Y + oPdf.Height, 0);
            cP4 = new Point3d(cP1.X, cP1.Y + oPdf.Height, 0);
            m_cPointCollection = new Point3dCollection();
            m_cPointCollection.Add(cP1);
            m_cPointCollection.Add(cP2);
            m_cPointCollection.Add(cP3);
            m_cPointCollection.Add(cP4);
            m_csPath = oPdf.Path;
        }

        public override string GetKmlEquivString()
        {
            double dLat = 0;
            double dLong = 0;
            double dZ = 0;
            string cImgName = "raster_" + this.ObjectId.OldIdPtr.ToString() + ".jpg";
            // The PDF is rendered to a jpg under the same raster_<id> naming as SgImage, placed in
            // TempPath.
            PdfToImage.PDFConvert cConv = new PdfToImage.PDFConvert();
            cConv.ConvertSingleImage(m_csPath, SgCommon.TempPath + @"\" + cImgName);
            
            List<string> cRows = new List<string>();
            foreach (Point3d p in m_cPointCollection)
            {
                Program.GetTrasformer.Loc2Wgs(p.X, p.Y, p.Z, ref dLat, ref dLong, ref dZ);
                cRows.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2} \n", dLong, dLat, p.Z));
            }

            // These corners are already counter-clockwise from the lower left, so they are written
            // in their stored order 0 to 3.
            return string.Format(
                @"<GroundOverlay>
<name>raster_{0}</name>
<Icon><href>{1}</href></Icon>
<gx:LatLonQuad>
<coordinates>
{2} {3} {4} {5}</coordinates>
</gx:LatLonQuad>
</GroundOverlay>

"
                , this.ObjectId.OldIdPtr
                , cImgName
                , cRows[0]
                , cRows[1]
                , cRows[2]
                , cRows[3]
                );
        }
    }
    public class SgCircle : SgCadObject
    {
        double dRadius;
        Point3d cCenter;
        int m_nColorIndex;
        
        // ctor
        public SgCircle(ObjectId cObjId) : base(cObjId)
        {
            Circle cCircle = DBObject as Circle;
            if (cCircle == null)
            {
                DBPoint oPt = DBObject as DBPoint;
                // If the object is neither a circle nor a point, the constructor returns early.
                // That leaves radius 0, the origin as center and color index 0, and
                // GetKmlEquivString still emits a circle from those values.
                if (oPt == null) return;
                m_nColorIndex = oPt.ColorIndex;
                if (m_nColorIndex == 256) m_nColorIndex = GetColorFromLayer();
                // A point is drawn as a circle of radius 1 in drawing units around its position.
                dRadius = 1;
                cCenter = oPt.Position;
            }
            else
            {
                m_nColorIndex = cCircle.ColorIndex;
                if (m_nColorIndex == 256) m_nColorIndex = GetColorFromLayer();
                dRadius = cCircle.Radius;
                cCenter = cCircle.Center;
            }            
        }

        public override string GetKmlEquivString()
        {
            // The ring's vertices come from SgUtil.GetCirclePoints, and each one is converted
            // separately.
            List<Point3d> oPoints = SgUtil.GetCirclePoints(51, cCenter, dRadius, 1);
            double dLat = 0;
            double dLong = 0;
            double dZ = 0;
            string cCoord = "";
            bool bAllPointsAreAtGround = true;

            foreach (Point3d pt in oPoints)
            {
                Program.GetTrasformer.Loc2Wgs(pt.X, pt.Y, pt.Z, ref dLat, ref dLong, ref dZ);
                cCoord += dLong.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + dLat.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + pt.Z.ToString(System.Globalization.CultureInfo.InvariantCulture) + " \n";
                if (pt.Z != 0) bAllPointsAreAtGround = false;
            }


            decimal nWidth = Properties.Settings.Default.g_widthLine;
            string csStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex, nWidth);
            string csAlt = "clampToGround";
            if (!bAllPointsAreAtGround)
            {
                switch (Properties.Settings.Default.g_nAltitudeIndex)
                {
                    case 1:
                        csAlt = "relativeToGround";
                        break;
                    case 2:
                        csAlt = "absolute";
                        break;
                }
            }

            // The circle is written as an outline LineString inside a MultiGeometry, not as a
            // filled polygon. cCoord is already culture-invariant text.
            string cContent = String.Format(@"<Placemark>
<name>circle_{0}</name>
{1}
<MultiGeometry><LineString>
<tessellate>1</tessellate>
<altitudeMode>" + csAlt + @"</altitudeMode>
<coordinates>
{2}
</coordinates>
</LineString>
</MultiGeometry>
</Placemark>" + "\n\n"
                , this.ObjectId.OldIdPtr
                , csStyle
                , cCoord
                );
            return cContent;
        }
    }
}
