namespace CalneDor.Stitching
{
    using System;
    using Checks = CalneDor.Core.Checks;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;
    using Base;
    using Core;

    /// <summary>
    /// Holds all the information needed to create a stitched mosaic.
    /// </summary>
    public sealed class Mosaic
    {
        #region Constants and Fields

        /// <summary>
        /// The name of the XML element representing <see cref="Mosaic"/> instances.
        /// </summary>
        public const string XmlName = "Mosaic";

        private const string XmlNameIndex = "index";

        private const string XmlNameCanvas = "Canvas";

        private const string XmlNameEdges = "Edges";

        private const string XmlNameFeatures = "Features";

        private const string XmlNameItem = "Item";

        private const string XmlNameEdgeSource = "EdgeSource";

        private const string XmlNameEdgeTarget = "EdgeTarget";

        private const string XmlNameLensModel = "LensModel";

        private const string XmlNameNodes = "Nodes";

        private const string XmlNameOptions = "Options";

        private const string XmlNamePath = "Path";

        private const string XmlNamePictureProvider = "PictureProvider";

        private const string XmlNamePhotometricData = "PhotometricData";

        private const string XmlNameTransforms = "Transforms";

        private readonly MosaicOptions options;

        private readonly PictureProvider pictureProvider;

        private LensModel lensModel;

        private PhotometricData photometricData;

        // Graph where each node contains information about the corresponding image.
        private Dictionary<int, MosaicGraphNode> nodes = new Dictionary<int, MosaicGraphNode>();

        // Source features.
        private Dictionary<int, List<Feature>> features = new Dictionary<int, List<Feature>>();

        // Graph where each edge holds information about the transform between its nodes'
        // corresponding images.
        private Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges = new Dictionary<int, Dictionary<int, MosaicGraphEdge>>();

        // The path contains transformations from the first to the last node/image.
        private List<PathNode> path = new List<PathNode>();

        // The transformations depend on the specific path that was chosen and are meant to be
        // constructed from the edges of the graph.
        private Dictionary<int, Transform> transforms = new Dictionary<int, Transform>();

        private Canvas canvas;

        #endregion

        /// <summary>
        /// This object can be locked for thread safety.
        /// </summary>
        public readonly object SyncRoot = new object();

        #region Properties

        /// <summary>
        /// Gets the stitching options used for creating this mosaic.
        /// </summary>
        /// <value>
        /// A <see cref="MosaicOptions" /> instance.
        /// </value>
        public MosaicOptions Options
        {
            get { return this.options; }
        }

        /// <summary>
        /// Gets the picture provider used for creating this mosaic.
        /// </summary>
        /// <value>
        /// A <see cref="PictureProvider" /> instance.
        /// </value>
        public PictureProvider PictureProvider
        {
            get { return this.pictureProvider; }
        }

        /// <summary>
        /// Gets the nodes of the constructed mosaic graph.
        /// </summary>
        /// <value>
        /// A dictionary of graph nodes, corresponding to loaded images.
        /// </value>
        public Dictionary<int, MosaicGraphNode> Nodes
        {
            get { return this.nodes; }
        }

        /// <summary>
        /// Gets features associated with the graph nodes. Along with edges, holds all information
        /// needed to blend the mosaic. These features may not be the same features as those in
        /// edges.
        /// </summary>
        public Dictionary<int, List<Feature>> Features
        {
            get { return this.features; }
        }

        /// <summary>
        /// Gets the constructed mosaic graph of edges. Edges contain information about inter-node
        /// edges along with the homography between the two nodes and matching features. There may
        /// be edges that are not used during the warping, including edges that were removed by
        /// user or through computation.
        /// </summary>
        public Dictionary<int, Dictionary<int, MosaicGraphEdge>> Edges
        {
            get { return this.edges; }
        }

        /// <summary>
        /// Gets a path that defines the blending order and respective transform and inverse
        /// transform per node (image).
        /// </summary>
        public List<PathNode> Path
        {
            get { return this.path; }
        }

        /// <summary>
        /// Gets the homogeneous transformation matrices for each mosaic (graph) node, expressed in
        /// the camera coordinate space, which can be then applied to a shader.
        /// </summary>
        /// <value>
        /// Empty if the transformations were not yet set.
        /// </value>
        public Dictionary<int, Transform> Transforms
        {
            get { return this.transforms; }
        }

        /// <summary>
        /// Gets the computed lens model whose distortion compensation is applied to the mosaic.
        /// </summary>
        /// <value>
        /// Null if lens model was not computed.
        /// </value>
        public LensModel LensModel
        {
            get { return this.lensModel; }
        }

        /// <summary>
        /// Gets or sets the photometric data that is applied to the mosaic.
        /// </summary>
        /// <value>
        /// Null if photometric data was not computed.
        /// </value>
        public PhotometricData PhotometricData
        {
            get { return this.photometricData; }
            // Unlike SetPhotometricData, this setter accepts null.
            set { this.photometricData = value; }
        }

        /// <summary>
        /// Gets the canvas of the mosaic, defining its source and target spaces.
        /// </summary>
        /// <value>
        /// Null if the canvas was not yet calculated.
        /// </value>
        public Canvas Canvas
        {
            get { return this.canvas; }
        }

        #endregion

        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static Mosaic()
        {
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mosaic"/> class.
        /// </summary>
        /// <param name="options">
        /// The settings for the mosaic creation operation.
        /// </param>
        /// <param name="pictureProvider">
        /// An abstraction for a collection of pictures.
        /// </param>
        public Mosaic(MosaicOptions options, PictureProvider pictureProvider)
        {
            // Only the picture provider is checked here. Options are stored as given.
            Checks.CheckNotNull(pictureProvider);

            this.options = options;
            this.pictureProvider = pictureProvider;
        }

        /// <summary>
        /// Sets graph nodes.
        /// </summary>
        /// <param name="nodes">
        /// Graph nodes.
        /// </param>
        public void SetNodes(IEnumerable<MosaicGraphNode> nodes)
        {
            // ToDictionary throws if two nodes share an Index, so duplicate nodes are rejected
            // before the checks in the other overload run.
            this.SetNodes(nodes.ToDictionary(node => node.Index, node => node));
        }

        /// <summary>
        /// Sets graph nodes.
        /// </summary>
        /// <param name="nodes">
        /// Graph nodes.
        /// </param>
        public void SetNodes(IDictionary<int, MosaicGraphNode> nodes)
        {
            Checks.CheckCollection(nodes);
            foreach (var keyValue in nodes)
            {
                var key = keyValue.Key;
                var node = keyValue.Value;
                // Each key must match its node's Index, so that lookups by key and by node.Index
                // agree.
                Checks.CheckEqual(key, node.Index);
            }

            this.nodes = new Dictionary<int, MosaicGraphNode>(nodes);
        }

        /// <summary>
        /// Sets image source features.
        /// </summary>
        /// <param name="features">
        /// Image source features.
        /// </param>
        public void SetFeatures(Dictionary<int, List<Feature>> features)
        {
            Checks.CheckCollection(features);
            foreach (var keyValue in features)
            {
                var value = keyValue.Value;
                Checks.CheckNotNull(value);
            }

            // The caller's dictionary is stored as is, not copied. Later changes to it by the
            // caller are therefore visible through Features. The other setters take a shallow copy
            // of the outer dictionary.
            this.features = features;
        }

        /// <summary>
        /// Sets graph edges.
        /// </summary>
        /// <param name="edges">
        /// Graph edges.
        /// </param>
        public void SetEdges(IDictionary<int, Dictionary<int, MosaicGraphEdge>> edges)
        {
            Checks.CheckCollection(edges);
            foreach (var keyValue in edges)
            {
                var key = keyValue.Key;
                var value = keyValue.Value;
                // An edge source is accepted only if features are already set for that node index.
                // Call SetFeatures before SetEdges.
                Checks.CheckTrue(this.features.ContainsKey(key));
                Checks.CheckNotNull(value);
                foreach (var keyValue2 in value)
                {
                    var key2 = keyValue2.Key;
                    var value2 = keyValue2.Value;
                    Checks.CheckNotNull(value2);
                    // The inner key must equal the edge's target index, so a lookup by target
                    // returns an edge that points to that target.
                    Checks.CheckEqual(key2, value2.IndexNodeTarget);
                }
            }

            // This copies only the outer dictionary. The inner per-source dictionaries and the
            // edges themselves are still shared with the caller.
            this.edges = new Dictionary<int, Dictionary<int, MosaicGraphEdge>>(edges);
        }

        /// <summary>
        /// Sets nodes of the graph path.
        /// </summary>
        /// <param name="path">
        /// An ordered collection of graph path nodes.
        /// </param>
        public void SetPath(IList<PathNode> path)
        {
            Checks.CheckCollection(path);
            for (var index = 0; index < path.Count; ++index)
            {
                var node = path[index];
                // Exactly the first path entry must be marked as the first node. Any later entry
                // with the flag set is rejected.
                if (index == 0)
                {
                    Checks.CheckTrue(node.IsFirstNode);
                }
                else
                {
                    Checks.CheckFalse(node.IsFirstNode);
                }
            }

            this.path = new List<PathNode>(path);
        }

        /// <summary>
        /// Sets mosaic transforms.
        /// </summary>
        /// <param name="transforms">
        /// A collection of graph transforms, keyed by graph node index.
        /// </param>
        /// <param name="convert">
        /// Specify true if the transforms should be inverted.
        /// </param>
        public void SetTransforms(IDictionary<int, Transform> transforms, bool convert = true)
        {
            Checks.CheckCollection(transforms);
            foreach (var keyValue in transforms)
            {
                var indexNode = keyValue.Key;
                var transform = keyValue.Value;
                // Node indices must be non-negative because callers use them to index arrays sized
                // by the largest node index.
                Checks.CheckTrue(indexNode >= 0);
                Checks.CheckNotNull(transform);
            }

            // When convert is true, every transform is replaced by its inverse before being
            // stored. When it is false, the transforms are stored as given in a shallow copy.
            if (convert)
            {
                this.transforms = transforms
                    .Select(keyValue => new { Index = keyValue.Key, Transform = keyValue.Value.GetInverse() })
                    .ToDictionary(item => item.Index, item => item.Transform);
            }
            else
            {
                this.transforms = new Dictionary<int, Transform>(transforms);
            }
        }

        /// <summary>
        /// Sets lens model.
        /// </summary>
        /// <param name="lensModel">
        /// Lens model.
        /// </param>
        public void SetLensModel(LensModel lensModel)
        {
            Checks.CheckNotNull(lensModel);
            this.lensModel = lensModel;
        }

        /// <summary>
        /// Sets photometric data.
        /// </summary>
        /// <param name="photometricData">
        /// Photometric data.
        /// </param>
        public void SetPhotometricData(PhotometricData photometricData)
        {
            Checks.CheckNotNull(photometricData);
            this.photometricData = photometricData;
        }

        /// <summary>
        /// Sets canvas.
        /// </summary>
        /// <param name="canvas">
        /// Canvas.
        /// </param>
        public void SetCanvas(Canvas canvas)
        {
            Checks.CheckNotNull(canvas);
            this.canvas = canvas;
        }

        /// <summary>
        /// Combines graph indices into a single index.
        /// </summary>
        /// <param name="indexA">
        /// Graph index A.
        /// </param>
        /// <param name="indexB">
        /// Graph index B.
        /// </param>
        /// <returns>
        /// A combined index.
        /// </returns>
        public static uint CombineIndices(ushort indexA, ushort indexB)
        {
            // Packs A into the high 16 bits and B into the low 16 bits, so each pair maps to a
            // distinct value and SplitIndices can reverse it. For example, A = 3 and B = 5 give
            // 0x00030005, which is 196613. The order matters: (3, 5) and (5, 3) give different
            // results.
            return ((uint)indexA << 16) | indexB;
        }

        /// <summary>
        /// Gets a mapping between custom image (node) indices and canonical indices.
        /// </summary>
        /// <param name="indicesSource">
        /// Custom image (node) indices.
        /// </param>
        /// <param name="mapIndicesCanonical">
        /// A map from custom indices to canonical indices.
        /// </param>
        /// <param name="mapIndicesSource">
        /// A map from canonical indices to custom indices.
        /// </param>
        public static void GetCanonicalMaps(
            IList<int> indicesSource,
            out Dictionary<int, int> mapIndicesCanonical,
            out Dictionary<int, int> mapIndicesSource)
        {
            Checks.CheckNotNull(indicesSource);
            // Duplicate source indices are rejected. Without this check, Add would throw partway
            // through and leave both maps half filled.
            var equal = indicesSource.Distinct().Count() == indicesSource.Count;
            Checks.CheckTrue(equal);
            var length = indicesSource.Count;
            mapIndicesCanonical = new Dictionary<int, int>(length);
            mapIndicesSource = new Dictionary<int, int>(length);
            // The canonical index is the position in the input list. For example, source indices
            // [7, 2, 9] map to 7→0, 2→1 and 9→2, and the reverse map holds 0→7, 1→2 and 2→9.
            for (var index = 0; index < length; ++index)
            {
                var indexSource = indicesSource[index];
                mapIndicesCanonical.Add(indexSource, index);
                mapIndicesSource.Add(index, indexSource);
            }
        }

        /// <summary>
        /// Gets a simple edge adjacency matrix.
        /// </summary>
        public static bool[,] GetSimpleAdjacencyMatrix(
            Dictionary<int, MosaicGraphNode> nodes,
            Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges)
        {
            Checks.CheckCollection(nodes);
            Checks.CheckCollection(edges);
            foreach (var keyValue in edges)
            {
                var indexSource = keyValue.Key;
                var featuresSource = keyValue.Value;
                // Both endpoints of every edge must be known nodes, so the matrix writes below
                // stay within bounds.
                Checks.CheckTrue(nodes.ContainsKey(indexSource));
                foreach (var key in featuresSource.Keys)
                {
                    Checks.CheckTrue(nodes.ContainsKey(key));
                }
            }

            // The matrix is sized by the largest node index, not by the node count. For example,
            // nodes {0, 4} give a 5 by 5 matrix. Node keys must be non-negative.
            var matrixSize = nodes.Keys.Max() + 1;
            var matrix = new bool[matrixSize, matrixSize];
            for (var index = 0; index < matrixSize; ++index)
            {
                for (var index2 = 0; index2 < matrixSize; ++index2)
                {
                    matrix[index, index2] = false;
                }
            }

            // Each edge is marked in both directions, so the matrix is symmetric even when an edge
            // is stored only one way.
            foreach (var keyValue in edges)
            {
                var indexSource = keyValue.Key;
                var edgesSource = keyValue.Value;
                foreach (var keyValue2 in edgesSource)
                {
                    var indexTarget = keyValue2.Key;
                    matrix[indexSource, indexTarget] = true;
                    matrix[indexTarget, indexSource] = true;
                }
            }

            return matrix;
        }

        /// <summary>
        /// Gets an edge adjacency matrix that contains the matching feature weights.
        /// </summary>
        public static int[,] GetWeightAdjacencyMatrix(
            Dictionary<int, MosaicGraphNode> nodes,
            Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges)
        {
            Checks.CheckCollection(nodes);
            Checks.CheckCollection(edges);
            foreach (var keyValue in edges)
            {
                var indexSource = keyValue.Key;
                var featuresSource = keyValue.Value;
                Checks.CheckTrue(nodes.ContainsKey(indexSource));
                foreach (var key in featuresSource.Keys)
                {
                    Checks.CheckTrue(nodes.ContainsKey(key));
                }
            }

            // Sized as in GetSimpleAdjacencyMatrix, that is, the largest node index plus one.
            var matrixSize = nodes.Keys.Max() + 1;
            var matrix = new int[matrixSize, matrixSize];
            for (var index = 0; index < matrixSize; ++index)
            {
                for (var index2 = 0; index2 < matrixSize; ++index2)
                {
                    matrix[index, index2] = 0;
                }
            }

            // The weight is the number of correspondences on the edge. If both directions of a
            // pair are stored, whichever is visited last sets both cells.
            foreach (var keyValue in edges)
            {
                var indexSource = keyValue.Key;
                var edgesSource = keyValue.Value;
                foreach (var keyValue2 in edgesSource)
                {
                    var indexTarget = keyValue2.Key;
                    var edge = keyValue2.Value;
                    var featureCount = edge.Correspondences.Count;
                    matrix[indexSource, indexTarget] = featureCount;
                    matrix[indexTarget, indexSource] = featureCount;
                }
            }

            return matrix;
        }

        /// <summary>
        /// Gets the forward node indices of a graph path along with the inverse mapping from node
        /// indices to path positions.
        /// </summary>
        /// <param name="nodes">
        /// Graph nodes.
        /// </param>
        /// <param name="path">
        /// An ordered collection of graph path nodes.
        /// </param>
        /// <param name="pathForwardCurrent">
        /// The current node index per path position.
        /// </param>
        /// <param name="pathForwardPrevious">
        /// The previous node index per path position.
        /// </param>
        /// <param name="pathInverse">
        /// The path position per node index.
        /// </param>
        public static void GetInversePath(
            Dictionary<int, MosaicGraphNode> nodes,
            List<PathNode> path,
            out int[] pathForwardCurrent,
            out int[] pathForwardPrevious,
            out int[] pathInverse)
        {
            Checks.CheckCollection(nodes);
            Checks.CheckCollection(path);
            // The first node's previous index is not checked, because it has no predecessor.
            foreach (var node in path)
            {
                Checks.CheckTrue(nodes.ContainsKey(node.IndexCurrent));
                if (node.IsFirstNode)
                {
                    continue;
                }

                Checks.CheckTrue(nodes.ContainsKey(node.IndexPrevious));
            }

            // All three arrays are sized by the largest node index plus one. The forward arrays
            // are filled only up to the path length, and the remaining entries stay 0. Nodes that
            // do not appear on the path also read position 0 in pathInverse.
            var indexCount = nodes.Keys.Max() + 1;
            pathForwardCurrent = new int[indexCount];
            pathForwardPrevious = new int[indexCount];
            pathInverse = new int[indexCount];
            for (var index = 0; index < path.Count; ++index)
            {
                var node = path[index];
                pathForwardCurrent[index] = node.IndexCurrent;
                pathForwardPrevious[index] = node.IndexPrevious;
                // If a node appears more than once on the path, its last position wins.
                pathInverse[node.IndexCurrent] = index;
            }
        }

        /// <summary>
        /// Splits a combined index into source and target/current and target/previous indices.
        /// </summary>
        /// <param name="indexAB">
        /// Combined index.
        /// </param>
        /// <param name="indexA">
        /// Source index.
        /// </param>
        /// <param name="indexB">
        /// Target or previous index.
        /// </param>
        public static void SplitIndices(uint indexAB, out ushort indexA, out ushort indexB)
        {
            // This reverses CombineIndices. The upper 16 bits give A and the lower 16 bits give B,
            // so 196613 splits back into 3 and 5.
            indexA = (ushort)(indexAB >> 16);
            indexB = (ushort)(indexAB & 0xffff);
        }

        /// <summary>
        /// Determines whether a homography between two nodes exists.
        /// </summary>
        /// <param name="edges">
        /// A dictionary of destination image indices and edge.
        /// </param>
        /// <param name="indexSource">
        /// Source index.
        /// </param>
        /// <param name="indexTarget">
        /// Target index.
        /// </param>
        /// <param name="transform">
        /// Transform.
        /// </param>
        /// <returns>
        /// True if successful, otherwise false.
        /// </returns>
        public static bool TryGetTransform(
            ReadOnlyDictionary<int, ReadOnlyDictionary<int, MosaicGraphEdge>> edges,
            int indexSource,
            int indexTarget,
            out Transform transform)
        {
            Checks.CheckNotNull(edges);
            Checks.CheckTrue(indexSource >= 0);
            Checks.CheckTrue(indexTarget >= 0);
            // First looks for the edge stored in the requested direction. If it is found, its
            // transform is returned unchanged.
            if (edges.ContainsKey(indexSource))
            {
                var edgesDestinations = edges[indexSource];
                if (edgesDestinations.ContainsKey(indexTarget))
                {
                    transform = edgesDestinations[indexTarget].Transform;
                    return true;
                }
            }

            // Otherwise looks for an edge stored in the opposite direction, from target to source,
            // and returns its inverse.
            foreach (var keyValue in edges)
            {
                var indexSource2 = keyValue.Key;
                var edgesDestinations = keyValue.Value;
                if (indexSource2 != indexTarget)
                {
                    continue;
                }

                if (edgesDestinations.ContainsKey(indexSource))
                {
                    transform = edgesDestinations[indexSource].Transform.GetInverse();
                    return true;
                }

                // The search stops at the first outer key equal to the target. If that entry has
                // no edge back to the source, the result is false and the remaining entries are
                // not examined.
                transform = null;
                return false;
            }

            // Reached when no outer key equals the target. This also covers an empty edge
            // dictionary.
            transform = null;
            return false;
        }

        /// <summary>
        /// Creates a <see cref="Mosaic"/> object from its XML representation.
        /// </summary>
        /// <param name="element">
        /// The XML element object.
        /// </param>
        /// <returns>
        /// A <see cref="Mosaic"/> instance.
        /// </returns>
        public static Mosaic FromXml(XElement element)
        {
            Checks.CheckNotNull(element);
            // The options and picture provider elements are required. The other sections are
            // optional and are loaded only when present.
            var options = MosaicOptions.FromXml(
                element.Element(XmlNameOptions).Element(MosaicOptions.XmlName));
            var pictureProvider = PictureProvider.FromXml(
                element.Element(XmlNamePictureProvider).Element(PictureProvider.XmlName));
            var result = new Mosaic(options, pictureProvider);
            var xmlNodes = element.Element(XmlNameNodes);
            if (xmlNodes != null)
            {
                var nodes = xmlNodes
                    .Elements("Item")
                    .Select(
                        item => new 
                        { 
                            Index = XmlConversions.ToInt32(item.Attribute("index").Value),
                            Node = MosaicGraphNode.FromXml(item.Element(MosaicGraphNode.XmlName))
                        })
                    .ToDictionary(item => item.Index, item => item.Node);
                result.SetNodes(nodes);
            }

            var xmlFeatures = element.Element(XmlNameFeatures);
            if (xmlFeatures != null)
            {
                var features = xmlFeatures
                    .Elements("Item")
                    .Select(item => 
                    {
                        var index = XmlConversions.ToInt32(item.Attribute("index").Value);
                        // Each feature receives its node index and its position within that node's
                        // list, in document order.
                        var features2 = item.Elements("Feature").Select((xmlFeature, position) => Feature.FromXml(xmlFeature, index, position)).ToList();
                        return new { Index = index, Features = features2 };
                    })
                    .ToDictionary(
                        item => item.Index,
                        item => item.Features);
                result.SetFeatures(features);
            }

            // Edges are loaded after features because SetEdges requires every source key to
            // already be present in the feature dictionary. Reordering these blocks would make a
            // saved mosaic with edges fail to load.
            var xmlEdges = element.Element("Edges");
            if (xmlEdges != null)
            {
                var edges = xmlEdges
                    .Elements("Edges")
                    .Select(
                        item =>
                        {
                            var index = XmlConversions.ToInt32(item.Attribute("index").Value);
                            var edges2 = item.Elements("Item").Select(
                                edgeItem => new 
                                {
                                    Index = XmlConversions.ToInt32(edgeItem.Attribute("index").Value),
                                    Edge = MosaicGraphEdge.FromXml(edgeItem.Element("Edge"))
                                })
                                .ToDictionary(edgeItem => edgeItem.Index, edgeItem => edgeItem.Edge);
                            return new { Index = index, Edges = edges2 };
                        })
                    .ToDictionary(item => item.Index, item => item.Edges);
                result.SetEdges(edges);
            }

            var xmlPath = element.Element(XmlNamePath);
            if (xmlPath != null)
            {
                // Path order follows the document order of the PathNode elements, and SetPath
                // checks that only the first of them is marked as first.
                var path = xmlPath.Elements("PathNode").Select(PathNode.FromXml).ToArray();
                result.SetPath(path);
            }

            var xmlTransforms = element.Element(XmlNameTransforms);
            if (xmlTransforms != null)
            {
                var transforms = xmlTransforms
                    .Elements("Item")
                    .Select(
                        item => new 
                        { 
                            Index = XmlConversions.ToInt32(item.Attribute("index").Value),
                            Transform = Transform.FromXml(item.Element(Transform.XmlName))
                        })
                    .ToDictionary(item => item.Index, item => item.Transform);
                // Transforms are stored as saved, without inversion, so a round trip through ToXml
                // keeps them unchanged.
                result.SetTransforms(transforms, false);
            }

            var xmlLensModel = element.Element(XmlNameLensModel);
            if (xmlLensModel != null)
            {
                result.SetLensModel(
                    LensModel.FromXml(xmlLensModel.Element(LensModel.XmlName)));
            }

            var xmlPhotometricData = element.Element(XmlNamePhotometricData);
            if (xmlPhotometricData != null)
            {
                result.SetPhotometricData(
                    PhotometricData.FromXml(
                        xmlPhotometricData.Element(PhotometricData.XmlName)));
            }

            var xmlCanvas = element.Element(XmlNameCanvas);
            if (xmlCanvas != null)
            {
                result.SetCanvas(Canvas.FromXml(xmlCanvas.Element(Canvas.XmlName)));
            }

            return result;
        }

        /// <summary>
        /// Converts the object its XML representation.
        /// </summary>
        /// <returns>
        /// An XML representation.
        /// </returns>
        public XElement ToXml()
        {
            var result = new XElement(XmlName);
            result.Add(new XElement(XmlNameOptions, this.Options.ToXml()));
            result.Add(new XElement(XmlNamePictureProvider, this.PictureProvider.ToXml()));
            // Empty collections and null members are omitted, and FromXml treats a missing section
            // as unset.
            if (this.Nodes.Any())
            {
                result.Add(
                    new XElement(XmlNameNodes, 
                        this.Nodes.Select(keyValue => new XElement("Item",
                            new XAttribute("index", XmlConversions.ToXmlString(keyValue.Key)), keyValue.Value.ToXml()))));
            }

            if (this.Features.Any())
            {
                result.Add(
                    new XElement(
                        XmlNameFeatures,
                        this.Features.Select(keyValue => new XElement(
                            "Item",
                            new XAttribute("index", XmlConversions.ToXmlString(keyValue.Key)),
                            keyValue.Value.Select(feature => feature.ToXml())))));
            }

            if (this.Edges.Any())
            {
                // Each source node becomes an Edges element with its index. Each of its targets
                // becomes an Item element keyed by the target index, matching the layout FromXml
                // reads.
                result.Add(new XElement(XmlNameEdges, this.Edges.Select(keyValue => new XElement("Edges", new XAttribute("index", XmlConversions.ToXmlString(keyValue.Key)), keyValue.Value.Select(edgeKeyValue => new XElement("Item", new XAttribute("index", XmlConversions.ToXmlString(edgeKeyValue.Key)), edgeKeyValue.Value.ToXml()))))));
            }

            if (this.path.Any())
            {
                result.Add(
                    new XElement(XmlNamePath, this.path.Select(node => node.ToXml())));
            }

            if (this.Transforms.Any())
            {
                result.Add(
                    new XElement(
                        XmlNameTransforms,
                        this.Transforms.Select(keyValue => new XElement(
                            "Item",
                            new XAttribute("index", XmlConversions.ToXmlString(keyValue.Key)), keyValue.Value.ToXml()))));
            }

            if (this.lensModel != null)
            {
                result.Add(
                    new XElement(
                        XmlNameLensModel, this.lensModel.ToXml()));
            }

            if (this.photometricData != null)
            {
                result.Add(
                    new XElement(
                        XmlNamePhotometricData, this.photometricData.ToXml()));
            }

            if (this.canvas != null)
            {
                result.Add(
                    new XElement(
                        XmlNameCanvas, this.Canvas.ToXml()));
            }

            return result;
        }
    }
}
