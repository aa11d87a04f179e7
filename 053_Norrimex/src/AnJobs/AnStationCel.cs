/*
 * Wraps a native total-station record and manages the AnPointCel points stored under it. The
 * station's name, comment and the double passed as HStrum can be read together through
 * StationCelGetData, or one at a time through dedicated native calls. Points can be listed by
 * count and index, looked up or deleted by name, cleared all at once, or added with AddPoint.
 * AddPoint returns a new AnPointCel around the handle the native side hands back. GetItems builds
 * its list from the native state at the moment of the call.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
namespace AnJobs
{
    public  class AnStationCel : AnObject
    {  
        [DllImport("analistjobs.dll", EntryPoint = "anStationDeleteItem", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int iDeleteItem(UIntPtr hStationCel, string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelFind", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int Find(UIntPtr hStationCel, string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelDeleteContents", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iDeleteContents(UIntPtr hStationCel);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelGetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iStationCelGetData(UIntPtr hStationCel, System.Text.StringBuilder csName, System.Text.StringBuilder csCom, out double pdHStrum);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelSetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iStationCelSetData(UIntPtr hStationCel, string csName, string csCom, double dHStrum);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelGetHStrum", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern double GetHStrum(UIntPtr hStationCel);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelSetHStrum", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern double SetHStrum(UIntPtr hStationCel, double dVal);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelGetName", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int StationCelGetName(UIntPtr hStationCel, System.Text.StringBuilder csValue);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelSetName", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void StationCelSetName(UIntPtr hStationCel, string csName);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelGetComm", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int StationCelGetComm(UIntPtr hStationCel, System.Text.StringBuilder csValue);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelSetComm", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void StationCelSetComm(UIntPtr hStationCel, string csData);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelGetPointsCount", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern int StationCelGetPointsCount(UIntPtr hStationCel);

        [DllImport("analistjobs.dll", EntryPoint = "anStationCelGetPointAt", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern UIntPtr StationCelGetPointAt(UIntPtr hStationCel, int nIndex);
        
        [DllImport("analistjobs.dll", EntryPoint = "anStationCelAddPoint", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern UIntPtr iStationCelAddPoint(UIntPtr hStationCel, string csName, string csCom, double dAngOriz, double dAngVert, double dDistInc, double dHPrism);

        //----------------------------------------------------------
        public override void Clear()
        {
            // Overrides the AnObject Clear and empties the station through a single native call.
            iDeleteContents(m_hHandle);
        }

        //----------------------------------------------------------
        public bool DeleteItem(string csName)
        {
            // Any nonzero native result counts as a successful delete, and 0 gives false.
            int n = iDeleteItem(m_hHandle, csName);
            if (n == 0) return false;
            return true;
        }
        //----------------------------------------------------------
        public int GetPointsCount()
        {
            return StationCelGetPointsCount(m_hHandle);
        }
        //----------------------------------------------------------
        public bool Find(string csName)
        {
            // Resolves to the static import, because of its (UIntPtr, string) parameters; only an
            // exact result of 1 means the name was found.
            int n = AnStationCel.Find(this.m_hHandle, csName);
            if (n == 1) return true;
            return false;
        }
        //----------------------------------------------------------
        public void GetItems(List<AnPointCel> cList)
        {
            // The caller's list is cleared before refilling, so its earlier entries are always
            // dropped.
            cList.Clear();
            // The point count is taken once, before the loop, and the loop then fetches indexes 0
            // to nCnt - 1.
            int nCnt = this.GetPointsCount();
            for (int n = 0; n < nCnt; n++)
            {
                UIntPtr k = StationCelGetPointAt(this.m_hHandle, n);
                // Each index gets a new AnPointCel wrapper; the AnPointCel constructor ignores a
                // zero handle.
                AnPointCel c = new AnPointCel(k);
                cList.Add(c);
            }
        }
        //----------------------------------------------------------
        public AnStationCel(UIntPtr hStation)
        {
            // The constructor goes through SetStation, so a zero handle is rejected here the same
            // way as on a later retarget.
            SetStation(hStation);
        }
        //----------------------------------------------------------
        public void SetStation(UIntPtr hStation)
        {
            // A zero handle is ignored; otherwise the wrapper is pointed at the new station, so
            // one instance can be moved between stations after construction.
            if (hStation == UIntPtr.Zero) return;
            m_hHandle = hStation;
        }
        //---------------------------------------------------------
        public void StationCelGetData(out string csName, out string csCom, out double dHStrum)
        {
            // The name and the comment each get a 256-character buffer, filled by a single native
            // call that also returns HStrum.
            System.Text.StringBuilder csbName = new System.Text.StringBuilder(256);
            System.Text.StringBuilder csbCom = new System.Text.StringBuilder(256);
            AnStationCel.iStationCelGetData(m_hHandle, csbName, csbCom, out dHStrum);
            csName = csbName.ToString();
            csCom = csbCom.ToString();
        }
        //---------------------------------------------------------
        public void StationCelSetData(string csName, string csCom, double dHStrum)
        {
            AnStationCel.iStationCelSetData(m_hHandle, csName, csCom, dHStrum);
        }
        //---------------------------------------------------------
        public double HStrum
        {
            // HStrum goes straight to dedicated native calls, unlike the read-modify-write
            // properties of AnPointCel.
            get { return GetHStrum(m_hHandle); }
            set { SetHStrum(m_hHandle, value); }
        }
        //---------------------------------------------------------
        public string Name
        {
            get
            {
                // The name is read through its own native call rather than through
                // StationCelGetData, and the int result is discarded.
                System.Text.StringBuilder csbName = new System.Text.StringBuilder(256);
                AnStationCel.StationCelGetName(m_hHandle, csbName);
                return csbName.ToString();
            }
            set{
                StationCelSetName(m_hHandle, value);
            }
        }
        //---------------------------------------------------------
        public string Comm
        {
            get
            {
                System.Text.StringBuilder csbCom = new System.Text.StringBuilder(256);
                // The comment is read through a separate native call into its own 256-character
                // buffer.
                AnStationCel.StationCelGetComm(m_hHandle, csbCom);
                return csbCom.ToString();            }
            set{
                AnStationCel.StationCelSetComm(m_hHandle, value);
            }
        }
        //---------------------------------------------------------
        public AnPointCel AddPoint(string csName, string csCom, double dAngOriz,
                       double dAngVert, double dDistInc, double dHPrism)
        {
            // The native add already receives all six values and returns the handle of the new
            // point.
            UIntPtr n = iStationCelAddPoint(m_hHandle, csName, csCom, dAngOriz, dAngVert, dDistInc, dHPrism);
            AnPointCel c = new AnPointCel(n);
            // The same six values are written a second time through the point's own SetData before
            // the wrapper is returned.
            c.SetData(csName, csCom, dAngOriz, dAngVert, dDistInc, dHPrism);
            return c;
        }
        //--------------------------------------------------------
    }
}
