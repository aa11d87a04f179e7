/*
 * Fits a plane transform between WGS84 positions and a local X/Y grid from two control points,
 * then converts points in both directions; static helpers reproject through GlobalMapper and
 * format angles as text. Create must return 0 before Wgs2Loc or Loc2Wgs is used, because it sets
 * the scale, rotation angle, station origin and Euler frame that both read. Wgs2Loc goes
 * Cartesian, minus station, frame transform, rotation, scale; Loc2Wgs undoes those steps in
 * reverse order.
 */
using System;
using System.Linq;

namespace ZenriTra
{
    class AnpWgsTrasf
    {
        /// <summary>
        /// Local units per Cartesian unit; Wgs2Loc multiplies by it and Loc2Wgs divides by it, so
        /// it stays 0 until Create sets it.
        /// </summary>
        public double Scale
        {
            get { return m_dScale; }
            set { this.m_dScale = value; }
        }

        /// <summary>
        /// Each string goes through AnpConvertAngle.Car2Geo; the result and return codes are those
        /// of the numeric overload.
        /// </summary>
        public int Create(string csWGSPoint1Lat, string csWGSPoint1Long, string csWGSPoint2Lat, string csWGSPoint2Long, double pt1x, double pt1y, double pt2x, double pt2y, double dH1, double dH2)
        {
            double dLat1 = 0;
            double dLong1 = 0;
            double dLat2 = 0;
            double dLong2 = 0;

            AnpConvertAngle.Car2Geo(csWGSPoint1Lat, ref dLat1);
            AnpConvertAngle.Car2Geo(csWGSPoint1Long, ref dLong1);

            AnpConvertAngle.Car2Geo(csWGSPoint2Lat, ref dLat2);
            AnpConvertAngle.Car2Geo(csWGSPoint2Long, ref dLong2);

            return Create(dLat1, dLong1, dLat2, dLong2, pt1x, pt1y, pt2x, pt2y, dH1, dH2);
        }

        /// <summary>
        /// Point 1 is (dLat1, dLong1, dH1) matched to (pt1x, pt1y), and point 2 likewise. Returns 0
        /// on success, 1 when both points give the same Cartesian position, and 2 if an azimuth
        /// cannot be computed.
        /// </summary>
        public int Create(double dLat1, double dLong1, double dLat2, double dLong2, double pt1x, double pt1y, double pt2x, double pt2y, double dH1, double dH2)
        {
            double xa = 0, ya = 0, za = 0;
            AnpConvertAngle.ConvertWGS84ToCartesiane(dLong1, dLat1, dH1, out xa, out ya, out za);

            double xb = 0, yb = 0, zb = 0;
            AnpConvertAngle.ConvertWGS84ToCartesiane(dLong2, dLat2, dH2, out xb, out yb, out zb);
            
            // The vector from A to B is re-expressed in the Euler frame built at A, so its X/Y
            // give the baseline direction that the local azimuth is compared with.
            double dDeltaX = xb - xa;
            double dDeltaY = yb - ya;
            double dDeltaZ = zb - za;

            AnEuleroTrasf cEuBaseTrasf = new AnEuleroTrasf(xa, ya, za);
            cEuBaseTrasf.TrasformPoint(ref dDeltaX, ref dDeltaY, ref dDeltaZ);

            double dXDiff = pt2x - pt1x;
            double dYDiff = pt2y - pt1y;

            double dDistanceLoc = Math.Sqrt(Math.Pow(dXDiff, 2) + Math.Pow(dYDiff, 2));

            // Straight 3D distance from the untransformed coordinates; e.g. a local distance of
            // 200 against 100 here gives Scale 2.
            double dDistanceWgs = Math.Sqrt(Math.Pow(yb - ya, 2) + Math.Pow(xb - xa, 2) + Math.Pow(zb - za, 2));
            // Stops the division by zero that coincident control points would cause.
            if (dDistanceWgs == 0)
                return 1;
            
            Scale = dDistanceLoc / dDistanceWgs;

            double pointAzimuth1 = 0.0;
            double pointAzimuth2 = 0.0;

            if (!UT_CalcAzimut(pt1x, pt1y, pt2x, pt2y, ref pointAzimuth1))
                return 2;
            if (!UT_CalcAzimut(0.0, 0.0, dDeltaX, dDeltaY, ref pointAzimuth2))
                return 2;

            // Rotation taking local bearings to frame bearings; e.g. frame azimuth π/2 and local
            // azimuth π/4 give π/4.
            m_dAngleRot = pointAzimuth2 - pointAzimuth1;

            // Point 1 is scaled to Cartesian units, rotated, negated and carried back through the
            // inverse frame; adding A then gives the station, the Cartesian position that Wgs2Loc
            // maps to local (0,0).
            double x = (pt1x / Scale);
            double y = (pt1y / Scale);
            double z = 0;

            UT_RotatePoint(ref x, ref y, ref m_dAngleRot);

            x = -x;
            y = -y;
            z = -z;
            cEuBaseTrasf.TrasformPointInv(ref x, ref y, ref z);

            m_dStazX = x + xa;
            m_dStazY = y + ya;
            m_dStazZ = z + za;

            // The shared frame is built at the station, not at A; only this instance, not
            // cEuBaseTrasf, is used by later conversions.
            m_cEuBaseTrasf.Init(m_dStazX, m_dStazY, m_dStazZ);

            return 0;
        }

        /// <summary>
        /// Gives the azimuth of a→b in radians in [0, 2π), with the Y difference taken as ya - yb.
        /// For example, (0,0)→(1,-1) gives π/4, (0,0)→(-1,0) gives π, and coincident points give 0.
        /// </summary>
        bool UT_CalcAzimut(double xa, double ya, double xb, double yb, ref double al)
        {
            double dx, dy;
            dx = xb - xa;
            dy = ya - yb;

            if (dx == 0) {
                if (dy == 0)
                    al = 0;
                else if (dy > 0)
                    al = Math.PI / 2;
                else
                    al = Math.PI + Math.PI / 2;
            }
            else if (dy == 0) {
                if (dx > 0)
                    al = 0;
                else
                    al = Math.PI;
            }
            else if (dx < 0)
                al = Math.Atan(dy / dx) + Math.PI;
            else if (dy < 0)
                al = Math.Atan(dy / dx) + 2 * Math.PI;
            else
                al = Math.Atan(dy / dx);
            return true;
        }

        /// <summary>
        /// Applies the matrix [cos sin; -sin cos] in place, so (1,0) with an angle of π/2 becomes
        /// (0,-1). The angle is passed by ref but not changed here.
        /// </summary>
        private void UT_RotatePoint(ref double dX, ref double dY, ref double dAngleRot)
        {
            double dPOldX = dX;
            double dPOldY = dY;

            dX = dPOldX * Math.Cos(dAngleRot) + dPOldY * Math.Sin(dAngleRot);
            dY = -dPOldX * Math.Sin(dAngleRot) + dPOldY * Math.Cos(dAngleRot);
        }

        public int Wgs2Loc(string csWGSPointLat, string csWGSPointLong, double dH, ref double dX, ref double dY, ref double dZ)
        {
            double dLat = 0, dLong = 0;

            AnpConvertAngle.Car2Geo(csWGSPointLong, ref dLong);
            AnpConvertAngle.Car2Geo(csWGSPointLat, ref dLat);

            return Wgs2Loc(dLat, dLong, dH, ref dX, ref dY, ref dZ);
        }

        /// <summary>
        /// Results are in local units, with Z scaled as well. The method always returns 0.
        /// </summary>
        public int Wgs2Loc(double dLat, double dLong, double dH, ref double dX, ref double dY, ref double dZ)
        {
            double XPointCart = 0.0;
            double YPointCart = 0.0;
            double ZPointCart = 0.0;

            AnpConvertAngle.ConvertWGS84ToCartesiane(dLong, dLat, dH, out XPointCart, out YPointCart, out ZPointCart);

            // Moves the origin to the station fixed by Create.
            XPointCart -= m_dStazX;
            YPointCart -= m_dStazY;
            ZPointCart -= m_dStazZ;

            m_cEuBaseTrasf.TrasformPoint(ref XPointCart, ref YPointCart, ref ZPointCart);

            // Flips the sign so the rotation runs opposite to Create and Loc2Wgs. The restore
            // below is needed because the field is shared; without it, every later call would use
            // the wrong sign.
            m_dAngleRot = -m_dAngleRot;

            UT_RotatePoint(ref XPointCart, ref YPointCart, ref m_dAngleRot);

            m_dAngleRot = -m_dAngleRot;

            dX = XPointCart * Scale;
            dY = YPointCart * Scale;
            dZ = ZPointCart * Scale;

            return 0;
        }

        /// <summary>
        /// dX, dY and dZ are value parameters, so rescaling them here does not affect the caller.
        /// The method always returns 0.
        /// </summary>
        public int Loc2Wgs(double dX, double dY, double dZ, ref double dLat, ref double dLong, ref double dH)
        {
            dX = dX / Scale;
            dY = dY / Scale;
            dZ = dZ / Scale;

            // Uses +m_dAngleRot, which undoes the -m_dAngleRot rotation in Wgs2Loc.
            UT_RotatePoint(ref dX, ref dY, ref m_dAngleRot);

            m_cEuBaseTrasf.TrasformPointInv(ref dX, ref dY, ref dZ);

            // Adding the station gives absolute Cartesian coordinates; Geo2Car writes longitude
            // and then latitude, and each is passed through GetGradi.
            AnpConvertAngle.Geo2Car(m_dStazX + dX, m_dStazY + dY, m_dStazZ + dZ, ref dLong, ref dLat);
            dLat = AnpConvertAngle.GetGradi(dLat);
            dLong = AnpConvertAngle.GetGradi(dLong);

            return 0;
        }

        //*******************//
        //   COORDINATE      //
        //*******************//
        static public GlobalMapperDLLWrapper.GlobalMapperDLL.GM_Error_t32 ConvertGaussBoagaToWGS84(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
        {
            // The source is Gauss-Boaga in metres on the Rome 1940 datum and the target is WGS84
            // with no projection system. GM_ProjectPoint takes the source projection before the
            // target, and the method returns its error code.
            aXOut = 0;
            aYOut = 0;
            GlobalMapperDLLWrapper.GM_Projection_t eProjection = new GlobalMapperDLLWrapper.GM_Projection_t();
            eProjection.ProjSys = 0;
            eProjection.Datum = GlobalMapperDLLWrapper.DATUM.mdWGS84;
            eProjection.Unit = GlobalMapperDLLWrapper.UNIT.muNone;

            GlobalMapperDLLWrapper.GM_Projection_t sOTranProj = new GlobalMapperDLLWrapper.GM_Projection_t();
            sOTranProj.ProjSys = GlobalMapperDLLWrapper.PROJSYS.mpsGaussBoaga; // choose from list of supported projection systems 
            sOTranProj.Datum = GlobalMapperDLLWrapper.DATUM.mdRomeItaly1940_Soccorso_IGM;      //set datum to Monte Mario
            sOTranProj.Unit = GlobalMapperDLLWrapper.UNIT.mueMeter;           //set unit code to meters
            sOTranProj.Attr1.mAttr = GlobalMapperDLLWrapper.PROJATTR.mpFalseEasting;     //set it to override the default mmEasting value of 500000 
            // nFuso itself is used as the false-easting value, not as an index.
            sOTranProj.Attr1.mValue = Convert.ToDouble(nFuso); //false.Easting
            sOTranProj.NumAttrs = 1;                //set number of attributes tagged
            return GlobalMapperDLLWrapper.GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, out aXOut, out aYOut, ref sOTranProj, ref eProjection);
        }

        /// <summary>
        /// The reverse direction of the pair above: geographic WGS84 input is projected to UTM
        /// metres, with nFuso as the false easting.
        /// </summary>
        static public GlobalMapperDLLWrapper.GlobalMapperDLL.GM_Error_t32 ConvertWGS84ToUTM(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
        {
            aXOut = 0;
            aYOut = 0;
            //Convertiro WGS84 in UTM
            GlobalMapperDLLWrapper.GM_Projection_t eProjection = new GlobalMapperDLLWrapper.GM_Projection_t();
            eProjection.ProjSys = 0;
            eProjection.Datum = GlobalMapperDLLWrapper.DATUM.mdWGS84;
            eProjection.Unit = GlobalMapperDLLWrapper.UNIT.muNone;

            GlobalMapperDLLWrapper.GM_Projection_t sOTranProj = new GlobalMapperDLLWrapper.GM_Projection_t();
            sOTranProj.ProjSys = GlobalMapperDLLWrapper.PROJSYS.mpsUTM; // choose from list of supported projection systems 
            sOTranProj.Datum = GlobalMapperDLLWrapper.DATUM.mdWGS84;
            sOTranProj.Unit = GlobalMapperDLLWrapper.UNIT.mueMeter;           //set unit code to meters
            sOTranProj.Attr1.mAttr = GlobalMapperDLLWrapper.PROJATTR.mpFalseEasting;     //set it to override the default mmEasting value of 500000 
            sOTranProj.Attr1.mValue = Convert.ToDouble(nFuso); //false.Easting
            sOTranProj.NumAttrs = 1;                //set number of attributes tagged
            return GlobalMapperDLLWrapper.GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, out aXOut, out aYOut, ref eProjection, ref sOTranProj);
        }

        /// <summary>
        /// Each part is truncated, not rounded; e.g. 12.5125 gives 12, then m = 30.75, so minute 30
        /// and second 45, producing 12°30'45.00".
        /// </summary>
        static public string DegToDms(double dAngle)
        {
            double degree, minute, second;

            double val = dAngle;

            degree = (int)val;
            double m = (val - degree) * 60;
            minute = (int)m;
            second = (m - minute) * 60;

            return $"{degree.ToString("N0")}°{minute.ToString("N0")}'{second.ToString("N2")}\"";
        }

        static public GlobalMapperDLLWrapper.GlobalMapperDLL.GM_Error_t32 ConvertUTMToWGS84(double aXIn, double aYIn, int nFuso, out double aLatOut, out double aLongOut)
        {
            aLatOut = 0;
            aLongOut = 0;
            GlobalMapperDLLWrapper.GM_Projection_t eProjection = new GlobalMapperDLLWrapper.GM_Projection_t();
            eProjection.ProjSys = 0;
            eProjection.Datum = GlobalMapperDLLWrapper.DATUM.mdWGS84;
            eProjection.Unit = GlobalMapperDLLWrapper.UNIT.muNone;

            GlobalMapperDLLWrapper.GM_Projection_t sOTranProj = new GlobalMapperDLLWrapper.GM_Projection_t();
            sOTranProj.ProjSys = GlobalMapperDLLWrapper.PROJSYS.mpsUTM; // choose from list of supported projection systems 
            sOTranProj.Datum = GlobalMapperDLLWrapper.DATUM.mdWGS84;
            sOTranProj.Unit = GlobalMapperDLLWrapper.UNIT.mueMeter;           //set unit code to meters
            sOTranProj.Attr1.mAttr = GlobalMapperDLLWrapper.PROJATTR.mpFalseEasting;     //set it to override the default mmEasting value of 500000 
            sOTranProj.Attr1.mValue = Convert.ToDouble(nFuso); //false.Easting
            sOTranProj.NumAttrs = 1;                //set number of attributes tagged
            // The library's X output is longitude and its Y output is latitude, so they are routed
            // to aLongOut and aLatOut in that order.
            return GlobalMapperDLLWrapper.GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, out aLongOut, out aLatOut, ref sOTranProj, ref eProjection);
        }

        /// <summary>
        /// The Euler frame at the station, initialised by Create and read by Wgs2Loc and Loc2Wgs.
        /// </summary>
        private AnEuleroTrasf m_cEuBaseTrasf = new AnEuleroTrasf();

        private double m_dScale;
        /// <summary>
        /// The radian angle from Create; Wgs2Loc negates it only temporarily.
        /// </summary>
        private double m_dAngleRot;
        /// <summary>
        /// The station origin in Cartesian coordinates, which maps to local (0,0).
        /// </summary>
        private double m_dStazX;
        private double m_dStazY;
        private double m_dStazZ;
    }

}
