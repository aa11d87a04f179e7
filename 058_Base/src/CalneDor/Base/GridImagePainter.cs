namespace CalneDor.Base
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Linq;
	using ColorManagement;
	using Core;
	using Pictures;
	using Drawing = System.Drawing;

	/// <summary>
	/// Draws multiple images on a single grid.
	/// </summary>
	public sealed class GridImagePainter : ImagePainter
	{
		private readonly int columnCount;
		private readonly IntegerSize cellSize;
		private readonly int rowCount;
		private readonly double cellToMaxImageSizeRatio;

		/// <summary>
		/// Gets the grid canvas dimensions.
		/// </summary>
		/// <value>The canvas dimensions.</value>
		public override IntegerSize CanvasSize
		{
			get { return new IntegerSize(this.columnCount * this.cellSize.Width, this.rowCount * this.cellSize.Height); }
		}

		/// <summary>
		/// Gets the grid cell dimensions.
		/// </summary>
		/// <value>The cell dimensions.</value>
		public IntegerSize CellSize
		{
			get { return this.cellSize; }
		}

		/// <summary>
		/// Gets the count of grid columns.
		/// </summary>
		/// <value>The column count.</value>
		public int ColumnCount
		{
			get { return this.columnCount; }
		}

		/// <summary>
		/// Gets the count of grid rows.
		/// </summary>
		/// <value>The row count.</value>
		public int RowCount
		{
			get { return this.rowCount; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GridImagePainter"/> class.
		/// </summary>
		/// <param name="pictureProvider">The picture provider.</param>
		/// <param name="imageSizes">The image sizes.</param>
		/// <param name="scaling">The image scaling factor.</param>
		public GridImagePainter(PictureProvider pictureProvider, IDictionary<int, IntegerSize> imageSizes, double scaling)
			: base(pictureProvider, imageSizes)
		{
			IntegerSize maxImageSize = new IntegerSize(imageSizes.Values.Max(a => a.Width), imageSizes.Values.Max(a => a.Height));
			// The cell scale is based on the smaller side of the largest width and height, so
			// scaling applies to that side.
			int maxSizeMin = System.Math.Min(maxImageSize.Width, maxImageSize.Height);
			// Clamped to 1 so that a tiny scaling factor still leaves a visible cell.
			int cellSizeMin = System.Math.Max((int)System.Math.Round(maxSizeMin * scaling), 1);

			// The ratio of the rounded smaller side to its original. For example, a maximum of
			// 800×600 with scaling 0.25 gives 150/600 = 0.25, so the cell is 200×150.
			this.cellToMaxImageSizeRatio = (double)cellSizeMin / maxSizeMin;
			this.cellSize = new IntegerSize(
				(int)System.Math.Round(maxImageSize.Width * this.cellToMaxImageSizeRatio),
				(int)System.Math.Round(maxImageSize.Height * this.cellToMaxImageSizeRatio));

			// The ceiling of the square root keeps the grid near square. For example, 10 images
			// give 4 columns and 3 rows.
			this.columnCount = (int)System.Math.Ceiling(System.Math.Sqrt(this.ImageCount));
			// Only as many rows as needed; the last row may be partly empty.
			this.rowCount = (int)System.Math.Ceiling((double)this.ImageCount / this.columnCount);
		}

		/// <summary>
		/// Draws the grid image.
		/// </summary>
		/// <param name="graphics">The target graphics.</param>
		public override void Draw(Drawing::Graphics graphics)
		{
			Core.Checks.CheckNotNull(graphics);
			ImageAttributes imageAttr = new ImageAttributes();
			imageAttr.SetWrapMode(WrapMode.TileFlipXY);

			foreach(int indexImage in this.CanonicalIndices.Keys)
			{
				int x;
				int y;
				this.GetImageLocation(indexImage, out x, out y);
				// Every image shares the same scale, so relative sizes are kept between cells.
				// LoadPicture may change this local copy.
				double scale = this.cellToMaxImageSizeRatio;
				SpatialPicture picture = (SpatialPicture)this.PictureProvider.LoadPicture(indexImage, this.GetImageSize(indexImage), BitDepth.Bpp8, ref scale);
				Bitmap bitmap = picture.ToBitmap();
				graphics.DrawImage(bitmap, new Rectangle(x, y, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttr);
				bitmap.Dispose();
				picture.Dispose();
			}

			imageAttr.Dispose();
		}

		/// <summary>
		/// Gets the image location.
		/// </summary>
		/// <param name="indexImage">The image index.</param>
		/// <param name="x">When this method returns, contains the X coordinate of the left edge of the image.</param>
		/// <param name="y">When this method returns, contains the Y coordinate of the top edge of the image.</param>
		public override void GetImageLocation(int indexImage, out int x, out int y)
		{
			Core.Checks.CheckTrue(this.CanonicalIndices.ContainsKey(indexImage));
			int canonicalIndex = this.CanonicalIndices[indexImage];
			// Row-major placement: the column comes from the remainder and the row from the
			// quotient.
			x = (canonicalIndex % this.columnCount) * this.cellSize.Width;
			y = (canonicalIndex / this.columnCount) * this.cellSize.Height;
		}
	}
}
