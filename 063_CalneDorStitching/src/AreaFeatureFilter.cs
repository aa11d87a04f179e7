namespace CalneDor.Stitching
{
    using CalneDor.Base;
    using Checks = CalneDor.Core.Checks;
    using CalneDor.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Splits the image into a grid of AreaCount × AreaCount cells and keeps at most a fixed number
    /// of points per cell.
    /// </summary>
    public sealed class AreaFeatureFilter : FeatureFilter
    {
        public AreaFeatureFilter(PictureProvider pictureProvider) : base(pictureProvider)
        {
        }

        protected override List<Feature> FilterFeaturesInternal(MosaicGraphNode node, List<Feature> features, double preScalingFactor, int imageWidth, int imageHeight)
        {
            Checks.CheckCollection(features);
            Checks.CheckTrue(imageWidth > 0);
            Checks.CheckTrue(imageHeight > 0);
            // This cast throws unless Data was set to an AreaFeatureFilterData.
            AreaFeatureFilterData data = (AreaFeatureFilterData) this.Data;
            if (data.FeatureCount >= features.Count)
            {
                return new List<Feature>(features);
            }
            // The grid is capped at the image size, so no cell is narrower than one pixel.
            int num = Math.Min(data.AreaCount, imageWidth);
            int num2 = Math.Min(data.AreaCount, imageHeight);
            // Gives the per-cell limit, with a minimum of 1. For example, 500 / (4 × 4) gives 31,
            // so the total kept can fall below or go over FeatureCount.
            int num3 = Math.Max(data.FeatureCount / (num * num2), 1);
            List<Feature>[,] listArray = new List<Feature>[num, num2];
            for (int j = 0; j < num2; j++)
            {
                for (int k = 0; k < num; k++)
                {
                    listArray[k, j] = new List<Feature>();
                }
            }
            int num5 = Math.Max(imageWidth / num, 1);
            int num6 = Math.Max(imageHeight / num2, 1);
            foreach (Feature feature in features)
            {
                // Points past the last full cell, which come from the remainder of the integer
                // division, are clamped into the last column or row. Negative coordinates would
                // give a negative index.
                int num7 = Math.Min((int) Math.Floor((double) (feature.Location.X / ((double) num5))), num - 1);
                int num8 = Math.Min((int) Math.Floor((double) (feature.Location.Y / ((double) num6))), num2 - 1);
                listArray[num7, num8].Add(feature);
            }
            List<Feature> list = new List<Feature>(features.Count);
            foreach (List<Feature> list2 in listArray)
            {
                if (list2.Count > num3)
                {
                    // The sort puts the strongest points first, and only num3 of them are kept.
                    list2.Sort();
                    list.AddRange(list2.GetRange(0, num3));
                    continue;
                }
                list.AddRange(list2);
            }
            return list;
        }
    }
}
