/*
 * Polygon wrapper that stores its handle only when it is nonzero.
 */
using System;

namespace AnJobs
{
    public class AnPolygonal : AnPolygon
    {
        public AnPolygonal(UIntPtr hHandle)
        {
            if (hHandle == UIntPtr.Zero) return;

            m_hHandle = hHandle;
        }
    }
}
