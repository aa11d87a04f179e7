/*
 * Wraps a native GPS station and the AnPointGPS points stored under it. Station data comes in two
 * sets. GetData and SetData carry a name, a comment and four doubles, while GetDataR2 and
 * SetDataR2 carry five strings. Name and Commento are built as read-modify-write over the first
 * set, so each setter makes one full read and one full write. Points can be listed by count and
 * index, deleted by name, cleared, or added blank and then filled with SetData. Further calls
 * forward a station change and read, set or clear a covariance-matrix flag.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
namespace AnJobs
{
    public class AnStationGPS : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSDeleteItem", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iDeleteItem(UIntPtr hStationCGP, string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSDeleteContents", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iDeleteContents(UIntPtr hStationGPS);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSGetPointsCount", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int GetPointsCount(UIntPtr hStationCel);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSGetPointAt", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern UIntPtr GetPointAt(UIntPtr hStationGPS, int nIndex);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSGetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iGetData(UIntPtr hStationGPS, System.Text.StringBuilder csName, System.Text.StringBuilder csCom, out double pdGeoX, out double pdGeoY, out double pdGeoZ, out double pdCentAnt);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSGetDataR2", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iGetDataR2(UIntPtr hStationGPS, System.Text.StringBuilder csbField0, System.Text.StringBuilder csbField1, System.Text.StringBuilder csbField2, System.Text.StringBuilder csbField3, System.Text.StringBuilder csbField4);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSSetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iSetData(UIntPtr hStationGPS, string csName, string csCom, double dGeoX, double dGeoY, double dGeoZ, double dHStrum);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSSetDataR2", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iSetDataR2(UIntPtr hStationGPS, string csField0, string csField1, string csField2, string csField3, string csField4);

        /// <summary>
        /// Imported under the name iSetStation, but bound to the anStationGPSChangeStation entry
        /// point; ChangeStation is its only caller here.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSChangeStation", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iSetStation(UIntPtr hStationGPS, string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSAddPoint", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern UIntPtr iAddPoint(UIntPtr hStationGPS);

        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSClearMat", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iClearMatCovariance(UIntPtr hStationGPS);

        /// <summary>
        /// The flag crosses the boundary as an int; the ZerMatCov property converts it to and from
        /// bool.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSSetZeroMatCov", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iSetZeroMatCov(UIntPtr hStationGPS, int nVal);
        [DllImport("analistjobs.dll", EntryPoint = "anStationGPSGetZeroMatCov", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iGetZeroMatCov(UIntPtr hStationGPS);

        public void ClearMatCovariance()
        {
            // Forwards to the native covariance clear; there is no managed state to reset.
            iClearMatCovariance(m_hHandle);
        }
        //----------------------------------------------------------
        public override void Clear()
        {
            // Overrides the AnObject Clear and empties the station's contents through a single
            // native call.
            iDeleteContents(m_hHandle);
        }
        //----------------------------------------------------------
        public bool DeleteItem(string csName)
        {
            // Any nonzero native result counts as success, and 0 gives false.
            int n = iDeleteItem(m_hHandle, csName);
            if (n == 0) return false;
            return true;
        }
        //----------------------------------------------------------
        public int GetPointsCount()
        {
            // The UIntPtr argument selects the static import, so this call does not recurse into
            // the parameterless method.
            return GetPointsCount(m_hHandle);
        }
        //----------------------------------------------------------
        private UIntPtr GetPointAt(int nIndex)
        {
            // Resolves to the static GetPointAt import for the same overload reason; this private
            // helper exists only for GetItems.
            return GetPointAt(m_hHandle, nIndex);
        }
        //----------------------------------------------------------
        public int ChangeStation(string csName)
        {
            // Returns the native code unchanged, without interpreting it.
            return iSetStation(m_hHandle, csName);
        }
        //----------------------------------------------------------
        public void GetItems(List<AnPointGPS> cList)
        {
            // The caller's list is emptied first, then refilled with one wrapper per index from 0
            // to the count taken once before the loop.
            cList.Clear();
            int n = this.GetPointsCount();
            for (int i = 0; i < n; i++)
            {
                UIntPtr k = this.GetPointAt(i);
                // AnPointGPS ignores a zero handle, so no index is skipped even if the native
                // lookup returns zero.
                AnPointGPS c = new AnPointGPS(k);
                cList.Add(c);
            }
        }

        //----------------------------------------------------------
        public AnStationGPS(UIntPtr hStation)
        {
            // Stores the handle even when it is zero, unlike AnStationCel, which rejects zero
            // handles.
            m_hHandle = hStation;
        }
        //---------------------------------------------------------
        public void GetData(out string csName,out string csCom,out double pdGeoX, out double pdGeoY,
            out double pdGeoZ, out double pdCentAnt)
        {
            System.Text.StringBuilder csbName = new System.Text.StringBuilder(256);
            System.Text.StringBuilder csbCom = new System.Text.StringBuilder(256);
            // The int result of the native read is discarded; the two strings are copied out of
            // their 256-character buffers afterwards.
            iGetData(m_hHandle, csbName, csbCom, out pdGeoX, out pdGeoY, out pdGeoZ, out pdCentAnt);
            csName = csbName.ToString();
            csCom = csbCom.ToString();
        }
        //---------------------------------------------------------
        public void GetDataR2(out string csField0, out string csField1, out string csField2, out string csField3, out string csField4)
        {
            // Each of the five fields gets its own 256-character buffer, copied out in field order
            // 0 to 4 after the single native call.
            System.Text.StringBuilder csbField0 = new System.Text.StringBuilder(256);
            System.Text.StringBuilder csbField1 = new System.Text.StringBuilder(256);
            System.Text.StringBuilder csbField2 = new System.Text.StringBuilder(256);
            System.Text.StringBuilder csbField3 = new System.Text.StringBuilder(256);
            System.Text.StringBuilder csbField4 = new System.Text.StringBuilder(256);
            iGetDataR2(m_hHandle, csbField0, csbField1, csbField2, csbField3, csbField4);
            csField0 = csbField0.ToString();
            csField1 = csbField1.ToString();
            csField2 = csbField2.ToString();
            csField3 = csbField3.ToString();
            csField4 = csbField4.ToString();
        }
        //---------------------------------------------------------
        public void SetData(string csName, string csCom, double dGeoX, double dGeoY,
            double dGeoZ, double dHStrum)
        {
            // The int status from the native write is not returned to the caller.
            AnStationGPS.iSetData(m_hHandle, csName, csCom, dGeoX, dGeoY, dGeoZ, dHStrum);
        }
        //---------------------------------------------------------
        public void SetDataR2(string csField0, string csField1, string csField2, string csField3, string csField4)
        {
            // Writes all five R2 fields together; the int status is again dropped.
            AnStationGPS.iSetDataR2(m_hHandle, csField0, csField1, csField2, csField3, csField4);
        }
        //---------------------------------------------------------
        public string Name
        {
            get
            {
                // Name is the first string of the GetData set; the four doubles are read only to
                // satisfy the call.
                string csName = string.Empty, csCom = string.Empty;
                double d1 = 0.0, d2 = 0.0, d3 = 0.0, d4 = 0.0;
                GetData(out csName,  out csCom, out d1, out d2, out d3, out d4);
                return csName;
            }
            set{
                string csName = string.Empty, csCom = string.Empty;
                double d2 = 0.0, d3 = 0.0, d4 = 0.0, d5 = 0.0;
                // Reads before writing so that the other five values survive: a station holding
                // (S1, c, 100.0, 200.0, 50.0, 1.6) renamed to S2 is written back as (S2, c, 100.0,
                // 200.0, 50.0, 1.6). The slot read as pdCentAnt returns as dHStrum.
                GetData(out csName, out csCom, out d2, out d3, out d4, out d5);
                this.SetData(value, csCom, d2, d3, d4, d5);
                
            }
        }
        //------------------------------------------------------------------  
        public bool ZerMatCov
        {

            get
            {
                // Only a native value of exactly 1 reads as true; any other value gives false.
                if (AnStationGPS.iGetZeroMatCov(m_hHandle) != 1) return false;

                return true;

            }
            set
            {
                int n;

                // true is sent as 1 and false as 0, the same encoding the getter tests for.
                n = value ? 1 : 0;

                AnStationGPS.iSetZeroMatCov(m_hHandle, n);
            }
        }
        //---------------------------------------------------------
        public string Commento
        {
            get
            {
                string csName = string.Empty, csCom = string.Empty;
                double d1 = 0.0, d2 = 0.0, d3 = 0.0, d4 = 0.0;
                // Commento is the second string of the GetData set.
                GetData(out csName, out csCom, out d1, out d2, out d3, out d4);
                return csCom;
            }
            set
            {
                string csName = string.Empty, csCom = string.Empty;
                double d1 = 0.0, d2 = 0.0, d3 = 0.0, d4 = 0.0;
                GetData(out csName, out csCom, out d1, out d2, out d3, out d4);
                // As with Name, all six values are reread so that only the comment changes in the
                // write-back.
                this.SetData(csName, value, d1, d2, d3, d4);
            }
        }
        //---------------------------------------------------------
        public AnPointGPS AddPoint(string szName, double pdX, double pdY, double pdZ, 
                            double pdHAnt, double pdRMS, string szComm, string szDOP)
        {
            // The native add takes only the station handle, so the new point holds none of the
            // given values until SetData runs.
            UIntPtr n = iAddPoint(m_hHandle);
            AnPointGPS c = new AnPointGPS(n);
            // All eight values are written in one call, the same order as AnPointGPS.SetData,
            // before the wrapper is handed back.
            c.SetData(szName, pdX, pdY, pdZ, pdHAnt, pdRMS, szComm, szDOP); 
            return c;
        }
        //--------------------------------------------------------
    }
}
