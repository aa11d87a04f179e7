/*
 * Lays out child elements as a grid of tiles, filled in child order row by row when Orientation is
 * Vertical and column by column otherwise, with ColumnCount tiles along the filled direction.
 * During measure each child is measured against TileSize; each grid column takes the widest
 * clamped child width in it, and each grid row the tallest clamped height. Running sums of these
 * give the tile origins and the total extent. Arrange places every child in its tile bounds, and
 * the hit-test and index helpers convert between points, tile coordinates and child indices using
 * the same cached arrays, which hold data only after a measure pass with at least one child.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CalneDor.Core;


namespace CalneDor.Controls.Wpf
{
    public sealed class ImagePanel: Panel
    {
        /// <summary>
        /// Sum of all column widths and all row heights from the last MeasureTiles run; both are
        /// zero until then.
        /// </summary>
        public Size ExtentSize
        {
            get { return new Size(mExtentWidth,mExtentHeight); }
        }

        /// <summary>
        /// Clamps the raw grid index into the range of existing children, so a cell in a partly
        /// filled last row or column maps to the last child.
        /// </summary>
        public int GetNearestTileIndex(int tileX, int tileY)
        {
            int index = GetTileIndex(tileX, tileY);
            return Math.Min(Math.Max(index, 0), InternalChildren.Count - 1);
        }

        /// <summary>
        /// Maps grid coordinates to a child index in fill order. With ColumnCount 3 and Vertical,
        /// tile (1, 2) gives 2*3+1 = 7; otherwise tile (2, 1) gives 2*3+1 = 7. The coordinate along
        /// the filled direction is passed to Checks.CheckBounds against ColumnCount, and the other
        /// coordinate only has to be non-negative.
        /// </summary>
        public int GetTileIndex(int tileX, int tileY)
        {
            switch (Orientation)
            {
                case Orientation.Vertical:
                {
                    Checks.CheckBounds(tileX, 0, ColumnCount - 1);
                    Checks.CheckTrue(tileY >= 0);
                    int index = tileY*ColumnCount + tileX;
                    return index;
                }

                default:
                {
                    Checks.CheckTrue(tileX >= 0);
                    Checks.CheckBounds(tileY, 0, ColumnCount - 1);
                    int index = tileX*ColumnCount + tileY;
                    return index;
                }
            }
        }

        /// <summary>
        /// Inverse of GetTileIndex. With 3 columns, index 7 gives tileX 1 and tileY 2 when
        /// vertical, and tileY 1 and tileX 2 otherwise.
        /// </summary>
        public void GetTilePosition(int index, out int tileX, out int tileY)
        {
            switch (Orientation)
            {
                case Orientation.Vertical:
                {
                    tileX = index%ColumnCount;
                    tileY = index/ColumnCount;
                    break;
                }

                default:
                {
                    tileY = index%ColumnCount;
                    tileX = index/ColumnCount;
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the tile under a point in panel coordinates by scanning the cached origins and
        /// sizes. Points left of or above the grid snap to the first tile, and points at or past
        /// the extent snap to the last.
        /// </summary>
        public void GetNearestTilePosition(Point pointImage, out int tileX, out int tileY)
        {
            if (mIsMeasured)
            {
                int tileCountX = mTileBoundsX.Length;
                int tileCountY = mTileBoundsY.Length;
                if (pointImage.X < 0)
                {
                    tileX = 0;
                }
                else if (pointImage.X >= mExtentWidth)
                {
                    tileX = (tileCountX - 1);
                }
                else
                {
                    // Column spans are contiguous from 0 to the extent, so a point in that range
                    // stops the scan at the column whose half-open span [left, right) contains it.
                    for (tileX = 0; tileX < tileCountX; tileX++)
                    {
                        double leftX = mTileOriginsX[tileX];
                        double rightX = (leftX + mTileBoundsX[tileX]);
                        if (pointImage.X >= leftX && pointImage.X < rightX)
                        {
                            break;
                        }
                    }
                }
                if (pointImage.Y < 0)
                {
                    tileY = 0;
                }
                else if (pointImage.Y >= mExtentHeight)
                {
                    tileY = (tileCountY - 1);
                }
                else
                {
                    for (tileY = 0; tileY < tileCountY; tileY++)
                    {
                        double topY = mTileOriginsY[tileY];
                        double bottomY = (topY + mTileBoundsY[tileY]);
                        if (pointImage.Y >= topY && pointImage.Y < bottomY)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Before a measure the cached arrays are empty, so the top-left tile is the only
                // answer given.
                tileX = 0;
                tileY = 0;
                return;
            }
            // Convertir en coordonnées de tuile valides
            int index = GetNearestTileIndex(tileX, tileY);
            GetTilePosition(index, out tileX, out tileY);
        }

        public Rect GetTileBounds(int tileX, int tileY)
        {
            return new Rect(GetTileLocation(tileX, tileY), GetTileSize(tileX, tileY));
        }

        /// <summary>
        /// Returns the cached top-left corner of a tile, or the origin if no measure has run yet.
        /// </summary>
        public Point GetTileLocation(int tileX, int tileY)
        {
            Checks.CheckBounds(tileX, 0, mTileOriginsX.Length - 1);
            Checks.CheckBounds(tileY, 0, mTileOriginsY.Length - 1);
            if (!mIsMeasured)
            {
                return new Point(0, 0);
            }
            return new Point(mTileOriginsX[tileX], mTileOriginsY[tileY]);
        }

        /// <summary>
        /// Before a measure, every tile reports TileSize itself, which by default is infinite.
        /// </summary>
        public Size GetTileSize(int tileX, int tileY)
        {
            Checks.CheckBounds(tileX, 0, mTileOriginsX.Length - 1);
            Checks.CheckBounds(tileY, 0, mTileOriginsY.Length - 1);
            if (!mIsMeasured)
            {
                return TileSize;
            }
            return new Size(mTileBoundsX[tileX], mTileBoundsY[tileY]);
        }

        /// <summary>
        /// Computes the grid dimensions, rounding the row count up so a partial row still counts: 7
        /// children with 3 columns give 3 rows. When Orientation is not Vertical the two counts
        /// swap, so ColumnCount becomes the vertical tile count.
        /// </summary>
        internal void ComputeDims(out int tileCountX, out int tileCountY)
        {
            int tileCount = InternalChildren.Count;
            int columnCount = ColumnCount;
            int rowCount = tileCount/columnCount;
            if (tileCount%columnCount != 0)
            {
                rowCount++;
            }
            if (Orientation==Orientation.Vertical)
            {
                tileCountX = columnCount;
                tileCountY = rowCount;
            }
            else
            {
                tileCountX = rowCount;
                tileCountY = columnCount;
            }
        }

        /// <summary>
        /// availableSize is not used; the desired size is the tile extent. With no children the
        /// panel asks for nothing and leaves mIsMeasured unchanged.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            int tileCount = InternalChildren.Count;
            if (tileCount==0)
            {
                return new Size(0,0);
            }
            MeasureTiles();
            mIsMeasured = true;
            return new Size(mExtentWidth, mExtentHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int tileCount = InternalChildren.Count;
            if (tileCount>0)
            {
                // Arrange can run before any measure with children, so the cached arrays are built
                // here if needed.
                if (!mIsMeasured)
                {
                    MeasureTiles();
                }
                for (int index = 0; index < tileCount; index++)
                {
                    int tileX;
                    int tileY;
                    GetTilePosition(index, out tileX, out tileY);
                    InternalChildren[index].Arrange(GetTileBounds(tileX, tileY));
                }
            }
            return finalSize;
        }

        /// <summary>
        /// Fills the cached column widths, row heights and origins. It must run before any of the
        /// tile geometry queries give real values.
        /// </summary>
        private void MeasureTiles()
        {
            foreach (UIElement child in InternalChildren)
            {
                // TileSize acts as the measure constraint; its default of infinity lets each child
                // report its natural size.
                child.Measure(TileSize);
            }
            int tileCount = InternalChildren.Count;
            int tileCountX;
            int tileCountY;
            ComputeDims(out tileCountX, out tileCountY);
            Size knownTileSize = TileSize;
            // The arrays are reused when the grid dimensions are unchanged, and reallocated only
            // when the counts differ.
            if (mTileBoundsX==null || mTileBoundsX.Length!=tileCountX)
            {
                mTileBoundsX = new double[tileCountX];
            }
            if (mTileBoundsY==null || mTileBoundsY.Length!=tileCountY)
            {
                mTileBoundsY = new double[tileCountY];
            }
            // Mesurer la largeur de chaque colonne
            mExtentWidth = 0;
            for (int tileX = 0; tileX < tileCountX; tileX++)
            {
                double maxWidth = 0;
                for (int tileY = 0; tileY < tileCountY; tileY++)
                {
                    int childIndex = GetTileIndex(tileX, tileY);
                    // Indices grow along both inner loops, so the first missing child ends the
                    // scan of a partly filled column or row.
                    if (childIndex>=tileCount)
                    {
                        break;
                    }
                    // Each width is capped at TileSize.Width. With desired widths 50 and 80 and a
                    // cap of 60, the column gets max(50, 60) = 60.
                    maxWidth = Math.Max(maxWidth, Math.Min(InternalChildren[childIndex].DesiredSize.Width, knownTileSize.Width));
                }
                mTileBoundsX[tileX] = maxWidth;
                mExtentWidth += maxWidth;
            }
            // Mesurer la hauteur de chaque ligne
            mExtentHeight = 0;
            for (int tileY = 0; tileY < tileCountY; tileY++)
            {
                double maxHeight = 0;
                for (int tileX = 0; tileX < tileCountX; tileX++)
                {
                    int childIndex = GetTileIndex(tileX, tileY);
                    if (childIndex>=tileCount)
                    {
                        break;
                    }
                    maxHeight = Math.Max(maxHeight, Math.Min(InternalChildren[childIndex].DesiredSize.Height, knownTileSize.Height));
                }
                mTileBoundsY[tileY] = maxHeight;
                mExtentHeight += maxHeight;
            }
            // Calculer l'origine de chaque tuile
            if (mTileOriginsX == null || mTileOriginsX.Length != tileCountX)
            {
                mTileOriginsX = new double[tileCountX];
            }
            if (mTileOriginsY == null || mTileOriginsY.Length != tileCountY)
            {
                mTileOriginsY = new double[tileCountY];
            }
            // Colonnes
            mTileOriginsX[0] = 0;
            for (int tileX = 1; tileX < tileCountX; tileX++)
            {
                mTileOriginsX[tileX] = mTileOriginsX[tileX-1] + mTileBoundsX[tileX-1];
            }
            // Lignes
            mTileOriginsY[0] = 0;
            for (int tileY = 1; tileY < tileCountY; tileY++)
            {
                mTileOriginsY[tileY] = mTileOriginsY[tileY-1] + mTileBoundsY[tileY-1];
            }
        }



        // Properties
        public int RowCount
        {
            // Uses integer division, so only full rows are counted: 7 children with 3 columns give
            // 2, while ComputeDims gives 3.
            get { return InternalChildren.Count/ColumnCount; }
        }
        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty,value); }
        }
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty,value); }
        }
        public Size TileSize
        {
            get { return (Size)GetValue(TileSizeProperty); }
            set { SetValue(TileSizeProperty,value); }
        }
        /// <summary>
        /// Number of tiles across, which is ColumnCount only when Orientation is Vertical.
        /// </summary>
        public int TileCountHorizontal
        {
            get
            {
                switch (Orientation)
                {
                    case Orientation.Vertical:
                    {
                        return ColumnCount;
                    }
                    default:
                    {
                        return RowCount;
                    }
                }
            }
        }
        public int TileCountVertical
        {
            get
            {
                switch (Orientation)
                {
                    case Orientation.Vertical:
                    {
                        return RowCount;
                    }
                    default:
                    {
                        return ColumnCount;
                    }
                }
            }
        }

        // Dependency properties
        private static object CoerceColumnCount(DependencyObject dobj, object baseValue)
        {
            // Keeps ColumnCount at 1 or more, so the divisions and modulos that use it never
            // divide by zero.
            return Math.Max((int)baseValue, 1);
        }
        private static object CoerceTileSize(DependencyObject dobj, object baseValue)
        {
            Size size = (Size)baseValue;
            // Negative width or height components become 0; infinite values pass through
            // unchanged.
            return new Size(Math.Max(size.Width,0), Math.Max(size.Height,0));
        }
        /// <summary>
        /// AffectsMeasure on all three properties invalidates the layout on change, so
        /// MeasureOverride rebuilds the cached tile geometry.
        /// </summary>
        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register(@"ColumnCount", typeof(int), typeof(ImagePanel), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure, null, CoerceColumnCount));
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(@"Orientation", typeof(Orientation), typeof(ImagePanel), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty TileSizeProperty =
            DependencyProperty.Register(@"TileSize", typeof(Size), typeof(ImagePanel), new FrameworkPropertyMetadata(new Size(Double.PositiveInfinity, Double.PositiveInfinity), FrameworkPropertyMetadataOptions.AffectsMeasure, null, CoerceTileSize));


        // Variables membres
        private bool mIsMeasured;
        /// <summary>
        /// Width of each grid column, indexed by tileX and sized to the horizontal tile count.
        /// </summary>
        private double[] mTileBoundsX;
        private double[] mTileBoundsY;
        private double mExtentWidth;
        private double mExtentHeight;
        /// <summary>
        /// Left edge of each grid column, made from the running sum of mTileBoundsX.
        /// </summary>
        private double[] mTileOriginsX;
        private double[] mTileOriginsY;
    }
}
