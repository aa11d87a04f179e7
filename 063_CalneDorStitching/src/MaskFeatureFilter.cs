/*
 * Drops features that fall outside a node's mask, or too close to its edge. The mask comes from
 * the provider's in-memory item when that holds a spatial picture; otherwise it is loaded, and
 * only loaded masks are disposed afterwards. Feature coordinates are divided by the scale to find
 * their mask pixel. With a threshold of zero a feature survives only on a fully set mask pixel.
 * With a positive threshold, a distance transform of the adjusted mask decides, and a feature
 * survives only if its distance exceeds the threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging;
using CalneDor.Base.Imaging.Transforms;
using CalneDor.Base.Math;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Rejects features using a mask associated with the spatial data.
    /// </summary>
    public sealed class MaskFeatureFilter : FeatureFilter
    {
        #region Construction

        public MaskFeatureFilter(PictureProvider pictureProvider) : base(pictureProvider)
        {

        }

        #endregion

        #region FeatureFilter Overrides

        protected override List<Feature> FilterFeaturesInternal(MosaicGraphNode node, List<Feature> features,
            double preScalingFactor, int imageWidth, int imageHeight)
        {
            double prescale = preScalingFactor;

            // Scale starts at the pre-scaling factor and may be changed by LoadPicture through
            // ref. Either way it maps feature coordinates into mask pixels: with scale 2, a
            // feature at (201, 99) rounds to pixel (101, 50), since 99/2 = 49.5 rounds to the even
            // 50.
            double scale = prescale;

            int boundaryDistanceThreshold;

            int width;
            int height;

            PictureProviderItem item = PictureProvider.GetItem(node.Index, MosaicOptions.MosaicMaskPrefix);

            MemoryPictureProviderItem memoryItem = item as MemoryPictureProviderItem;

            SpatialPicture mask;

            if ((memoryItem != null) && (memoryItem.Picture is SpatialPicture))
            {
                mask = (SpatialPicture)memoryItem.Picture;
            }
            else
            {
                mask = PictureProvider.LoadPicture(node.Index, node.PictureSize, BitDepth.Bpp16, ref scale, MosaicOptions.MosaicMaskPrefix) as SpatialPicture;
            }

            // A missing or non-spatial mask is an error, not a pass-through.
            if (mask == null)
            {
                throw new InvalidOperationException(string.Format(Resources.MaskFeatureFilterMaskNotFoundFormat, GetType().Name));
            }

            MaskFeatureFilterData data = (MaskFeatureFilterData)Data;

            boundaryDistanceThreshold = data.BoundaryDistanceThreshold;

            width = mask.Width;
            height = mask.Height;

            List<Feature> result;

            if (boundaryDistanceThreshold == 0)
            {
                // The mask data may be stored as bytes or as sixteen-bit values depending on how
                // it was obtained.
                byte[,,] maskData = mask.Data as byte[,,];
                ushort[,,] maskData16 = mask.Data as ushort[,,];

                result = features.Where(f =>
                {
                    int x = (int)Math.Round((f.Location.X / scale));
                    int y = (int)Math.Round((f.Location.Y / scale));

                    // Features whose rounded position lies past the right or bottom mask edge are
                    // rejected.
                    if ((x >= width) || (y >= height))
                    {
                        return false;
                    }

                    // Only a full value counts as inside: 255 for byte masks and 65535 for
                    // sixteen-bit masks. Partly set pixels reject the feature.
                    return (maskData != null) ? (maskData[0, y, x] == 255) : (maskData16[0, y, x] == ushort.MaxValue);
                }).ToList();
            }
            else
            {
                DistanceTransform dt = new DistanceTransform(width, height);

                SpatialPicture adjustedMask = dt.AdjustMask(mask);

                SpatialPicture distance = dt.TransformImage(adjustedMask, null);

                float[,,] distanceData = (float[,,])distance.Data;

                result = features.Where(f =>
                {
                    int x = (int)Math.Round((f.Location.X / scale));
                    int y = (int)Math.Round((f.Location.Y / scale));

                    if ((x >= width) || (y >= height))
                    {
                        return false;
                    }

                    // The comparison is strict: with threshold 3, a distance of 3.0 is rejected
                    // and 3.5 is kept.
                    return distanceData[0, y, x] > boundaryDistanceThreshold;
                }).ToList();

                adjustedMask.Dispose();

                distance.Dispose();
            }

            // The in-memory mask belongs to the provider item and is left alive; a mask loaded
            // here is disposed.
            if ((memoryItem == null) || (mask != memoryItem.Picture))
            {
                mask.Dispose();
            }

            return result;
        }

        #endregion
    }
}
