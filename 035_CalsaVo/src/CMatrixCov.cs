/*
 * Builds a 3×3 covariance matrix as Cov = A·CR·A. A is diagonal and holds the three sigmas, and CR
 * is the symmetric correlation matrix with ones on its diagonal. SetParam stores its inputs and
 * recomputes at once, so the XX…ZZ getters reflect the latest call and return zeros before any
 * call. Each entry works out to sigma_i·sigma_j·corr_ij. With sigmaX 0.005, sigmaY 0.006 and
 * corrXY 0.5, XY is 0.000015 and XX is 0.000025.
 */
using CalsaVo;

namespace CalsaVo
{
    public class CMatrixCov
    {
        double m_dSigmaX;
        double m_dSigmaY;
        double m_dSigmaZ;
        double m_dCorrXY;
        double m_dCorrYZ;
        double m_dCorrXZ;

        double[,] m_dA = new double[3, 3];
        double[,] m_dCR = new double[3, 3];
        double[,] m_dCov = new double[3, 3];

        public CMatrixCov()
        {
            ClearMatrices();
        }

        void ClearMatrices()
        {
            Array.Clear(m_dA, 0, m_dA.Length);
            Array.Clear(m_dCR, 0, m_dCR.Length);
            Array.Clear(m_dCov, 0, m_dCov.Length);

            m_dSigmaX = m_dSigmaY = m_dSigmaZ = 0;
            m_dCorrXY = m_dCorrYZ = m_dCorrXZ = 0;
        }


        public void SetParam(double dSigmaX, double dSigmaY, double dSigmaZ, double dCorrXY, double dCorrYZ, double dCorrXZ)
        {
            m_dSigmaX = dSigmaX;
            m_dSigmaY = dSigmaY;
            m_dSigmaZ = dSigmaZ;
            m_dCorrXY = dCorrXY;
            m_dCorrYZ = dCorrYZ;
            m_dCorrXZ = dCorrXZ;

            CalculateMatrix();
        }

        /// <summary>
        /// Only the upper triangle is exposed; because the matrix is symmetric, YX, ZX and ZY equal
        /// XY, XZ and YZ.
        /// </summary>
        public double XX { get { return m_dCov[0, 0]; } }
        public double XY { get { return m_dCov[0, 1]; } }
        public double XZ { get { return m_dCov[0, 2]; } }
        public double YY { get { return m_dCov[1, 1]; } }
        public double YZ { get { return m_dCov[1, 2]; } }
        public double ZZ { get { return m_dCov[2, 2]; } }

        void InitMatrici()
        {
            // Clearing keeps A's off-diagonal cells at zero; CR needs no clearing because every
            // one of its cells is written below.
            Array.Clear(m_dA, 0, m_dA.Length);

            m_dA[0, 0] = m_dSigmaX;
            m_dA[1, 1] = m_dSigmaY;
            m_dA[2, 2] = m_dSigmaZ;

            m_dCR[0, 0] = 1;
            m_dCR[0, 1] = m_dCorrXY;
            m_dCR[0, 2] = m_dCorrXZ;

            m_dCR[1, 0] = m_dCorrXY;
            m_dCR[1, 1] = 1;
            m_dCR[1, 2] = m_dCorrYZ;

            m_dCR[2, 0] = m_dCorrXZ;
            m_dCR[2, 1] = m_dCorrYZ;
            m_dCR[2, 2] = 1;
        }

        void Productmatrix3x3(double[,] dM1, double[,] dM2, double[,] dR)
        {
            for (int l = 0; l < 3; l++)
            {
                for (int c = 0; c < 3; c++)
                {
                    double s = 0;
                    for (int k = 0; k < 3; k++)
                    {
                        s += dM1[l, k] * dM2[k, c];
                    }
                    dR[l, c] = s;
                }
            }
        }

        void CalculateMatrix()
        {
            InitMatrici();
            // A separate buffer is needed because Productmatrix3x3 writes dR while still reading
            // its inputs, so passing an input as the result would corrupt later sums.
            double[,] dTemp = new double[3, 3];
            Productmatrix3x3(m_dA, m_dCR, dTemp);
            Productmatrix3x3(dTemp, m_dA, m_dCov);
        }

        
    }
}
