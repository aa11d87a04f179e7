/*
 * Converts points between WGS84 latitude, longitude and height and site coordinates. The saved
 * setting g_nCoordType picks the conversion: Gauss-Boaga, UTM, Cassini-Soldner, geocentric
 * Cartesian, or, for any other value, a transform fitted by Create. Create fits that transform
 * from a two-point baseline and stores an offset, scale, rotation and station point that Wgs2Loc
 * and Loc2Wgs then read. The fitted branches therefore need a successful Create first; until then
 * m_dScale is 0.
 */
using System;
using GlobalMapperDLLWrapper;

namespace ZenriTra
{
    public class AnpWgsTrasf
    {
        /// <summary>
        /// Frame at the station point, set up by Create and used by both conversion directions.
        /// </summary>
        private AnEuleroTrasf m_cEuBaseTrasf = new AnEuleroTrasf();
        /// <summary>
        /// m_dScale is local units per geocentric unit; m_dAngleRot is in radians and is not
        /// normalised, so it can fall anywhere in (−2π, 2π).
        /// </summary>
        private double m_dScale, m_dAngleRot;
        private double m_dStazX, m_dStazY, m_dStazZ;
        /// <summary>
        /// Local coordinates of the first baseline point, removed so that point becomes the origin
        /// and added back on output.
        /// </summary>
        private double m_DiffX, m_DiffY;

//-----------------------------------------
   public int Create(string csWGSPoint1Lat, string csWGSPoint1Long, string csWGSPoint2Lat, string csWGSPoint2Long,
 double pt1x, double pt1y, double pt2x, double pt2y, double dH1, double dH2)
        /*
         * Coordinate geodetiche WGS dei 2 punti che costituiscono la baseline
         * Coordinate cartesiane dei 2 punti che costituiscono la baseline
         * Quota dei 2 punti che costituiscono la baseline
         */
        {
            double dLat1=0, dLong1 = 0, dLat2=0, dLong2=0;
            AnpConvertAngle.Car2Geo(csWGSPoint1Lat, ref dLat1);
            AnpConvertAngle.Car2Geo(csWGSPoint1Long, ref dLong1);
            AnpConvertAngle.Car2Geo(csWGSPoint2Lat, ref dLat2);
            AnpConvertAngle.Car2Geo(csWGSPoint2Long, ref dLong2);

            return Create(dLat1, dLong1, dLat2, dLong2, pt1x, pt1y, pt2x, pt2y, dH1, dH2);
        }
//-----------------------------------------


    public int Create(double dLat1, double dLong1, double dLat2, double dLong2, double pt1x, double pt1y, double pt2x, double pt2y, double dH1, double dH2)
/*   
         * Coordinate geodetiche WGS dei 2 punti che costituiscono la baseline
         * Coordinate cartesiane dei 2 punti che costituiscono la baseline
         * Quota dei 2 punti che costituiscono la baseline
         */
        {
            // sets the first point as origin of the local coordinates
            m_DiffX = pt1x;
            // After this shift pt1 is (0,0); for example, pt1 (500,300) and pt2 (700,300) become
            // (0,0) and (200,0).
            m_DiffY = pt1y;
            pt1x -= m_DiffX;
            pt1y -= m_DiffY;
            pt2x -= m_DiffX;
            pt2y -= m_DiffY;

            double dX1, dY1, dX2, dY2, dZ1, dZ2;
            AnpConvertAngle.ConvertWGS84ToCartesiane(dLong1, dLat1, dH1, out dX1, out dY1, out dZ1);
            AnpConvertAngle.ConvertWGS84ToCartesiane(dLong2, dLat2, dH2, out dX2, out dY2, out dZ2);

            // The geocentric baseline vector is moved into the frame built at point 1, so its X
            // and Y can be compared with the local plane.
            double dXs = dX2 - dX1;
            double dYs = dY2 - dY1;
            double dZs = dZ2 - dZ1;

            AnEuleroTrasf cEuRot = new AnEuleroTrasf(dX1, dY1, dZ1);
            cEuRot.TrasformPoint(ref dXs, ref dYs, ref dZs);

            // Planar local length over full 3D geocentric length; for example, 200 local units
            // over a 100 m baseline give m_dScale 2.
            double dMP = Math.Sqrt(Math.Pow(pt2y - pt1y, 2) + Math.Pow(pt2x - pt1x, 2));
            double dMR = Math.Sqrt(Math.Pow(dY2 - dY1, 2) + Math.Pow(dX2 - dX1, 2) + Math.Pow(dZ2 - dZ1, 2));

            // Coincident WGS points return 1 before the division; by then only m_DiffX and m_DiffY
            // have been overwritten.
            if (dMR == 0)
                return 1;

            m_dScale = dMP / dMR;

            //Calcolo theta
            double dAzimutRif = 0;
            double dAzimutXY = 0;
            // UT_CalcAzimut returns true on every path.
            if (!UT_CalcAzimut(pt1x, pt1y, pt2x, pt2y, ref dAzimutRif))
                return 2;
            if (!UT_CalcAzimut(0, 0, dXs, dYs, ref dAzimutXY))
                return 2;

            //Calcolo angolo di rotazione
            m_dAngleRot = dAzimutXY - dAzimutRif;

            // pt1 is at the origin here, so this vector starts as zero before being negated and
            // mapped back to geocentric axes as the station offset from point 1.
            double dAppX = pt1x / m_dScale;
            double dAppY = pt1y / m_dScale, dAppZ = 0;

            UT_RotatePoint(ref dAppX, ref dAppY, ref m_dAngleRot);

            dAppX = -dAppX;
            dAppY = -dAppY;
            dAppZ = -dAppZ;

            cEuRot.TrasformPointInv(ref dAppX, ref dAppY, ref dAppZ);
            
            m_dStazX = dAppX + dX1;
            m_dStazY = dAppY + dY1;
            m_dStazZ = dAppZ + dZ1;

            m_cEuBaseTrasf.Init(m_dStazX, m_dStazY, m_dStazZ );

            return 0;
        }
//----------------------------------------
        private bool UT_CalcAzimut(double xa, double ya, double xb, double yb, ref double al) { 
            // Gives the bearing of b from a in [0, 2π), measured from +x with y flipped, because
            // the difference taken is ya − yb. For example, from (0,0): b (1,−1) gives π/4, b
            // (−1,0) gives π, b (0,1) gives 3π/2, and coincident points give 0.
            double dxb_xa = xb - xa;
            double dya_yb = ya - yb;
            if (dxb_xa == 0)
            {
                if (dya_yb == 0)
                    al = 0;
                else if (dya_yb > 0)
                    al = Math.PI / 2;
                else
                    al = (Math.PI / 2) + Math.PI;
            }
            else if (dya_yb == 0)
            {
                if (dxb_xa > 0)
                    al = 0;
                else
                    al = Math.PI;
            }
            else
            {
                // Atan spans only (−π/2, π/2), so π or 2π is added to place the angle in the right
                // quadrant.
                if (dxb_xa < 0)
                    al = Math.Atan(dya_yb / dxb_xa) + Math.PI;
                else if (dya_yb < 0)
                    al = Math.Atan(dya_yb / dxb_xa) + (2 * Math.PI);
                else
                    al = Math.Atan(dya_yb / dxb_xa);
            }
            return true;
        }

//--------------------
        private void UT_RotatePoint(ref double dX, ref double dY, ref double dAngleRot)
        {
            /*
             * Rotazione dei punti
             * Rotazione di angolo dAngleRot del punto dato di coordinate dX e dY
             * e si ritornano i valori dX e dY ruotati
             */
            double dKostX = dX, dKostY = dY;
            // Applying the rotation with θ and then with −θ restores the point, which is how the
            // two conversion directions undo each other; for example, θ = π/2 maps (1,0) to
            // (0,−1).
            dX = dKostX * Math.Cos(dAngleRot) + dKostY * Math.Sin(dAngleRot);
            dY = -dKostX * Math.Sin(dAngleRot) + dKostY * Math.Cos(dAngleRot);
        }

//--------------------
        public int Wgs2Loc(string csWGSPointLat, string csWGSPointLong, double dH, ref double dX, ref double dY, ref double dZ)
        {
            double dLat=0, dLong = 0;
            AnpConvertAngle.Car2Geo(csWGSPointLong, ref dLong);
            AnpConvertAngle.Car2Geo(csWGSPointLat, ref dLat);

            return Wgs2Loc(dLat, dLong, dH, ref dX, ref dY, ref dZ);
        }
 //--------------------       

        /*
         * Conversione punto da coordinate WGS a locali del sito
         */
        public int Wgs2Loc(double dLat, double dLong, double dH, ref double dX, ref double dY, ref double dZ)
        {
            // The branch is chosen on every call; nFuso matters only for Gauss-Boaga and UTM.
            int nCoordType = ReMap.Properties.Settings.Default.g_nCoordType; //1: Gauss Boaga   2: UTM   3: Cassini Soldner   4: Cartesiane
            int nFuso = ReMap.Properties.Settings.Default.g_nFuso;
            if (nCoordType == 1)
            {
                // The projection branches pass the angles through GetGradi and copy the height
                // into dZ, whereas the Cartesian branches take them unchanged.
                AnpConvertAngle.ConvertWGS84ToGaussBoaga(AnpConvertAngle.GetGradi(dLong), AnpConvertAngle.GetGradi(dLat), nFuso, out dX, out dY);
                dZ = dH;
            }
            else if (nCoordType == 2)
            {
                AnpConvertAngle.ConvertWGS84ToUTM(AnpConvertAngle.GetGradi(dLong), AnpConvertAngle.GetGradi(dLat), nFuso, out dX, out dY);
                dZ = dH;
            }
            else if (nCoordType == 3)
            {
                double dOrigLong = ReMap.Properties.Settings.Default.g_dOrigLongitudine;
                double dOrigLat = ReMap.Properties.Settings.Default.g_dOrigLatitudine;
                // Cassini takes latitude first and projects about the saved origin.
                AnpConvertAngle.ConvertWGS84ToCassini(AnpConvertAngle.GetGradi(dLat), AnpConvertAngle.GetGradi(dLong), dOrigLat, dOrigLong, out dX, out dY);
                dZ = dH;
            }
            else if (nCoordType == 4)
            {
                AnpConvertAngle.ConvertWGS84ToCartesiane(dLong, dLat, dH, out dX, out dY, out dZ);
            }
            else
            {
                double dX1, dY1, dZ1;
                AnpConvertAngle.ConvertWGS84ToCartesiane(dLong, dLat, dH, out dX1, out dY1, out dZ1);
                double dX2 = dX1 - m_dStazX;
                double dY2 = dY1 - m_dStazY;
                double dZ2 = dZ1 - m_dStazZ;
                m_cEuBaseTrasf.TrasformPoint(ref dX2, ref dY2, ref dZ2);
                // UT_RotatePoint takes the angle by ref, so the field is negated for the call and
                // then restored; without the restore, later calls would see the wrong sign.
                m_dAngleRot = -m_dAngleRot;
                UT_RotatePoint(ref dX2, ref dY2, ref m_dAngleRot);
                m_dAngleRot = -m_dAngleRot;
                // Z is scaled but gets no offset.
                dX = dX2 * m_dScale + m_DiffX;
                dY = dY2 * m_dScale + m_DiffY;
                dZ = dZ2 * m_dScale;
            }
            return 0;
        }

        /*
         * Conversione punto da coordinate del sito a WGS
         */
        public int Loc2Wgs(double dX, double dY, double dZ, ref double dLat, ref double dLong, ref double dH)
        {
            // Must read the same setting as Wgs2Loc for a round trip to return the input; every
            // branch returns 0 whatever the GlobalMapper status.
            int nCoordType = ReMap.Properties.Settings.Default.g_nCoordType; //1: Gauss Boaga   2: UTM   3: Cassini Soldner   4: Cartesiane
            int nFuso = ReMap.Properties.Settings.Default.g_nFuso;
            if (nCoordType == 1)
            {
                ConvertGaussBoagaToWGS84(dX, dY, nFuso, out dLong, out dLat);
                dH = dZ;
                return 0;
            }
            else if (nCoordType == 2)
            {
                ConvertUTMToWGS84(dX, dY, nFuso, out dLong, out dLat);
                dH = dZ;
                return 0;
            }
            else if (nCoordType == 3)
            {
                double dOrigLong = ReMap.Properties.Settings.Default.g_dOrigLongitudine;
                double dOrigLat = ReMap.Properties.Settings.Default.g_dOrigLatitudine;
                // Height 0 goes to the Cassini inverse, and dH simply copies dZ.
                ConvertCassiniToWGS84(dX, dY, 0, dOrigLat, dOrigLong, out dLat, out dLong);
                dH = dZ;
                return 0;
            }
            else if (nCoordType == 4)
            {
                ConvertCartesianeToWGS84(dX, dY, dZ, out dLong, out dLat, out dH);
                // The helper returns radians, converted here to degrees; for example, π/4 becomes
                // 45.
                dLat = dLat * 180 / Math.PI;
                dLong = dLong * 180 / Math.PI;
                return 0;
            }
            else
            {
                // Undoes Wgs2Loc's fitted branch in reverse order: remove the offset, unscale,
                // rotate by +m_dAngleRot, invert the frame and add the station. dH keeps the
                // caller's value.
                dX -= m_DiffX;
                dY -= m_DiffY;
                dX /= m_dScale;
                dY /= m_dScale;
                dZ /= m_dScale;
                UT_RotatePoint(ref dX, ref dY, ref m_dAngleRot);
                m_cEuBaseTrasf.TrasformPointInv(ref dX, ref dY, ref dZ);
                AnpConvertAngle.Geo2Car(m_dStazX + dX, m_dStazY + dY, m_dStazZ + dZ, ref dLat, ref dLong);
                dLat = AnpConvertAngle.GetGradi(dLat);
                dLong = AnpConvertAngle.GetGradi(dLong);
                return 0;
            }

        }

        /*
         * Calcolo della latitudine e della longitudine in coordinate WGS 84 per i punti inseriti.
         * Input: coordinate cartesiane inerenti al geocentro.
         */
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, out double dLong, out double dLat, out double dAlt)
        {
            // Bowring's closed-form geocentric-to-geodetic step on the WGS84 ellipsoid, with no
            // iteration.
            double dRa = 6378137; //Semi-major axis
            double dRb = 6356752.314;  //Semi-minor axis
            double dE = (Math.Pow(dRa, 2) - Math.Pow(dRb, 2)) / Math.Pow(dRa, 2); //first eccentricity
            double dP = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));
            double dAppE = (Math.Pow(dRa, 2) - Math.Pow(dRb, 2)) / Math.Pow(dRb, 2); //dAppE is the second eccentricity

            //Latitude
            double dT1 = Math.Atan((dZ * dRa) / (dP * dRb));
            double dAppLat = Math.Atan(
                (dZ + dAppE * dRb * Math.Pow(Math.Sin(dT1), 3))
                /
                (dP - dE * dRa * Math.Pow(Math.Cos(dT1), 3))
                );
            dLat = dAppLat;

            //Longitude
            dLong =  Math.Atan2(dY, dX); //angle is in radianti

            //Altitude
            double dRe = dRa / Math.Sqrt(1 - dE * Math.Pow(Math.Sin(dLat), 2));
            // dRe is the prime-vertical radius N, so height is p / cos φ − N; longitude from Atan2
            // lies in (−π, π].
            dAlt = (dP) / (Math.Cos(dAppLat)) - dRe;
        }


        /// <summary>
        /// Uses GlobalMapper to go from Gauss-Boaga on the Rome 1940 datum, in metres, for zone
        /// nFuso, to WGS84 degrees, with longitude in X and latitude in Y.
        /// </summary>
        public static GlobalMapperDLL.GM_Error_t32 ConvertGaussBoagaToWGS84(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
        {
            aXOut = 0;
            aYOut = 0;
            GM_Projection_t grdOut = new GM_Projection_t();
            grdOut.ProjSys = PROJSYS.GM_PRJ_GEO;
            grdOut.Datum = DATUM.GM_DATUM_WGS_84;
            grdOut.Unit = UNIT.GM_PRJ_UNIT_ARC_DEGREES;
            GM_Projection_t grdIn = new GM_Projection_t();
            grdIn.ProjSys = PROJSYS.GM_PRJ_GAUSS_BOAGA;
            grdIn.Datum = DATUM.GM_DATUM_ROME_1940;
            grdIn.Unit = UNIT.GM_PRJ_UNIT_METERS;
            grdIn.Attr1.mAttr = PROJATTR.ZONE;
            grdIn.Attr1.mValue = Convert.ToDouble(nFuso);
            grdIn.NumAttrs = 1;
            return GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, out aXOut, out aYOut, ref grdIn, ref grdOut);

        }

        /// <summary>
        /// WGS84 longitude and latitude in degrees to UTM on the WGS84 datum in the given zone
        /// (AnpConvertAngle's projection).
        /// </summary>
        public static GlobalMapperDLL.GM_Error_t32 ConvertWGS84ToUTM(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
        {
            return AnpConvertAngle.ConvertWGS84ToUTM(aXIn, aYIn, nFuso, out aXOut, out aYOut);
        }

        /// <summary>
        /// Same as the Gauss-Boaga inverse, but the source is UTM on WGS84.
        /// </summary>
        public static GlobalMapperDLL.GM_Error_t32 ConvertUTMToWGS84(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
        {
            aXOut = 0;
            aYOut = 0;
            GM_Projection_t grdOut = new GM_Projection_t();
            grdOut.ProjSys = PROJSYS.GM_PRJ_GEO;
            grdOut.Datum = DATUM.GM_DATUM_WGS_84;
            grdOut.Unit = UNIT.GM_PRJ_UNIT_ARC_DEGREES;
            GM_Projection_t grdIn = new GM_Projection_t();
            grdIn.ProjSys = PROJSYS.GM_PRJ_UTM;
            grdIn.Datum = DATUM.GM_DATUM_WGS_84;
            grdIn.Unit = UNIT.GM_PRJ_UNIT_METERS;
            grdIn.Attr1.mAttr = PROJATTR.ZONE;
            grdIn.Attr1.mValue = Convert.ToDouble(nFuso);
            grdIn.NumAttrs = 1;
            return GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, out aXOut, out aYOut, ref grdIn, ref grdOut);
        }

        public static void ConvertCassiniToWGS84(double dX1, double dY1, double dZ1, double dOrigLat, double dOrigLong, out double dPuntoLat, out double dPuntoLong)
        {
            // Builds a frame at the origin placed at height 0, inverts it to carry the local point
            // to geocentric axes, then converts to degrees.
            double dXBase = 0, dYBase = 0, dZBase = 0;
            AnpConvertAngle.ConvertWGS84ToCartesiane(AnpConvertAngle.GetRadianti(dOrigLong), AnpConvertAngle.GetRadianti(dOrigLat), 0, out dXBase, out dYBase, out dZBase);
            AnEuleroTrasf cEuBaseTrasf = new AnEuleroTrasf();
            cEuBaseTrasf.Init(dXBase, dYBase, dZBase);
            
            dPuntoLat = 0.0;
            dPuntoLong = 0.0;
            cEuBaseTrasf.TrasformPointInv(ref dX1, ref dY1, ref dZ1);
            AnpConvertAngle.Geo2Car(dXBase + dX1, dYBase + dY1, dZBase + dZ1, ref dPuntoLat, ref dPuntoLong);
            dPuntoLat = AnpConvertAngle.GetGradi(dPuntoLat);
            dPuntoLong = AnpConvertAngle.GetGradi(dPuntoLong);



        }
    }
}
