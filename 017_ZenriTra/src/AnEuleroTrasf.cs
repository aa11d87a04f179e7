/*
 * Builds a 3×3 rotation from a longitude and latitude in radians and applies it, or its transpose,
 * to points in place. The rows of the rotation are the local east, north and up unit vectors. A
 * constructor or Init fills both matrices. The parameterless constructor leaves them all zero, so
 * TrasformPoint returns zeros until Init is called. The matrix is orthonormal, so the transpose
 * stored beside it undoes it.
 */
using System;

using ZenriTra;

namespace ZenriTra
{
    class AnEuleroTrasf
    {
        /// <summary>
        /// Rows 0, 1 and 2 are east, north and up for the chosen angles. At longitude 0 and
        /// latitude 0 they are (0,1,0), (0,0,1) and (1,0,0), so the point (6378137,0,0) maps to
        /// (0,0,6378137).
        /// </summary>
        double[,] m_dM = new double[3, 3];
        /// <summary>
        /// Transpose of m_dM, which is also its inverse because its rows are orthonormal unit
        /// vectors.
        /// </summary>
        double[,] m_dMInv = new double[3, 3];

        public AnEuleroTrasf()
        {
        }
        //costruttore coordinate geocentriche con altezza, rotazioni sul centro della terra
        public AnEuleroTrasf(double dX, double dY, double dZ)
        {
            //calcolo longitudine e lattitudine
            double dLong = 0;
            double dLat = 0;

            // The angles come back through ref and are used below by Math.Sin and Math.Cos, so
            // they are read as radians.
            AnGpsUtil.ConvertCartesianeToWGS84(dX, dY, dZ, ref dLong, ref dLat);
            m_dM[0, 0] = -Math.Sin(dLong); // Initialize rotation matrix
            m_dM[0, 1] = Math.Cos(dLong);
            m_dM[0, 2] = 0.0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            // Initialize inverse rotation matrix
            m_dMInv[0, 0] = m_dM[0, 0];
            m_dMInv[0, 1] = m_dM[1, 0];
            m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1];
            m_dMInv[1, 1] = m_dM[1, 1];
            m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2];
            m_dMInv[2, 1] = m_dM[1, 2];
            m_dMInv[2, 2] = m_dM[2, 2];
        }
        //costruttore coordinate elepsoidiche
        public AnEuleroTrasf(double dLong, double dLat)
        {
            // dLong and dLat go straight into Math.Sin and Math.Cos, so they must be in radians.
            m_dM[0, 0] = -Math.Sin(dLong); // Initialize rotation matrix
            m_dM[0, 1] = Math.Cos(dLong);
            m_dM[0, 2] = 0.0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            // Initialize inverse rotation matrix
            m_dMInv[0, 0] = m_dM[0, 0];
            m_dMInv[0, 1] = m_dM[1, 0];
            m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1];
            m_dMInv[1, 1] = m_dM[1, 1];
            m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2];
            m_dMInv[2, 1] = m_dM[1, 2];
            m_dMInv[2, 2] = m_dM[2, 2];
        }
        //funzione per impostare i valori considerando l'altezza come fattore di correzione della terra
        public void Init(double dGeoX, double dGeoY, double dGeoZ)
        {
            double dLong = 0;
            double dLat = 0;
            // Geo2Car takes latitude before longitude, so the ref order here is the reverse of the
            // constructor's call. If dGeoX is 0, Geo2Car returns at once and both angles stay 0,
            // which gives the matrix for longitude 0, latitude 0.
            AnConvertAngle.Geo2Car(dGeoX, dGeoY, dGeoZ, ref dLat, ref dLong);
            
            m_dM[0, 0] = -Math.Sin(dLong); // Initialize rotation matrix
            m_dM[0, 1] = Math.Cos(dLong);
            m_dM[0, 2] = 0.0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            // Initialize inverse rotation matrix
            m_dMInv[0, 0] = m_dM[0, 0];
            m_dMInv[0, 1] = m_dM[1, 0];
            m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1];
            m_dMInv[1, 1] = m_dM[1, 1];
            m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2];
            m_dMInv[2, 1] = m_dM[1, 2];
            m_dMInv[2, 2] = m_dM[2, 2];
        }
        //trasforma il punto considerato
        public void TrasformPoint(ref double dX, ref double dY, ref double dZ)
        {
            // All three results are computed before any write-back because the inputs are ref.
            // Overwriting dX first would feed its new value into resY and resZ.
            double resX = (m_dM[0, 0] * dX + m_dM[0, 1] * dY + m_dM[0, 2] * dZ);
            double resY = (m_dM[1, 0] * dX + m_dM[1, 1] * dY + m_dM[1, 2] * dZ);
            double resZ = (m_dM[2, 0] * dX + m_dM[2, 1] * dY + m_dM[2, 2] * dZ);
            dX = resX;
            dY = resY;
            dZ = resZ;
        }
        //ritrasforma il punto considerato
        public void TrasformPointInv(ref double dX, ref double dY, ref double dZ)
        {
            // Applying this after TrasformPoint, with the same matrices, gives back the original
            // point up to rounding.
            double resX = (m_dMInv[0, 0] * dX + m_dMInv[0, 1] * dY + m_dMInv[0, 2] * dZ);
            double resY = (m_dMInv[1, 0] * dX + m_dMInv[1, 1] * dY + m_dMInv[1, 2] * dZ);
            double resZ = (m_dMInv[2, 0] * dX + m_dMInv[2, 1] * dY + m_dMInv[2, 2] * dZ);
            dX = resX;
            dY = resY;
            dZ = resZ;
        }
    }
}
