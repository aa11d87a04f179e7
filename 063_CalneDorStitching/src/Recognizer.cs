/*
 * Defines the shared base for recognizers that link mosaic pictures by matched features, together
 * with a factory that picks the concrete recognizer. A subclass calls EstimateTransform for a pair
 * of node indices: a local estimator fits a transform and lens model to the candidate
 * correspondences, and CheckCorrespondences can then reject the pair unless enough filtered
 * matches remain. Node, feature and edge dictionaries are keyed by node index and shared with
 * subclasses through protected properties. Two static debug helpers write PNG images showing
 * correspondences for one pair or for every edge leaving each node.
 */
using CalneDor.Base;
using Checks = CalneDor.Core.Checks;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Color = System.Drawing.Color;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Drawing.Drawing2D;
using System.Linq;

namespace CalneDor.Stitching
{
    #region Recognizer

    /// <summary>
    /// Base class for recognition processes.
    /// </summary>
    public abstract class Recognizer : SimpleJob
    {
        /// <summary>
        /// Used together in CheckCorrespondences: a pair passes only when twice the filtered count
        /// exceeds 8 plus 0.3 times twice the count of matches that land inside the source picture.
        /// </summary>
        private const double c_QuorumMinimal = 8;
        private const double c_QuorumCoefficient = 0.3;

        /// <summary>
        /// Keyed by source node index, then target node index, as DebugDrawEdges reads it; the
        /// setter rejects null, so this is never null.
        /// </summary>
        private Dictionary<int, Dictionary<int, MosaicGraphEdge>> m_Edges = new Dictionary<int, Dictionary<int, MosaicGraphEdge>>();

        public Dictionary<int, Dictionary<int, MosaicGraphEdge>> Edges
        {
            get { return m_Edges; }
            protected set
            {
                Checks.CheckNotNull(value);
                m_Edges = value;
            }
        }

        private readonly Transform m_Transform;
        private readonly LensModel m_LensModel;
        private readonly PictureProvider m_PictureProvider;
        /// <summary>
        /// Both maps are keyed by node index; EstimateTransform and CheckCorrespondences index them
        /// directly, so every index they receive must be present.
        /// </summary>
        private readonly Dictionary<int, MosaicGraphNode> m_Nodes;
        private readonly Dictionary<int, List<Feature>> m_Features;

        protected PictureProvider PictureProvider { get { return m_PictureProvider; } }
        protected Dictionary<int, MosaicGraphNode> Nodes { get { return m_Nodes; } }
        protected Dictionary<int, List<Feature>> Features { get { return m_Features; } }


        /// <summary>
        /// Creates instance of specified type.
        /// </summary>
        public static Recognizer FromType(RecognizerType type,
                                          Transform transform,
                                          LensModel lensModel,
                                          PictureProvider pictureProvider,
                                          Dictionary<int, MosaicGraphNode> nodes,
                                          Dictionary<int, List<Feature>> features)
        {
            // Transform, nodes and features are validated here, but lensModel and pictureProvider
            // are passed on unchecked.
            Checks.CheckNotNull(transform); Checks.CheckCollection(nodes); Checks.CheckCollection(features);

            switch (type)
            {
                case RecognizerType.Pairwise: return new PairwiseRecognizer(transform, lensModel, pictureProvider, nodes, features);
                case RecognizerType.General: return new GeneralRecognizer(transform, lensModel, pictureProvider, nodes, features);
                // Any type value without a case here, such as a cast integer, ends in an exception
                // rather than a null result.
                default: throw new ApplicationException(string.Format(ResourceStrings.Recognizer_BaseEstimatorType_not_recognized, type));
            }
        }

        /// <summary>
        /// Runs once before the first use of the type, so a failed license check stops any
        /// recognizer from being created.
        /// </summary>
        static Recognizer() { Licensing.Checks.CheckLicense(60); }

        protected Recognizer(Transform transform,
                             LensModel lensModel,
                             PictureProvider pictureProvider,
                             Dictionary<int, MosaicGraphNode> nodes,
                             Dictionary<int, List<Feature>> features)
        {
            m_Transform = transform;
            m_LensModel = lensModel;
            m_PictureProvider = pictureProvider;
            m_Nodes = nodes;
            m_Features = features;
        }

        protected bool EstimateTransform(object data,
                                         int indexNodeSource,
                                         int indexNodeTarget,
                                         List<Correspondence> correspondences,
                                         out Transform transformEstimated,
                                         out LensModel lensModelEstimated,
                                         out List<Correspondence> correspondencesFiltered)
        {
            // The untyped data must be a RecognizerData, otherwise the cast throws; it selects the
            // estimator type, its settings and whether the quorum check runs.
            RecognizerData recognizerData = (RecognizerData)data;
            // A new estimator is built on every call, so no estimator state carries over between
            // node pairs.
            LocalEstimator estimator = LocalEstimator.FromType(recognizerData.LocalEstimatorType);
            estimator.Data = recognizerData.LocalEstimatorData;

            // The current transform and lens model serve as the starting model; the outputs are
            // assigned by the estimator even when the quorum check later returns false.
            if (!estimator.EstimateTransform(m_Transform,
                                             m_LensModel,
                                             m_Nodes[indexNodeSource],
                                             m_Features[indexNodeSource],
                                             m_Features[indexNodeTarget],
                                             correspondences,
                                             out transformEstimated,
                                             out lensModelEstimated,
                                             out correspondencesFiltered))
            {
                return false;
            }

            // The full candidate list and the filtered list are both passed, because the quorum
            // compares how many matches survived against how many could appear in the picture.
            if (recognizerData.CheckCorrespondences &&
                !CheckCorrespondences(indexNodeSource, indexNodeTarget, transformEstimated, lensModelEstimated, correspondences, correspondencesFiltered))
            {
                return false;
            }

            return true;
        }

        private bool CheckCorrespondences(int indexSource,
                                          int indexTarget,
                                          Transform transform,
                                          LensModel lensModel,
                                          IEnumerable<Correspondence> allCorrespondences,
                                          ICollection<Correspondence> filteredCorrespondences)
        {
            // Bounds below come from the node at indexSource, so projected points are tested
            // against the source picture's width and height.
            MosaicGraphNode target = m_Nodes[indexSource];

            int appeared = 0;
            Transform inverseTransform = transform.GetInverse();
            // A transform with no inverse cannot project points back, so the pair is rejected
            // outright.
            if (inverseTransform == null) return false;
            List<Feature> features = m_Features[indexTarget];

            // Each target feature is passed through the inverse lens model, the inverse transform
            // and the forward lens model to find where it falls in the source picture.
            foreach (Correspondence correspondence in allCorrespondences)
            {
                Point location = features[correspondence.IndexFeatureTarget].Location; // Undistorted coordinates
                Point undistortedLocation = lensModel.TransformPointInverse(location); // Distorted coordinates
                undistortedLocation = inverseTransform.TransformPoint(undistortedLocation); // Transformed...
                undistortedLocation = lensModel.TransformPointForward(undistortedLocation); // ...and distorted back
                // Bounds are strict, so a point exactly on row or column 0, or at the width or
                // height, is not counted; each point inside adds 2.
                if (undistortedLocation.X > 0 && undistortedLocation.Y > 0 &&
                    undistortedLocation.X < target.PictureWidth && undistortedLocation.Y < target.PictureHeight) appeared += 2;
            }

            // With 40 candidates all inside, appeared is 80 and the threshold is 8 + 24 = 32; 16
            // filtered matches give 32 and fail, 17 give 34 and pass.
            int hits = filteredCorrespondences.Count * 2;

            // Simple check just evaluates correspondences quorum.

            return (hits > c_QuorumMinimal + c_QuorumCoefficient * appeared);
        }

        protected static void DebugDrawCorrespondences(PictureProvider pictureProvider,
                                                       MosaicGraphNode graphNodeSource,
                                                       MosaicGraphNode graphNodeTarget,
                                                       List<Feature> featuresSource,
                                                       List<Feature> featuresTarget,
                                                       IEnumerable<Correspondence> correspondences,
                                                       string suffix)
        {
            // Scale goes by ref into both loads, and the value left after the second load is the
            // one applied to feature coordinates below.
            double scale = DebugUtils.ImageScaling;
            SpatialPicture pictureA = (SpatialPicture)pictureProvider.LoadPicture(graphNodeSource.Index, graphNodeSource.PictureSize, BitDepth.Bpp8, ref scale, null);
            SpatialPicture pictureB = (SpatialPicture)pictureProvider.LoadPicture(graphNodeTarget.Index, graphNodeTarget.PictureSize, BitDepth.Bpp8, ref scale, null);
            Bitmap bitmapA = pictureA.ToBitmap();
            Bitmap bitmapB = pictureB.ToBitmap();
            // The canvas holds both pictures side by side, wide enough for both and as tall as the
            // taller one.
            Bitmap bitmapBig = new Bitmap(bitmapA.Width + bitmapB.Width, Math.Max(bitmapA.Height, bitmapB.Height), PixelFormat.Format32bppArgb);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmapBig);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.DrawImage(bitmapA, new Rectangle(0, 0, bitmapA.Width, bitmapA.Height), 0, 0, bitmapA.Width, bitmapA.Height, GraphicsUnit.Pixel);
            graphics.DrawImage(bitmapB, new Rectangle(bitmapA.Width, 0, bitmapB.Width, bitmapB.Height), 0, 0, bitmapB.Width, bitmapB.Height, GraphicsUnit.Pixel);

            foreach (Correspondence correspondence in correspondences)
            {
                Point pointA = featuresSource[correspondence.IndexFeatureSource].Location;
                Point pointB = featuresTarget[correspondence.IndexFeatureTarget].Location;
                // Feature locations are scaled to match the loaded pictures, and the target end is
                // shifted right by the first picture's width.
                graphics.DrawLine(Pens.Red, (float)(pointA.X * scale), (float)(pointA.Y * scale), (float)(pointB.X * scale) + bitmapA.Width, (float)(pointB.Y * scale));
            }

            graphics.Dispose();
            // The file name comes from a resource format filled with the source index, target
            // index and caller's suffix.
            bitmapBig.Save(string.Format(DebugUtils.Path + ResourceStrings.Recognizer_Format_Correspondences, graphNodeSource.Index, graphNodeTarget.Index, suffix), ImageFormat.Png);
            bitmapBig.Dispose();
            bitmapA.Dispose();
            bitmapB.Dispose();
            pictureA.Dispose();
            pictureB.Dispose();
        }

        protected static void DebugDrawEdges(PictureProvider pictureProvider,
                                             Dictionary<int, MosaicGraphNode> nodes,
                                             Dictionary<int, List<Feature>> features,
                                             IDictionary<int, Dictionary<int, MosaicGraphEdge>> edges)
        {
            // The painter lays out every node picture on one grid at the debug scale and reports
            // the canvas size and each picture's offset.
            GridImagePainter htmlFlow = new GridImagePainter(pictureProvider, nodes.Values.ToDictionary(n => n.Index, n => n.PictureSize), DebugUtils.ImageScaling);
            IntegerSize imageSize = htmlFlow.CanvasSize;
            Bitmap bitmapBig = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppArgb);
            var graphics = System.Drawing.Graphics.FromImage(bitmapBig);
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            // One canvas is reused: for each source node it is cleared, the grid is repainted,
            // that node's edges are drawn, and a PNG is saved.
            foreach (int indexA in nodes.Keys)
            {
                // Nodes with no outgoing edge entry produce no image.
                Dictionary<int, MosaicGraphEdge> sourceEdges; if (!edges.TryGetValue(indexA, out sourceEdges)) continue;
                List<Feature> featuresA = features[indexA];
                graphics.Clear(Color.Black);
                htmlFlow.Draw(graphics);

                foreach (var targetEdges in sourceEdges)
                {
                    int indexB = targetEdges.Key;
                    MosaicGraphEdge edge = targetEdges.Value;
                    List<Feature> featuresB = features[indexB];
                    int xA, yA, xB, yB;
                    htmlFlow.GetImageLocation(indexA, out xA, out yA);
                    htmlFlow.GetImageLocation(indexB, out xB, out yB);

                    foreach (Correspondence correspondence in edge.Correspondences)
                    {
                        Point pointA = featuresA[correspondence.IndexFeatureSource].Location;
                        Point pointB = featuresB[correspondence.IndexFeatureTarget].Location;
                        // Points are scaled to the grid's debug scale and then moved by the
                        // picture's grid offset, so both ends of a line land on the right tiles.
                        pointA = pointA.MultiplyHomogeneous(DebugUtils.ImageScaling).Add(xA, yA, 0);
                        pointB = pointB.MultiplyHomogeneous(DebugUtils.ImageScaling).Add(xB, yB, 0);

                        graphics.DrawLine(Pens.Red, pointA.ToFloatingPoint(false).ToGdipPoint(), pointB.ToFloatingPoint(false).ToGdipPoint());
                    }
                }

                // One file per source node, named from its index, so a later run with the same
                // path and index overwrites it.
                bitmapBig.Save(string.Format(DebugUtils.Path + ResourceStrings.Recognizer_Format_Edges, indexA), ImageFormat.Png);
            }

            // Graphics and canvas are released only after the loop, because every node's image is
            // drawn on the same bitmap.
            graphics.Dispose();
            bitmapBig.Dispose();
        }
    }

    #endregion
}
