/*
 * Builds rotations between Earth-centred (ECEF) axes and local east-north-up axes, and supplies
 * WGS84 and planar helpers. AnEuleroTrasf fills a 3x3 matrix whose rows are the east, north and up
 * unit vectors at a reference point, plus its transpose. The reference comes from an ECEF position
 * (through AnGpsUtil or AnpConvertAngle.Geo2Car) or directly from longitude and latitude in
 * radians. TrasformPoint and TrasformPointInv apply the matrix or its transpose to a vector.
 * AnGpsUtil also holds angle-unit helpers, a 2D rotation and an azimuth.
 */
namespace ZenriTra
{
    using System;
    using ReMap;

    class AnEuleroTrasf
    {
        //Matrice di rotazione tra sistemi ECEF-ENU        
        double[,] m_dM = new double[3, 3];
        //Matrice inversa di rotazione tra sistemi ECEF-ENU
        double[,] m_dMInv = new double[3, 3];

        // Costruttore di defalut per l'AnEuleroTrasf
        public AnEuleroTrasf() { }

        // Costruttore con tre argomenti per l'AnEuleroTrasf
        public AnEuleroTrasf(double dX, double dY, double dZ)
        {
            // The reference point arrives in ECEF metres, and only its longitude and latitude in
            // radians are needed, since height does not change the axes.
            double dLong = 0d, dLat = 0d;
            AnGpsUtil.ConvertCartesianeToWGS84(dX, dY, dZ, ref dLong, ref dLat);

            // Row 0 is the east unit vector, row 1 north and row 2 up, all in ECEF axes. At
            // latitude 0 and longitude 0 the rows are (0,1,0), (0,0,1) and (1,0,0), so ECEF
            // (0,1,0) maps to east 1.
            m_dM[0, 0] = -Math.Sin(dLong); m_dM[0, 1] = Math.Cos(dLong); m_dM[0, 2] = 0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong); 
                m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong); m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong); 
                m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong); m_dM[2, 2] = Math.Sin(dLat);

            // The rows are orthonormal, so the transpose is the inverse rotation and no general
            // inversion is needed.
            m_dMInv[0, 0] = m_dM[0, 0]; m_dMInv[0, 1] = m_dM[1, 0]; m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1]; m_dMInv[1, 1] = m_dM[1, 1]; m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2]; m_dMInv[2, 1] = m_dM[1, 2]; m_dMInv[2, 2] = m_dM[2, 2];
        }

        // Costruttore con due argomenti per l'AnEuleroTrasf
        public AnEuleroTrasf(double dLong, double dLat)
        {
            // Takes longitude and latitude already in radians and fills the matrices exactly as
            // the ECEF constructor does.
            m_dM[0, 0] = -Math.Sin(dLong); m_dM[0, 1] = Math.Cos(dLong); m_dM[0, 2] = 0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong); m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong); m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong); m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong); m_dM[2, 2] = Math.Sin(dLat);

            m_dMInv[0, 0] = m_dM[0, 0]; m_dMInv[0, 1] = m_dM[1, 0]; m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1]; m_dMInv[1, 1] = m_dM[1, 1]; m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2]; m_dMInv[2, 1] = m_dM[1, 2]; m_dMInv[2, 2] = m_dM[2, 2];
        }

        /// <summary>
        /// Re-targets any instance, including one made with the empty constructor, at an ECEF
        /// point. Because Geo2Car returns early when dGeoX is 0, latitude and longitude then stay
        /// at 0.
        /// </summary>
        public void Init(double dGeoX, double dGeoY, double dGeoZ)
        {
            double dLat = 0d, dLong = 0d;
            AnpConvertAngle.Geo2Car(dGeoX, dGeoY, dGeoZ, ref dLat, ref dLong);

            m_dM[0, 0] = -Math.Sin(dLong); m_dM[0, 1] = Math.Cos(dLong); m_dM[0, 2] = 0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong); m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong); m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong); m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong); m_dM[2, 2] = Math.Sin(dLat);

            m_dMInv[0, 0] = m_dM[0, 0]; m_dMInv[0, 1] = m_dM[1, 0]; m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1]; m_dMInv[1, 1] = m_dM[1, 1]; m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2]; m_dMInv[2, 1] = m_dM[1, 2]; m_dMInv[2, 2] = m_dM[2, 2];
        }

        public void TrasformPoint(ref double dX, ref double dY, ref double dZ)
        {
            // The results go to temporaries first because every row reads all three inputs, so
            // writing dX early would corrupt dY and dZ.
            double dXT = m_dM[0, 0] * dX + m_dM[0, 1] * dY + m_dM[0, 2] * dZ;
            double dYT = m_dM[1, 0] * dX + m_dM[1, 1] * dY + m_dM[1, 2] * dZ;
            double dZT = m_dM[2, 0] * dX + m_dM[2, 1] * dY + m_dM[2, 2] * dZ;
            dX = dXT; dY = dYT; dZ = dZT;
        }

        public void TrasformPointInv(ref double dX, ref double dY, ref double dZ)
        {
            // The transpose takes an east-north-up vector back to ECEF axes.
            double dXT = m_dMInv[0, 0] * dX + m_dMInv[0, 1] * dY + m_dMInv[0, 2] * dZ;
            double dYT = m_dMInv[1, 0] * dX + m_dMInv[1, 1] * dY + m_dMInv[1, 2] * dZ;
            double dZT = m_dMInv[2, 0] * dX + m_dMInv[2, 1] * dY + m_dMInv[2, 2] * dZ;
            dX = dXT; dY = dYT; dZ = dZT;
        }
    }

    public class AnGpsUtil
    {
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, ref double dLong, ref double dLat, ref double dAlt)
        {
            double a = 6378137;
            double b = 6356752.3142;
            double e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            double dp = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));
            double e2b = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2);
            double theta = Math.Atan((dZ * a) / (dp * b));

            double latGrad = Math.Atan((dZ + e2b * b * Math.Pow(Math.Sin(theta), 3)) / (dp - e2 * a * Math.Pow(Math.Cos(theta), 3)));

            dLat = latGrad;

            // Atan2 uses the signs of both components, so the longitude falls in the correct
            // quadrant over the full -pi..pi range.
            double longGrad = Math.Atan2(dY, dX);
            dLong = longGrad;

            double N = a / (Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(dLat), 2)));
            dAlt = dp / Math.Cos(latGrad) - N;
        }

        // ConvertCartesianeToWGS84
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, ref double dLong, ref double dLat)
        {
            // Discards the computed height.
            double dAlt = 0d;
            ConvertCartesianeToWGS84(dX, dY, dZ, ref dLong, ref dLat, ref dAlt);
        }

        public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt, ref double dX, ref double dY, ref double dZ)
        {
            double a = 6378137;
            double b = 6356752.3142;
            double e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            double N = (a) / (Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(dLat), 2)));

            dX = (N + dAlt) * Math.Cos(dLat) * Math.Cos(dLong);
            dY = (N + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
            dZ = ((N * (1 - e2)) + dAlt) * Math.Sin(dLat);
        }

        public static double Rad2Deg(double dRad)
        {
            return dRad * 180 / Math.PI;
        }

        public static double Deg2Rad(double dDeg)
        {
            return (dDeg / 180) * Math.PI;
        }

        /// <summary>
        /// Rotates the point clockwise by dAngleRot radians. With pi/2, (1, 0) becomes (0*1 + 0,
        /// -1*1 + 0) = (0, -1).
        /// </summary>
        public static void RotatePoint(ref double dX, ref double dY, double dAngleRot)
        {
            double dXT = dX;
            double dYT = dY;
            dX = dXT * Math.Cos(dAngleRot) + dYT * Math.Sin(dAngleRot);
            dY = -dXT * Math.Sin(dAngleRot) + dYT * Math.Cos(dAngleRot);
        }

        /// <summary>
        /// Returns in al the bearing from A to B, clockwise from +Y toward +X, in 0..2pi. For
        /// example, dx=1, dy=1 gives pi/4; dx=1, dy=-1 gives -pi/4 + pi = 3pi/4; dx=-1, dy=1 gives
        /// -pi/4 + 2pi = 7pi/4. Coincident points return false and leave al unchanged.
        /// </summary>
        public static bool CalcAzimut(double xa, double ya, double xb, double yb, ref double al)
        {
            double dx = xb - xa;
            double dy = yb - ya;
            if (dy != 0)
            {
                al = (double)Math.Atan(dx / dy);
                if (dy < 0) al += Math.PI;
                if (al < 0) al += 2 * Math.PI;
            }
            else
            {
                // With dy at 0 the division is avoided, and B lies due east (pi/2) or due west
                // (3pi/2).
                if (dx > 0) al = Math.PI / 2;
                if (dx < 0) al = 3 * Math.PI / 2;
                if (dx == 0) return false;
            }

            return true;
        }
    }
}
