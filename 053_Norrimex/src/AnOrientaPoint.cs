/*
 * Holds two point names, one X/Y pair for each, and a selection flag, all as plain read-write
 * properties. PointNameRil is backed by m_csPointName and PointNameEmp by m_csPointNameTo, with
 * RilX/RilY and EmpX/EmpY as the matching coordinates.
 */
namespace Norrimex
{
    public class AnOrientaPoint
    {
        private string m_csPointName;
        public string PointNameRil
        {
            get { return m_csPointName; }
            set { m_csPointName = value; }
        }

        private string m_csPointNameTo;
        public string PointNameEmp
        {
            get { return m_csPointNameTo; }
            set { m_csPointNameTo = value; }
        }

        /// <summary>
        /// New points start selected, whichever constructor is used.
        /// </summary>
        private bool m_bIsSelected = true;
        public bool IsSelected
        {
            get { return m_bIsSelected; }
            set { m_bIsSelected = value; }
        }

        private double m_dRilX = 0.0;
        public double RilX
        {
            get { return m_dRilX; }
            set { m_dRilX = value; }
        }

        private double m_dRilY = 0.0;
        public double RilY
        {
            get { return m_dRilY; }
            set { m_dRilY = value; }
        }

        private double m_dEmpX = 0.0;
        public double EmpX
        {
            get { return m_dEmpX; }
            set { m_dEmpX = value; }
        }

        private double m_dEmpY = 0.0;
        public double EmpY
        {
            get
            {
                return m_dEmpY;
            }
            set
            {
                m_dEmpY = value;
            }
        }

        

        /// <summary>
        /// Sets only the two names. All four coordinates stay 0.0 until assigned through the
        /// properties, so a point built this way sits at the origin on both sides.
        /// </summary>
        public AnOrientaPoint(string csPntNameRil, string csPntNameEmp)
        {
            m_csPointName = csPntNameRil;
            m_csPointNameTo = csPntNameEmp;
        }
        

        public AnOrientaPoint(string csPntNameRil, string csPntNameEmp, double dRilX, double dRilY, double dEmpX, double dEmpY)
        {
            m_csPointName = csPntNameRil;
            m_csPointNameTo = csPntNameEmp;
            m_dRilX = dRilX;   
            m_dRilY = dRilY;   
            m_dEmpX = dEmpX;   
            m_dEmpY = dEmpY;   
        }

    }
}
