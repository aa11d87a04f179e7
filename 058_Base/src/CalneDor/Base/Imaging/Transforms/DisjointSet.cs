using System;
using CalneDor.Core;

namespace CalneDor.Base.Imaging.Transforms
{
    /// <summary>
    /// Union-find over the elements 0, 1, 2, ... added one by one: used to merge the provisional
    /// labels of connected components. Element 0 is the background.
    /// </summary>
    internal sealed class DisjointSet
    {
        private readonly Int32[] parent;
        private readonly Int32[] rank;
        private Int32 count;

        /// <summary>
        /// Creates an empty set that can hold up to <paramref name="capacity"/> elements.
        /// </summary>
        public DisjointSet(Int32 capacity)
        {
            Checks.CheckTrue(capacity > 0);
            parent = new Int32[capacity];
            rank = new Int32[capacity];
        }

        /// <summary>
        /// Gets the number of elements added.
        /// </summary>
        public Int32 Count
        {
            get { return count; }
        }

        /// <summary>
        /// Adds a new element in a set of its own and returns it.
        /// </summary>
        public Int32 Add()
        {
            Checks.CheckTrue(count < parent.Length);
            parent[count] = count;
            return count++;
        }

        /// <summary>
        /// Merges the sets of the two elements.
        /// </summary>
        public void Union(Int32 a, Int32 b)
        {
            Int32 rootA = Find(a);
            Int32 rootB = Find(b);
            if (rootA == rootB)
                return;

            if (rank[rootA] < rank[rootB])
            {
                parent[rootA] = rootB;
            }
            else if (rank[rootA] > rank[rootB])
            {
                parent[rootB] = rootA;
            }
            else
            {
                parent[rootB] = rootA;
                rank[rootA]++;
            }
        }

        /// <summary>
        /// Returns a table from every element to its final label: the background's set keeps 0,
        /// the other sets are numbered 1, 2, ... in the order of their first element; elements
        /// never added map to 0. <paramref name="labelCount"/> is the number of sets other than
        /// the background's.
        /// </summary>
        public void GetMap(out Int32[] map, out Int32 labelCount)
        {
            map = new Int32[parent.Length];
            var labelOfRoot = new Int32[parent.Length];
            for (Int32 i = 0; i < labelOfRoot.Length; i++)
                labelOfRoot[i] = -1;

            Int32 background = count > 0 ? Find(0) : -1;
            labelCount = 0;
            for (Int32 element = 0; element < count; element++)
            {
                Int32 root = Find(element);
                if (root == background)
                {
                    map[element] = 0;
                    continue;
                }

                if (labelOfRoot[root] < 0)
                    labelOfRoot[root] = ++labelCount;
                map[element] = labelOfRoot[root];
            }
        }

        private Int32 Find(Int32 element)
        {
            Checks.CheckBounds(element, 0, count - 1);
            Int32 root = element;
            while (parent[root] != root)
                root = parent[root];
            while (parent[element] != root)
            {
                Int32 next = parent[element];
                parent[element] = root;
                element = next;
            }
            return root;
        }
    }
}
