/*
 * Holds a line as two 3D endpoints and hands two operations to the native library. Inflate
 * overwrites the endpoint coordinates with native output, and PolarBy builds a new point from the
 * endpoints' X and Y.
 */
using System.Runtime.InteropServices;


namespace AnJobs
{
    public class AnLine
    {
        AnPoint3d m_cStart = new AnPoint3d();
        AnPoint3d m_cEnd = new AnPoint3d();


        /// <summary>
        /// The given points are stored as passed, replacing the objects created by the field
        /// initializers.
        /// </summary>
        public AnLine(AnPoint3d cStart, AnPoint3d cEnd)
        {
            m_cStart = cStart;
            m_cEnd = cEnd;
        }

        [DllImport("analistjobs.dll",
        EntryPoint = "anLinePolarBy",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern void iPolarBy(double X1, double Y1, double X2, double Y2, double dLen, double dAngle,
                                           out double dX, out double dY);

        public void Inflate(double dLen)
        {
            // Only dLen goes to the native call. Its four out values overwrite the X and Y of both
            // endpoints in place, Z stays as it was, and the int result is dropped.
            iInflate(dLen, out m_cStart.X, out m_cStart.Y, out m_cEnd.X, out m_cEnd.Y);
        }

        public double Len
        {
            get
            {
                {
                    return m_cStart.Distance(m_cEnd);
                }
            }
        }

        public AnPoint3d Start
        {
            get { return m_cStart; }
            set { m_cStart = value; }
        }

        public AnPoint3d End
        {
            get { return m_cEnd; }
            set { m_cEnd = value; }
        }

        internal AnPoint3d PolarBy(double dLen, double dAngle)
        {
            double dX, dY;
            iPolarBy(m_cStart.X, m_cStart.Y, m_cEnd.X, m_cEnd.Y, dLen, dAngle, out dX, out dY);
            // Z is always 0 in the result, since only X and Y are passed in and returned.
            AnPoint3d cTmp = new AnPoint3d(dX, dY, 0);
            return cTmp;
        }

        [DllImport("analistjobs.dll",
        EntryPoint = "anLineInflate",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iInflate(double dLen, out double dX1, out double dY1, out double dX2, out double dY2);
    }
}
