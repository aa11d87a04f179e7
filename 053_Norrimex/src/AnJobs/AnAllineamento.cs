/*
 * Wraps one native alignment object, which the code reaches through the handle m_hHandle inherited
 * from AnObject, and forwards every read and write to exported functions of analistjobs.dll. Four
 * values are stored together behind one native get/set pair: a name, the Allin string, a comment
 * and a correction angle. For that reason the Name, Allin and CorrAng properties each fetch all
 * four through GetData, and their setters write all four back through SetData with only one value
 * changed. Child AnSquadro objects are created through AddSquadro and listed by index through
 * GetPointsCount and GetItems. A separate group of calls covers the Aux flag, the two strings read
 * by GetAuxData, and the Quota value.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace AnJobs
{
    public class AnAllineamento: AnObject
    {
        /// <summary>
        /// Every native import takes the object's handle as its first argument. This one empties
        /// the native object, and Clear is the only caller shown.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoDeleteContents", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern 
        void  iDeleteContents(UIntPtr hStationCel);
        /// <summary>
        /// Each StringBuilder argument is marshalled as a writable Unicode buffer whose size is its
        /// capacity, so the capacities chosen in GetData set how many characters can come back.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoGetData", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void
        iGetData(UIntPtr hStationCel,StringBuilder csName,StringBuilder csAll,StringBuilder csCom,out double pdCorrAng);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoSetData", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void
        iSetData(UIntPtr hStationCel, string csName, string csAll, string csCom, double dHStrum);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoGetPointAt", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        UIntPtr GetPointAt(UIntPtr hHandle, int nIndex);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoGetPointsCount", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iGetPointsCount(UIntPtr hStationPF);
        /// <summary>
        /// Returns the handle of the newly created square. AddSquadro wraps that handle in an
        /// AnSquadro.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoAddSquadro", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        UIntPtr iAddSquadro(UIntPtr hStationCel, string csName, double dAllineamento, double dSquadro,string csCom);
        /// <summary>
        /// Returns an int flag. Aux treats only the value 1 as true.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoGetAux", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iGetAux(UIntPtr hStationCel);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoSetAux", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iSetAux(UIntPtr hStationCel, int nVal);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoGetQuota", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        double iGetQuota(UIntPtr hStationCel);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoSetQuota", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iSetQuota(UIntPtr hStationCel, double dVal);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoGetAuxData", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        int iGetAuxData(UIntPtr hStationCel, StringBuilder csStaz1,StringBuilder csStaz2, out double dAllAux);
        [DllImport("analistjobs.dll", EntryPoint = "anAllineamentoSetAuxData", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void iSetAuxData(UIntPtr hStationCel, string csStaz1,string csStaz2, double dAllAux);
        /// <summary>
        /// Writes the two station strings and the auxiliary alignment value in one native call.
        /// </summary>
        public void
        SetAuxData(string csStaz1,string csStaz2,double dAllAux)
        {
            iSetAuxData(m_hHandle, csStaz1, csStaz2, dAllAux);
        }
        /// <summary>
        /// Each station string gets a 100-character buffer. The strings are converted whatever int
        /// the native call returns.
        /// </summary>
        public void
        GetAuxData(out string csStaz1, out string csStaz2, out double dAllAux)
        {
            StringBuilder csbStaz1 = new StringBuilder(100);
            StringBuilder csbStaz2 = new StringBuilder(100);
            iGetAuxData(m_hHandle,csbStaz1,csbStaz2, out dAllAux);
            csStaz1 = csbStaz1.ToString();
            csStaz2 = csbStaz2.ToString();
        }
        public double
        Quota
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
        /// Only an exact 1 from native code reads as true, so 0, 2 and -1 all read as false. The
        /// setter always writes 1 or 0.
        /// </summary>
        public bool
        Aux
        {
            get
            {
                int hVal = iGetAux(m_hHandle);
                if (hVal != 1) return false;
                return true;
            }
            set
            {
                int hVal=0;
                if (value) hVal = 1;
                iSetAux(m_hHandle, hVal);
            }
        }
        /// <summary>
        /// Fills three 256-character buffers plus the angle in one native call. The per-field
        /// properties below build on this call.
        /// </summary>
        public void
        GetData(out string csName, out string csAll,out string csCom,out double pdCorrAng)
        {
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbAll = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);
            iGetData(m_hHandle, csbName, csbAll,csbCom,out pdCorrAng);
            csName = csbName.ToString();
            csAll = csbAll.ToString();
            csCom = csbCom.ToString();
        }
        public override void
        Clear()
        {
            iDeleteContents(m_hHandle);
        }
        /// <summary>
        /// Wraps the returned handle without checking it. If native code returns zero, the
        /// AnSquadro constructor leaves its handle unassigned.
        /// </summary>
        public AnSquadro
        AddSquadro(string csName,double dDist,double dSquadro,string csComm)
        {
            UIntPtr hSquadro = iAddSquadro(m_hHandle, csName, dDist, dSquadro, csComm);
            AnSquadro cSquadro = new AnSquadro(hSquadro);
            return cSquadro;
        }
        public
        void
        SetData(string csName, string csAll, string csCom, double dCorrAng)
        {
            iSetData(m_hHandle, csName, csAll, csCom, dCorrAng);
        }
        public
        int GetPointsCount()
        {
            return iGetPointsCount(m_hHandle);
        }
        /// <summary>
        /// Empties the caller's list first, then reads the count once and wraps the handle found at
        /// each index. For example, a count of 3 fetches indices 0, 1 and 2.
        /// </summary>
        public
        void
        GetItems(List<AnSquadro> cList)
        {
            cList.Clear();
            int nC = GetPointsCount();
            for (int i = 0; i < nC; i++)
            {
                UIntPtr hPoint = GetPointAt(m_hHandle, i);
                AnSquadro cSquadro = new AnSquadro(hPoint);
                cList.Add(cSquadro);
            }
        }
        /// <summary>
        /// The getter returns the second field from GetData, the Allin string. The setter re-reads
        /// the current name, comment and angle so that SetData writes them back unchanged next to
        /// the new value.
        /// </summary>
        public string Allin
        {
            get
            {
                string csName,csAll,
                       csCom;
                double dCorrAng;
                GetData(out csName,out csAll,out csCom,out dCorrAng);
                csName = csAll;
                return csName;
            }
            set
            {
                string csName, csAll,
                       csCom;
                double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                SetData(csName, value, csCom, dCorrAng);
            }
        }
        /// <summary>
        /// Read-modify-write over the same four-field record. Setting Name keeps the current Allin,
        /// comment and angle.
        /// </summary>
        public string Name
        {
            get
            {
                string csName, csAll,
                       csCom;
                double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                return csName;
            }
            set
            {
                string csName, csAll,
                       csCom;
                double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                SetData(value, csAll, csCom, dCorrAng);
            }
        }
        /// <summary>
        /// The setter takes the current name, Allin and comment from GetData and passes the new
        /// value as the angle.
        /// </summary>
        public double CorrAng
        {
            get
            {
                string csName, csAll,
                       csCom;
                double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                return dCorrAng;
            }
            set
            {
                string csName, csAll,
                       csCom;
                double dCorrAng=value;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                SetData(csName, csAll, csCom, value);
            }
        }
        /// <summary>
        /// Read-only. Joins the name and the Allin string with a hyphen, so the name "S1" with
        /// Allin "A" gives "S1-A".
        /// </summary>
        public string ColoredName
        {
            get
            {
                string csName, csAll,
                       csCom;
                double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                csName = csName + "-" + csAll;
                return csName;
            }
        }
        /// <summary>
        /// With a zero handle the constructor returns before assigning anything, so m_hHandle keeps
        /// the value the base class leaves in it.
        /// </summary>
        public 
        AnAllineamento(UIntPtr hHandle)
        {
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
    }
}
