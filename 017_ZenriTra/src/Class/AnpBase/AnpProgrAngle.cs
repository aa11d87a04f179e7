/*
 * Mutable holder for a ProgStart to ProgEnd range and two angles, AngleSup and AngleInf. The empty
 * constructor leaves all four at 0. Neither the constructors nor the setters check that the start
 * precedes the end or that the angles lie in any range.
 */
namespace ZenriTra.Class.AnpBase
{
    public class AnpProgrAngle
    {
        public AnpProgrAngle() { }
        public AnpProgrAngle(double dProgStart, double dProgEnd, double dAngleSup, double dAngleInf)
        {
            m_dProgStart = dProgStart;
            m_dProgEnd = dProgEnd;
            m_dAngleSup = dAngleSup;
            m_dAngleInf = dAngleInf;
        }

        private double m_dProgStart = 0;
        private double m_dProgEnd = 0;
        private double m_dAngleSup;
        private double m_dAngleInf;

        public double ProgStart
        {
           get { return m_dProgStart; }
           set { m_dProgStart = value; }
        }
        public double ProgEnd
        {
            get { return m_dProgEnd; }
            set { m_dProgEnd = value;}
        }
        public double AngleSup
        {
            get { return m_dAngleSup; }
            set { m_dAngleSup = value; }
        }

        public double AngleInf
        {
            get { return m_dAngleInf; }
            set { m_dAngleInf = value; }
        }

    }
}
