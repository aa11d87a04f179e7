/*
 * Sorts by Y with a recursive quicksort that uses the first element of each range as its pivot.
 * Sort must be called before reading Output, which returns the working copy sorted in place.
 */
using System;
using System.Collections;

namespace Virtual
{
    /// <summary>
    /// Sorts a copy of a list of RensavikFeatureLine items in ascending order of PuntoStartRifY, using
    /// quicksort. Any element of another type throws InvalidCastException.
    /// </summary>
    public class RensavikQuickSortFeatLinesY
    {
        /// <summary>
        /// A private copy, so sorting never reorders the caller's list.
        /// </summary>
        private ArrayList input;
	
        public RensavikQuickSortFeatLinesY(ArrayList values)
        {
            input = new ArrayList();
            for (int i = 0; i < values.Count; i++)
            {
                input.Add(values[i]);
            }  
        }
        
        public ArrayList Output
        {
            get
            {
                return input;
            }
        }
	
        public void Sort()
        {
            // An empty list calls Sorting(0, -1), which returns at once.
            Sorting(0, input.Count - 1);
        }
        
        /// <summary>
        /// Partitions the range from begPoint to endPoint and returns the pivot's final index.
        /// Values to its left are less than or equal to the pivot, and values to its right are
        /// greater than or equal. Needs begPoint &lt; endPoint, which Sorting guarantees.
        /// </summary>
        public int getPivotPoint(int begPoint, int endPoint)
        {
            int pivot = begPoint;
            int m = begPoint + 1;
            int n = endPoint;
            
            double pivot_ = ((RensavikFeatureLine)input[pivot]).PuntoStartRifY;
            double m_ = ((RensavikFeatureLine)input[m]).PuntoStartRifY;

            // m stops at the first value greater than the pivot, or at endPoint.
            while ((m < endPoint) && (pivot_.CompareTo(m_) >= 0))
            {
                m++;
                m_ = ((RensavikFeatureLine)input[m]).PuntoStartRifY;
            }
            
            double n_ = ((RensavikFeatureLine)input[n]).PuntoStartRifY;
            
            // n stops at the first value less than the pivot, or at begPoint.
            while ((n > begPoint) && (pivot_.CompareTo(n_) <= 0))
            {
                n--;
                n_ = ((RensavikFeatureLine)input[n]).PuntoStartRifY;
            }
            
            while (m < n)
            {
                //swap
                RensavikFeatureLine temp1 = (RensavikFeatureLine)input[m];
                input[m] = input[n];
                input[n] = temp1;
		
                m_ = ((RensavikFeatureLine)input[m]).PuntoStartRifY;
                while ((m < endPoint) && (pivot_.CompareTo(m_) >= 0))
                {
                    m++;
                    m_ = ((RensavikFeatureLine)input[m]).PuntoStartRifY;
                }
                
                n_ = ((RensavikFeatureLine)input[n]).PuntoStartRifY;
                while ((n > begPoint) && (pivot_.CompareTo(n_) <= 0))
                {
                    n--;
                    n_ = ((RensavikFeatureLine)input[n]).PuntoStartRifY;
                }
            }

            // Trace for [5,3,8,1]: m stops at 8 and n at 1, and the swap gives [5,3,1,8]. Then m
            // moves to index 3 and n to index 2, so the loop ends. Swapping the pivot into index 2
            // gives [1,3,5,8], and the method returns 2.
            if (pivot != n)
            {
                //swap
                RensavikFeatureLine temp2 = (RensavikFeatureLine)input[n];
                input[n] = input[pivot];
                input[pivot] = temp2;
            }
            return n;
        }

        public void Sorting(int beg, int end)
        {
            // Ranges of zero or one element are already sorted.
            if (end <= beg) return;

            int pivot = getPivotPoint(beg, end);
            
            if (pivot > beg)
                Sorting(beg, pivot - 1);

            if (pivot < end)
                Sorting(pivot + 1, end);
        }
    }//end of class
}
