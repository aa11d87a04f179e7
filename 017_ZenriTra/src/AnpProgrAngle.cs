/*
 * A mutable record of four doubles (ProgStart, ProgEnd, AngleSup and AngleInf), each a read-write
 * property over its own backing field; nothing checks their order or range.
 */
namespace ZenriTra
{
    public class AnpProgrAngle
    {
        public double ProgStart
        {
            get { return m_dProgStart; }
            set { m_dProgStart = value; }
        }

        private double m_dProgStart;
        
        public double ProgEnd
        {
            get { return m_dProgEnd; }
            set { m_dProgEnd = value; }
        }
        
        private double m_dProgEnd;

        public double AngleSup
        {
            get { return m_dAngleSup; }
            set { m_dAngleSup = value; }
        }
        
        private double m_dAngleSup;

        public double AngleInf
        {
            get { return m_dAngleInf; }
            set { m_dAngleInf = value; }
        }

        private double m_dAngleInf;

        /// <summary>
        /// Leaves all four values at 0.0 until the properties are set.
        /// </summary>
        public AnpProgrAngle() { }

        /// <summary>
        /// Arguments are assigned by position, so passing them in the wrong order goes undetected.
        /// </summary>
        public AnpProgrAngle( double dProgStart, double dProgEnd, double dAngleSup, double dAngleInf )
        {
            m_dProgStart = dProgStart;
            m_dProgEnd = dProgEnd;
            m_dAngleSup = dAngleSup;
            m_dAngleInf = dAngleInf;
        }
    }
}
