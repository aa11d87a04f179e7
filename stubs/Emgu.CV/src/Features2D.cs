// Stand-in for Emgu.CV.Cuda.CudaORBDetector, Emgu.CV.Features2D (ORB.ScoreType, BFMatcher,
// Features2DToolbox): no CUDA device here, so the ORB detector runs OpenCV's CPU ORB with the same
// parameters; matching and the match filters are written from how the callers use them.
using System;
using System.Collections.Generic;
using System.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Util;

namespace Emgu.CV.Features2D
{
    public class ORB
    {
        public enum ScoreType { Harris = 0, Fast = 1 }
    }

    public class BFMatcher : IDisposable
    {
        readonly OpenCvSharp.BFMatcher m_matcher;

        public BFMatcher(DistanceType distanceType, bool crossCheck)
        {
            m_matcher = new OpenCvSharp.BFMatcher((OpenCvSharp.NormTypes)distanceType, crossCheck);
        }

        /// <summary>Adds train descriptors (the model).</summary>
        public void Add(IInputArray descriptors) { m_matcher.Add(new[] { descriptors.CvMat }); }

        public void KnnMatch(IInputArray queryDescriptors, VectorOfVectorOfDMatch matches, int k, IInputArray mask, bool compactResult)
        {
            matches.Matches.Clear();
            matches.Matches.AddRange(m_matcher.KnnMatch(queryDescriptors.CvMat, k, null, compactResult));
        }

        public void Dispose() { m_matcher.Dispose(); }
    }

    /// <summary>
    /// Filters over knn matches; the mask holds one byte per query descriptor, 0 = rejected.
    /// In the matches the query side is the observed image and the train side the model.
    /// </summary>
    public static class Features2DToolbox
    {
        /// <summary>Ratio test: keeps a match when its best distance is below threshold × the second best.</summary>
        public static void VoteForUniqueness(VectorOfVectorOfDMatch matches, double uniquenessThreshold, Mat mask)
        {
            var m = mask.CvMat;
            for (int i = 0; i < matches.Size; i++)
            {
                var pair = matches.Matches[i];
                if (m.At<byte>(i, 0) == 0) continue;
                if (pair.Length < 2) { if (pair.Length == 0) m.Set<byte>(i, 0, 0); continue; }
                if (pair[0].Distance >= uniquenessThreshold * pair[1].Distance)
                    m.Set<byte>(i, 0, 0);
            }
        }

        /// <summary>
        /// Votes the scale ratio (log base scaleIncrement) and rotation (rotationBins bins over 360°)
        /// of every kept match; matches outside the bins holding at least half the best bin's votes
        /// are rejected. Returns the number of matches kept.
        /// </summary>
        public static int VoteForSizeAndOrientation(VectorOfKeyPoint modelKeyPoints, VectorOfKeyPoint observedKeyPoints,
                                                    VectorOfVectorOfDMatch matches, Mat mask, double scaleIncrement, int rotationBins)
        {
            var m = mask.CvMat;
            var bins = new Dictionary<(int, int), List<int>>();
            for (int i = 0; i < matches.Size; i++)
            {
                if (m.At<byte>(i, 0) == 0 || matches.Matches[i].Length == 0) continue;
                var d = matches.Matches[i][0];
                var model = modelKeyPoints.Points[d.TrainIdx];
                var observed = observedKeyPoints.Points[d.QueryIdx];
                int scaleBin = (int)Math.Floor(Math.Log(observed.Size / model.Size) / Math.Log(scaleIncrement) + 0.5);
                double rot = observed.Angle - model.Angle;
                rot = ((rot % 360) + 360) % 360;
                int rotBin = (int)(rot / (360.0 / rotationBins)) % rotationBins;
                var key = (scaleBin, rotBin);
                if (!bins.TryGetValue(key, out var list)) bins[key] = list = new List<int>();
                list.Add(i);
            }
            if (bins.Count == 0) return 0;
            int max = bins.Values.Max(l => l.Count);
            var keep = new HashSet<int>(bins.Values.Where(l => l.Count * 2 >= max).SelectMany(l => l));
            int count = 0;
            for (int i = 0; i < matches.Size; i++)
            {
                if (keep.Contains(i)) count++;
                else m.Set<byte>(i, 0, 0);
            }
            return count;
        }

        /// <summary>RANSAC homography mapping model points onto observed points, or null with fewer than 4 kept matches.</summary>
        public static Mat GetHomographyMatrixFromMatchedFeatures(VectorOfKeyPoint model, VectorOfKeyPoint observed,
                                                                 VectorOfVectorOfDMatch matches, Mat mask, double ransacReprojThreshold)
        {
            var src = new List<OpenCvSharp.Point2d>();
            var dst = new List<OpenCvSharp.Point2d>();
            for (int i = 0; i < matches.Size; i++)
            {
                if (mask.CvMat.At<byte>(i, 0) == 0 || matches.Matches[i].Length == 0) continue;
                var d = matches.Matches[i][0];
                var p = model.Points[d.TrainIdx].Pt; var q = observed.Points[d.QueryIdx].Pt;
                src.Add(new OpenCvSharp.Point2d(p.X, p.Y));
                dst.Add(new OpenCvSharp.Point2d(q.X, q.Y));
            }
            if (src.Count < 4) return null;
            var h = OpenCvSharp.Cv2.FindHomography(src, dst, OpenCvSharp.HomographyMethods.Ransac, ransacReprojThreshold);
            return h.Empty() ? null : new Mat(h);
        }
    }
}

namespace Emgu.CV.Cuda
{
    public class CudaORBDetector : IDisposable
    {
        readonly OpenCvSharp.ORB m_orb;

        public CudaORBDetector(int numberOfFeatures, float scaleFactor, int nLevels, int edgeThreshold, int firstLevel, int WTK_A,
                               Features2D.ORB.ScoreType scoreType, int patchSize, int fastThreshold, bool blurForDescriptor)
        {
            m_orb = OpenCvSharp.ORB.Create(numberOfFeatures, scaleFactor, nLevels, edgeThreshold, firstLevel, WTK_A,
                                           (OpenCvSharp.ORBScoreType)scoreType, patchSize, fastThreshold);
        }

        public void DetectAndCompute(IInputArray image, IInputArray mask, VectorOfKeyPoint keyPoints, IOutputArray descriptors, bool useProvidedKeyPoints)
        {
            using (var gray = new OpenCvSharp.Mat())
            {
                if (image.CvMat.Channels() > 1) OpenCvSharp.Cv2.CvtColor(image.CvMat, gray, OpenCvSharp.ColorConversionCodes.BGR2GRAY);
                else image.CvMat.CopyTo(gray);
                m_orb.DetectAndCompute(gray, mask?.CvMat, out var kp, descriptors.CvMat, useProvidedKeyPoints);
                keyPoints.Points = kp;
            }
        }

        public void Dispose() { m_orb.Dispose(); }
    }
}
