/*
 * Wraps one native fixed point object in analistjobs.dll, addressed by the integer handle that the
 * constructor stores in m_hHandle. Every method passes that handle to the matching native entry
 * point. Reads go through GetData, which copies the native strings out of 256-character buffers,
 * and writes go through SetData. The enabled flag is read and set through its own pair of calls.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace AnJobs
{
    public class AnPointPF : AnObject
	{
        #region Dichiarazioni DLL

        /// <summary>
        /// CharSet.Unicode sends strings as UTF-16, and ExactSpelling makes the runtime bind to
        /// this exact entry name without trying A or W suffixed variants.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPointPFSetData",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iPointPFSetData(int hHandle,
                    string csName, string csCom, 
                    double dNord, double dEst, int nAtt, 
                    string csComAlt, double dQuota, int nAttAlt);
        
        /// <summary>
        /// The three StringBuilder arguments are buffers that the native side fills in place, while
        /// the numeric fields come back through out parameters.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPointPFGetData",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern void iPointPFGetData(int hHandle,
                    StringBuilder csbName, StringBuilder csbCom,
                    out double pdNord, out double pdEst, out int pnAtt,
                    StringBuilder csbComAlt, out double pdQuota, out int pnAttAlt);

        [DllImport("analistjobs.dll", EntryPoint = "anPointPFIsEnabled",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int iPointPFIsEnabled(int hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anPointPFSetEnabled",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern void iPointPFSetEnabled(int hHandle, bool bEnabled);

        #endregion

        #region Pubbliche

        /// <summary>
        /// Abilita o no il punto fisso
        /// </summary>
        /// <param name="bEnabled"></param>
        public void SetEnabled(bool bEnabled)
        { 
            // The bool is marshalled by the default P/Invoke rule for bool, a 4-byte Win32 BOOL.
            iPointPFSetEnabled(m_hHandle, bEnabled);
        }

        /// <summary>
        /// Verifica se un punto fisso e' attivo
        /// </summary>
        /// <returns></returns>
        public bool IsEnabled()
        { 
            // Only a native result of exactly 1 counts as enabled, so 0 and any other value, such
            // as 2 or -1, give false.
            if (iPointPFIsEnabled(m_hHandle) != 1)
                return false;
            return true;
        }

        /// <summary>
        /// Legge i dati del punto
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="csCom"></param>
        /// <param name="pdNord"></param>
        /// <param name="pdEst"></param>
        /// <param name="pnAtt"></param>
        /// <param name="csComAlt"></param>
        /// <param name="pdQuota"></param>
        /// <param name="pnAttAlt"></param>
        public void GetData(out string csName, out string csCom, 
                            out double pdNord, out double pdEst, out int pnAtt, 
                            out string csComAlt, out double pdQuota, out int pnAttAlt)
        {
            // Each buffer is created with a capacity of 256 characters, which is the space the
            // native call has for the name and the two comment strings.
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);
            StringBuilder csbComAlt = new StringBuilder(256);
            iPointPFGetData(m_hHandle, csbName, csbCom, 
                            out pdNord, out pdEst, out pnAtt, csbComAlt, 
                            out pdQuota, out pnAttAlt);
            // After the call the marshaller sets each builder's length from the null-terminated
            // text written into it, so ToString returns only that text and none of the unused
            // capacity.
            csName = csbName.ToString();
            csCom = csbCom.ToString();
            csComAlt = csbComAlt.ToString();
        }

        /// <summary>
        /// Scrive i dati del punto
        /// </summary>
        /// <param name="csName"></param>
        /// <param name="csCom"></param>
        /// <param name="dNord"></param>
        /// <param name="dEst"></param>
        /// <param name="dAtt"></param>
        /// <param name="csComAlt"></param>
        /// <param name="dQuota"></param>
        /// <param name="nAttAlt"></param>
        public void SetData(string csName, string csCom,
                            double dNord, double dEst, int dAtt,
                            string csComAlt, double dQuota, int nAttAlt)
        {
            // The values go through unchanged, with no check here on names, coordinates or
            // attribute codes.
            iPointPFSetData(m_hHandle, csName, csCom, dNord, dEst, dAtt,
                            csComAlt, dQuota, nAttAlt);
        }

        #endregion

        #region Proprieta'

        /// <summary>
        /// Each read runs a full GetData native call and then discards everything except the name,
        /// so reading Name repeatedly repeats the native call every time.
        /// </summary>
        public string Name 
        { get { string csName = string.Empty;
                    string csCom = string.Empty;
                    string csComAlt = string.Empty;
                    double dNord = 0, dEst = 0, dQuota = 0;
                    int nAtt = 0, nAttAlt = 0;
                    GetData(out csName, out csCom,
                        out dNord, out dEst, out nAtt,
                        out csComAlt, out dQuota, out nAttAlt);
                    return csName;
              }
        }

        #endregion

        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="hHandle"></param>
        public AnPointPF(int hHandle)
		{
            // A zero handle is ignored, so m_hHandle keeps whatever value the base class gave it,
            // and later calls pass that value to the native functions.
            if (hHandle == 0)
                return;

			m_hHandle = hHandle;  
		}
        #endregion

    }
}
