/*
 * Fetches per-product license counts from the remote service and keeps them in m_cGroup, which
 * CGroup exposes read-only; CGroup is null until SetGroupProd has been called.
 */
using System;


namespace LicUtility
{
    public class LicCountGroupProds
    {
        private LicService.LicGroupByProdObj m_cGroup;

        #region props
        public LicService.LicGroupByProdObj CGroup
        {
            get { return m_cGroup; }
        }
        #endregion

        public LicCountGroupProds()
        {
        }

        public void SetGroupProd()
        {
            try
            {
                LicRemoteService cServ = new LicRemoteService();
                LicStatus.eStatus nStat = LicStatus.eStatus.SUCCESS;
                string csMess = string.Empty;

                // The out argument writes straight into the field, so m_cGroup is replaced even
                // when the status check below then throws. The cast keeps the numeric value.
                nStat = (LicStatus.eStatus)cServ.GetCountLicensesGroupByProd(out m_cGroup, out csMess);
                if (nStat != LicStatus.eStatus.SUCCESS)
                {
                    throw new Exception("Custom Error: "+nStat);
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
    }
}
