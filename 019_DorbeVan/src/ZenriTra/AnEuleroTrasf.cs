/*
 * Builds a 3x3 rotation from a longitude and latitude and applies it, or its inverse, to a 3D
 * point in place. The rows hold the east, north and up unit vectors of the local frame expressed
 * in Earth-centred axes, so TrasformPoint maps Earth-centred coordinates into that local frame and
 * TrasformPointInv maps them back. A parameterised constructor or Init must fill the matrices
 * before any point is transformed.
 */
using System;

namespace ZenriTra
{
    class AnEuleroTrasf
    {
        //Matrice di trasformazione
        private double[,] m_dM = new double[3, 3];
        //Matrice di trasformazione inversa
        private double[,] m_dMInv = new double[3, 3];

        #region ------------------- CONSTRUCTOR -------------------

        /// <summary>
        /// Leaves both matrices all zero, so every transform yields (0,0,0) until Init fills them.
        /// </summary>
        public AnEuleroTrasf()
        {

        }

        /// <summary>
        /// Takes the reference point as Earth-centred X, Y, Z and derives its longitude and
        /// latitude through AnGpsUtil before filling the matrices.
        /// </summary>
        public AnEuleroTrasf(double dX, double dY, double dZ)
        {
            double dLat = 0;  //in Geo
            double dLong = 0; //in Geo
            AnGpsUtil.ConvertCartesianeToWGS84(dX, dY, dZ, ref dLong, ref dLat);

            // Math.Sin and Math.Cos take radians, so the angles are used as radians; longitude 0
            // and latitude 0 give rows (0,1,0), (0,0,1), (1,0,0).
            m_dM[0, 0] = -Math.Sin(dLong); m_dM[0, 1] = Math.Cos(dLong); m_dM[0, 2] = 0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            //Trasformazione inversa della matrice (trasposta)
            m_dMInv[0, 0] = m_dM[0, 0]; m_dMInv[0, 1] = m_dM[1, 0]; m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1]; m_dMInv[1, 1] = m_dM[1, 1]; m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2]; m_dMInv[2, 1] = m_dM[1, 2]; m_dMInv[2, 2] = m_dM[2, 2];
        }

        /// <summary>
        /// Same matrices as the Cartesian constructor, but the angles are given directly, longitude
        /// first.
        /// </summary>
        public AnEuleroTrasf(double dLong, double dLat)
        {

            m_dM[0, 0] = -Math.Sin(dLong); m_dM[0, 1] = Math.Cos(dLong); m_dM[0, 2] = 0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            // Each row has unit length and the rows are mutually perpendicular (row 0 dot row 1 is
            // sinλ·sinφ·cosλ − cosλ·sinφ·sinλ = 0), so the transpose is the exact inverse and
            // needs no division.
            m_dMInv[0, 0] = m_dM[0, 0]; m_dMInv[0, 1] = m_dM[1, 0]; m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1]; m_dMInv[1, 1] = m_dM[1, 1]; m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2]; m_dMInv[2, 1] = m_dM[1, 2]; m_dMInv[2, 2] = m_dM[2, 2];
        }

        #endregion
        #region ------------------- INIT -------------------
        /// <summary>
        /// Calcola la matrice per la trasformazione dal geografico attuale a quello nuovo
        /// Richiede che la matice sia settata precedentemente solo la parte geografica.
        /// </summary>
        /// <param name="dGeoX">Gradi, Primi, Secondi come geocentrico</param>
        /// <param name="dGeoY">Primi</param>
        /// <param name="dGeoZ">Secondi</param>
        public void Init(double dGeoX, double dGeoY, double dGeoZ)
        {
            double dLat = 0;//in Geo
            double dLong = 0;//in Geo
            // Geo2Car returns latitude before longitude, the reverse order of the AnGpsUtil call
            // in the Cartesian constructor.
            AnpConvertAngle.Geo2Car(dGeoX, dGeoY, dGeoZ, ref dLat, ref dLong);
            m_dM[0, 0] = -Math.Sin(dLong); m_dM[0, 1] = Math.Cos(dLong); m_dM[0, 2] = 0;
            m_dM[1, 0] = -Math.Sin(dLat) * Math.Cos(dLong);
            m_dM[1, 1] = -Math.Sin(dLat) * Math.Sin(dLong);
            m_dM[1, 2] = Math.Cos(dLat);
            m_dM[2, 0] = Math.Cos(dLat) * Math.Cos(dLong);
            m_dM[2, 1] = Math.Cos(dLat) * Math.Sin(dLong);
            m_dM[2, 2] = Math.Sin(dLat);

            m_dMInv[0, 0] = m_dM[0, 0]; m_dMInv[0, 1] = m_dM[1, 0]; m_dMInv[0, 2] = m_dM[2, 0];
            m_dMInv[1, 0] = m_dM[0, 1]; m_dMInv[1, 1] = m_dM[1, 1]; m_dMInv[1, 2] = m_dM[2, 1];
            m_dMInv[2, 0] = m_dM[0, 2]; m_dMInv[2, 1] = m_dM[1, 2]; m_dMInv[2, 2] = m_dM[2, 2];
        }
        #endregion

        /// <summary>
        /// trasformo il punto
        /// </summary>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        public void TrasformPoint(ref double dX, ref double dY, ref double dZ)
        {
            // Results go into temporaries first because every output row needs the original dX, dY
            // and dZ; overwriting dX at once would corrupt the next two rows. With longitude and
            // latitude 0, (1,0,0) becomes (0,0,1).
            double dXTra = 0;
            double dYTra = 0;
            double dZTra = 0;
            dXTra = m_dM[0, 0] * dX + m_dM[0, 1] * dY + m_dM[0, 2] * dZ;
            dYTra = m_dM[1, 0] * dX + m_dM[1, 1] * dY + m_dM[1, 2] * dZ;
            dZTra = m_dM[2, 0] * dX + m_dM[2, 1] * dY + m_dM[2, 2] * dZ;
            dX = dXTra;
            dY = dYTra;
            dZ = dZTra;
        }
        /// <summary>
        /// trasformo il punto con la matrice inversa
        /// </summary>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        public void TrasformPointInv(ref double dX, ref double dY, ref double dZ)
        {
            // Undoes TrasformPoint for the same angles: with longitude and latitude 0, (0,0,1)
            // returns to (1,0,0).
            double dXTra = 0;
            double dYTra = 0;
            double dZTra = 0;
            dXTra = m_dMInv[0, 0] * dX + m_dMInv[0, 1] * dY + m_dMInv[0, 2] * dZ;
            dYTra = m_dMInv[1, 0] * dX + m_dMInv[1, 1] * dY + m_dMInv[1, 2] * dZ;
            dZTra = m_dMInv[2, 0] * dX + m_dMInv[2, 1] * dY + m_dMInv[2, 2] * dZ;
            dX = dXTra;
            dY = dYTra;
            dZ = dZTra;
        }
    }

}
