namespace CalneDor.Stitching
{
    using System.Collections.Generic;
    using CalneDor.Base;
    using System.Linq;
    using CalneDor.Licensing;
    using System.Collections.ObjectModel;
    using JetBrains.Annotations;
    using CalneDor.Core.Collections;
    using CalneDor.Core;

    /// <summary>
    /// Represents the structure of a mosaic which is a target bitmap of a stitched linear image set.
    /// </summary>
    public abstract class MosaicStructure
    {
        #region Constants and Fields

        /// <summary>
        /// Represents an undefined <see cref="Pair.IndexSource"/> or <see cref="Pair.IndexTarget"/> value.
        /// </summary>
        public const int IndexUndefined = -1;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The static constructor runs once, before the type is first used. If the license check
        /// throws, MosaicStructure can no longer be initialized in that application domain.
        /// </summary>
        static MosaicStructure()
        {
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MosaicStructure"/> class.
        /// </summary>
        /// <param name="pairs">The <see cref="Pair"/> collection reflecting the downstream image transforms.</param>
        /// <param name="path">The path of picture indices on the canvas.</param>
        protected MosaicStructure([NotNull] IEnumerable<Pair> pairs, [NotNull] IList<Pair> path)
        {
            // Both arguments are checked before any of them is enumerated.
            Core.Checks.CheckEnumerable(pairs);
            Core.Checks.CheckCollection(path);

            // Every index appearing as either a source or a target counts once. Pairs (0,1) and
            // (1,2) give the set {0, 1, 2}.
            this.NodeIndicesAll =
                new ReadOnlySet<int>(pairs.SelectMany(pair => new[] { pair.IndexSource, pair.IndexTarget }).Distinct());

            // pairs is enumerated three times in this constructor, so a lazy sequence is evaluated
            // three times.
            this.Pairs = pairs.ToList().AsReadOnly();
            // NodePairs holds the same pairs, in the same order, as key and value pairs of
            // indices.
            this.NodePairs = pairs.Select(pair => pair.ToNodePair()).ToList().AsReadOnly();

            var pathNodes = new List<PathNode>();
            // The first path node holds only the source of the first pair, and it starts the walk.
            // An empty path makes First() throw InvalidOperationException.
            pathNodes.Add(new PathNode(path.First().IndexSource));
            // Each pair then adds one node that holds both its source and its target, so Path has
            // path.Count + 1 nodes. Pairs (0,1) and (1,2) give the nodes [0], [0,1] and [1,2].
            foreach (var neighborPair in path)
            {
                pathNodes.Add(new PathNode(neighborPair.IndexSource, neighborPair.IndexTarget));
            }

            this.Path = pathNodes.AsReadOnly();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the flattened, distinct collection of indices of the source pictures to be stitched.
        /// </summary>
        public ReadOnlySet<int> NodeIndicesAll
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the collection of the node index pairs that the current <see cref="MosaicStructure"/> is constructed of.
        /// </summary>
        public ReadOnlyCollection<KeyValuePair<int, int>> NodePairs
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="Pair"/> collection of the downstream image transforms.
        /// </summary>
        public ReadOnlyCollection<Pair> Pairs
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the path of picture indices on the canvas.
        /// </summary>
        public ReadOnlyCollection<PathNode> Path
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates a <see cref="GridMosaicStructure"/> object based on the specified size and optional grid orientation.
        /// </summary>
        /// <param name="rows">The row count of the grid.</param>
        /// <param name="columns">The column count of the grid.</param>
        /// <param name="orientation">The grid orientation.</param>
        /// <returns>
        /// A newly-created <see cref="GridMosaicStructure"/> object for the specified grid dimensions.
        /// </returns>
        public static GridMosaicStructure CreateGrid(
            int rows, int columns, GridOrientation orientation = GridOrientation.Horizontal)
        {
            // Row and column counts are handed on unchecked, and GridMosaicStructure validates
            // them.
            return GridMosaicStructure.CreateSequential(rows, columns, orientation);
        }

        /// <summary>
        /// Creates a <see cref="GridMosaicStructure"/> object based on the specified grid node indices.
        /// </summary>
        /// <param name="nodeIndices">The grid indices.</param>
        /// <returns>
        /// A newly-created <see cref="GridMosaicStructure"/> object for the specified grid pattern.
        /// </returns>
        public static GridMosaicStructure CreateGrid([NotNull] int[,] nodeIndices)
        {
            // The layout of the array gives the grid arrangement of the node indices.
            return GridMosaicStructure.CreateFromIndices(nodeIndices);
        }

        /// <summary>
        /// Creates a <see cref="LinearMosaicStructure"/> object based on the specified size and optional node
        /// neighborhood size and neighbor pair direction.
        /// </summary>
        /// <param name="length">The length of the node consecutive number sequence.</param>
        /// <param name="neighborCount">The number of node nearest neighbors.</param>
        /// <param name="direction">The direction of the node nearest neighbor pairs.</param>
        /// <returns>
        /// A newly-created <see cref="LinearMosaicStructure"/> object for the specified grid dimensions.
        /// </returns>
        public static LinearMosaicStructure CreateLinear(
            int length, int neighborCount = 1, PairDirection direction = PairDirection.Unknown)
        {
            // With the defaults, each node is paired with its one nearest neighbor, and the
            // direction is Unknown.
            return LinearMosaicStructure.CreateFromLength(length, neighborCount, direction);
        }

        /// <summary>
        /// Creates a <see cref="LinearMosaicStructure"/> object based on the specified image node index sequence and optional node
        /// neighborhood size and neighbor pair direction.
        /// </summary>
        /// <param name="nodeIndices">The node index sequence.</param>
        /// <param name="neighborCount">The number of node nearest neighbors.</param>
        /// <param name="direction">The direction of the node nearest neighbor pairs.</param>
        /// <returns>
        /// A newly-created <see cref="LinearMosaicStructure"/> object for the specified grid dimensions.
        /// </returns>
        public static LinearMosaicStructure CreateLinear(
            [NotNull] IList<int> nodeIndices, int neighborCount = 1, PairDirection direction = PairDirection.Unknown)
        {
            // The order of nodeIndices gives the order of the nodes along the line.
            return LinearMosaicStructure.CreateFromValues(nodeIndices, neighborCount, direction);
        }
        #endregion
    }
}
