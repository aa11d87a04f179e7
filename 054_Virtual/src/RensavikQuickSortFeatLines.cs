/*
 * Sorts a copy of the given list in place by ascending PuntoStartRifX using recursive quicksort.
 * The constructor copies the elements into a private list. Sort then calls Sorting, which splits
 * each range around the index that getPivotPoint returns and recurses on both sides. Output
 * returns that same list, so it is sorted only after Sort has run.
 */
using System;
using System.Collections;

namespace Virtual
{
    public class RensavikQuickSortFeatLines
    {
        public RensavikQuickSortFeatLines(ArrayList values)
        {
            // Copying the elements means that sorting reorders this list and not the caller's
            // list.
            input = new ArrayList();
            for (int i = 0; i < values.Count; i++)
            {
                input.Add(values[i]);
            }
        }

        private ArrayList input;
        public ArrayList Output
        {
            get
            {
                return input;
            }
        }

        public void Sort()
        {
            // An empty or one-element list gives end <= beg, so Sorting returns at once.
            Sorting(0, input.Count - 1);
        }

        /// <summary>
        /// Uses the first element as pivot and returns its final index; every element cast must be
        /// a RensavikFeatureLine.
        /// </summary>
        public int getPivotPoint(int begPoint, int endPoint)
        {
            int pivot = begPoint;
            int m = begPoint + 1;
            int n = endPoint;

            // m stops at the first key greater than the pivot and never passes endPoint. n stops
            // at the first key smaller than the pivot and never passes begPoint.
            while (m < endPoint && ((RensavikFeatureLine)input[pivot]).PuntoStartRifX.
                CompareTo(((RensavikFeatureLine)input[m]).PuntoStartRifX) >= 0)
                m++;

            while (((RensavikFeatureLine)input[pivot]).PuntoStartRifX.
                CompareTo(((RensavikFeatureLine)input[n]).PuntoStartRifX) <= 0 && n > begPoint)
                n--;

            while (m < n)
            {
                RensavikFeatureLine tmp = (RensavikFeatureLine)input[m];
                input[m] = input[n];
                input[n] = tmp;

                while (m < endPoint && ((RensavikFeatureLine)input[pivot]).PuntoStartRifX.
                    CompareTo(((RensavikFeatureLine)input[m]).PuntoStartRifX) >= 0)
                    m++;

                while (((RensavikFeatureLine)input[pivot]).PuntoStartRifX.
                    CompareTo(((RensavikFeatureLine)input[n]).PuntoStartRifX) <= 0 && n > begPoint)
                    n--;
            }

            // For example, keys 5,2,8,1 swap 8 and 1, which leaves n at 2. The pivot 5 then moves
            // there, giving 1,2,5,8, and the method returns 2.
            if (pivot != n)
            {
                RensavikFeatureLine tmp = (RensavikFeatureLine)input[n];
                input[n] = input[pivot];
                input[pivot] = tmp;
            }

            return n;
        }

        public void Sorting(int beg, int end)
        {
            if (end <= beg)
            {
                return;
            }

            int pivPoint = getPivotPoint(beg, end);

            if (pivPoint > beg)
            {
                Sorting(beg, pivPoint - 1);
            }

            if (pivPoint < end)
            {
                Sorting(pivPoint + 1, end);
            }

        }

    }
}
