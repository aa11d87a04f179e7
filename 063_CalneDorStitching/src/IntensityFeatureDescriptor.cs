/*
 * Turns each feature's square byte patch into a descriptor by copying its pixels row by row into a
 * float vector, then, if the descriptor data asks for it, scaling that vector to unit length.
 */
namespace CalneDor.Stitching
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /* Local Namespace Aliases */
    using Core = CalneDor.Core;
    using Debug = CalneDor.Core.Debug;

    /// <summary>
    /// Represents a simple <see cref="FeatureDescriptor"/> that uses pixel intensities as descriptors.
    /// </summary>
    public sealed class IntensityFeatureDescriptor : FeatureDescriptor
    {
        /// <inheritdoc />
        public override int GetDescriptorSize(int patchSize)
        {
            // the descriptor is the intensity vector
            return patchSize * patchSize;
        }

        /// <inheritdoc />
        protected override List<Feature> ComputeDescriptors(FeatureDescriptorData data, List<Feature> features)
        {
            // A direct cast, so data of any other descriptor-data type throws here.
            IntensityFeatureDescriptorData intensityData = (IntensityFeatureDescriptorData)data;

            foreach (Feature feature in features)
            {
                byte[,] patch = feature.Patch;

                // The patch must be square because one side length drives both loops and the
                // descriptor size.
                int width = patch.GetLength(0); Core.Checks.CheckEqual(width, patch.GetLength(1));

                // A 16 by 16 patch yields 256 floats in row-major order, matching
                // GetDescriptorSize.
                int index = 0; float[] descriptor = new float[width * width];
                for (int row = 0; row < width; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        descriptor[index++] = patch[row, col];
                    }
                }

                if (intensityData.Normalize)
                {
                    // scale the descriptor to unit length
                    float divisor = descriptor.Select(a => a * a).Sum();
                    // An all-black patch sums to zero and is left unscaled, avoiding division by
                    // zero.
                    if (divisor > MathNet.Numerics.Precision.DoublePrecision)
                    {
                        divisor = (float)(1.0f / Math.Sqrt(divisor));
                        for (int i = 0; i < descriptor.Length; i++)
                        {
                            descriptor[i] *= divisor;
                        }
                    }
                }

                feature.Descriptor = descriptor;
            }

            // The list is new, but its features are the same objects updated above.
            return new List<Feature>(features);
        }
    }
}
