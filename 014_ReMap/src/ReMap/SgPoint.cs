/*
 * Renders an AutoCAD point as a small KML cross made of two LineString Placemarks through the
 * point. One segment runs from X−1 to X+1 in local units, and the other from Y−1 to Y+1. The
 * constructor captures the position and resolves the color. GetKmlEquivString converts the four
 * end points to WGS through Program.GetTrasformer and styles both segments from that color and the
 * configured line width.
 */
using System;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    public class SgPoint : SgCadObject
    {
        private SgPoint3d m_cPoint;
        private int m_nColorIndex;

        public SgPoint(ObjectId cObjId) : base(cObjId)
        {
            DBPoint oDBPoint = this.DBObject as DBPoint;
            if (oDBPoint == null)
                throw (new Exception("Cast Error"));

            m_cPoint = new SgPoint3d(oDBPoint.Position.X, oDBPoint.Position.Y, oDBPoint.Position.Z);
            m_nColorIndex = oDBPoint.ColorIndex;
            // Color index 256 means ByLayer, so the color of the point's layer is used instead.
            if (m_nColorIndex == 256)
                m_nColorIndex = GetColorFromLayer();
        }

        public override string GetKmlEquivString()
        {
            double dLati1  = 0;
            double dLati1_ = 0;
            double dLongi  = 0;
            double dLongi_ = 0;
            double dLici4z = 0;
            double dLici3z = 0;
            double dLici2z = 0;
            double dLici1z = 0;
            double dLicitutto = 0;

            // Each call converts one end point. The X−1 and X+1 results feed the first segment,
            // and the Y−1 and Y+1 results the second. The height output is shared and overwritten,
            // and the local Z is written instead.
            Program.GetTrasformer.Loc2Wgs(m_cPoint.X - 1, m_cPoint.Y, m_cPoint.Z, ref dLati1,  ref dLongi, ref dLicitutto);

            Program.GetTrasformer.Loc2Wgs(m_cPoint.X + 1, m_cPoint.Y, m_cPoint.Z, ref dLati1_, ref dLongi_, ref dLicitutto);
            // Here dLici2z and dLici4z receive latitudes, while dLici3z and dLici1z receive
            // longitudes, for Y−1 and Y+1 respectively.
            Program.GetTrasformer.Loc2Wgs(m_cPoint.X, m_cPoint.Y - 1, m_cPoint.Z, ref dLici2z, ref dLici3z, ref dLicitutto);
            Program.GetTrasformer.Loc2Wgs(m_cPoint.X, m_cPoint.Y + 1, m_cPoint.Z, ref dLici4z, ref dLici1z, ref dLicitutto);

            decimal dThick = (decimal)ReMap.Properties.Settings.Default.g_widthLine;

            string csLineStyle = SgKMLHelper.CreateInLineStyle(m_nColorIndex, dThick);

            String altitudeMode = "clampToGround";

            // Index 1 selects relativeToGround and index 2 absolute; any other value keeps
            // clampToGround.
            if (ReMap.Properties.Settings.Default.g_nAltitudeIndex == 1)
              altitudeMode = "relativeToGround";
            else if (ReMap.Properties.Settings.Default.g_nAltitudeIndex == 2)
              altitudeMode = "absolute";

            // KML coordinates are ordered longitude, latitude, altitude, hence longitude first.
            // InvariantCulture keeps a dot as the decimal separator. Both placemarks share the
            // name line_ followed by the object's OldIdPtr.
            String csLine1 = String.Format(CultureInfo.InvariantCulture, "<Placemark>\n<name>line_{0}</name>\n{1}\n<LineString>\n<tessellate>1</tessellate>\n<altitudeMode>" + altitudeMode + "</altitudeMode>\n<coordinates>\n{2},{3},{4} {5},{6},{7}\n</coordinates>\n</LineString>\n</Placemark>\n\n",
                                       ObjectId.OldIdPtr, csLineStyle, dLongi, dLati1,  m_cPoint.Z, dLongi_, dLati1_, m_cPoint.Z);

           // Vertical arm of the cross, built from the Y−1 and Y+1 conversions in the same
           // longitude, latitude, altitude order.
           String csLine2 = String.Format(CultureInfo.InvariantCulture, "<Placemark>\n<name>line_{0}</name>\n{1}\n<LineString>\n<tessellate>1</tessellate>\n<altitudeMode>" + altitudeMode + "</altitudeMode>\n<coordinates>\n{2},{3},{4} {5},{6},{7}\n</coordinates>\n</LineString>\n</Placemark>\n\n",
                                       ObjectId.OldIdPtr, csLineStyle, dLici3z, dLici2z, m_cPoint.Z, dLici1z, dLici4z, m_cPoint.Z);
            return csLine1 + csLine2;
        }
    }
}
