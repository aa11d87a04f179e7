/*
 * Wraps a coordinate owned by the native analistjobs library, identified by the handle inherited
 * from AnObject. Every property calls GetData, which fetches the name and X, Y, Z from the library
 * in one call. As a result, each read reflects the native object's current state and nothing is
 * cached in this class.
 */
using System.Text;
using System.Runtime.InteropServices;

using ANJO = AnJobs;

namespace AnJobs
{   
    //Coordinata
    public class AnCoord : AnObject
    {
        /// <summary>
        /// Native export that fills a caller-provided Unicode buffer with the name and writes the
        /// three coordinates through the out parameters.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anCoordGetData", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void iGetData(UIntPtr hHandle, StringBuilder csName, out double dX, out double dY, out double dZ);             

        public AnCoord(UIntPtr hHandle)
        {
            m_hHandle = hHandle;
        }

        //Get Data
        public void GetData(out string csName, out double dX, out double dY, out double dZ)
        {
            csName = string.Empty;
            // The buffer is created with capacity 256 for the native side to write the name into.
            StringBuilder strValue = new StringBuilder(256);
            iGetData(m_hHandle, strValue, out dX, out dY, out dZ);
            csName = strValue.ToString();
        }

        //Proprietà
        public string Name
        {
            get { 
                string csName = string.Empty;
                double dX, dY, dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return csName; }
        }

        public double X
        {
            get
            {
                string csName = string.Empty;
                double dX, dY, dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return dX;
            }
        }

        /// <summary>
        /// X formatted with three decimals and the current culture's group separator, e.g. 1234.5
        /// gives "1,234.500" under an English culture.
        /// </summary>
        public string XS
        {
            get
            {
                string csName = string.Empty;
                double dX, dY, dZ;
                GetData(out csName, out dX, out dY, out dZ);
                string cs = dX.ToString("N3");
                return cs;
            }
        }

        public double Y
        {
            get
            {
                string csName = string.Empty;
                double dX, dY, dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return dY;
            }
        }

        public double Z
        {
            get
            {
                string csName = string.Empty;
                double dX, dY, dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return dZ;
            }
        }
    }
}
