/*
 * Holds a mutable 3D point as three double coordinates, with plain get and set accessors and no
 * other behaviour.
 */
#region Namespaces


#endregion

namespace DorbeVan
{
    class SgPoint3d
    {

        #region Data

        // point internal attributes
        private double m_dX;
        private double m_dY;
        private double m_dZ;

        #endregion

        #region Accessors

        // public accessors
        public double X
        {
            get
            {
                return m_dX;
            }

            set
            {
                m_dX = value;
            }
        }

        public double Y
        {
            get
            {
                return m_dY;
            }

            set
            {
                m_dY = value;
            }
        }

        public double Z
        {
            get
            {
                return m_dZ;
            }

            set
            {
                m_dZ = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves X, Y and Z at their default value of 0.0.
        /// </summary>
        public SgPoint3d()
        {
        }

        /// <summary>
        /// Stores the three coordinates as given, without checks, so NaN or infinite values are
        /// kept unchanged.
        /// </summary>
        public SgPoint3d(double dX, double dY, double dZ)
        {
            m_dX = dX;
            m_dY = dY;
            m_dZ = dZ;
        }

        #endregion
    }
}
