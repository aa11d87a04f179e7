/*
 * Describes each feature by the gradients in its square patch. The patch, less a one-pixel border,
 * is split into a 4×4 grid of cells, and each cell adds the sums of its horizontal and vertical
 * central differences and of their absolute values, 64 floats in all. The vector is then scaled to
 * unit length. It needs Feature.Patch to have been filled beforehand by the base class's
 * ComputePatches, and Run clears the patches after this method returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Core;
using MathNet.Numerics;

namespace CalneDor.Stitching
{
    public sealed class GradientFeatureDescriptor : FeatureDescriptor
    {
        private const int OrientationCount = 4;

        /// <summary>
        /// Four values per cell over a 4×4 grid gives 64, whatever the patch size.
        /// </summary>
        private const int DescriptorSize = 4 * OrientationCount * OrientationCount;

        public override int GetDescriptorSize(int patchSize)
        {
            return DescriptorSize;
        }

        protected override List<Feature> ComputeDescriptors(FeatureDescriptorData data, List<Feature> features)
        {
            foreach (Feature eFeature in features)
            {
                var pPatch = eFeature.Patch;
                int pPatchSize = pPatch.GetLength(0);
                Checks.CheckEqual(pPatchSize, pPatch.GetLength(1));

                // Two pixels are kept back for the border that the central differences read. For
                // the default patch of 18 the cell size is 4, so cells cover rows and columns 1 to
                // 16. A size that leaves a remainder, such as 19, leaves the last row and column
                // unread.
                int pCellSize = (pPatchSize - 2) / OrientationCount;

                int k = 0;

                var pDescriptor = new float[DescriptorSize];

                // Cells are visited row by row, so cell (rowBlock, colBlock) starts at descriptor
                // index 4·(4·rowBlock + colBlock).
                for (int i = 1; i < 1 + OrientationCount * pCellSize; i += pCellSize)
                {
                    for (int j = 1; j < 1 + OrientationCount * pCellSize; j += pCellSize)
                    {
                        double pDx = 0;
                        double pDy = 0;

                        double pAdx = 0;
                        double pAdy = 0;

                        for (int r = i; r < i + pCellSize; r++)
                        {
                            for (int c = j; c < j + pCellSize; c++)
                            {
                                // The byte subtraction happens in int, so each difference ranges
                                // from -255 to 255 without wrapping.
                                int pDxi = pPatch[r, c + 1] - pPatch[r, c - 1];
                                int pDyi = pPatch[r + 1, c] - pPatch[r - 1, c];

                                pDx += pDxi;
                                pDy += pDyi;

                                pAdx += Math.Abs(pDxi);
                                pAdy += Math.Abs(pDyi);
                            }
                        }

                        pDescriptor[k++] = (float)pDx;
                        pDescriptor[k++] = (float)pDy;

                        pDescriptor[k++] = (float)pAdx;
                        pDescriptor[k++] = (float)pAdy;
                    }
                }

                float pNormal = pDescriptor.Sum(delegate(float eDescriptor)
                            {
                                return eDescriptor * eDescriptor;
                            });
                // A flat patch has all-zero gradients and a squared norm at or below the
                // threshold, so it keeps a zero descriptor instead of dividing by zero.
                if (pNormal > Precision.DoublePrecision)
                {
                    pNormal = (float)(1 / Math.Sqrt(pNormal));

                    for (int i = 0; i < pDescriptor.Length; i++)
                    {
                        pDescriptor[i] *= pNormal;
                    }
                }

                eFeature.Descriptor = pDescriptor;
            }

            // Descriptors are written into the input features themselves; only the list is new.
            return new List<Feature>(features);
        }
    }
}
