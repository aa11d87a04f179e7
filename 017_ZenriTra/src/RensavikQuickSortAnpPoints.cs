using System.Collections.Generic;

namespace ZenriTra
{
    /// <summary>
    /// classe che gestisce un algoritmo di ordinamento rapido di punti Anp per numero (NumPoint),
    /// come RensavikQuickSortPoints per la X dei punti 3D
    /// </summary>
    public class RensavikQuickSortAnpPoints
    {
        /// <summary>
        /// il vettore di input (copia: l'ordinamento non cambia la lista del chiamante)
        /// </summary>
        private readonly List<AnpPoint> input;

        public RensavikQuickSortAnpPoints(List<AnpPoint> values)
        {
            input = new List<AnpPoint>(values);
        }

        public List<AnpPoint> Output
        {
            get { return input; }
        }

        /// <summary>
        /// funzione che gestisce l'algoritmo vero e proprio
        /// </summary>
        public void Sort()
        {
            Sorting(0, input.Count - 1);
        }

        private void Sorting(int beg, int end)
        {
            while (beg < end)
            {
                int pivot = GetPivotPoint(beg, end);
                // Ricorsione sulla parte più piccola: profondità al più log n
                if (pivot - beg < end - pivot)
                {
                    Sorting(beg, pivot - 1);
                    beg = pivot + 1;
                }
                else
                {
                    Sorting(pivot + 1, end);
                    end = pivot - 1;
                }
            }
        }

        /// <summary>
        /// Partizione di Lomuto sul punto di mezzo: a sinistra i numeri minori del pivot.
        /// </summary>
        private int GetPivotPoint(int beg, int end)
        {
            int mid = beg + (end - beg) / 2;
            Swap(mid, end);
            int nPivot = input[end].NumPoint;
            int store = beg;
            for (int i = beg; i < end; i++)
            {
                if (input[i].NumPoint < nPivot)
                {
                    Swap(i, store);
                    store++;
                }
            }
            Swap(store, end);
            return store;
        }

        private void Swap(int i, int j)
        {
            if (i == j) return;
            AnpPoint tmp = input[i];
            input[i] = input[j];
            input[j] = tmp;
        }
    }
}
