/*
 * Wraps one native point record, identified by a handle, holding a name, two text fields, the
 * doubles Nord, Est and Quota, and the integers nAtt and nAttAlt. GetData and SetData each move
 * the whole record across the native boundary in a single call. The Name, Nord and Est properties
 * are thin readers built on GetData, so each of them fetches the full record and returns one
 * field. The enabled flag is read and written through its own pair of native entry points,
 * separate from the data record.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AnJobs
{
    public class AnPointPF :AnObject
    {
        /// <summary>
        /// Writes every field of the record in one call; strings are passed as UTF-16 because of
        /// CharSet.Unicode.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anPointPFSetData",
                    ExactSpelling = true,
                    CharSet = CharSet.Unicode,
                    CallingConvention = CallingConvention.Cdecl)]
        public static extern void iPointPFSetData(
            UIntPtr hHandle,
            string csName,
            string csCom,
            double dNord, double dEst,
            int nAtt,
            string csComAlt,
            double dQuota, int nAttAlt);

        [DllImport("analistjobs.dll", EntryPoint = "anPointPFGetData",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void iPointPFGetData(UIntPtr hHandle,
                                                   StringBuilder csbName,
                                                   StringBuilder csbCom,
                                                   out double pdNord,
                                                   out double pdEst,
                                                   out int pnAtt,
                                                   StringBuilder csbComAlt,
                                                   out double pdQuota,
                                                   out int pnAttAlt);

        [DllImport("analistjobs.dll", EntryPoint = "anPointPFIsEnabled",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern int iPointPFIsEnabled(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anPointPFSetEnabled",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void iPointPFSetEnabled(UIntPtr hHandle, bool bEnabled);

        /// <summary>
        /// By default bool is marshaled as a 4-byte Win32 BOOL, so the native side receives 1 for
        /// true and 0 for false.
        /// </summary>
        public void SetEnabled(bool bEnabled)
        {
            iPointPFSetEnabled(m_hHandle, bEnabled);
        }

        public bool IsEnabled()
        {
            // Only a native result of exactly 1 counts as enabled; 0 and any other value give
            // false.
            return iPointPFIsEnabled(m_hHandle) == 1;
        }

        public void GetData(out string csName, out string csCom, out double pdNord, out double pdEst,
                                                   out int pnAtt, out string csComAlt, out double pdQuota,
                                                   out int pnAttAlt)
        {
            // The three text fields get 256-character buffers, larger than the 50 used in
            // AnParticella. The native side is given only that capacity to write into.
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);
            StringBuilder csbComAlt = new StringBuilder(256);

            // The numeric out parameters are written directly by the native call; only the three
            // strings need converting afterwards.
            iPointPFGetData(m_hHandle, csbName, csbCom, out pdNord, out pdEst, out pnAtt,
                                       csbComAlt, out pdQuota, out pnAttAlt);

            csName = csbName.ToString();
            csCom = csbCom.ToString();
            csComAlt = csbComAlt.ToString();
        }

        /// <summary>
        /// Forwards all eight values unchanged; the int parameter named dAtt goes into the nAtt
        /// position.
        /// </summary>
        public void SetData(string csName, string csCom, double dNord, double dEst, int dAtt,
                                                   string csComAlt, double dQuota, int nAttAlt)
        {
            iPointPFSetData(m_hHandle, csName, csCom, dNord, dEst, dAtt, csComAlt, dQuota, nAttAlt);
        }

        public string Name
        {
            get
            {
                // These initial values are never read, since GetData assigns every out parameter.
                string csName = string.Empty;
                string csCom = string.Empty;
                string csComAlt = string.Empty;

                double pdNord = 0.0;
                double pdEst = 0.0;
                double pdQuota = 0.0;
                int pnAtt = 0;
                int pnAttAlt = 0;

                // A full record fetch, with three string buffers, happens here just to return the
                // name.
                GetData(out csName, out csCom, out pdNord, out pdEst, out pnAtt,
                                                   out csComAlt, out pdQuota,
                                                   out pnAttAlt);
                return csName;
            }        
        }

        public double Nord           
        {
            get
            {
                string csName = string.Empty;
                string csCom = string.Empty;
                string csComAlt = string.Empty;

                double pdNord = 0.0;
                double pdEst = 0.0;
                double pdQuota = 0.0;
                int pnAtt = 0;
                int pnAttAlt = 0;

                // Same full fetch as Name; only Nord is returned.
                GetData(out csName, out csCom, out pdNord, out pdEst, out pnAtt,
                                                   out csComAlt, out pdQuota,
                                                   out pnAttAlt);
                return pdNord;
            }
        }

        public double Est
        {
            get
            {
                string csName = string.Empty;
                string csCom = string.Empty;
                string csComAlt = string.Empty;

                double pdNord = 0.0;
                double pdEst = 0.0;
                double pdQuota = 0.0;
                int pnAtt = 0;
                int pnAttAlt = 0;

                // Same full fetch again; only Est is returned, so reading both Nord and Est costs
                // two native calls.
                GetData(out csName, out csCom, out pdNord, out pdEst, out pnAtt,
                                                   out csComAlt, out pdQuota,
                                                   out pnAttAlt);
                return pdEst;
            }
        }

        /// <summary>
        /// A zero handle is not stored, so m_hHandle keeps whatever value it had before this body
        /// ran, and later native calls receive that value.
        /// </summary>
        public AnPointPF(UIntPtr hHandle)
        {
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
    }
}
