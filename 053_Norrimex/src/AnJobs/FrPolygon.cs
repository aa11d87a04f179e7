/*
 * Wraps a polygon object owned by the native analistjobs library, keeping its handle in m_hHandle
 * and forwarding each call to an anFrPolygon export. The boolean operations send both handles and
 * a mode number to one native function and wrap the returned handle in a new FrPolygon, so each
 * result is a separate native object. Loops are walked by pairing LoopCount with GetLoop. Vertices
 * are walked by pairing Count with GetAt, which fills a point the caller supplies. Release passes
 * the handle back to the native side.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AnJobs
{
    public class FrPolygon : AnEntObj
    {
        /// <summary>
        /// Unlike the polyline wrapper, this constructor stores a zero handle as is.
        /// </summary>
        public FrPolygon(UIntPtr hHandle)
        {
            m_hHandle = hHandle;
        }

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonFilter",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern void iFilter(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonGetAt",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iGetAt(UIntPtr hHandle, int nIndex, out double dX, out double dY);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonCount",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iCount(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonIsHole",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iIsHole(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonHoleCount",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iHoleCount(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonLoopGet",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern UIntPtr iLoopGet(UIntPtr hHandle, int nIndex);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonLoopCount",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iLoopCount(UIntPtr hHandle);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonGetBoundingCircle",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iGetBoundingCircle(UIntPtr hHandle, out double pdX, out double pdY, out double pdRadius);

        /// <summary>
        /// The C# name differs from the export. One native function serves all four set operations,
        /// chosen by nMode: Union passes 0, Sub 1, Intersect 2 and Xor 3.
        /// </summary>
        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonSubtract",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern UIntPtr iPolyOp(UIntPtr hHandle, UIntPtr hHandleSub, int nMode);

        [DllImport("analistjobs.dll",
        EntryPoint = "anFrPolygonRelease",
        CharSet = CharSet.Unicode,
        ExactSpelling = true)]
        public static extern int iRelease(UIntPtr hHandle);



        /// <summary>
        /// m_hHandle is not changed by this call, so the object still holds the released handle
        /// value afterwards.
        /// </summary>
        public void Release()
        {
            iRelease(m_hHandle);
        }

        /// <summary>
        /// dRadius is set to 0 first. The native out values go straight into cCenter's X and Y, and
        /// the int result of the native call is discarded, so a failure is not reported to the
        /// caller.
        /// </summary>
        public void GetBoundingCircle(AnPoint2d cCenter, out double dRadius)
        {
            dRadius = 0;
            iGetBoundingCircle(m_hHandle, out cCenter.X, out cCenter.Y, out dRadius);
        }
        public FrPolygon Sub(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return null;
            // The returned handle is wrapped without a zero check, so a failed operation gives a
            // FrPolygon holding a zero handle rather than null. Intersect, Union and Xor follow
            // the same pattern.
            UIntPtr hTmp = iPolyOp(m_hHandle, cSubPoly.m_hHandle, 1);
            FrPolygon cPolyTmp = new FrPolygon(hTmp);
            return cPolyTmp;
        }
        public FrPolygon Intersect(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return null;
            UIntPtr hTmp = iPolyOp(m_hHandle, cSubPoly.m_hHandle, 2);
            FrPolygon cPolyTmp = new FrPolygon(hTmp);
            return cPolyTmp;
        }
        public FrPolygon Union(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return null;
            UIntPtr hTmp = iPolyOp(m_hHandle, cSubPoly.m_hHandle, 0);
            FrPolygon cPolyTmp = new FrPolygon(hTmp);
            return cPolyTmp;
        }
        public FrPolygon Xor(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return null;
            UIntPtr hTmp = iPolyOp(m_hHandle, cSubPoly.m_hHandle, 3);
            FrPolygon cPolyTmp = new FrPolygon(hTmp);
            return cPolyTmp;
        }

        internal int LoopCount()
        {
            return iLoopCount(m_hHandle);
        }

        public FrPolygon GetLoop(int i)
        {
            // A zero handle from the native side becomes null here, so the result of GetLoop must
            // be checked before use.
            UIntPtr hLoop = iLoopGet(m_hHandle, i);
            if (hLoop == UIntPtr.Zero)
            {
                return null;
            }
            FrPolygon cLoop = new FrPolygon(hLoop);
            return cLoop;
        }
        /// <summary>
        /// Writes the vertex at nIndex into cPoint's X and Y and returns the native int result
        /// unchanged.
        /// </summary>
        public int GetAt(int nIndex, AnPoint2d cPoint)
        {
            return iGetAt(m_hHandle, nIndex, out cPoint.X, out cPoint.Y);
        }

        public bool Filter()
        {
            // Only managed exceptions raised by the call are caught, such as a missing DLL or
            // entry point. The message is shown in a MessageBox titled FrPolygon and false is
            // returned, so this method can open UI.
            try
            {
                iFilter(m_hHandle);
                return true;
            }
            catch (Exception Err)
            {
                string sInfo = Err.Message;
                MessageBox.Show(sInfo, "FrPolygon");
                return false;
            }
        }

        public int Count()
        {
            return iCount(m_hHandle);
        }

        internal int HoleCount()
        {
            return iHoleCount(m_hHandle);
        }

        internal bool IsHole()
        {
            // Any nonzero native value counts as a hole.
            int nVal = iIsHole(m_hHandle);
            if (nVal != 0)
                return true;
            return false;
        }
    }
}
