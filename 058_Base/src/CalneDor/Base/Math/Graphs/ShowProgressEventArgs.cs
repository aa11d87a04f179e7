/*
 * Carries one snapshot of a max-flow search to progress handlers: the graph, the pass number, a
 * stage name and the indices of the edges just augmented.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using CalneDor.Core;

namespace CalneDor.Base.Math.Graphs {

	[   PublicAPI]
	public sealed class ShowProgressEventArgs: EventArgs {

		[   PublicAPI]
		public Graph Graph => graph;

		[   PublicAPI]
		public int Iteration => iteration;

		[   PublicAPI]
		public string Name => name;

		[   PublicAPI]
		public List<int> Path => path;

		private readonly Graph graph;

		private readonly int iteration;

		private readonly string name;

		private readonly List<int> path;

		/// <summary>
		/// The max-flow searches pass a null path for their start and end stages.
		/// </summary>
		public ShowProgressEventArgs(Graph graph, int iteration, string name, List<int> path) {
			this.graph = graph;
			this.iteration = iteration;
			this.name = name;
			this.path = path;
		}

	}

}
