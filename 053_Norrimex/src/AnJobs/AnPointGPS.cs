/*
 * Wraps a native GPS point holding a name, a comment, a DOP string and five doubles named X, Y, Z,
 * HAnt and RMS. GetData and SetData exchange all eight values in one call each. Name and Commento
 * use their own native get and set calls, so changing either one neither reads nor rewrites the
 * other values.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace AnJobs
{
    public class AnPointGPS : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anPointGPSSetName", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iSetName(UIntPtr hHandle, string csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPointGPSGetName", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iGetName(UIntPtr hHandle, System.Text.StringBuilder csbName);

        [DllImport("analistjobs.dll", EntryPoint = "anPointGPSSetComm", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iSetComm(UIntPtr hHandle, string csbCom);

        [DllImport("analistjobs.dll", EntryPoint = "anPointGPSGetComm", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iGetComm(UIntPtr hHandle, System.Text.StringBuilder csbCom);

        [DllImport("analistjobs.dll", EntryPoint = "anPointGPSGetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iGetData(UIntPtr hHandle, System.Text.StringBuilder szName, out double pdX, out double pdY, out double pdZ, out double pdHAnt, out double pdRMS, System.Text.StringBuilder szComm, System.Text.StringBuilder szDOP);

        [DllImport("analistjobs.dll", EntryPoint = "anPointGPSSetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iSetData(UIntPtr hHandle, string szName, double pdX, double pdY, double pdZ, double pdHAnt, double pdRMS, string szComm, string szDOP);

        //---------------------------------------------------------
        public void GetData(out string szName, out double pdX, out double pdY, out double pdZ,
                            out double pdHAnt, out double pdRMS, out string szComm, out string szDOP)
        {
            // Each of the three strings gets its own 256-character buffer for the native call to
            // fill.
            System.Text.StringBuilder szBName = new System.Text.StringBuilder(256);
            System.Text.StringBuilder szBComm = new System.Text.StringBuilder(256);
            System.Text.StringBuilder szBDop = new System.Text.StringBuilder(256);
            AnPointGPS.iGetData(m_hHandle, szBName, out pdX, out pdY, out pdZ, out pdHAnt,
                                out pdRMS, szBComm, szBDop);
            szName = szBName.ToString();
            szComm = szBComm.ToString();
            szDOP = szBDop.ToString();
        }
        //---------------------------------------------------------
        public void SetData(string szName, double pdX, double pdY, double pdZ,
                            double pdHAnt, double pdRMS, string szComm, string szDOP)
        {
             // All eight values are written together, and the import returns nothing to check.
             AnPointGPS.iSetData(m_hHandle, szName, pdX, pdY, pdZ, pdHAnt, pdRMS, szComm, szDOP);
        }
        //---------------------------------------------------------
        public string Name
        {
            get
            {
                System.Text.StringBuilder szBName = new System.Text.StringBuilder(256);
                // The int result of the native name read is discarded; only the buffer contents
                // are returned.
                AnPointGPS.iGetName(m_hHandle, szBName);
                return szBName.ToString();
            }
            set
            {
                AnPointGPS.iSetName(m_hHandle, value);
            }
        }
        //---------------------------------------------------------
        public string Commento
        {
            get
            {
                System.Text.StringBuilder szBComm = new System.Text.StringBuilder(256);
                // The comment is read from its own native call into a 256-character buffer.
                AnPointGPS.iGetComm(m_hHandle, szBComm);
                return szBComm.ToString();
            }
            set
            {
                AnPointGPS.iSetComm(m_hHandle, value);
            }
        }
        //--------------------------------------------------------
        public AnPointGPS(UIntPtr hHandle)
        {
            // A zero handle is not stored, leaving the handle set by the AnObject base.
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
        //--------------------------------------------------------
    }
}
