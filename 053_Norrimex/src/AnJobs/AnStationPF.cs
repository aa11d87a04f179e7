using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AnJobs
{
    /// <summary>
    /// Wraps a fixed-point station whose points are reached by index through the native engine.
    /// </summary>
    public class AnStationPF : AnObject
    {
         #region Dichiarazioni DLL

        [DllImport("analistjobs.dll", EntryPoint = "anStationPFDeleteContents",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern void iDeleteContents(int hStationPF);

        [DllImport("analistjobs.dll", EntryPoint = "anStationPFGetPointsCount",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int iGetPointsCount(int hStationPF);

        [DllImport("analistjobs.dll", EntryPoint = "anStationPFGetPointAt",
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int GetPointAt(int hStationPF, int nIndex);

        #endregion

        #region Pubbliche

        /// <summary>
        /// Invalida la stazione
        /// </summary>
        public override void Clear()
        { 
            // Clears the station's contents on the native side; AnPointPF wrappers built earlier
            // from this station still hold their old handles.
            iDeleteContents(m_hHandle);
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Restituisce il numero di punti contenuti nella stazione PF
        /// </summary>
        /// <returns></returns>
        public int GetPointsCount()
        { 
            return iGetPointsCount(m_hHandle);
        }

        /// <summary>
        /// Crea la lista di punti puntati dalla stazione PF.
        /// NOTE: i punti restarnno in memoria e devono essere cancellati manualmente
        /// </summary>
        /// <param name="cList"></param>
        public void GetItems(List<AnPointPF> cList)
        { 
            // The list is emptied first, so it always mirrors the station's current points, in
            // native index order.
            cList.Clear ();
            int nCount = GetPointsCount();
            for (int i = 0; i < nCount; i++)
            { 
                // Indices run from 0 to count minus one, as returned by GetPointsCount just above;
                // a zero handle yields a wrapper with no handle set.
                int hPoint = GetPointAt(m_hHandle, i);
                AnPointPF pPF = new AnPointPF(hPoint);
                cList.Add(pPF);
            }    
        }

        #endregion
        
        #region Costruttore

		/// <summary>
        /// Costruttore
		/// </summary>
        /// <param name="hStation"></param>
		public AnStationPF(int hStation)
		{
            if (hStation == 0)
                return;

            m_hHandle = hStation;
		}

        #endregion
    }
}
