/*
 * Wraps a polyline entity held by the native analistjobs library. Each property and method passes
 * the handle stored in m_hHandle to one anPolyline export and returns the result unchanged. The
 * state lives on the native side, so every getter reads live values and every setter writes
 * straight through, with nothing cached in this object. Closed and Filled turn the native integer
 * flags into bools, treating any nonzero value as true and sending 1 or 0 back. The handle is set
 * once in the constructor and used by every later call.
 */
using System.Runtime.InteropServices;


namespace AnJobs
{
    public class AnEntPolyline : AnEntObj
    {
        /// <summary>
        /// A zero handle skips the assignment, so m_hHandle keeps whatever value the base class
        /// gives it; no exception or other signal reaches the caller.
        /// </summary>
        public AnEntPolyline(UIntPtr hHandle)
        {
            if (hHandle == UIntPtr.Zero)
            {
                return;
            }

            m_hHandle = hHandle;
        }

        /// <summary>
        /// These imports are public and static, so code can also call the native functions directly
        /// with any handle. ExactSpelling stops the runtime from trying suffixed names, so each
        /// EntryPoint must match the exported name exactly.
        /// </summary>
        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineGetBorder",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iPolylineGetBorder(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineSetBorder",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern void iPolylineSetBorder(UIntPtr hHandle, int nVal);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineContain",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iPolylineContain(UIntPtr hHandle, double dX, double dY);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineGetArea",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern double iPolylineGetArea(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineGetColor",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iPolylineGetColor(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineSetColor",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern void iPolylineSetColor(UIntPtr hHandle, int nVal);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineGetFillColor",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iPolylineGetFillColor(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineSetFillColor",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern void iPolylineSetFillColor(UIntPtr hHandle, int nVal);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineGetClosed",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iPolylineGetClosed(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineGetFilled",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iPolylineGetFilled(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineSetClosed",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern void iPolylineSetClosed(UIntPtr hHandle, int nVal);

        [DllImport("analistjobs.dll",
        EntryPoint = "anPolylineSetFilled",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern void iPolylineSetFilled(UIntPtr hHandle, int nVal);


        /// <summary>
        /// Reads and writes go through two separate native functions. The getter maps any nonzero
        /// value to true, so a native 2 or -1 reads as true just like 1.
        /// </summary>
        public bool Closed
        {
            get
            {
                {
                    int nVal = iPolylineGetClosed(m_hHandle);
                    if (nVal != 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            set
            {
                // The setter only ever sends 0 or 1.
                int nVal = 0;
                if (value)
                    nVal = 1;

                iPolylineSetClosed(m_hHandle, nVal);
            }
        }

        /// <summary>
        /// The area is computed by the native library on each call; no geometry is done here, and
        /// the double is returned as is.
        /// </summary>
        public double Area()
        {
            return iPolylineGetArea(m_hHandle);
        }

        /// <summary>
        /// Color is passed through unchanged as an int in both directions, with no range check on
        /// this side of the call.
        /// </summary>
        public int Color
        {
            get { return iPolylineGetColor(m_hHandle); }
            set { iPolylineSetColor(m_hHandle, value); }
        }

        /// <summary>
        /// FillColor is read and written by its own pair of native functions, separate from Color,
        /// with the same unchecked int pass-through.
        /// </summary>
        public int FillColor
        {
            get { return iPolylineGetFillColor(m_hHandle); }
            set { iPolylineSetFillColor(m_hHandle, value); }
        }

        public int Border
        {
            get { return iPolylineGetBorder(m_hHandle); }

            set { iPolylineSetBorder(m_hHandle, value); }
        }

        /// <summary>
        /// Uses the same mapping as Closed: any nonzero native value reads as true, and true or
        /// false is written back as 1 or 0.
        /// </summary>
        public bool Filled
        {
            get
            {
                int nVal = iPolylineGetFilled(m_hHandle);
                if (nVal != 0)
                    return true;
                return false;
            }
            set
            {
                int nVal = 0;
                if (value)
                    nVal = 1;
                iPolylineSetFilled(m_hHandle, nVal);
            }
        }

        /// <summary>
        /// Only the X and Y of the point are passed. The int from anPolylineContain is returned
        /// untouched, so its meaning is whatever the native function defines.
        /// </summary>
        public int Contain(AnPoint2d anPoint)
        {
            return iPolylineContain(m_hHandle, anPoint.X, anPoint.Y);
        }
    }
}
