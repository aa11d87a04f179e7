/*
 * Wraps one native square object created under an AnAllineamento, reached through its handle.
 * Name, comment, alignment value and squadro value share one native get/set pair. The Name setter
 * therefore re-reads all four through GetData and writes them back through SetData. Quota and
 * DistAux have their own native calls, so changing the name leaves them unaffected.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace AnJobs
{
    /// <summary>
    /// AnSquadro è l'oggetto gestito nelle operazioni di ALLINEAMENTO - Migliaio
    /// </summary>
    public class AnSquadro : AnObject
    {
        /// <summary>
        /// Fills a name and a comment buffer, plus the alignment and squadro values, in one call.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anSquadroGetData", ExactSpelling = true, CharSet = CharSet.Unicode)]
	    private static extern
	    void iGetData(UIntPtr hHandle, StringBuilder csbName, StringBuilder csbComm,out double pdAll,out double pdSquadro);
        [DllImport("analistjobs.dll", EntryPoint = "anSquadroSetData", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iSetData(UIntPtr hHandle, string csbName, string csbComm, double dAll, double dSquadro);
        /// <summary>
        /// Quota is kept separately from the four-field record.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anSquadroSetQuota", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iSetQuota(UIntPtr hHandle, double dVal);

        [DllImport("analistjobs.dll", EntryPoint = "anSquadroGetQuota", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        double iGetQuota(UIntPtr hHandle);

        /// <summary>
        /// The auxiliary distance is a separate native value, also left out of GetData and SetData.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anSquadroSetDistAux", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iSetDistAux(UIntPtr hHandle, double dVal);

        [DllImport("analistjobs.dll", EntryPoint = "anSquadroGetDistAux", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        double iGetDistAux(UIntPtr hHandle);
      
        /// <summary>
        /// Recupera/sostituisci la Quota dello squadro
        /// </summary>
        /// <returns></returns>
        public double Quota
        {
            get
            {
                return iGetQuota(m_hHandle);
            }
            set
            {
                iSetQuota(m_hHandle, value);
            }
        }
        /// <summary>
        /// Recupera/sostituisci la distanza ausiliaria dello squadro
        /// </summary>
        /// <returns></returns>
        public double DistAux
        {
            get
            {
                return iGetDistAux(m_hHandle);
            }
            set
            {
                iSetDistAux(m_hHandle, value);
            }
        }
        /// <summary>
        /// Recupera nome e commento dello squadro
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="csCom"></param>
        /// <param name="pdAll"></param>
        /// <param name="pdSquadro"></param>
        public void
        GetData(out string csName, out string csCom, out double pdAll, out double pdSquadro)
        {
            // Both strings get 256-character buffers. Longer native values cannot come back whole.
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);
            iGetData(m_hHandle, csbName, csbCom, out pdAll, out pdSquadro);
            csName = csbName.ToString();
            csCom = csbCom.ToString();
        }
        /// <summary>
        /// Sostituisci i dati dello squadro
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="csCom"></param>
        /// <param name="dAll"></param>
        /// <param name="dSquadro"></param>
        public void
        SetData(string csName, string csCom, double dAll, double dSquadro)
        {
            iSetData(m_hHandle, csName, csCom, dAll, dSquadro);
        }
        /// <summary>
        /// Recupera/Sostituisci il nome dello squadro
        /// </summary>
        /// <returns></returns>
        public string
        Name
        {
            // A full GetData call is made even though only the name is kept. The zero initial
            // values are overwritten by the out parameters.
            get
            {
                string csName,
                        csCom;
                double dAll = 0,
                       dSquadro = 0;
                GetData(out csName, out csCom, out dAll, out dSquadro);
                return csName;
            }
            set
            {
                string csName,
                        csCom;
                double dAll = 0,
                       dSquadro = 0;
                // The current comment and both numeric values are read first so that SetData
                // writes them back unchanged with the new name.
                GetData(out csName, out csCom, out dAll, out dSquadro);
                SetData(value, csCom, dAll, dSquadro);
            }
        }
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="hHandle"></param>
        public
        AnSquadro(UIntPtr hHandle)
        {
            // A zero handle, such as a failed AddSquadro or GetPointAt result, leaves m_hHandle
            // unassigned.
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }

    }
}
