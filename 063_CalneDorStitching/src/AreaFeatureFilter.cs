/*
 * Thins features by spreading them over a grid. The image is split into at most AreaCount by
 * AreaCount cells, and each point goes to the cell that holds its location. Each cell then keeps
 * no more than an equal share of FeatureCount. Input that already fits within FeatureCount is
 * returned as a copy.
 */
namespace CalneDor.Stitching
{
    using CalneDor.Base;
    using Checks = CalneDor.Core.Checks;
    using CalneDor.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;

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
            // The cast needs Data to be an AreaFeatureFilterData. The base class default is a
            // plain FeatureFilterData, so a caller has to replace it first.
            AreaFeatureFilterData data = (AreaFeatureFilterData) this.Data;
            if (data.FeatureCount >= features.Count)
            {
                return new List<Feature>(features);
            }
            int columns = Math.Min(data.AreaCount, imageWidth);
            int rows = Math.Min(data.AreaCount, imageHeight);
            // The share per cell uses integer division and is at least one. FeatureCount 500 on a
            // 4 by 4 grid gives 31 per cell, so at most 496 points are kept. AreaCount 100 gives
            // 10000 cells and a share of 1.
            int perCellLimit = Math.Max(data.FeatureCount / (columns * rows), 1);
            List<Feature>[,] cells = new List<Feature>[columns, rows];
            for (int j = 0; j < rows; j++)
            {
                for (int k = 0; k < columns; k++)
                {
                    cells[k, j] = new List<Feature>();
                }
            }
            int cellWidth = Math.Max(imageWidth / columns, 1);
            int cellHeight = Math.Max(imageHeight / rows, 1);
            foreach (Feature feature in features)
            {
                // The clamp catches the remainder left by integer cell sizes. A width of 643 in 4
                // columns gives cellWidth 160, so X 641 maps to 4 and is moved to column 3.
                int column = Math.Min((int) Math.Floor(feature.Location.X / ((double) cellWidth)), columns - 1);
                int row = Math.Min((int) Math.Floor(feature.Location.Y / ((double) cellHeight)), rows - 1);
                cells[column, row].Add(feature);
            }
            List<Feature> kept = new List<Feature>(features.Count);
            foreach (List<Feature> cell in cells)
            {
                if (cell.Count > perCellLimit)
                {
                    // The sort puts the strongest points first, and only perCellLimit are kept.
                    cell.Sort();
                    kept.AddRange(cell.GetRange(0, perCellLimit));
                    continue;
                }
                kept.AddRange(cell);
            }
            return kept;
        }
    }
}
