/*
 * Reads three text fields from a native handle through one call into analistjobs.dll. GetData
 * fills three 256-character buffers. Name returns the first field as it is, while Nord and Est
 * each repeat the whole native read and turn their own field into a double.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Text;

namespace AnJobs
{
    public class AnDbPFCART : AnObject
    {
        /// <summary>
        /// The Unicode charset passes each StringBuilder as a UTF-16 buffer that the native side
        /// writes into.
        /// </summary>
        [DllImport("analistjobs.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anDbPFCARTGetData")]
        static extern void iDbPFCARTGetData(UIntPtr hHandle, StringBuilder csName, StringBuilder csNord, StringBuilder csEst);
        public AnDbPFCART(UIntPtr hHandle)
        {
            // A zero handle is not stored, so m_hHandle keeps whatever value the base class gave
            // it.
            if (hHandle == UIntPtr.Zero)
                return;
            m_hHandle = hHandle;
        }
        public void GetData(out string csName, out string csNord, out string csEst)
        {
            csName = string.Empty;
            csNord = string.Empty;
            csEst = string.Empty;
            // The capacity of 256 is the buffer size the native call gets, so it must hold the
            // longest field written.
            StringBuilder sbName = new StringBuilder(256);
            StringBuilder sbNord = new StringBuilder(256);
            StringBuilder sbEst = new StringBuilder(256);
            iDbPFCARTGetData(m_hHandle, sbName, sbNord, sbEst);
            csName = sbName.ToString();
            csNord = sbNord.ToString();
            csEst = sbEst.ToString();
        }
        public string Name
        {
            get
            {
                string csName = string.Empty;
                string csNord = string.Empty;
                string csEst = string.Empty;
                GetData(out csName, out csNord, out csEst);
                return csName;
            }
        }
        public double Nord
        {
            get
            {
                string csName = string.Empty;
                string csNord = string.Empty;
                string csEst = string.Empty;
                GetData(out csName, out csNord, out csEst);
                // Swaps a decimal comma for a point so invariant parsing works, for example "45,5"
                // becomes 45.5.
                csNord = csNord.Replace(",", ".");
                double dRes = 0.0;
                // If parsing fails, TryParse sets dRes to 0, so empty or unreadable text yields
                // 0.0.
                double.TryParse(csNord, CultureInfo.InvariantCulture, out dRes);
                return dRes;
            }
        }
        public double Est
        {
            get
            {
                string csName = string.Empty;
                string csNord = string.Empty;
                string csEst = string.Empty;
                GetData(out csName, out csNord, out csEst);
                // Same conversion as Nord, applied to the third field.
                csEst = csEst.Replace(",", ".");
                double dRes = 0.0;
                double.TryParse(csEst, CultureInfo.InvariantCulture, out dRes);
                return dRes;
            }
        }
    }
}
