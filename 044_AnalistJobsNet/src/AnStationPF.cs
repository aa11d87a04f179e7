/*
 * Wraps a native station, addressed by a handle, that holds an indexed set of points. GetItems
 * uses the count-then-index pattern to turn each native point handle into a new AnPointPF wrapper.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace AnJobs
{
    public class AnStationPF : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anStationPFDeleteContents",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern void iDeleteContents(UIntPtr hStationPF);
        
        [DllImport("analistjobs.dll", EntryPoint = "anStationPFGetPointsCount",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern int iGetPointsCount(UIntPtr hStationPF);

        [DllImport("analistjobs.dll", EntryPoint = "anStationPFGetPointAt",
                  ExactSpelling = true,
                  CharSet = CharSet.Unicode,
                  CallingConvention = CallingConvention.Cdecl)]
        private static extern UIntPtr GetPointAt(UIntPtr hStationPF, int nIndex);

        public override void Clear()
        {
            iDeleteContents(m_hHandle);
        }

        public int GetPointsCount()
        {
            return iGetPointsCount(m_hHandle);
        }

        /// <summary>
        /// Replaces the list contents with one wrapper per native point, in index order; the count
        /// is read once before the loop.
        /// </summary>
        public void GetItems(List<AnPointPF> cList)
        {
            // Reset dei punti
            cList.Clear();

            // Numero di punti
            int nCount = GetPointsCount();

            // Ciclo
            for (int i = 0; i < nCount; i++)
            {
                // Punto station PF
                UIntPtr hAnPointPF = GetPointAt(m_hHandle, i);
                // AnPointPF skips zero handles, so a zero returned for an index yields a wrapper
                // whose field was never set from it.
                AnPointPF cAnPoint = new AnPointPF(hAnPointPF);

                // Aggiungo alla lista
                cList.Add(cAnPoint);
            }
        }

        public AnStationPF(UIntPtr hStation)
        {
            // A zero handle is not stored, so m_hHandle stays as it was.
            if (hStation == UIntPtr.Zero) return;

            m_hHandle = hStation;
        }
    }
}
