#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;

using CalneDor.Licensing;

#endregion

namespace CalneDor.Base.Math.Graphs
{

    /// <summary>
    /// Represents an abstract class that implements max-flow algorithms for directed graphs.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public abstract class MaxFlowAlgorithm
    {

        /// <summary>
        /// Static constructor.
        /// </summary>
        static MaxFlowAlgorithm()
        {
            // Runs once before any algorithm instance is created or static member used.
            Checks.CheckLicense(60);
        }

        /// <summary>
        /// Creates the MaxFlowAlgorithm of the specified type.
        /// </summary>
        /// <param name="type">The type of the algorithm.</param>
        public static MaxFlowAlgorithm FromType(MaxFlowAlgorithmType type)
        {
            // FordFulkerson maps to depth-first augmenting, EdmondsKarp to breadth-first
            // augmenting, and BoykovKolmogorov to the search-tree method. Any other value throws.
            switch (type)
            {
                case MaxFlowAlgorithmType.FordFulkerson: return new DepthFirstMaxFlow();
                case MaxFlowAlgorithmType.EdmondsKarp: return new BreadthFirstMaxFlow();
                case MaxFlowAlgorithmType.BoykovKolmogorov: return new BoykovKolmogorovAlgorithm();
                default: throw new ApplicationException(String.Format(CultureInfo.CurrentCulture, Localization.InvalidAlgorithmType, type));
            }
        }

        /// <summary>
        /// Computes the maximum flow in the specified graph.
        /// </summary>
        /// <param name="graph">The graph for which to compute the maximum flow.</param>
        public void ComputeMaxFlow(Graph graph)
        {
            // Label 1 marks source terminals and label 2 marks sink terminals. Unlabelled nodes
            // are neither; the algorithms grow labels onto them.
            GraphNode[] nodes = graph.Nodes;
            int nodeCount = graph.Nodes.Length;
            List<int> sourceNodes = new List<int>(nodeCount);
            List<int> sinkNodes = new List<int>(nodeCount);
            for (int i = 0; i < nodeCount; ++i)
            {
                GraphNode node = nodes[i];
                if (node.Label == 1)
                    sourceNodes.Add(i);
                if (node.Label == 2)
                    sinkNodes.Add(i);
            }

            ComputeMaxFlow(graph, sourceNodes, sinkNodes);
        }

        /// <summary>
        /// Computes the maximum flow in the specified graph.
        /// </summary>
        /// <param name="graph">The graph for which to compute the maximum flow.</param>
        /// <param name="sourceNodes">Source Nodes.</param>
        /// <param name="sinkNodes">Sink Nodes.</param>
        protected abstract void ComputeMaxFlow(Graph graph, List<int> sourceNodes, List<int> sinkNodes);

        /// <summary>
        /// Resets the specified graph.
        /// </summary>
        /// <param name="nodes">Nodes.</param>
        /// <param name="edges">Edges.</param>
        public void ResetGraph(GraphNode[] nodes, GraphEdge[] edges)
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                GraphNode node = nodes[i];
                // Source-labelled nodes restart as active (state 2), all others as passive.
                // Parents are cleared so no stale search tree survives. Labels and edge capacities
                // are left unchanged.
                nodes[i].State = (byte)(node.Label == 1 ? 2 : 0);
                nodes[i].EdgeParent = -1;
            }
        }

        /// <summary>
        /// Progress events fire on iterations that are multiples of this interval. Setting it to 0
        /// makes the modulo throw DivideByZeroException.
        /// </summary>
        private const int DefaultShowProgressInterval = 1000;

        private int showProgressInterval = DefaultShowProgressInterval;

        /// <summary>
        /// Invokes the ShowProgress event.
        /// </summary>
        /// <param name="eventArgs">The <see cref="CalneDor.Base.Math.Graphs.ShowProgressEventArgs"/> instance containing the event data.</param>
        protected void OnShowProgress(ShowProgressEventArgs eventArgs)
        {
            if (ShowProgress != null)
                ShowProgress(this, eventArgs);
        }

        /// <summary>
        /// Occurs when the status of the algorithm has changed.
        /// </summary>
        public event ShowProgressEventHandler ShowProgress;

        /// <summary>
        /// Gets or sets the ShowProgress event interval.
        /// </summary>
        public int ShowProgressInterval
        {
            get { return showProgressInterval; }
            set { showProgressInterval = value; }
        }
    }
}
