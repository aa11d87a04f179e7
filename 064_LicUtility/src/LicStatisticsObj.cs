/*
 * Reports three activation totals as properties whose getters each make a fresh remote call
 * through LicRemoteService. Nothing is cached, so every read is a round trip and may see a newer
 * value. A non-SUCCESS status makes the getter throw. Each backing field only records the last
 * value read.
 */
using System;


namespace LicUtility
{
    public class LicStatisticsObj
    {
        private int m_nProdsAttivati;
        private int m_nAttivEmesse;
        private int m_nAttivEffettuate;

        #region props
        public int NAttivEffettuate
        {
            get
            {
                LicStatus.eStatus nStat = LicStatus.eStatus.SUCCESS;
                LicRemoteService cLic = new LicRemoteService();
                int nSum = 0;
                string csMess = string.Empty;
                // The cast keeps the numeric value, so the SUCCESS test compares numbers across
                // the two enums.
                nStat = (LicStatus.eStatus)cLic.GetSumActivations(out nSum, out csMess);
                if (nStat != LicStatus.eStatus.SUCCESS)
                {
                    // The message ends in the status name, e.g. 14 gives "Custom Error:
                    // GENERIC_ERROR"; a number with no name in LicStatus.eStatus prints as digits.
                    throw new Exception("Custom Error: "+ nStat);
                }


                m_nAttivEffettuate = nSum;

                return m_nAttivEffettuate;
            }
        }
        public int NAttivEmesse
        {
            get
            {
                LicStatus.eStatus nStat = LicStatus.eStatus.SUCCESS;
                LicRemoteService cLic = new LicRemoteService();
                int nSum = 0;
                string csMess = string.Empty;
                nStat = (LicStatus.eStatus)cLic.GetSumActivationEmesse(out nSum, out csMess);
                if (nStat != LicStatus.eStatus.SUCCESS)
                {
                    throw new Exception("Custom Error: " + nStat);
                }


                m_nAttivEmesse = nSum;

                return m_nAttivEmesse;
            }
        }
        public int NProdsAttivati
        {
            get
            {
                LicStatus.eStatus nStat = LicStatus.eStatus.SUCCESS;
                LicRemoteService cLic = new LicRemoteService();
                int nCnt = 0;
                string csMess = string.Empty;
                nStat = (LicStatus.eStatus)cLic.GetCntProdotti(out nCnt, out csMess);
                if (nStat != LicStatus.eStatus.SUCCESS)
                {
                    throw new Exception("Custom Error: " + nStat);
                }


                m_nProdsAttivati = nCnt;

                return m_nProdsAttivati;
            }
        } 
        #endregion
    }
}
