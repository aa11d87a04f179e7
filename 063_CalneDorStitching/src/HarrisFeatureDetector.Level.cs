using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base.Pictures;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
    public sealed partial class HarrisFeatureDetector
    {
        /// <summary>
        /// Finds the Harris corners of one pyramid level: the structure tensor of the central
        /// difference gradients is smoothed with a Gaussian of <see cref="AccuracyParameter"/>,
        /// its corner response det / trace is kept where it passes the threshold and is the
        /// largest within the suppression radius, away from the patch border. The corners are
        /// refined to sub-sample accuracy and oriented as the data asks, described by the
        /// feature descriptor when there is one, and placed in the original picture by the
        /// level's scale factors.
        /// </summary>
        private bool DetectFeaturesOnPyramidLevel(int indexNode, HarrisFeatureDetectorData hfdData, FeatureDescriptor featureDescriptor,
            FeatureDescriptorData featureDescriptorData, SpatialPicture picture, int level, int width, int height,
            double scaleFactorX, double scaleFactorY, ref List<Feature> features, ref int patchRadius)
        {
            var data = (byte[,,])picture.Data;
            patchRadius = hfdData.PatchRadius;

            var gx = new float[height, width];
            var gy = new float[height, width];
            for (int y = 1; y < height - 1; y++)
                for (int x = 1; x < width - 1; x++)
                {
                    gx[y, x] = (data[0, y, x + 1] - data[0, y, x - 1]) * 0.5F;
                    gy[y, x] = (data[0, y + 1, x] - data[0, y - 1, x]) * 0.5F;
                }

            var xx = new float[height, width];
            var yy = new float[height, width];
            var xy = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    xx[y, x] = gx[y, x] * gx[y, x];
                    yy[y, x] = gy[y, x] * gy[y, x];
                    xy[y, x] = gx[y, x] * gy[y, x];
                }

            Smooth(xx, AccuracyParameter);
            Smooth(yy, AccuracyParameter);
            Smooth(xy, AccuracyParameter);

            var response = new ResponseGrid
            {
                Samples = new float[height, width],
                Width = width,
                Height = height,
                Border = Math.Max(patchRadius, 1) + 1
            };

            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    float trace = xx[y, x] + yy[y, x];
                    response.Samples[y, x] = trace > 0 ? (xx[y, x] * yy[y, x] - xy[y, x] * xy[y, x]) / trace : 0;
                }

            if (CheckStop())
                return false;

            int radius = (int)Math.Ceiling(NeighborSupressionRadius * NeighborSupressionFactor);
            var candidates = new List<KeyValuePair<float, Feature>>();
            for (int y = response.Border; y < height - response.Border; y++)
                for (int x = response.Border; x < width - response.Border; x++)
                {
                    float value = response.Samples[y, x];
                    if (value < hfdData.Threshold || !IsLocalMaximum(response.Samples, x, y, radius))
                        continue;

                    var feature = new Feature(indexNode, 0, x, y) { Level = level, Strength = value };
                    candidates.Add(new KeyValuePair<float, Feature>(value, feature));
                }

            var levelFeatures = candidates.OrderByDescending(c => c.Key).Take(MaximumLikelihood).Select(c => c.Value).ToList();

            if (hfdData.InterpolateExtrema)
            {
                var refiner = new FeatureRefiner { Response = response, Gradient = new DenseVector(2), Hessian = new DenseMatrix(2, 2) };
                foreach (var feature in levelFeatures)
                    refiner.RefineLocation(feature);
            }

            foreach (var feature in levelFeatures)
            {
                int x = (int)Math.Round(feature.Location.X), y = (int)Math.Round(feature.Location.Y);
                feature.Orientation = hfdData.AssignOrientation ? (float)Math.Atan2(gy[y, x], gx[y, x]) : 0F;
            }

            if (featureDescriptor != null && levelFeatures.Count > 0)
            {
                featureDescriptor.FeaturesInput = featureDescriptor.ComputePatches(picture, 2 * patchRadius + 1, levelFeatures);
                var status = featureDescriptor.Start(featureDescriptorData);
                if (status.Status != Core.Jobs.JobStatus.Completed)
                    return false;

                levelFeatures = featureDescriptor.FeaturesOutput;
            }

            foreach (var feature in levelFeatures)
            {
                feature.Location = new Point(feature.Location.X * scaleFactorX, feature.Location.Y * scaleFactorY);
                feature.Scale = (float)Math.Sqrt(scaleFactorX * scaleFactorY);
            }

            for (int i = 0; i < levelFeatures.Count; i++)
                levelFeatures[i].IndexFeature = features.Count + i;

            features.AddRange(levelFeatures);
            return true;
        }

        private static bool IsLocalMaximum(float[,] samples, int x, int y, int radius)
        {
            float value = samples[y, x];
            int height = samples.GetLength(0), width = samples.GetLength(1);
            for (int v = Math.Max(0, y - radius); v <= Math.Min(height - 1, y + radius); v++)
                for (int u = Math.Max(0, x - radius); u <= Math.Min(width - 1, x + radius); u++)
                {
                    if ((u != x || v != y) && (samples[v, u] > value || (samples[v, u] == value && (v < y || (v == y && u < x)))))
                        return false;
                }

            return true;
        }

        /// <summary>Separable Gaussian smoothing in place (edges clamped).</summary>
        private static void Smooth(float[,] samples, double sigma)
        {
            int radius = (int)Math.Ceiling(3 * sigma);
            var kernel = new double[2 * radius + 1];
            double sum = 0;
            for (int i = -radius; i <= radius; i++)
                sum += kernel[i + radius] = Math.Exp(-i * i / (2 * sigma * sigma));
            for (int i = 0; i < kernel.Length; i++)
                kernel[i] /= sum;

            int height = samples.GetLength(0), width = samples.GetLength(1);
            var temp = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    double value = 0;
                    for (int i = -radius; i <= radius; i++)
                        value += kernel[i + radius] * samples[y, Math.Min(width - 1, Math.Max(0, x + i))];
                    temp[y, x] = (float)value;
                }

            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    double value = 0;
                    for (int i = -radius; i <= radius; i++)
                        value += kernel[i + radius] * temp[Math.Min(height - 1, Math.Max(0, y + i)), x];
                    samples[y, x] = (float)value;
                }
        }
    }
}
