using System;

namespace CalneDor.Base.Math.Graphs
{
    /// <summary>
    /// Defines the type of the maximum flow algorithm.
    /// </summary>
    public enum MaxFlowAlgorithmType
    {
        /// <summary>
        /// Ford-Fulkerson method.
        /// </summary>
        FordFulkerson = 0,

        /// <summary>
        /// Edmonds-Karp algorithm.
        /// </summary>
        EdmondsKarp = 1,

        /// <summary>
        /// Boykov-Kolmogorov method.
        /// </summary>
        BoykovKolmogorov = 2
    }
}
